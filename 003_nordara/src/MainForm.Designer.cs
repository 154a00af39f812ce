namespace nordara
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.miUserFreq = new System.Windows.Forms.ToolStripMenuItem();
            this.miUsers = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeletedPatients = new System.Windows.Forms.ToolStripMenuItem();
            this.miLicence = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.lvPatients = new System.Windows.Forms.ListView();
            this.chFio = new System.Windows.Forms.ColumnHeader();
            this.chSex = new System.Windows.Forms.ColumnHeader();
            this.chBornDate = new System.Windows.Forms.ColumnHeader();
            this.pPatientTools = new System.Windows.Forms.Panel();
            this.bNewPatient = new System.Windows.Forms.Button();
            this.bDeletePatient = new System.Windows.Forms.Button();
            this.bHistory = new System.Windows.Forms.Button();
            this.bExport = new System.Windows.Forms.Button();
            this.bImport = new System.Windows.Forms.Button();
            this.pbSearch = new System.Windows.Forms.PictureBox();
            this.lSearch = new System.Windows.Forms.Label();
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.pTherapy = new System.Windows.Forms.Panel();
            this.lvTherapy = new System.Windows.Forms.ListView();
            this.chFreqName = new System.Windows.Forms.ColumnHeader();
            this.chFreqTime = new System.Windows.Forms.ColumnHeader();
            this.chFreqGroup = new System.Windows.Forms.ColumnHeader();
            this.pTherapyTools = new System.Windows.Forms.Panel();
            this.bAddFreq = new System.Windows.Forms.Button();
            this.bEditFreq = new System.Windows.Forms.Button();
            this.bAddCustomFreq = new System.Windows.Forms.Button();
            this.bRemoveFreq = new System.Windows.Forms.Button();
            this.pbElectrode = new System.Windows.Forms.PictureBox();
            this.pSession = new System.Windows.Forms.Panel();
            this.lNotes = new System.Windows.Forms.Label();
            this.tbNotes = new System.Windows.Forms.TextBox();
            this.bStart = new System.Windows.Forms.Button();
            this.bStop = new System.Windows.Forms.Button();
            this.tmStatus = new System.Windows.Forms.Timer(this.components);
            this.pBottom = new System.Windows.Forms.Panel();
            this.bExit = new System.Windows.Forms.Button();
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.ofdImport = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.pPatientTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch)).BeginInit();
            this.pTherapy.SuspendLayout();
            this.pTherapyTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbElectrode)).BeginInit();
            this.pSession.SuspendLayout();
            this.pBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUserFreq,
            this.miUsers,
            this.miDeletedPatients,
            this.miLicence});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(984, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // miUserFreq
            // 
            this.miUserFreq.Name = "miUserFreq";
            this.miUserFreq.Text = "miUserFreq";
            this.miUserFreq.Click += new System.EventHandler(this.miUserFreq_Click);
            // 
            // miUsers
            // 
            this.miUsers.Name = "miUsers";
            this.miUsers.Text = "miUsers";
            this.miUsers.Click += new System.EventHandler(this.miUsers_Click);
            // 
            // miDeletedPatients
            // 
            this.miDeletedPatients.Name = "miDeletedPatients";
            this.miDeletedPatients.Text = "miDeletedPatients";
            this.miDeletedPatients.Click += new System.EventHandler(this.miDeletedPatients_Click);
            // 
            // miLicence
            // 
            this.miLicence.Name = "miLicence";
            this.miLicence.Text = "miLicence";
            this.miLicence.Click += new System.EventHandler(this.miLicence_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 24);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.lvPatients);
            this.splitContainer.Panel1.Controls.Add(this.pPatientTools);
            this.splitContainer.Panel2.Controls.Add(this.pTherapy);
            this.splitContainer.Size = new System.Drawing.Size(984, 593);
            this.splitContainer.SplitterDistance = 420;
            this.splitContainer.TabIndex = 1;
            // 
            // lvPatients
            // 
            this.lvPatients.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFio,
            this.chSex,
            this.chBornDate});
            this.lvPatients.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvPatients.FullRowSelect = true;
            this.lvPatients.HideSelection = false;
            this.lvPatients.Location = new System.Drawing.Point(0, 76);
            this.lvPatients.Name = "lvPatients";
            this.lvPatients.Size = new System.Drawing.Size(420, 517);
            this.lvPatients.TabIndex = 1;
            this.lvPatients.UseCompatibleStateImageBehavior = false;
            this.lvPatients.View = System.Windows.Forms.View.Details;
            this.lvPatients.SelectedIndexChanged += new System.EventHandler(this.lvPatients_SelectedIndexChanged);
            this.lvPatients.DoubleClick += new System.EventHandler(this.bHistory_Click);
            // 
            // chFio
            // 
            this.chFio.Text = "chFio";
            this.chFio.Width = 230;
            // 
            // chSex
            // 
            this.chSex.Text = "chSex";
            this.chSex.Width = 70;
            // 
            // chBornDate
            // 
            this.chBornDate.Text = "chBornDate";
            this.chBornDate.Width = 100;
            // 
            // pPatientTools
            // 
            this.pPatientTools.Controls.Add(this.bNewPatient);
            this.pPatientTools.Controls.Add(this.bDeletePatient);
            this.pPatientTools.Controls.Add(this.bHistory);
            this.pPatientTools.Controls.Add(this.bExport);
            this.pPatientTools.Controls.Add(this.bImport);
            this.pPatientTools.Controls.Add(this.pbSearch);
            this.pPatientTools.Controls.Add(this.lSearch);
            this.pPatientTools.Controls.Add(this.tbSearch);
            this.pPatientTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.pPatientTools.Location = new System.Drawing.Point(0, 0);
            this.pPatientTools.Name = "pPatientTools";
            this.pPatientTools.Size = new System.Drawing.Size(420, 76);
            this.pPatientTools.TabIndex = 0;
            // 
            // bNewPatient
            // 
            this.bNewPatient.Image = global::nordara.Properties.Resources.Каталог_пациентов;
            this.bNewPatient.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bNewPatient.Location = new System.Drawing.Point(6, 6);
            this.bNewPatient.Name = "bNewPatient";
            this.bNewPatient.Size = new System.Drawing.Size(120, 32);
            this.bNewPatient.TabIndex = 0;
            this.bNewPatient.Text = "bNewPatient";
            this.bNewPatient.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bNewPatient.UseVisualStyleBackColor = true;
            this.bNewPatient.Click += new System.EventHandler(this.bNewPatient_Click);
            // 
            // bDeletePatient
            // 
            this.bDeletePatient.Image = global::nordara.Properties.Resources.Удалить_пациента;
            this.bDeletePatient.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bDeletePatient.Location = new System.Drawing.Point(132, 6);
            this.bDeletePatient.Name = "bDeletePatient";
            this.bDeletePatient.Size = new System.Drawing.Size(90, 32);
            this.bDeletePatient.TabIndex = 1;
            this.bDeletePatient.Text = "bDeletePatient";
            this.bDeletePatient.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bDeletePatient.UseVisualStyleBackColor = true;
            this.bDeletePatient.Click += new System.EventHandler(this.bDeletePatient_Click);
            // 
            // bHistory
            // 
            this.bHistory.Location = new System.Drawing.Point(228, 6);
            this.bHistory.Name = "bHistory";
            this.bHistory.Size = new System.Drawing.Size(90, 32);
            this.bHistory.TabIndex = 2;
            this.bHistory.Text = "bHistory";
            this.bHistory.UseVisualStyleBackColor = true;
            this.bHistory.Click += new System.EventHandler(this.bHistory_Click);
            // 
            // bExport
            // 
            this.bExport.Image = global::nordara.Properties.Resources.Экспорт;
            this.bExport.Location = new System.Drawing.Point(324, 6);
            this.bExport.Name = "bExport";
            this.bExport.Size = new System.Drawing.Size(42, 32);
            this.bExport.TabIndex = 3;
            this.bExport.UseVisualStyleBackColor = true;
            this.bExport.Click += new System.EventHandler(this.bExport_Click);
            // 
            // bImport
            // 
            this.bImport.Image = global::nordara.Properties.Resources.Импорт;
            this.bImport.Location = new System.Drawing.Point(372, 6);
            this.bImport.Name = "bImport";
            this.bImport.Size = new System.Drawing.Size(42, 32);
            this.bImport.TabIndex = 4;
            this.bImport.UseVisualStyleBackColor = true;
            this.bImport.Click += new System.EventHandler(this.bImport_Click);
            // 
            // pbSearch
            // 
            this.pbSearch.Image = global::nordara.Properties.Resources.Лупа;
            this.pbSearch.Location = new System.Drawing.Point(6, 46);
            this.pbSearch.Name = "pbSearch";
            this.pbSearch.Size = new System.Drawing.Size(22, 22);
            this.pbSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbSearch.TabStop = false;
            // 
            // lSearch
            // 
            this.lSearch.BackColor = System.Drawing.Color.Transparent;
            this.lSearch.Location = new System.Drawing.Point(32, 49);
            this.lSearch.Name = "lSearch";
            this.lSearch.Size = new System.Drawing.Size(90, 18);
            this.lSearch.Text = "lSearch";
            // 
            // tbSearch
            // 
            this.tbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSearch.Location = new System.Drawing.Point(132, 46);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(282, 20);
            this.tbSearch.TabIndex = 5;
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // pTherapy
            // 
            this.pTherapy.Controls.Add(this.lvTherapy);
            this.pTherapy.Controls.Add(this.pTherapyTools);
            this.pTherapy.Controls.Add(this.pSession);
            this.pTherapy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pTherapy.Location = new System.Drawing.Point(0, 0);
            this.pTherapy.Name = "pTherapy";
            this.pTherapy.Size = new System.Drawing.Size(560, 593);
            this.pTherapy.TabIndex = 0;
            // 
            // lvTherapy
            // 
            this.lvTherapy.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFreqName,
            this.chFreqTime,
            this.chFreqGroup});
            this.lvTherapy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvTherapy.FullRowSelect = true;
            this.lvTherapy.HideSelection = false;
            this.lvTherapy.Location = new System.Drawing.Point(0, 44);
            this.lvTherapy.MultiSelect = false;
            this.lvTherapy.Name = "lvTherapy";
            this.lvTherapy.Size = new System.Drawing.Size(560, 429);
            this.lvTherapy.TabIndex = 1;
            this.lvTherapy.UseCompatibleStateImageBehavior = false;
            this.lvTherapy.View = System.Windows.Forms.View.Details;
            this.lvTherapy.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvTherapy_ColumnClick);
            this.lvTherapy.SelectedIndexChanged += new System.EventHandler(this.lvTherapy_SelectedIndexChanged);
            this.lvTherapy.DoubleClick += new System.EventHandler(this.bEditFreq_Click);
            // 
            // chFreqName
            // 
            this.chFreqName.Text = "chFreqName";
            this.chFreqName.Width = 260;
            // 
            // chFreqTime
            // 
            this.chFreqTime.Text = "chFreqTime";
            this.chFreqTime.Width = 80;
            // 
            // chFreqGroup
            // 
            this.chFreqGroup.Text = "chFreqGroup";
            this.chFreqGroup.Width = 180;
            // 
            // pTherapyTools
            // 
            this.pTherapyTools.Controls.Add(this.bAddFreq);
            this.pTherapyTools.Controls.Add(this.bEditFreq);
            this.pTherapyTools.Controls.Add(this.bAddCustomFreq);
            this.pTherapyTools.Controls.Add(this.bRemoveFreq);
            this.pTherapyTools.Controls.Add(this.pbElectrode);
            this.pTherapyTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.pTherapyTools.Location = new System.Drawing.Point(0, 0);
            this.pTherapyTools.Name = "pTherapyTools";
            this.pTherapyTools.Size = new System.Drawing.Size(560, 44);
            this.pTherapyTools.TabIndex = 0;
            // 
            // bAddFreq
            // 
            this.bAddFreq.Location = new System.Drawing.Point(6, 6);
            this.bAddFreq.Name = "bAddFreq";
            this.bAddFreq.Size = new System.Drawing.Size(120, 32);
            this.bAddFreq.TabIndex = 0;
            this.bAddFreq.Text = "bAddFreq";
            this.bAddFreq.UseVisualStyleBackColor = true;
            this.bAddFreq.Click += new System.EventHandler(this.bAddFreq_Click);
            // 
            // bEditFreq
            // 
            this.bEditFreq.Location = new System.Drawing.Point(132, 6);
            this.bEditFreq.Name = "bEditFreq";
            this.bEditFreq.Size = new System.Drawing.Size(100, 32);
            this.bEditFreq.TabIndex = 1;
            this.bEditFreq.Text = "bEditFreq";
            this.bEditFreq.UseVisualStyleBackColor = true;
            this.bEditFreq.Click += new System.EventHandler(this.bEditFreq_Click);
            // 
            // bAddCustomFreq
            // 
            this.bAddCustomFreq.Location = new System.Drawing.Point(238, 6);
            this.bAddCustomFreq.Name = "bAddCustomFreq";
            this.bAddCustomFreq.Size = new System.Drawing.Size(110, 32);
            this.bAddCustomFreq.TabIndex = 2;
            this.bAddCustomFreq.Text = "bAddCustomFreq";
            this.bAddCustomFreq.UseVisualStyleBackColor = true;
            this.bAddCustomFreq.Click += new System.EventHandler(this.bAddCustomFreq_Click);
            // 
            // bRemoveFreq
            // 
            this.bRemoveFreq.Image = global::nordara.Properties.Resources.trash_01;
            this.bRemoveFreq.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bRemoveFreq.Location = new System.Drawing.Point(354, 6);
            this.bRemoveFreq.Name = "bRemoveFreq";
            this.bRemoveFreq.Size = new System.Drawing.Size(120, 32);
            this.bRemoveFreq.TabIndex = 3;
            this.bRemoveFreq.Text = "bRemoveFreq";
            this.bRemoveFreq.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bRemoveFreq.UseVisualStyleBackColor = true;
            this.bRemoveFreq.Click += new System.EventHandler(this.bRemoveFreq_Click);
            // 
            // pbElectrode
            // 
            this.pbElectrode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbElectrode.BackColor = System.Drawing.Color.Transparent;
            this.pbElectrode.Location = new System.Drawing.Point(522, 6);
            this.pbElectrode.Name = "pbElectrode";
            this.pbElectrode.Size = new System.Drawing.Size(32, 32);
            this.pbElectrode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbElectrode.TabStop = false;
            // 
            // pSession
            // 
            this.pSession.Controls.Add(this.lNotes);
            this.pSession.Controls.Add(this.tbNotes);
            this.pSession.Controls.Add(this.bStart);
            this.pSession.Controls.Add(this.bStop);
            this.pSession.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pSession.Location = new System.Drawing.Point(0, 473);
            this.pSession.Name = "pSession";
            this.pSession.Size = new System.Drawing.Size(560, 120);
            this.pSession.TabIndex = 2;
            // 
            // lNotes
            // 
            this.lNotes.BackColor = System.Drawing.Color.Transparent;
            this.lNotes.Location = new System.Drawing.Point(6, 6);
            this.lNotes.Name = "lNotes";
            this.lNotes.Size = new System.Drawing.Size(300, 18);
            this.lNotes.Text = "lNotes";
            // 
            // tbNotes
            // 
            this.tbNotes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNotes.Location = new System.Drawing.Point(6, 26);
            this.tbNotes.Multiline = true;
            this.tbNotes.Name = "tbNotes";
            this.tbNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbNotes.Size = new System.Drawing.Size(420, 88);
            this.tbNotes.TabIndex = 0;
            // 
            // bStart
            // 
            this.bStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bStart.Image = global::nordara.Properties.Resources.Новое_обследование;
            this.bStart.Location = new System.Drawing.Point(432, 26);
            this.bStart.Name = "bStart";
            this.bStart.Size = new System.Drawing.Size(122, 44);
            this.bStart.TabIndex = 1;
            this.bStart.UseVisualStyleBackColor = true;
            this.bStart.Click += new System.EventHandler(this.bStart_Click);
            // 
            // bStop
            // 
            this.bStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bStop.Location = new System.Drawing.Point(432, 76);
            this.bStop.Name = "bStop";
            this.bStop.Size = new System.Drawing.Size(122, 38);
            this.bStop.TabIndex = 2;
            this.bStop.Text = "bStop";
            this.bStop.UseVisualStyleBackColor = true;
            this.bStop.Click += new System.EventHandler(this.bStop_Click);
            // 
            // tmStatus
            // 
            this.tmStatus.Interval = 500;
            this.tmStatus.Tick += new System.EventHandler(this.tmStatus_Tick);
            // 
            // pBottom
            // 
            this.pBottom.BackColor = System.Drawing.Color.Transparent;
            this.pBottom.Controls.Add(this.bExit);
            this.pBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pBottom.Location = new System.Drawing.Point(0, 617);
            this.pBottom.Name = "pBottom";
            this.pBottom.Size = new System.Drawing.Size(984, 44);
            this.pBottom.TabIndex = 2;
            // 
            // bExit
            // 
            this.bExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bExit.Image = global::nordara.Properties.Resources.Закрыть;
            this.bExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bExit.Location = new System.Drawing.Point(862, 6);
            this.bExit.Name = "bExit";
            this.bExit.Size = new System.Drawing.Size(110, 32);
            this.bExit.TabIndex = 0;
            this.bExit.Text = "bExit";
            this.bExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bExit.UseVisualStyleBackColor = true;
            this.bExit.Click += new System.EventHandler(this.bExit_Click);
            // 
            // sfdExport
            // 
            this.sfdExport.DefaultExt = "xml";
            this.sfdExport.Filter = "XML (*.xml)|*.xml";
            // 
            // ofdImport
            // 
            this.ofdImport.DefaultExt = "xml";
            this.ofdImport.Filter = "XML (*.xml)|*.xml";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
            this.BackgroundImage = global::nordara.Properties.Resources.frmbkgnd;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(984, 661);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pBottom);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.pPatientTools.ResumeLayout(false);
            this.pPatientTools.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch)).EndInit();
            this.pTherapy.ResumeLayout(false);
            this.pTherapyTools.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbElectrode)).EndInit();
            this.pSession.ResumeLayout(false);
            this.pSession.PerformLayout();
            this.pBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem miUserFreq;
        private System.Windows.Forms.ToolStripMenuItem miUsers;
        private System.Windows.Forms.ToolStripMenuItem miDeletedPatients;
        private System.Windows.Forms.ToolStripMenuItem miLicence;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ListView lvPatients;
        private System.Windows.Forms.ColumnHeader chFio;
        private System.Windows.Forms.ColumnHeader chSex;
        private System.Windows.Forms.ColumnHeader chBornDate;
        private System.Windows.Forms.Panel pPatientTools;
        private System.Windows.Forms.Button bNewPatient;
        private System.Windows.Forms.Button bDeletePatient;
        private System.Windows.Forms.Button bHistory;
        private System.Windows.Forms.Button bExport;
        private System.Windows.Forms.Button bImport;
        private System.Windows.Forms.PictureBox pbSearch;
        private System.Windows.Forms.Label lSearch;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.Panel pTherapy;
        private System.Windows.Forms.ListView lvTherapy;
        private System.Windows.Forms.ColumnHeader chFreqName;
        private System.Windows.Forms.ColumnHeader chFreqTime;
        private System.Windows.Forms.ColumnHeader chFreqGroup;
        private System.Windows.Forms.Panel pTherapyTools;
        private System.Windows.Forms.Button bAddFreq;
        private System.Windows.Forms.Button bEditFreq;
        private System.Windows.Forms.Button bAddCustomFreq;
        private System.Windows.Forms.Button bRemoveFreq;
        private System.Windows.Forms.PictureBox pbElectrode;
        private System.Windows.Forms.Panel pSession;
        private System.Windows.Forms.Label lNotes;
        private System.Windows.Forms.TextBox tbNotes;
        private System.Windows.Forms.Button bStart;
        private System.Windows.Forms.Button bStop;
        private System.Windows.Forms.Timer tmStatus;
        private System.Windows.Forms.Panel pBottom;
        private System.Windows.Forms.Button bExit;
        private System.Windows.Forms.SaveFileDialog sfdExport;
        private System.Windows.Forms.OpenFileDialog ofdImport;
    }
}
