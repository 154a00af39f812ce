// Stand-in for PowerConfig of the outside "dcnls" library (the namespace Program.cs imports with
// SplashScreen_v2), which switches Windows' USB selective suspend off while the main window runs
// and back on afterwards. Machines without that power setting have nothing to switch: the calls
// only run.
namespace cyvotro.dcnls
{
    public static class PowerConfig
    {
        public static void DisableUsbPowerTune()
        {
        }

        public static void EnableUsbPowerTune()
        {
        }
    }
}
