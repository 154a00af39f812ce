/*
 * Dialog that lets the user pick a catalogue or user frequency, adjust its type and time (and its
 * range for user frequencies), and hand it back through SelectedFreq with DialogResult.OK. OnLoad
 * fills the labels, the type choices and the group list; OnShown restores a preset SelectedFreq by
 * selecting its group, which reloads the list, and then its list item. Selecting an item sets
 * SelectedFreq, and FillFreqData copies it into the editors, whose handlers write type and time
 * straight back onto that Freq. Typing in the search box restarts a 250 ms timer, after which
 * FilterList searches by name across all groups.
 */
namespace nordara {
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using EvroRix.Localization;
    using iolib;

    public partial class FreqChoiceForm : Form {

        #region Properties

        /// <summary>
        /// Set by the caller to preselect an entry, replaced on each list selection, and read after
        /// OK.
        /// </summary>
        public Freq SelectedFreq { get; set; }

        /// <summary>
        /// The single pending search timer; each keystroke replaces it.
        /// </summary>
        private Timer FilterTimer { get; set; }

        #endregion

        #region Constructor

        public FreqChoiceForm() {
            this.InitializeComponent();

            this.BackColor = Parameters.BackColor;

            // Starts as Cancel; only bOK_Click changes it to OK.
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Runs before OnShown so cbFreqType has its items when OnShown sets SelectedIndex; no
            // group is selected yet, so the list stays empty.
            this.InitLanguageData();

            this.LoadGroupList(this.FreqGroupComboBox);
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            if (this.SelectedFreq == null) {
                return;
            }
            Freq freq = this.SelectedFreq;

            foreach (SubGroupListItem item in this.FreqGroupComboBox.Items) {
                if (item.ID != freq.GroupId) {
                    continue;
                }
                // Setting SelectedItem raises SelectedIndexChanged, which reloads FreqListView at
                // once, so the next loop searches this group's items; a user frequency (GroupId
                // Guid.Empty) matches the first entry.
                this.FreqGroupComboBox.SelectedItem = item;
                break;
            }

            foreach (ListViewItem item in this.FreqListView.Items)
            {
                if (((Freq)item.Tag).ID != freq.ID)
                {
                    continue;
                }
                // Clearing and selecting raise FreqListView_SelectedIndexChanged, so SelectedFreq
                // becomes the list item's Freq while the local freq keeps the caller's values,
                // which the lines below copy into the editors.
                this.FreqListView.SelectedItems.Clear();
                item.Selected = true;
                this.FreqListView.EnsureVisible(item.Index);
                break;
            }

            // A frequency that is not from the catalogue (a user frequency or a custom range) shows
            // its stored range here.
            if (!Freq.Cache.ContainsKey(freq.ID)) {
                this.FreqStartTextBox.Text = freq.Start.ToString();
                this.FreqEndTextBox.Text = freq.End.ToString();
            }

            // Type is used directly as an index, so it must be within cbFreqType's items (0 to 2,
            // or 0 to 10 for BinaryPersonal); ComboBox throws ArgumentOutOfRangeException
            // otherwise.
            this.cbFreqType.SelectedIndex = freq.Type;
            this.tbFreqTime.Text = freq.Time.ToString();
        }
        #endregion

        #region Language & UI

