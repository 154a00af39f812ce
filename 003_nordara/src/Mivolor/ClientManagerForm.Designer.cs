using System.Drawing;
using System.Windows.Forms;

namespace nordara.Mivolor
{
	partial class ClientManagerForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer adds non-visual components, so the check
			// avoids disposing nothing.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientManagerForm));
			this.listGroupBox = new System.Windows.Forms.GroupBox();
			this.ClientListView = new System.Windows.Forms.ListView();
			this.bOK = new System.Windows.Forms.Button();
			this.bRemove = new System.Windows.Forms.Button();
			this.bRestore = new System.Windows.Forms.Button();
			ColumnHeader columnHeader = new System.Windows.Forms.ColumnHeader();

			columnHeader.Width = 2000;

			this.listGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// listGroupBox
			// 
			this.listGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			this.listGroupBox.BackColor = Color.Transparent;
			this.listGroupBox.Controls.Add(this.ClientListView);
			this.listGroupBox.Location = new System.Drawing.Point(12, 28);
			this.listGroupBox.Name = "listGroupBox";
			this.listGroupBox.Size = new System.Drawing.Size(627, 521);
			this.listGroupBox.TabIndex = 0;
			this.listGroupBox.TabStop = false;
			this.listGroupBox.Text = "listGroupBox";
			// 
			// ClientListView
			// 
			this.ClientListView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
									| AnchorStyles.Right)));
			this.ClientListView.Columns.AddRange(new ColumnHeader[] { columnHeader });
			this.ClientListView.FullRowSelect = true;
			this.ClientListView.GridLines = true;
			this.ClientListView.HeaderStyle = ColumnHeaderStyle.None;
			this.ClientListView.HideSelection = false;
			this.ClientListView.Location = new System.Drawing.Point(6, 19);
			this.ClientListView.Name = "ClientListView";
			this.ClientListView.Size = new System.Drawing.Size(615, 496);
			this.ClientListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.ClientListView.TabIndex = 0;
			this.ClientListView.UseCompatibleStateImageBehavior = false;
			this.ClientListView.View = System.Windows.Forms.View.Details;
			// 
			// bOK
			// 
			this.bOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.bOK.Location = new System.Drawing.Point(645, 47);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(127, 23);
			this.bOK.TabIndex = 1;
			this.bOK.Text = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bRemove
			// 
			this.bRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.bRemove.Location = new System.Drawing.Point(645, 105);
			this.bRemove.Name = "bRemove";
			this.bRemove.Size = new System.Drawing.Size(127, 23);
			this.bRemove.TabIndex = 2;
			this.bRemove.Text = "bRemove";
			this.bRemove.UseVisualStyleBackColor = true;
			this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
			// 
			// bRestore
			// 
			this.bRestore.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.bRestore.Location = new System.Drawing.Point(645, 76);
			this.bRestore.Name = "bRestore";
			this.bRestore.Size = new System.Drawing.Size(127, 23);
			this.bRestore.TabIndex = 3;
			this.bRestore.Text = "bRestore";
			this.bRestore.UseVisualStyleBackColor = true;
			this.bRestore.Click += new System.EventHandler(this.bRestore_Click);
			// 
			// ClientManagerForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(161, 220, 251);
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.bRestore);
			this.Controls.Add(this.bRemove);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.listGroupBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "ClientManagerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ClientManagerForm";
			this.listGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.GroupBox listGroupBox;
		/// <summary>
		/// It has one headerless column 2000 pixels wide, so each patient shows as a single line of
		/// text.
		/// </summary>
		private System.Windows.Forms.ListView ClientListView;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bRemove;
		private System.Windows.Forms.Button bRestore;
	}
}
