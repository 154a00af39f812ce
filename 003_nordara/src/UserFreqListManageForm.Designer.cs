namespace nordara
{
	partial class UserFreqListManageForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserFreqListManageForm));
			this.gbUserFreqList = new System.Windows.Forms.GroupBox();
			this.bRemoveUserFreq = new System.Windows.Forms.Button();
			this.UserFreqListView = new System.Windows.Forms.ListView();
			this.bAddUserFreq = new System.Windows.Forms.Button();
			this.gbSelectedUserFreq = new System.Windows.Forms.GroupBox();
			this.tbFreqEnd = new System.Windows.Forms.TextBox();
			this.lEnd = new System.Windows.Forms.Label();
			this.tbFreqStart = new System.Windows.Forms.TextBox();
			this.lStart = new System.Windows.Forms.Label();
			this.tbFreqName = new System.Windows.Forms.TextBox();
			this.lName = new System.Windows.Forms.Label();
			this.bClose = new System.Windows.Forms.Button();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.bSave = new System.Windows.Forms.Button();
			this.gbUserFreqList.SuspendLayout();
			this.gbSelectedUserFreq.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbUserFreqList
			// 
			this.gbUserFreqList.BackColor = System.Drawing.Color.Transparent;
			this.gbUserFreqList.Controls.Add(this.bRemoveUserFreq);
			this.gbUserFreqList.Controls.Add(this.UserFreqListView);
			this.gbUserFreqList.Controls.Add(this.bAddUserFreq);
			this.gbUserFreqList.Location = new System.Drawing.Point(12, 12);
			this.gbUserFreqList.Name = "gbUserFreqList";
			this.gbUserFreqList.Size = new System.Drawing.Size(236, 299);
			this.gbUserFreqList.TabIndex = 0;
			this.gbUserFreqList.TabStop = false;
			this.gbUserFreqList.Text = "gbUserFreqList";
			// 
			// bRemoveUserFreq
			// 
			this.bRemoveUserFreq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bRemoveUserFreq.Enabled = false;
			this.bRemoveUserFreq.Location = new System.Drawing.Point(87, 270);
			this.bRemoveUserFreq.Name = "bRemoveUserFreq";
			this.bRemoveUserFreq.Size = new System.Drawing.Size(75, 23);
			this.bRemoveUserFreq.TabIndex = 7;
			this.bRemoveUserFreq.Text = "bRemoveUserFreq";
			this.bRemoveUserFreq.UseVisualStyleBackColor = true;
			this.bRemoveUserFreq.Click += new System.EventHandler(this.bRemoveUserFreq_Click);
			// 
			// UserFreqListView
			// 
			this.UserFreqListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.UserFreqListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			this.UserFreqListView.FullRowSelect = true;
			this.UserFreqListView.GridLines = true;
			this.UserFreqListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.UserFreqListView.HideSelection = false;
			this.UserFreqListView.Location = new System.Drawing.Point(6, 19);
			this.UserFreqListView.MultiSelect = false;
			this.UserFreqListView.Name = "UserFreqListView";
			this.UserFreqListView.Size = new System.Drawing.Size(224, 245);
			this.UserFreqListView.TabIndex = 1;
			this.UserFreqListView.UseCompatibleStateImageBehavior = false;
			this.UserFreqListView.View = System.Windows.Forms.View.Details;
			this.UserFreqListView.SelectedIndexChanged += new System.EventHandler(this.UserFreqListView_SelectedIndexChanged);
			// 
			// bAddUserFreq
			// 
			this.bAddUserFreq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bAddUserFreq.Location = new System.Drawing.Point(6, 270);
			this.bAddUserFreq.Name = "bAddUserFreq";
			this.bAddUserFreq.Size = new System.Drawing.Size(75, 23);
			this.bAddUserFreq.TabIndex = 6;
			this.bAddUserFreq.Text = "bAddUserFreq";
			this.bAddUserFreq.UseVisualStyleBackColor = true;
			this.bAddUserFreq.Click += new System.EventHandler(this.bAddUserFreq_Click);
			// 
			// gbSelectedUserFreq
			// 
			this.gbSelectedUserFreq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSelectedUserFreq.BackColor = System.Drawing.Color.Transparent;
			this.gbSelectedUserFreq.Controls.Add(this.bSave);
			this.gbSelectedUserFreq.Controls.Add(this.tbFreqEnd);
			this.gbSelectedUserFreq.Controls.Add(this.lEnd);
			this.gbSelectedUserFreq.Controls.Add(this.tbFreqStart);
			this.gbSelectedUserFreq.Controls.Add(this.lStart);
			this.gbSelectedUserFreq.Controls.Add(this.tbFreqName);
			this.gbSelectedUserFreq.Controls.Add(this.lName);
			this.gbSelectedUserFreq.Location = new System.Drawing.Point(254, 12);
			this.gbSelectedUserFreq.Name = "gbSelectedUserFreq";
			this.gbSelectedUserFreq.Size = new System.Drawing.Size(238, 299);
			this.gbSelectedUserFreq.TabIndex = 1;
			this.gbSelectedUserFreq.TabStop = false;
			this.gbSelectedUserFreq.Text = "gbSelectedUserFreq";
			// 
			// tbFreqEnd
			// 
			this.tbFreqEnd.Location = new System.Drawing.Point(127, 100);
			this.tbFreqEnd.Name = "tbFreqEnd";
			this.tbFreqEnd.Size = new System.Drawing.Size(100, 20);
			this.tbFreqEnd.TabIndex = 5;
			// 
			// lEnd
			// 
			this.lEnd.AutoSize = true;
			this.lEnd.Location = new System.Drawing.Point(124, 84);
			this.lEnd.Name = "lEnd";
			this.lEnd.Size = new System.Drawing.Size(28, 13);
			this.lEnd.TabIndex = 4;
			this.lEnd.Text = "lEnd";
			// 
			// tbFreqStart
			// 
			this.tbFreqStart.Location = new System.Drawing.Point(9, 100);
			this.tbFreqStart.Name = "tbFreqStart";
			this.tbFreqStart.Size = new System.Drawing.Size(100, 20);
			this.tbFreqStart.TabIndex = 3;
			// 
			// lStart
			// 
			this.lStart.AutoSize = true;
			this.lStart.Location = new System.Drawing.Point(6, 84);
			this.lStart.Name = "lStart";
			this.lStart.Size = new System.Drawing.Size(31, 13);
			this.lStart.TabIndex = 2;
			this.lStart.Text = "lStart";
			// 
			// tbFreqName
			// 
			this.tbFreqName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tbFreqName.Location = new System.Drawing.Point(9, 47);
			this.tbFreqName.Name = "tbFreqName";
			this.tbFreqName.Size = new System.Drawing.Size(218, 20);
			this.tbFreqName.TabIndex = 1;
			// 
			// lName
			// 
			this.lName.AutoSize = true;
			this.lName.Location = new System.Drawing.Point(6, 31);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(37, 13);
			this.lName.TabIndex = 0;
			this.lName.Text = "lName";
			// 
			// bClose
			// 
			this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bClose.Location = new System.Drawing.Point(417, 326);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 2;
			this.bClose.Text = "bClose";
			this.bClose.UseVisualStyleBackColor = true;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 600;
			// 
			// bSave
			// 
			this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bSave.Enabled = false;
			this.bSave.Location = new System.Drawing.Point(9, 137);
			this.bSave.Name = "bSave";
			this.bSave.Size = new System.Drawing.Size(100, 23);
			this.bSave.TabIndex = 7;
			this.bSave.Text = "bSave";
			this.bSave.UseVisualStyleBackColor = true;
			this.bSave.Click += new System.EventHandler(this.bSave_Click);
			// 
			// UserFreqListManageForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
			this.ClientSize = new System.Drawing.Size(504, 361);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.gbSelectedUserFreq);
			this.Controls.Add(this.gbUserFreqList);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(520, 400);
			this.Name = "UserFreqListManageForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UserFreqListManageForm";
			this.gbUserFreqList.ResumeLayout(false);
			this.gbSelectedUserFreq.ResumeLayout(false);
			this.gbSelectedUserFreq.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox gbUserFreqList;
		private System.Windows.Forms.Button bRemoveUserFreq;
		private System.Windows.Forms.ListView UserFreqListView;
		private System.Windows.Forms.Button bAddUserFreq;
		private System.Windows.Forms.GroupBox gbSelectedUserFreq;
		private System.Windows.Forms.TextBox tbFreqEnd;
		private System.Windows.Forms.Label lEnd;
		private System.Windows.Forms.TextBox tbFreqStart;
		private System.Windows.Forms.Label lStart;
		private System.Windows.Forms.TextBox tbFreqName;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.Button bClose;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button bSave;
	}
}
