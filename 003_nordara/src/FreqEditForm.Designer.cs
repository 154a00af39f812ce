namespace nordara
{
    partial class FreqEditForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FreqEditForm));
            this.lFreqName = new System.Windows.Forms.Label();
            this.tbFreqName = new System.Windows.Forms.TextBox();
            this.lFreqFrom = new System.Windows.Forms.Label();
            this.tbFreqFrom = new System.Windows.Forms.TextBox();
            this.tbFreqTo = new System.Windows.Forms.TextBox();
            this.lFreqTo = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lFreqName
            // 
            this.lFreqName.AutoSize = true;
            this.lFreqName.BackColor = System.Drawing.Color.Transparent;
            this.lFreqName.Location = new System.Drawing.Point(12, 18);
            this.lFreqName.Name = "lFreqName";
            this.lFreqName.Size = new System.Drawing.Size(58, 13);
            this.lFreqName.TabIndex = 0;
            this.lFreqName.Text = "lFreqName";
            // 
            // tbFreqName
            // 
            this.tbFreqName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFreqName.Location = new System.Drawing.Point(15, 34);
            this.tbFreqName.Name = "tbFreqName";
            this.tbFreqName.Size = new System.Drawing.Size(343, 20);
            this.tbFreqName.TabIndex = 1;
            // 
            // lFreqFrom
            // 
            this.lFreqFrom.AutoSize = true;
            this.lFreqFrom.BackColor = System.Drawing.Color.Transparent;
            this.lFreqFrom.Location = new System.Drawing.Point(12, 76);
            this.lFreqFrom.Name = "lFreqFrom";
            this.lFreqFrom.Size = new System.Drawing.Size(53, 13);
            this.lFreqFrom.TabIndex = 2;
            this.lFreqFrom.Text = "lFreqFrom";
            // 
            // tbFreqFrom
            // 
            this.tbFreqFrom.Location = new System.Drawing.Point(15, 92);
            this.tbFreqFrom.Name = "tbFreqFrom";
            this.tbFreqFrom.Size = new System.Drawing.Size(100, 20);
            this.tbFreqFrom.TabIndex = 3;
            // 
            // tbFreqTo
            // 
            this.tbFreqTo.Location = new System.Drawing.Point(134, 92);
            this.tbFreqTo.Name = "tbFreqTo";
            this.tbFreqTo.Size = new System.Drawing.Size(100, 20);
            this.tbFreqTo.TabIndex = 5;
            // 
            // lFreqTo
            // 
            this.lFreqTo.AutoSize = true;
            this.lFreqTo.BackColor = System.Drawing.Color.Transparent;
            this.lFreqTo.Location = new System.Drawing.Point(131, 76);
            this.lFreqTo.Name = "lFreqTo";
            this.lFreqTo.Size = new System.Drawing.Size(43, 13);
            this.lFreqTo.TabIndex = 4;
            this.lFreqTo.Text = "lFreqTo";
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(376, 32);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(96, 23);
            this.bOK.TabIndex = 6;
            this.bOK.Text = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(376, 61);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(96, 23);
            this.bCancel.TabIndex = 7;
            this.bCancel.Text = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // FreqEditForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(484, 131);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.tbFreqTo);
            this.Controls.Add(this.lFreqTo);
            this.Controls.Add(this.tbFreqFrom);
            this.Controls.Add(this.lFreqFrom);
            this.Controls.Add(this.tbFreqName);
            this.Controls.Add(this.lFreqName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FreqEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FreqEditForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lFreqName;
        private System.Windows.Forms.TextBox tbFreqName;
        private System.Windows.Forms.Label lFreqFrom;
        private System.Windows.Forms.TextBox tbFreqFrom;
        private System.Windows.Forms.TextBox tbFreqTo;
        private System.Windows.Forms.Label lFreqTo;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
    }
}