        private void InitLanguageData() {
            this.Text = Language.GetInterfaceString("FreqChoiceForm");

            this.FreqListGroupBox.Text = Language.GetInterfaceString("FreqListGroupBox");
            this.lFreqGroup.Text = Language.GetInterfaceString("lFreqGroup");
            this.lFreqList.Text = Language.GetInterfaceString("lFreqList");
            this.lSearch.Text = Language.GetInterfaceString("Search");

            this.FreqInfoGroupBox.Text = Language.GetInterfaceString("FreqInfoGroupBox");
            this.lFreqName.Text = Language.GetInterfaceString("lFreqName");
            this.lFrequency.Text = Language.GetInterfaceString("lFrequency");
            this.lFreqTime.Text = Language.GetInterfaceString("FreqTime");

            this.bOK.Text = Language.GetInterfaceString("bOK");
            this.bCancel.Text = Language.GetInterfaceString("bCancel");

            this.lFreqType.Text = Language.GetInterfaceString("SignalType");
            if ((Device.Instance.Description.Type == DeviceDescription.InterfaceType.BinaryPlazma) ||
                (Device.Instance.Description.Type == DeviceDescription.InterfaceType.BinaryPersonal))
            {
                this.lFreqType.Text = Language.GetInterfaceString("Plazma_Distance");
            }

            if (Device.Instance.Description.Type != DeviceDescription.InterfaceType.BinaryPersonal)
            {
                // These three entries give indices 0 to 2, the values GetFreqTypeByGroup returns.
                this.cbFreqType.Items.Add(Language.GetInterfaceString("SignalType_01"));
                this.cbFreqType.Items.Add(Language.GetInterfaceString("SignalType_02"));
                this.cbFreqType.Items.Add(Language.GetInterfaceString("SignalType_03"));
            } else
            {
                // BinaryPersonal offers eleven distance choices, 2 through 22, so the selected index runs
                // 0 to 10.
                for (int i = 1; i <= 11; i++)
                {
                    this.cbFreqType.Items.Add((2 * i).ToString());
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The first entry, with ID Guid.Empty, is the user frequency group that
        /// FreqGroupComboBox_SelectedIndexChanged and OnShown test for; every entry gets SubGroupID
        /// Guid.Empty, so the sub-group check in the list handler keeps every frequency.
        /// </summary>
        private void LoadGroupList(ComboBox list) {
            var groups = FreqGroup.GetValidFreqGroupList();
            list.Items.Clear();
            list.Items.Add(new SubGroupListItem() {
                ID = Guid.Empty,
                SubGroupID = Guid.Empty,
                Name = Language.GetInterfaceString("UserFreqGroup")
            });
            foreach (var group in groups) {
                list.Items.Add(new SubGroupListItem() {
                    ID = group.ID,
                    SubGroupID = Guid.Empty,
                    Name = group.Name
                });
            }
        }

        private void FreqGroupComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            // Cleared first so a null selection leaves an empty list; FilterList calls this with
            // null arguments to restore the group view.
            this.FreqListView.Items.Clear();

            if (this.FreqGroupComboBox.SelectedItem == null) {
                return;
            }
            SubGroupListItem selectedItem = (SubGroupListItem)this.FreqGroupComboBox.SelectedItem;

            List<ListViewItem> items = new List<ListViewItem>();
            if (selectedItem.ID != Guid.Empty) {
                foreach (var freq in FreqGroup.GetFreqList(selectedItem.ID)) {
                    // Keeps a frequency when the entry has no sub-group or the sub-groups match.
                    if (!((selectedItem.SubGroupID != Guid.Empty) && (selectedItem.SubGroupID != freq.SubGroupId))) {
                        // Replaces whatever Type the loaded Freq carried with the group-based
                        // value.
                        freq.Type = this.GetFreqTypeByGroup(freq.GroupId);
                        items.Add(new ListViewItem() {
                            Text = freq.Name,
                            Tag = freq
                        });
                    }
                }
            } else {
                // User frequencies are wrapped in new Freq objects with GroupId Guid.Empty, which
                // FillFreqData uses to make the range editable and to show Name_Internal.
                foreach (var freq in UserFreq.GetList()) {
                    Freq newFreq = new Freq() {
                        ID = freq.Id,
                        GroupId = Guid.Empty,
                        Start = freq.Start,
                        End = freq.End,
                        Name_Internal = freq.Name,
                        Type = this.GetFreqTypeByGroup(Guid.Empty)
                    };
                    items.Add(new ListViewItem() {
                        Text = newFreq.Name_Internal,
                        Tag = newFreq
                    });
                }
            }

            this.FreqListView.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Maps two fixed group IDs to combo indices; any other group, including Guid.Empty for
        /// user frequencies, gets 1.
        /// </summary>
        int GetFreqTypeByGroup(Guid groupId) {
            if (groupId == new Guid("b0926b50-8167-4eb9-81ee-49f20e861ad3")) {
                return 0; //Имп.ток
            }
            if (groupId == new Guid("68d6aecc-d5ec-48ff-a98f-ff61dfbf6034")) {
                return 2; //Пласма
            } 
            return 1;
        }

        private void FilterList() {
            // Matching is a case-insensitive substring test; whitespace-only text counts as empty
            // and restores the current group's list.
            string filter = this.tbFilter.Text.Trim().ToLower();

            if (String.IsNullOrEmpty(filter)) {
                this.FreqGroupComboBox_SelectedIndexChanged(null, null);
                return;
            }

            var freqList = new List<Freq>();
            // Reads the database on each search rather than using Freq.Cache, and ignores the
            // selected group; catalogue entries match on the localized Name, user entries on their
            // stored name.
            Freq[] systemFreqs = Freq.GetList();
            IEnumerable<UserFreq> userFreqs = UserFreq.GetList();

            foreach (var freq in systemFreqs) {
                if (freq.Name.ToLower().Contains(filter)) {
                    freqList.Add(freq);
                }
            }

            foreach (var freq in userFreqs) {
                if (freq.Name.ToLower().Contains(filter)) {
                    freqList.Add(new Freq() {
                        ID = freq.Id,
                        GroupId = Guid.Empty,
                        Start = freq.Start,
                        End = freq.End,
                        Name_Internal = freq.Name
                    });
                }
            }

            List<ListViewItem> items = new List<ListViewItem>();
            foreach (var freq in freqList) {
                // Catalogue types also come from the group here rather than the database column;
                // user entries get 1.
                freq.Type = this.GetFreqTypeByGroup(freq.GroupId);
                items.Add(new ListViewItem() {
                    Text = freq.Name,
                    Tag = freq
                });
            }

            this.FreqListView.Items.Clear();
            this.FreqListView.Items.AddRange(items.ToArray());
        }

        private void FreqListView_SelectedIndexChanged(object sender, EventArgs e) {
            // MultiSelect is off, so the count is 0 or 1; deselecting sets null.
            this.SelectedFreq = this.FreqListView.SelectedItems.Count == 1 ?
            (Freq)this.FreqListView.SelectedItems[0].Tag : null;

            this.FillFreqData();
        }

        private void FillFreqData() {
            // Handlers are detached so the assignments below do not write back; they are
            // reattached only when a Freq is selected.
            this.tbFreqTime.TextChanged -= TbFreqTime_TextChanged;
            this.cbFreqType.SelectedIndexChanged -= CbFreqType_SelectedIndexChanged;
            // Only user frequencies (GroupId Guid.Empty) get an editable range.
            this.FreqStartTextBox.ReadOnly = (SelectedFreq == null) || (this.SelectedFreq.GroupId != Guid.Empty);
            this.FreqEndTextBox.ReadOnly = (this.SelectedFreq == null) || (this.SelectedFreq.GroupId != Guid.Empty);

            if (this.SelectedFreq != null) {
                this.FreqNameTextBox.Text = (this.SelectedFreq.GroupId != Guid.Empty) ? 
                    this.SelectedFreq.Name : this.SelectedFreq.Name_Internal;
                this.FreqStartTextBox.Text = this.SelectedFreq.Start.ToString(CultureInfo.InvariantCulture);
                this.FreqEndTextBox.Text = this.SelectedFreq.End.ToString(CultureInfo.InvariantCulture);
                this.cbFreqType.SelectedIndex = this.SelectedFreq.Type;
                this.tbFreqTime.Text = this.SelectedFreq.Time.ToString();
                this.cbFreqType.SelectedIndexChanged += CbFreqType_SelectedIndexChanged;

                this.tbFreqTime.TextChanged += TbFreqTime_TextChanged;

            } else {
                this.FreqNameTextBox.Text = this.FreqStartTextBox.Text = this.FreqEndTextBox.Text = String.Empty;
                this.cbFreqType.SelectedItem = null;
                this.tbFreqTime.Text = String.Empty;
            }
        }

        private void CbFreqType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedFreq != null)
            {
                // Writes onto the object that is also the list item's Tag, so the change is still
                // there if the user selects the item again.
                this.SelectedFreq.Type = this.cbFreqType.SelectedIndex;
            }
        }

        private void TbFreqTime_TextChanged(object sender, EventArgs e) {
            if (this.SelectedFreq == null) {
                return;
            }

            // Text that does not parse sets Time to 0 and leaves the box unchanged; out-of-range
            // values are clamped and the box rewritten, e.g. typing 12345 shows "9999", and the
            // re-raised TextChanged then parses 9999 and stops.
            try {
                this.SelectedFreq.Time = Int32.Parse(this.tbFreqTime.Text);
            } catch {
                this.SelectedFreq.Time = 0;
            }

            if (this.SelectedFreq.Time < 0) {
                this.tbFreqTime.Text = "0";
                this.SelectedFreq.Time = 0;
            }

            if (this.SelectedFreq.Time > 9999) {
                this.tbFreqTime.Text = "9999";
                this.SelectedFreq.Time = 9999;
            }
        }

        private void tbFilter_TextChanged(object sender, EventArgs e) {
            // Each keystroke discards the previous timer, so FilterList runs only after a 250 ms
            // pause in typing.
            if (this.FilterTimer != null) {
                this.FilterTimer.Stop();
                this.FilterTimer.Dispose();
            }

            this.FilterTimer = new Timer();
            this.FilterTimer.Interval = 250;
            this.FilterTimer.Tick += (s, ea) => {
                // Stopped first so each timer filters only once.
                this.FilterTimer.Stop();
                this.FilterList();
            };
            this.FilterTimer.Start();
        }

        private void bOK_Click(object sender, EventArgs e) {
            if (this.SelectedFreq != null) {
                try {
                    // A parse failure, or a zero Start, End or Time, lands in the catch, shows the
                    // WrongData message and keeps the dialog open; Time is clamped before the zero
                    // check, so "-5" becomes 0 and is also rejected.
                    this.SelectedFreq.Start = Int32.Parse(this.FreqStartTextBox.Text);
                    this.SelectedFreq.End = Int32.Parse(this.FreqEndTextBox.Text);
                    this.SelectedFreq.Time = Int32.Parse(this.tbFreqTime.Text);
                    // Values are written onto SelectedFreq before the checks, so a rejected
                    // attempt leaves the parsed values on it.
                    this.SelectedFreq.Type = this.cbFreqType.SelectedIndex;

                    if (this.SelectedFreq.Time < 0) {
                        this.SelectedFreq.Time = 0;
                    }

                    if (this.SelectedFreq.Time > 9999) {
                        this.SelectedFreq.Time = 9999;
                    }

                    if (this.SelectedFreq.Start == 0) {
                        throw new ArgumentException();
                    }
                    if (this.SelectedFreq.End == 0) {
                        throw new ArgumentException();
                    }
                    if (this.SelectedFreq.Time == 0) {
                        throw new ArgumentException();
                    }


                } catch {
                    MessageBox.Show(Language.GetInterfaceString("WrongData"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Also reached with nothing selected, closing with OK while SelectedFreq is null.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        #region Sub Class
        /// <summary>
        /// Group combo entry; ToString returns Name, which is what the combo displays.
        /// </summary>
        internal class SubGroupListItem {
            public Guid ID { get; set; }
            public Guid SubGroupID { get; set; }
            public string Name { get; set; }

            public override string ToString() {
                return this.Name;
            }
        }
        #endregion
    }
}
