// Stand-in for cyvotro.dcnls.SplashScreen_v2, the splash screen of the outside "dcnls" library,
// which is not available. StartSplash shows a borderless window in the middle of the screen and
// returns at once; CloseSplash closes it.
using System.Drawing;
using System.Windows.Forms;

namespace cyvotro.dcnls
{
    public static class SplashScreen_v2
    {
        private static Form splash;

        public static void StartSplash()
        {
            if (splash != null)
                return;
            splash = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                TopMost = true,
                ClientSize = new Size(400, 240),
                BackColor = Color.White,
                Text = Application.ProductName
            };
            // the caller sleeps next, so the window is mapped and painted now
            splash.Show();
            Application.DoEvents();
            splash.Refresh();
        }

        public static void CloseSplash()
        {
            if (splash == null)
                return;
            splash.Close();
            splash.Dispose();
            splash = null;
            Application.DoEvents();
        }
    }
}
