using System.Drawing;

namespace nordara
{
    /// <summary>
    /// The program's user parameters, kept in the user settings (Properties.Settings): Load reads
    /// them at start, Save writes them when the main window has closed.
    /// </summary>
    static class Parameters
    {
        /// <summary>
        /// Background colour of every form; the designers hard-code the same default, 161, 220, 251.
        /// </summary>
        public static Color BackColor
        {
            get { return Properties.Settings.Default.BackColor; }
        }

        public static void Load()
        {
            Properties.Settings.Default.Reload();
        }

        public static void Save()
        {
            Properties.Settings.Default.Save();
        }
    }
}
