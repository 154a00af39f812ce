/*
 * Edits one Freq record in a small dialog: the constructor prepares a new Freq, and the OK handler
 * copies the trimmed name and the two integer bounds into it only when both bounds parse.
 */
using System;
using System.Windows.Forms;

namespace nordara
{
    public partial class FreqEditForm : Form
    {
        public Freq Freq { get; set; }

        public FreqEditForm()
        {
            InitializeComponent();
            this.BackColor = Parameters.BackColor;
            // A fresh random ID and a fixed GroupId; Name_Internal, Start and End are set only by
            // bOK_Click.
            this.Freq = new Freq
            {
                ID = Guid.NewGuid(),
                GroupId = new Guid("E4D95A93-9A29-48b4-9A8F-57F68FC9B206"),
            };
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Any bound that is empty, non-numeric or outside Int32 range ends in the catch
                // and the form stays open, with Freq unchanged.
                int start = Int32.Parse(tbFreqFrom.Text), end = Int32.Parse(tbFreqTo.Text);
                Freq.Name_Internal = tbFreqName.Text.Trim();
                Freq.Start = start;
                Freq.End = end;

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            catch
            {
                // bOK has DialogResult OK, which the button sets on the form before this handler
                // runs; resetting it to None keeps the dialog open after the error message.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                MessageBox.Show("TODO: Invalid input data");
            }
        }
    }
}
