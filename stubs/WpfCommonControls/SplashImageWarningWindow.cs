// Stand-in for WpfCommonControls.SplashImageWarningWindow, a window of an outside WPF control
// library that is not available. iolib only declares a field of this type and never uses it,
// so the stand-in has no members.
namespace WpfCommonControls
{
    public class SplashImageWarningWindow
    {
    }
}
