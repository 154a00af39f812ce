namespace nordara
{
    partial class NewPatientForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewPatientForm));
            this.requiredData = new System.Windows.Forms.GroupBox();
            this.cBornDate = new System.Windows.Forms.DateTimePicker();
            this.lBornDate = new System.Windows.Forms.Label();
            this.cSex = new System.Windows.Forms.ComboBox();
            this.lSex = new System.Windows.Forms.Label();
            this.cFIO = new System.Windows.Forms.TextBox();
            this.lFIO = new System.Windows.Forms.Label();
            this.additionData = new System.Windows.Forms.GroupBox();
            this.cPhone = new System.Windows.Forms.TextBox();
            this.cAddress = new System.Windows.Forms.TextBox();
            this.lPhone = new System.Windows.Forms.Label();
            this.lAddress = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.PatientWeight_ComboBox = new System.Windows.Forms.ComboBox();
            this.PatientWeight_Label = new System.Windows.Forms.Label();
            this.PatientGrowth_TextBox = new System.Windows.Forms.TextBox();
            this.PatientGrowth_Label = new System.Windows.Forms.Label();
            this.PatientBlood_ComboBox = new System.Windows.Forms.ComboBox();
            this.PatientBloodLabel = new System.Windows.Forms.Label();
            this.requiredData.SuspendLayout();
            this.additionData.SuspendLayout();
            this.SuspendLayout();
            // 
            // requiredData
            // 
            this.requiredData.BackColor = System.Drawing.Color.Transparent;
            this.requiredData.Controls.Add(this.PatientBlood_ComboBox);
            this.requiredData.Controls.Add(this.PatientBloodLabel);
            this.requiredData.Controls.Add(this.PatientGrowth_TextBox);
            this.requiredData.Controls.Add(this.PatientGrowth_Label);
            this.requiredData.Controls.Add(this.PatientWeight_ComboBox);
            this.requiredData.Controls.Add(this.PatientWeight_Label);
            this.requiredData.Controls.Add(this.cBornDate);
            this.requiredData.Controls.Add(this.lBornDate);
            this.requiredData.Controls.Add(this.cSex);
            this.requiredData.Controls.Add(this.lSex);
            this.requiredData.Controls.Add(this.cFIO);
            this.requiredData.Controls.Add(this.lFIO);
            this.requiredData.ForeColor = System.Drawing.SystemColors.ControlText;
            this.requiredData.Location = new System.Drawing.Point(12, 12);
            this.requiredData.Name = "requiredData";
            this.requiredData.Size = new System.Drawing.Size(334, 272);
            this.requiredData.TabIndex = 0;
            this.requiredData.TabStop = false;
            this.requiredData.Text = "requiredData";
            // 
            // cBornDate
            // 
            this.cBornDate.Location = new System.Drawing.Point(168, 109);
            this.cBornDate.Name = "cBornDate";
            this.cBornDate.Size = new System.Drawing.Size(160, 20);
            this.cBornDate.TabIndex = 5;
            this.cBornDate.ValueChanged += new System.EventHandler(this.cDataChanged);
            // 
            // lBornDate
            // 
            this.lBornDate.AutoSize = true;
            this.lBornDate.BackColor = System.Drawing.Color.Transparent;
            this.lBornDate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lBornDate.Location = new System.Drawing.Point(165, 93);
            this.lBornDate.Name = "lBornDate";
            this.lBornDate.Size = new System.Drawing.Size(54, 13);
            this.lBornDate.TabIndex = 4;
            this.lBornDate.Text = "lBornDate";
            // 
            // cSex
            // 
            this.cSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cSex.FormattingEnabled = true;
            this.cSex.Location = new System.Drawing.Point(6, 109);
            this.cSex.Name = "cSex";
            this.cSex.Size = new System.Drawing.Size(144, 21);
            this.cSex.TabIndex = 3;
            this.cSex.SelectedIndexChanged += new System.EventHandler(this.cDataChanged);
            // 
            // lSex
            // 
            this.lSex.AutoSize = true;
            this.lSex.BackColor = System.Drawing.Color.Transparent;
            this.lSex.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lSex.Location = new System.Drawing.Point(6, 93);
            this.lSex.Name = "lSex";
            this.lSex.Size = new System.Drawing.Size(27, 13);
            this.lSex.TabIndex = 2;
            this.lSex.Text = "lSex";
            // 
            // cFIO
            // 
            this.cFIO.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cFIO.Location = new System.Drawing.Point(6, 46);
            this.cFIO.Name = "cFIO";
            this.cFIO.Size = new System.Drawing.Size(322, 20);
            this.cFIO.TabIndex = 1;
            this.cFIO.TextChanged += new System.EventHandler(this.cDataChanged);
            // 
            // lFIO
            // 
            this.lFIO.AutoSize = true;
            this.lFIO.BackColor = System.Drawing.Color.Transparent;
            this.lFIO.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lFIO.Location = new System.Drawing.Point(6, 30);
            this.lFIO.Name = "lFIO";
            this.lFIO.Size = new System.Drawing.Size(26, 13);
            this.lFIO.TabIndex = 0;
            this.lFIO.Text = "lFIO";
            // 
            // additionData
            // 
            this.additionData.BackColor = System.Drawing.Color.Transparent;
            this.additionData.Controls.Add(this.cPhone);
            this.additionData.Controls.Add(this.cAddress);
            this.additionData.Controls.Add(this.lPhone);
            this.additionData.Controls.Add(this.lAddress);
            this.additionData.ForeColor = System.Drawing.SystemColors.ControlText;
            this.additionData.Location = new System.Drawing.Point(12, 307);
            this.additionData.Name = "additionData";
            this.additionData.Size = new System.Drawing.Size(334, 184);
            this.additionData.TabIndex = 1;
            this.additionData.TabStop = false;
            this.additionData.Text = "additionData";
            // 
            // cPhone
            // 
            this.cPhone.Location = new System.Drawing.Point(6, 148);
            this.cPhone.Name = "cPhone";
            this.cPhone.Size = new System.Drawing.Size(322, 20);
            this.cPhone.TabIndex = 3;
            this.cPhone.TextChanged += new System.EventHandler(this.cDataChanged);
            // 
            // cAddress
            // 
            this.cAddress.Location = new System.Drawing.Point(6, 45);
            this.cAddress.Multiline = true;
            this.cAddress.Name = "cAddress";
            this.cAddress.Size = new System.Drawing.Size(322, 61);
            this.cAddress.TabIndex = 1;
            this.cAddress.TextChanged += new System.EventHandler(this.cDataChanged);
            // 
            // lPhone
            // 
            this.lPhone.AutoSize = true;
            this.lPhone.BackColor = System.Drawing.Color.Transparent;
            this.lPhone.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lPhone.Location = new System.Drawing.Point(3, 132);
            this.lPhone.Name = "lPhone";
            this.lPhone.Size = new System.Drawing.Size(40, 13);
            this.lPhone.TabIndex = 2;
            this.lPhone.Text = "lPhone";
            // 
            // lAddress
            // 
            this.lAddress.AutoSize = true;
            this.lAddress.BackColor = System.Drawing.Color.Transparent;
            this.lAddress.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lAddress.Location = new System.Drawing.Point(6, 29);
            this.lAddress.Name = "lAddress";
            this.lAddress.Size = new System.Drawing.Size(47, 13);
            this.lAddress.TabIndex = 0;
            this.lAddress.Text = "lAddress";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Enabled = false;
            this.bOK.Location = new System.Drawing.Point(352, 17);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(118, 23);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(352, 46);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(118, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // PatientWeight_ComboBox
            // 
            this.PatientWeight_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PatientWeight_ComboBox.FormattingEnabled = true;
            this.PatientWeight_ComboBox.Location = new System.Drawing.Point(117, 152);
            this.PatientWeight_ComboBox.Name = "PatientWeight_ComboBox";
            this.PatientWeight_ComboBox.Size = new System.Drawing.Size(211, 21);
            this.PatientWeight_ComboBox.TabIndex = 7;
            this.PatientWeight_ComboBox.SelectedIndexChanged += new System.EventHandler(this.cDataChanged);
            // 
            // PatientWeight_Label
            // 
            this.PatientWeight_Label.AutoSize = true;
            this.PatientWeight_Label.BackColor = System.Drawing.Color.Transparent;
            this.PatientWeight_Label.Location = new System.Drawing.Point(6, 155);
            this.PatientWeight_Label.Name = "PatientWeight_Label";
            this.PatientWeight_Label.Size = new System.Drawing.Size(106, 13);
            this.PatientWeight_Label.TabIndex = 6;
            this.PatientWeight_Label.Text = "PatientWeight_Label";
            // 
            // PatientGrowth_TextBox
            // 
            this.PatientGrowth_TextBox.Location = new System.Drawing.Point(117, 190);
            this.PatientGrowth_TextBox.Name = "PatientGrowth_TextBox";
            this.PatientGrowth_TextBox.Size = new System.Drawing.Size(211, 20);
            this.PatientGrowth_TextBox.TabIndex = 9;
            this.PatientGrowth_TextBox.TextChanged += new System.EventHandler(this.cDataChanged);
            // 
            // PatientGrowth_Label
            // 
            this.PatientGrowth_Label.AutoSize = true;
            this.PatientGrowth_Label.BackColor = System.Drawing.Color.Transparent;
            this.PatientGrowth_Label.Location = new System.Drawing.Point(6, 193);
            this.PatientGrowth_Label.Name = "PatientGrowth_Label";
            this.PatientGrowth_Label.Size = new System.Drawing.Size(106, 13);
            this.PatientGrowth_Label.TabIndex = 8;
            this.PatientGrowth_Label.Text = "PatientGrowth_Label";
            // 
            // PatientBlood_ComboBox
            // 
            this.PatientBlood_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PatientBlood_ComboBox.FormattingEnabled = true;
            this.PatientBlood_ComboBox.Location = new System.Drawing.Point(117, 227);
            this.PatientBlood_ComboBox.Name = "PatientBlood_ComboBox";
            this.PatientBlood_ComboBox.Size = new System.Drawing.Size(211, 21);
            this.PatientBlood_ComboBox.TabIndex = 11;
            this.PatientBlood_ComboBox.SelectedIndexChanged += new System.EventHandler(this.cDataChanged);
            // 
            // PatientBloodLabel
            // 
            this.PatientBloodLabel.AutoSize = true;
            this.PatientBloodLabel.BackColor = System.Drawing.Color.Transparent;
            this.PatientBloodLabel.Location = new System.Drawing.Point(6, 230);
            this.PatientBloodLabel.Name = "PatientBloodLabel";
            this.PatientBloodLabel.Size = new System.Drawing.Size(93, 13);
            this.PatientBloodLabel.TabIndex = 10;
            this.PatientBloodLabel.Text = "PatientBloodLabel";
            // 
            // NewPatientForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(479, 508);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.additionData);
            this.Controls.Add(this.requiredData);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "NewPatientForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NewPatientForm";
            this.requiredData.ResumeLayout(false);
            this.requiredData.PerformLayout();
            this.additionData.ResumeLayout(false);
            this.additionData.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox requiredData;
        private System.Windows.Forms.DateTimePicker cBornDate;
        private System.Windows.Forms.Label lBornDate;
        private System.Windows.Forms.ComboBox cSex;
        private System.Windows.Forms.Label lSex;
        private System.Windows.Forms.TextBox cFIO;
        private System.Windows.Forms.Label lFIO;
        private System.Windows.Forms.GroupBox additionData;
        private System.Windows.Forms.TextBox cPhone;
        private System.Windows.Forms.TextBox cAddress;
        private System.Windows.Forms.Label lPhone;
        private System.Windows.Forms.Label lAddress;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.ComboBox PatientBlood_ComboBox;
        private System.Windows.Forms.Label PatientBloodLabel;
        private System.Windows.Forms.TextBox PatientGrowth_TextBox;
        private System.Windows.Forms.Label PatientGrowth_Label;
        private System.Windows.Forms.ComboBox PatientWeight_ComboBox;
        private System.Windows.Forms.Label PatientWeight_Label;
    }
}
