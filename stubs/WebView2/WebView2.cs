// Stand-in for the WebView2 control and its browser runtime, which these machines do not have.
// It renders no page: a navigation raises the control's events and shows the address as text.
// A cancelled navigation ends as ConnectionAborted; while Offline is set, navigations fail.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 control;

        internal CoreWebView2(WinForms.WebView2 control)
        {
            this.control = control;
        }

        public void Navigate(string uri)
        {
            control.Navigate(uri);
        }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public string Uri { get; internal set; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; internal set; }
    }

    public enum CoreWebView2WebErrorStatus
    {
        Unknown,
        ConnectionAborted
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public bool AllowExternalDrop { get; set; }
        public double ZoomFactor { get; set; }
        public Uri Source { get; private set; }
        public CoreWebView2 CoreWebView2 { get; private set; }

        // Stands in for the network: while set, navigations fail as they do offline.
        public bool Offline { get; set; }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public Task EnsureCoreWebView2Async()
        {
            // The result arrives later, on the UI thread's message loop.
            BeginInvoke(new Action(() =>
            {
                CoreWebView2 = new CoreWebView2(this);
                CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs { IsSuccess = true });
            }));
            return Task.CompletedTask;
        }

        internal void Navigate(string uri)
        {
            var starting = new CoreWebView2NavigationStartingEventArgs { Uri = uri };
            NavigationStarting?.Invoke(this, starting);
            if (!starting.Cancel)
            {
                Source = new Uri(uri);
                Text = uri;
                Invalidate();
            }
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs
            {
                IsSuccess = !starting.Cancel && !Offline,
                WebErrorStatus = starting.Cancel ? CoreWebView2WebErrorStatus.ConnectionAborted : CoreWebView2WebErrorStatus.Unknown
            });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
        }
    }
}
