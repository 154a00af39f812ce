/*
 * A dialog that collects a new patient's data. The constructor translates every caption and fills
 * the choice lists. Every input control is wired to cDataChanged, so validation reruns on each
 * edit and enables OK only when all required fields pass. The Patient property builds a new object
 * from the controls each time it is read. It should be read after OK closes the dialog, because
 * its conversions assume input that has already been validated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using EvroRix.Localization;

namespace nordara
{
    public partial class NewPatientForm : Form
    {
        public NewPatientForm()
        {
            InitializeComponent();
            // Replaces the designer's fixed background colour with the application-wide setting.
            BackColor = Parameters.BackColor;

            Text = Language.GetInterfaceString("NewPatientForm");
            requiredData.Text = Language.GetInterfaceString("RequiredData");
            additionData.Text = Language.GetInterfaceString("AdditionData");
            lFIO.Text = Language.GetInterfaceString("fio");
            lSex.Text = Language.GetInterfaceString("sex");
            lBornDate.Text = Language.GetInterfaceString("borndate");
            lAddress.Text = Language.GetInterfaceString("address");
            lPhone.Text = Language.GetInterfaceString("phone");
            bOK.Text = Language.GetInterfaceString("bOK");
            bCancel.Text = Language.GetInterfaceString("bCancel");
            // The order matters: index 0 and index 1 are mapped to Sex.Men and Sex.Women in the
            // Patient getter.
            cSex.Items.Add(Language.GetInterfaceString("sex_1"));
            cSex.Items.Add(Language.GetInterfaceString("sex_2"));
            PatientWeight_Label.Text = Language.GetInterfaceString("PatientWeight_Label");
            PatientGrowth_Label.Text = Language.GetInterfaceString("PatientGrowth_Label");
            PatientBloodLabel.Text = Language.GetInterfaceString("PatientBloodLabel");
            PatientWeight_ComboBox.Items.Clear();
            PatientWeight_ComboBox.Items.Add(Language.GetInterfaceString("Weight_Low"));
            PatientWeight_ComboBox.Items.Add(Language.GetInterfaceString("Weight_Normal"));
            PatientWeight_ComboBox.Items.Add(Language.GetInterfaceString("Weight_Large"));
            // Setting the index raises SelectedIndexChanged, so cDataChanged already runs here; OK
            // stays disabled because the name is still empty and no blood group is selected.
            PatientWeight_ComboBox.SelectedIndex = 0;
            PatientBlood_ComboBox.Items.Clear();
            // The order defines the stored codes: Blood is saved as index + 1, so the first item
            // gives 1 and the eighth gives 8.
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_1_Plus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_1_Minus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_2_Plus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_2_Minus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_3_Plus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_3_Minus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_4_Plus"));
            PatientBlood_ComboBox.Items.Add(Language.GetInterfaceString("Blood_4_Minus"));


        }
        /// <summary>
        /// Paints the background and the logo
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Draw logo
            Image logo = Properties.Resources.logo;
            Size logoSize = logo.Size;
            // The logo is drawn as a square whose side equals the OK button's width.
            Size havaiSize = new Size(bOK.Width, bOK.Width);
            // It is right-aligned with OK and mirrors OK's top gap at the bottom: at design size,
            // x = 470 − 118 = 352 and y = 508 − 17 − 118 = 373.
            Point havaiLogoLocation = new Point(bOK.Right-havaiSize.Width, ClientRectangle.Height-bOK.Top-havaiSize.Height);
            Rectangle destinationRectangle = new Rectangle(havaiLogoLocation, havaiSize);
            Rectangle sourceRectangle = new Rectangle(new Point( 0,0 ), logoSize);
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(logo, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
            // The image is taken from resources on every paint and released right after drawing.
            logo.Dispose();
        }

        private void cDataChanged(object sender, EventArgs e)
        {
            bool allDataIsValid = true;

            allDataIsValid &= cFIO.Text.Length > 0;
            allDataIsValid &= (cSex.SelectedItem != null) && ((cSex.SelectedIndex == 0) || (cSex.SelectedIndex == 1));
            // The birth date must be strictly earlier than the current moment.
            allDataIsValid &= cBornDate.Value < DateTime.Now;
            allDataIsValid &= PatientWeight_ComboBox.SelectedItem != null;
            byte temp = 0;
            // Height must parse as a byte (0–255), so "abc" or "300" keep OK disabled; the Patient
            // getter's Convert.ToByte depends on this check.
            allDataIsValid &= byte.TryParse(PatientGrowth_TextBox.Text, out temp);
            allDataIsValid &= PatientBlood_ComboBox.SelectedItem != null;

            bOK.Enabled = allDataIsValid;
        }

        /// <summary>
        /// Создание нового пациента
        /// </summary>
        public Patient Patient
        {
            get
            {
                // Weight is stored as a 1-based index, so the second item gives 2. Growth throws
                // if its text was never validated.
                Patient p = new Patient
                {
                    Fio = cFIO.Text,
                    BornDate = cBornDate.Value,
                    Address = cAddress.Text,
                    Phone = cPhone.Text,

                    Weight = Convert.ToByte(PatientWeight_ComboBox.SelectedIndex + 1),
                    Growth = Convert.ToByte(PatientGrowth_TextBox.Text),
                    Blood = Convert.ToByte(PatientBlood_ComboBox.SelectedIndex + 1),
                };

                // Without a selection (index −1), the patient gets Sex.NotSet.
                if (cSex.SelectedIndex == 0)
                    p.Sex = Sex.Men;
                else if (cSex.SelectedIndex == 1)
                    p.Sex = Sex.Women;
                else
                    p.Sex = Sex.NotSet;

                return p;
            }
        }




    }
}
