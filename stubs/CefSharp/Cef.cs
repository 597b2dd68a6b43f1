// Stand-in for CefSharp's Cef and CefSettings (embedded Chromium start-up): no renderer is started,
// Cef only remembers that it was initialized.
namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }
    }

    public class CefSettings
    {
        public int RemoteDebuggingPort { get; set; }
    }
}
