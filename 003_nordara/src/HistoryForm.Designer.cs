namespace nordara
{
    partial class HistoryForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ColumnHeader columnHeader1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryForm));
            this.appointmentGroupBox = new System.Windows.Forms.GroupBox();
            this.appointmentList = new System.Windows.Forms.ListView();
            this.freqsGroupBox = new System.Windows.Forms.GroupBox();
            this.freqsList = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.bOK = new System.Windows.Forms.Button();
            this.bDeleteAppointment = new System.Windows.Forms.Button();
            this.bDeleteFreq = new System.Windows.Forms.Button();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.appointmentGroupBox.SuspendLayout();
            this.freqsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            columnHeader1.Width = 600;
            // 
            // appointmentGroupBox
            // 
            this.appointmentGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.appointmentGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.appointmentGroupBox.Controls.Add(this.appointmentList);
            this.appointmentGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.appointmentGroupBox.Location = new System.Drawing.Point(12, 12);
            this.appointmentGroupBox.Name = "appointmentGroupBox";
            this.appointmentGroupBox.Size = new System.Drawing.Size(636, 186);
            this.appointmentGroupBox.TabIndex = 0;
            this.appointmentGroupBox.TabStop = false;
            this.appointmentGroupBox.Text = "appointmentGroupBox";
            // 
            // appointmentList
            // 
            this.appointmentList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.appointmentList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
            this.appointmentList.FullRowSelect = true;
            this.appointmentList.GridLines = true;
            this.appointmentList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.appointmentList.HideSelection = false;
            this.appointmentList.Location = new System.Drawing.Point(6, 19);
            this.appointmentList.MultiSelect = false;
            this.appointmentList.Name = "appointmentList";
            this.appointmentList.Size = new System.Drawing.Size(624, 161);
            this.appointmentList.TabIndex = 0;
            this.appointmentList.UseCompatibleStateImageBehavior = false;
            this.appointmentList.View = System.Windows.Forms.View.Details;
            this.appointmentList.SelectedIndexChanged += new System.EventHandler(this.appointmentList_SelectedIndexChanged);
            // 
            // freqsGroupBox
            // 
            this.freqsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.freqsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.freqsGroupBox.Controls.Add(this.freqsList);
            this.freqsGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.freqsGroupBox.Location = new System.Drawing.Point(12, 204);
            this.freqsGroupBox.Name = "freqsGroupBox";
            this.freqsGroupBox.Size = new System.Drawing.Size(636, 246);
            this.freqsGroupBox.TabIndex = 1;
            this.freqsGroupBox.TabStop = false;
            this.freqsGroupBox.Text = "freqsGroupBox";
            // 
            // freqsList
            // 
            this.freqsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.freqsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.freqsList.FullRowSelect = true;
            this.freqsList.GridLines = true;
            this.freqsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.freqsList.HideSelection = false;
            this.freqsList.Location = new System.Drawing.Point(6, 19);
            this.freqsList.MultiSelect = false;
            this.freqsList.Name = "freqsList";
            this.freqsList.Size = new System.Drawing.Size(624, 221);
            this.freqsList.TabIndex = 0;
            this.freqsList.UseCompatibleStateImageBehavior = false;
            this.freqsList.View = System.Windows.Forms.View.Details;
            this.freqsList.SelectedIndexChanged += new System.EventHandler(this.freqsList_SelectedIndexChanged);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Width = 40;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Width = 600;
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(654, 17);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(118, 23);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bDeleteAppointment
            // 
            this.bDeleteAppointment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDeleteAppointment.Enabled = false;
            this.bDeleteAppointment.Location = new System.Drawing.Point(654, 169);
            this.bDeleteAppointment.Name = "bDeleteAppointment";
            this.bDeleteAppointment.Size = new System.Drawing.Size(118, 23);
            this.bDeleteAppointment.TabIndex = 4;
            this.bDeleteAppointment.Text = "bDeleteAppointment";
            this.bDeleteAppointment.UseVisualStyleBackColor = true;
            this.bDeleteAppointment.Click += new System.EventHandler(this.bDeleteAppointment_Click);
            // 
            // bDeleteFreq
            // 
            this.bDeleteFreq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDeleteFreq.Enabled = false;
            this.bDeleteFreq.Location = new System.Drawing.Point(654, 223);
            this.bDeleteFreq.Name = "bDeleteFreq";
            this.bDeleteFreq.Size = new System.Drawing.Size(118, 23);
            this.bDeleteFreq.TabIndex = 5;
            this.bDeleteFreq.Text = "bDeleteFreq";
            this.bDeleteFreq.UseVisualStyleBackColor = true;
            this.bDeleteFreq.Visible = false;
            // 
            // HistoryForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.bDeleteFreq);
            this.Controls.Add(this.bDeleteAppointment);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.freqsGroupBox);
            this.Controls.Add(this.appointmentGroupBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HistoryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HistoryForm";
            this.appointmentGroupBox.ResumeLayout(false);
            this.freqsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox appointmentGroupBox;
        private System.Windows.Forms.GroupBox freqsGroupBox;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.ListView appointmentList;
        private System.Windows.Forms.ListView freqsList;
        private System.Windows.Forms.Button bDeleteAppointment;
        private System.Windows.Forms.Button bDeleteFreq;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
    }
}
