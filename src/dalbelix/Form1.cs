/*
 * Hosts a web app in a WebView2 that fills the window and swaps it for a full-window black message
 * label whenever the network is down, a load fails or a page tries to leave the target host.
 * OnLoad applies the startup flags, starts a retry timer and either begins WebView2 initialization
 * or navigates at once. The initialization handler and each timer tick both funnel into
 * TryNavigateToTarget. NavigationStarting cancels off-host or non-https navigations, while
 * NavigationCompleted sets the shared navigationFailed flag and stops or restarts the retry timer.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace dalbelix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Calls TryNavigateToTarget every RetryDelayMs; it is stopped only after a successful load
        /// with a network present, and restarted after a failed one.
        /// </summary>
        private readonly Timer retryTimer;
        private readonly Label noInternetLabel;
        private readonly StartupArguments startupArguments;
        /// <summary>
        /// Set by NavigationCompleted for real load failures and cleared just before
        /// TryNavigateToTarget navigates; while true, the next retry reloads even if Source already
        /// points under TargetUrl.
        /// </summary>
        private bool navigationFailed;

        private const string TargetUrl = "https://webapp.example/";
        private const int RetryDelayMs = 5000;
        private const int FadeStepMs = 25;

        public Form1(StartupArguments startupArguments)
        {
            this.startupArguments = startupArguments;
            InitializeComponent();
            Text = "dalbelix";
            Icon = SystemIcons.Application;

            retryTimer = new Timer
            {
                Interval = RetryDelayMs
            };
            retryTimer.Tick += RetryTimer_Tick;

            noInternetLabel = new Label
            {
                Dock = DockStyle.Fill,
                Text = "No internet, Please connect to internet in order to continue",
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 18, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = Color.Black,
                Visible = false
            };
            Controls.Add(noInternetLabel);
            // Without this the label, added after the designer's WebView2, would sit behind it,
            // since both are docked Fill.
            noInternetLabel.BringToFront();

            webView21.NavigationStarting += WebView21_NavigationStarting;
            webView21.NavigationCompleted += WebView21_NavigationCompleted;
            webView21.CoreWebView2InitializationCompleted += WebView21_CoreWebView2InitializationCompleted;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Example hook for dalbelix:// deep linking.
            if (Uri.TryCreate(startupArguments.ProtocolUrl, UriKind.Absolute, out var parsed))
            {
                var target = new Uri(TargetUrl);
                if (parsed.Host.Equals(target.Host, StringComparison.OrdinalIgnoreCase)
                    || parsed.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
                {
                }
            }

            // Headless keeps webView21 hidden here and in every later visibility update, but
            // ShowNoInternetScreen can still reveal the label.
            if (startupArguments.Headless)
            {
                noInternetLabel.Visible = false;
                webView21.Visible = false;
            }

            if (startupArguments.NoInternetScreen)
            {
                ShowNoInternetScreen();
            }

            // Opacity rises 0.08 every 25 ms, so the 13th tick reaches 1.04 and is clamped to 1,
            // roughly a third of a second in all.
            if (startupArguments.Animation)
            {
                Opacity = 0;
                var fadeTimer = new Timer { Interval = FadeStepMs };
                fadeTimer.Tick += (_, _) =>
                {
                    Opacity += 0.08;
                    if (Opacity >= 1)
                    {
                        Opacity = 1;
                        fadeTimer.Stop();
                        fadeTimer.Dispose();
                    }
                };
                fadeTimer.Start();
            }

            // Started before navigation, so ticks during WebView2 initialization only update
            // visibility because CoreWebView2 is still null.
            retryTimer.Start();

            // CoreWebView2 stays null until initialization finishes; the first navigation then
            // comes from the InitializationCompleted handler.
            if (webView21.CoreWebView2 == null)
            {
                webView21.EnsureCoreWebView2Async();
            }
            else
            {
                TryNavigateToTarget();
            }
        }

        private void WebView21_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // A failed initialization leaves CoreWebView2 null, so later retries cannot navigate.
            if (!e.IsSuccess)
            {
                ShowNoInternetScreen();
                return;
            }

            TryNavigateToTarget();
        }

        private void WebView21_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Block any off-domain navigation attempts.
            if (string.IsNullOrWhiteSpace(e.Uri))
                return;

            // An unparsable URI throws, and the catch handles it like an off-host target.
            try
            {
                var uri = new Uri(e.Uri);
                var target = new Uri(TargetUrl);

                // For example, plain http on the target host fails the scheme test, and https on
                // any other host fails the host test.
                var allowed = uri.Scheme == Uri.UriSchemeHttps
                    && uri.Host.Equals(target.Host, StringComparison.OrdinalIgnoreCase);

                if (!allowed)
                {
                    e.Cancel = true;
                    ShowNoInternetScreen();
                }
            }
            catch
            {
                e.Cancel = true;
                ShowNoInternetScreen();
            }
        }

        private void WebView21_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // A blocked navigation also ends unsuccessfully, as ConnectionAborted, but leaves the
            // page as it was.
            navigationFailed = !e.IsSuccess && e.WebErrorStatus != CoreWebView2WebErrorStatus.ConnectionAborted;

            // A successful load still counts as offline when no network is available.
            if (!e.IsSuccess || !HasInternet())
            {
                ShowNoInternetScreen();
                // The timer is stopped only by a successful load, so this resumes retries after
                // such a success is followed by a failure.
                if (!retryTimer.Enabled)
                {
                    retryTimer.Start();
                }
            }
            else
            {
                // Retries stay off until a later navigation fails.
                retryTimer.Stop();
                noInternetLabel.Visible = false;
                webView21.Visible = !startupArguments.Headless;
            }
        }

        private void RetryTimer_Tick(object sender, EventArgs e)
        {
            TryNavigateToTarget();
        }

        private void TryNavigateToTarget()
        {
            // When offline, the timer is left running so a later tick tries again.
            if (!HasInternet())
            {
                ShowNoInternetScreen();
                return;
            }

            noInternetLabel.Visible = false;
            webView21.Visible = !startupArguments.Headless;

            try
            {
                if (webView21.CoreWebView2 != null)
                {
                    // For example, a Source of TargetUrl plus "account/" with navigationFailed
                    // false is left alone, while an empty Source or one on another path triggers
                    // Navigate.
                    var currentUri = webView21.Source?.ToString();
                    // Navigates only when the last load failed or the page is not already under
                    // TargetUrl, so a page inside the app is not reloaded on each retry.
                    if (navigationFailed || string.IsNullOrWhiteSpace(currentUri) || !currentUri.StartsWith(TargetUrl, StringComparison.OrdinalIgnoreCase))
                    {
                        // Cleared first so that the flag describes only this new load, which its
                        // NavigationCompleted will judge.
                        navigationFailed = false;
                        webView21.CoreWebView2.Navigate(TargetUrl);
                    }
                }
            }
            catch
            {
                ShowNoInternetScreen();
            }
        }

        /// <summary>
        /// Serves both offline and blocked-navigation cases and leaves the retry timer untouched.
        /// </summary>
        private void ShowNoInternetScreen()
        {
            noInternetLabel.Visible = true;
            webView21.Visible = false;
        }

        /// <summary>
        /// Any exception from the check counts as offline.
        /// </summary>
        private static bool HasInternet()
        {
            try
            {
                // Asks only whether a network is up; whether the site answers shows in the
                // navigation's result.
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch
            {
                return false;
            }
        }
    }
}
