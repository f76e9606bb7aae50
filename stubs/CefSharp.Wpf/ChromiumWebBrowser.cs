// Stand-in for the CefSharp.Wpf package (not served here): only the members Veldevel uses.
// A browser control that keeps its Address and shows nothing: no page is loaded, no event is raised,
// no script is run.
using System.Threading.Tasks;
using System.Windows.Controls;
using CefSharp.Wpf.Experimental;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
        public string Address { get; set; }

        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public WpfImeKeyboardHandler WpfKeyboardHandler { get; set; }

#pragma warning disable CS0067 // never raised: the stand-in loads no page
        public event System.EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event System.EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
#pragma warning restore CS0067

        /// <summary>There is no page to run the script in; completes at once.</summary>
        public Task EvaluateScriptAsync(string script)
        {
            return Task.CompletedTask;
        }
    }
}

namespace CefSharp.Wpf.Experimental
{
    /// <summary>Keyboard handler for IME (Hangul) composition in a real browser.</summary>
    public class WpfImeKeyboardHandler
    {
        public WpfImeKeyboardHandler(ChromiumWebBrowser owner)
        {
        }
    }
}
