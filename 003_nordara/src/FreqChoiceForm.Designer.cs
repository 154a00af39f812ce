namespace nordara {
    using System.Drawing;
    using System.Windows.Forms;

    partial class FreqChoiceForm {

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            ColumnHeader columnHeader;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FreqChoiceForm));
            this.FreqListGroupBox = new GroupBox();
            this.tbFilter = new TextBox();
            this.FreqListView = new ListView();
            this.lFreqList = new Label();
            this.FreqGroupComboBox = new ComboBox();
            this.lFreqGroup = new Label();
            this.FreqInfoGroupBox = new GroupBox();
            this.cbFreqType = new ComboBox();
            this.tbFreqTime = new TextBox();
            this.lFreqTime = new Label();
            this.lFreqType = new Label();
            this.FreqEndTextBox = new TextBox();
            this.FreqStartTextBox = new TextBox();
            this.lFrequency = new Label();
            this.FreqNameTextBox = new TextBox();
            this.lFreqName = new Label();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.lSearch = new Label();
            columnHeader = new ColumnHeader();
            this.FreqListGroupBox.SuspendLayout();
            this.FreqInfoGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader
            // 
            columnHeader.Width = 600;
            // 
            // FreqListGroupBox
            // 
            this.FreqListGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.FreqListGroupBox.BackColor = Color.Transparent;
            this.FreqListGroupBox.Controls.Add(this.lSearch);
            this.FreqListGroupBox.Controls.Add(this.tbFilter);
            this.FreqListGroupBox.Controls.Add(this.FreqListView);
            this.FreqListGroupBox.Controls.Add(this.lFreqList);
            this.FreqListGroupBox.Controls.Add(this.FreqGroupComboBox);
            this.FreqListGroupBox.Controls.Add(this.lFreqGroup);
            this.FreqListGroupBox.ForeColor = SystemColors.ControlText;
            this.FreqListGroupBox.Location = new Point(12, 12);
            this.FreqListGroupBox.Name = "FreqListGroupBox";
            this.FreqListGroupBox.Size = new Size(289, 299);
            this.FreqListGroupBox.TabIndex = 0;
            this.FreqListGroupBox.TabStop = false;
            this.FreqListGroupBox.Text = "FreqListGroupBox";
            // 
            // tbFilter
            // 
            this.tbFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFilter.Location = new Point(79, 273);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new Size(204, 20);
            this.tbFilter.TabIndex = 4;
            this.tbFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            // 
            // FreqListView
            // 
            this.FreqListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.FreqListView.Columns.AddRange(new ColumnHeader[] { columnHeader });
            this.FreqListView.FullRowSelect = true;
            this.FreqListView.GridLines = true;
            this.FreqListView.HeaderStyle = ColumnHeaderStyle.None;
            this.FreqListView.HideSelection = false;
            this.FreqListView.Location = new Point(6, 95);
            this.FreqListView.MultiSelect = false;
            this.FreqListView.Name = "FreqListView";
            this.FreqListView.Size = new Size(277, 172);
            this.FreqListView.Sorting = SortOrder.Ascending;
            this.FreqListView.TabIndex = 3;
            this.FreqListView.UseCompatibleStateImageBehavior = false;
            this.FreqListView.View = View.Details;
            this.FreqListView.SelectedIndexChanged += new System.EventHandler(this.FreqListView_SelectedIndexChanged);
            // 
            // lFreqList
            // 
            this.lFreqList.AutoSize = true;
            this.lFreqList.BackColor = Color.Transparent;
            this.lFreqList.ForeColor = SystemColors.ControlText;
            this.lFreqList.Location = new Point(6, 79);
            this.lFreqList.Name = "lFreqList";
            this.lFreqList.Size = new Size(46, 13);
            this.lFreqList.TabIndex = 2;
            this.lFreqList.Text = "lFreqList";
            // 
            // FreqGroupComboBox
            // 
            this.FreqGroupComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.FreqGroupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.FreqGroupComboBox.FormattingEnabled = true;
            this.FreqGroupComboBox.Location = new Point(6, 42);
            this.FreqGroupComboBox.Name = "FreqGroupComboBox";
            this.FreqGroupComboBox.Size = new Size(277, 21);
            this.FreqGroupComboBox.TabIndex = 1;
            this.FreqGroupComboBox.SelectedIndexChanged += new System.EventHandler(this.FreqGroupComboBox_SelectedIndexChanged);
            // 
            // lFreqGroup
            // 
            this.lFreqGroup.AutoSize = true;
            this.lFreqGroup.BackColor = Color.Transparent;
            this.lFreqGroup.ForeColor = SystemColors.ControlText;
            this.lFreqGroup.Location = new Point(6, 26);
            this.lFreqGroup.Name = "lFreqGroup";
            this.lFreqGroup.Size = new Size(59, 13);
            this.lFreqGroup.TabIndex = 0;
            this.lFreqGroup.Text = "lFreqGroup";
            // 
            // FreqInfoGroupBox
            // 
            this.FreqInfoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.FreqInfoGroupBox.BackColor = Color.Transparent;
            this.FreqInfoGroupBox.Controls.Add(this.cbFreqType);
            this.FreqInfoGroupBox.Controls.Add(this.tbFreqTime);
            this.FreqInfoGroupBox.Controls.Add(this.lFreqTime);
            this.FreqInfoGroupBox.Controls.Add(this.lFreqType);
            this.FreqInfoGroupBox.Controls.Add(this.FreqEndTextBox);
            this.FreqInfoGroupBox.Controls.Add(this.FreqStartTextBox);
            this.FreqInfoGroupBox.Controls.Add(this.lFrequency);
            this.FreqInfoGroupBox.Controls.Add(this.FreqNameTextBox);
            this.FreqInfoGroupBox.Controls.Add(this.lFreqName);
            this.FreqInfoGroupBox.ForeColor = SystemColors.ControlText;
            this.FreqInfoGroupBox.Location = new Point(307, 12);
            this.FreqInfoGroupBox.Name = "FreqInfoGroupBox";
            this.FreqInfoGroupBox.Size = new Size(265, 299);
            this.FreqInfoGroupBox.TabIndex = 3;
            this.FreqInfoGroupBox.TabStop = false;
            this.FreqInfoGroupBox.Text = "FreqInfoGroupBox";
            // 
            // cbFreqType
            // 
            this.cbFreqType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFreqType.FormattingEnabled = true;
            this.cbFreqType.Location = new Point(6, 172);
            this.cbFreqType.Name = "cbFreqType";
            this.cbFreqType.Size = new Size(186, 21);
            this.cbFreqType.TabIndex = 9;
            // 
            // tbFreqTime
            // 
            this.tbFreqTime.Location = new Point(6, 225);
            this.tbFreqTime.Name = "tbFreqTime";
            this.tbFreqTime.Size = new Size(90, 20);
            this.tbFreqTime.TabIndex = 8;
            // 
            // lFreqTime
            // 
            this.lFreqTime.AutoSize = true;
            this.lFreqTime.BackColor = Color.Transparent;
            this.lFreqTime.ForeColor = SystemColors.ControlText;
            this.lFreqTime.Location = new Point(6, 209);
            this.lFreqTime.Name = "lFreqTime";
            this.lFreqTime.Size = new Size(53, 13);
            this.lFreqTime.TabIndex = 7;
            this.lFreqTime.Text = "lFreqTime";
            // 
            // lFreqType
            // 
            this.lFreqType.AutoSize = true;
            this.lFreqType.BackColor = Color.Transparent;
            this.lFreqType.ForeColor = SystemColors.ControlText;
            this.lFreqType.Location = new Point(6, 156);
            this.lFreqType.Name = "lFreqType";
            this.lFreqType.Size = new Size(54, 13);
            this.lFreqType.TabIndex = 5;
            this.lFreqType.Text = "lFreqType";
            // 
            // FreqEndTextBox
            // 
            this.FreqEndTextBox.Location = new Point(102, 122);
            this.FreqEndTextBox.Name = "FreqEndTextBox";
            this.FreqEndTextBox.ReadOnly = true;
            this.FreqEndTextBox.Size = new Size(90, 20);
            this.FreqEndTextBox.TabIndex = 4;
            // 
            // FreqStartTextBox
            // 
            this.FreqStartTextBox.Location = new Point(6, 122);
            this.FreqStartTextBox.Name = "FreqStartTextBox";
            this.FreqStartTextBox.ReadOnly = true;
            this.FreqStartTextBox.Size = new Size(90, 20);
            this.FreqStartTextBox.TabIndex = 3;
            // 
            // lFrequency
            // 
            this.lFrequency.AutoSize = true;
            this.lFrequency.BackColor = Color.Transparent;
            this.lFrequency.ForeColor = SystemColors.ControlText;
            this.lFrequency.Location = new Point(6, 106);
            this.lFrequency.Name = "lFrequency";
            this.lFrequency.Size = new Size(59, 13);
            this.lFrequency.TabIndex = 2;
            this.lFrequency.Text = "lFrequency";
            // 
            // FreqNameTextBox
            // 
            this.FreqNameTextBox.Location = new Point(6, 42);
            this.FreqNameTextBox.Multiline = true;
            this.FreqNameTextBox.Name = "FreqNameTextBox";
            this.FreqNameTextBox.ReadOnly = true;
            this.FreqNameTextBox.Size = new Size(253, 49);
            this.FreqNameTextBox.TabIndex = 1;
            // 
            // lFreqName
            // 
            this.lFreqName.AutoSize = true;
            this.lFreqName.BackColor = Color.Transparent;
            this.lFreqName.ForeColor = SystemColors.ControlText;
            this.lFreqName.Location = new Point(6, 26);
            this.lFreqName.Name = "lFreqName";
            this.lFreqName.Size = new Size(58, 13);
            this.lFreqName.TabIndex = 0;
            this.lFreqName.Text = "lFreqName";
            // 
            // bOK
            // 
            this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bOK.Location = new Point(416, 326);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(75, 23);
            this.bOK.TabIndex = 1;
            this.bOK.Text = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(497, 326);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 23);
            this.bCancel.TabIndex = 2;
            this.bCancel.Text = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // lSearch
            // 
            this.lSearch.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lSearch.AutoSize = true;
            this.lSearch.BackColor = Color.Transparent;
            this.lSearch.ForeColor = SystemColors.ControlText;
            this.lSearch.Location = new Point(6, 276);
            this.lSearch.Name = "lSearch";
            this.lSearch.Size = new Size(43, 13);
            this.lSearch.TabIndex = 5;
            this.lSearch.Text = "lSearch";
            // 
            // FreqChoiceForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(161, 220, 251);
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(584, 361);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.FreqInfoGroupBox);
            this.Controls.Add(this.FreqListGroupBox);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(600, 400);
            this.Name = "FreqChoiceForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FreqChoiceForm";
            this.FreqListGroupBox.ResumeLayout(false);
            this.FreqListGroupBox.PerformLayout();
            this.FreqInfoGroupBox.ResumeLayout(false);
            this.FreqInfoGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private GroupBox FreqListGroupBox;
        private GroupBox FreqInfoGroupBox;
        private Button bOK;
        private Button bCancel;
        private ListView FreqListView;
        private Label lFreqList;
        private ComboBox FreqGroupComboBox;
        private Label lFreqGroup;
        private Label lFrequency;
        private TextBox FreqNameTextBox;
        private Label lFreqName;
        private TextBox FreqEndTextBox;
        private TextBox FreqStartTextBox;
        private TextBox tbFreqTime;
        private Label lFreqTime;
        private Label lFreqType;
        private ComboBox cbFreqType;
        private TextBox tbFilter;
        private Label lSearch;
    }
}
