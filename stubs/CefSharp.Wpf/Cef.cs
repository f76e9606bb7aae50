// Stand-in for the CefSharp.Wpf package (not served here): only the members Veldevel uses.
// The CefSharp namespace types the POS names: Cef.Shutdown, the two event args, the JS object repository.
using System;

namespace CefSharp
{
    public static class Cef
    {
        /// <summary>No Chromium runs under the stand-in, so there is nothing to shut down.</summary>
        public static void Shutdown()
        {
        }
    }

    /// <summary>Raised by a real browser for each console message; the stand-in loads nothing.</summary>
    public class ConsoleMessageEventArgs : EventArgs
    {
    }

    /// <summary>Raised by a real browser when a frame has loaded; the stand-in loads nothing.</summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    /// <summary>Where a real browser registers the .NET objects for the page's script; no script runs here.</summary>
    public class JavascriptObjectRepository
    {
        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

        public void Register(string name, object objectToBind, bool isAsync = false, object options = null)
        {
        }
    }
}
