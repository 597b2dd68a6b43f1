// Stand-in for CefSharp.WinForms.ChromiumWebBrowser (embedded Chromium control): a plain control
// that keeps its address, reports itself initialized and the page loaded once its handle is
// created, and records each script it is asked to run instead of running it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CefSharp;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        public ChromiumWebBrowser(string address, object requestContext = null)
        {
            Address = address;
        }

        public string Address { get; }

        public bool IsBrowserInitialized { get; private set; }

        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public List<string> ExecutedScripts { get; } = new List<string>();

        public event EventHandler IsBrowserInitializedChanged;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void ExecuteScriptAsync(string script)
        {
            lock (ExecutedScripts)
            {
                ExecutedScripts.Add(script);
            }
            Trace.WriteLine("ChromiumWebBrowser script: " + script);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (IsBrowserInitialized)
            {
                return;
            }
            IsBrowserInitialized = true;
            IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(Address));
        }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
