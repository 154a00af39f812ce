/*
 * Licence text dialog with two modes: normally Accept and Decline buttons close it with Yes or No,
 * while ViewMode shows only a Close button, which returns Cancel.
 */
using System;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara
{
    public partial class LicenceForm : Form
    {
        /// <summary>
        /// Read only in the Load handler, so it must be set before the form is shown.
        /// </summary>
        public bool ViewMode { get; set; }

        public LicenceForm()
        {
            this.InitializeComponent();
            this.BackColor = Parameters.BackColor;
            this.DialogResult = System.Windows.Forms.DialogResult.No;
            this.Text = Language.GetInterfaceString("LicenceCaption");
            this.bApply.Text = Language.GetInterfaceString("LicenceYes");
            this.bDiscard.Text = Language.GetInterfaceString("LicenceNo");
            this.bClose.Text = Language.GetInterfaceString("btnClose");
        }

        private void LicenceForm_Load(object sender, EventArgs e)
        {
            // Exactly one set of buttons is visible: either the two decision buttons or the Close
            // button.
            this.bApply.Visible = this.bDiscard.Visible = !this.ViewMode;
            this.bClose.Visible = this.ViewMode;
        }

        private void bApply_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.Close();
        }

        private void bDiscard_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }
}
