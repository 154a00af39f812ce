/*
 * Device names looked for in the Windows text of serial ports. The list admits a port to the
 * search, and each name then picks its protocol type.
 */
namespace iolib
{
    public static class DeviceNameDefines
    {
        /// <summary>
        /// Names are matched as substrings, so a text containing two of them takes the type of the
        /// later branch in DeviceSearcher.GetList.
        /// </summary>
        public const string CyvotroLiteFreq = "Cyvotro_Lite_FREQ";
        public const string CyvotroLiteMedical = "Cyvotro_Lite-Medical";
        public const string CyvotroSoloNLS = "Cyvotro_SOLO_NLS";
        public const string CyvotroSoloFreq = "Cyvotro_SOLO_FREQ";

        public const string Meditronic = "Meditronic";

        public const string Plazmatronic = "Cyvotro_Plazmotronic";

        public const string UltraSound = "Cyvotro_Ultrasound";

        public const string CyvotroPersonal = "Cyvotro_Personal";
        public const string UltraSoundDebug = "Cyvotro_Enerscan";

        /// <summary>
        /// Only these names pass the first filter in DeviceSearcher.GetList; each has a type branch
        /// there.
        /// </summary>
        public static string[] ValidDeviceNames = new string[]
        {
            CyvotroLiteFreq, CyvotroLiteMedical, CyvotroSoloNLS, CyvotroSoloFreq, Meditronic,
            Plazmatronic, UltraSound, CyvotroPersonal, UltraSoundDebug
        };
    }
}
