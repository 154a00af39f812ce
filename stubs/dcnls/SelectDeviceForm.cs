// Stand-in for cyvotro.dcnls.DialogForm.SelectDeviceForm of the outside "dcnls" library, which is
// not available: lists the devices found, and after OK returns the chosen one as SelectedDevice
// (null when none is chosen).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using iolib;

namespace cyvotro.dcnls.DialogForm
{
    public class SelectDeviceForm : Form
    {
        private readonly ListBox lbDevices;
        private readonly Button bOK;
        private readonly Button bCancel;

        public DeviceDescription SelectedDevice
        {
            get { return lbDevices.SelectedItem as DeviceDescription; }
        }

        public SelectDeviceForm(List<DeviceDescription> devices)
        {
            Text = "Select device";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(320, 200);

            lbDevices = new ListBox { Location = new Point(12, 12), Size = new Size(296, 140) };
            // DeviceDescription.ToString() is the device's friendly name.
            lbDevices.Items.AddRange(devices.ToArray());
            if (lbDevices.Items.Count > 0)
                lbDevices.SelectedIndex = 0;
            lbDevices.DoubleClick += (s, e) => { if (SelectedDevice != null) bOK.PerformClick(); };

            bOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 164), Size = new Size(75, 23) };
            bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 164), Size = new Size(75, 23) };
            Controls.AddRange(new Control[] { lbDevices, bOK, bCancel });
            AcceptButton = bOK;
            CancelButton = bCancel;
        }
    }
}
