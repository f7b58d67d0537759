/*
 * Runs a Form1 built from StartupArguments on the test thread, showing it and pumping the message
 * loop with Application.DoEvents so queued work such as WebView2 initialization and timer ticks
 * can run. Each test finds the form's single WebView2 and single Label, then checks Source,
 * visibility, size or opacity. Setting the control's Offline property makes navigations fail, and
 * handlers on its navigation events count or detect loads. Test parallelization is turned off for
 * the assembly, so the tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dalbelix.Tests
{
    public class Form1Tests
    {
        /// <summary>
        /// The address every test expects as the loaded Source, compared through Uri.ToString.
        /// </summary>
        private const string Target = "https://webapp.example/";

        /// <summary>
        /// Show creates the window handle, so work queued with BeginInvoke can run once the loop is
        /// pumped; callers dispose the form with using.
        /// </summary>
        private static Form1 Start(params string[] args)
        {
            var form = new Form1(new StartupArguments(args));
            form.Show();
            return form;
        }

        /// <summary>
        /// Single throws when there is no WebView2 or more than one, so adding a second one breaks
        /// every test here.
        /// </summary>
        private static WebView2 WebView(Form form) => form.Controls.OfType<WebView2>().Single();

        private static Label NoInternetLabel(Form form) => form.Controls.OfType<Label>().Single();

        /// <summary>
        /// The condition is checked before each pass, so it returns at once if until is already
        /// true; with until null it spins for the full time, as Pump(600) does.
        /// </summary>
        private static void Pump(int milliseconds, Func<bool> until = null)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds && !(until?.Invoke() ?? false))
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Waits up to 5 seconds and does not fail on timeout; the asserts that follow do.
        /// </summary>
        private static void PumpUntilLoaded(Form form) => Pump(5000, () => WebView(form).Source != null);

        [Fact]
        public void StartupArguments_TrimsMatchesIgnoringCaseAndKeepsLastLink()
        {
            // Mixes padding, case, empty, null, an unknown option and two links; the expected link
            // is the later one, trimmed, with its case kept.
            var parsed = new StartupArguments(new[] { " --HEADLESS ", "", null, "--unknown", "dalbelix://a", " DALBELIX://b ", "--No-Internet-Screen", "--animation" });
            Assert.True(parsed.Headless);
            Assert.True(parsed.NoInternetScreen);
            Assert.True(parsed.Animation);
            Assert.Equal("DALBELIX://b", parsed.ProtocolUrl);

            var none = new StartupArguments(null);
            Assert.Empty(none.Raw);
            Assert.False(none.Headless || none.NoInternetScreen || none.Animation || none.ProtocolUrl != null);
        }

        [Fact]
        public void Start_ShowsTargetAndRetryDoesNotReload()
        {
            using var form = Start();
            PumpUntilLoaded(form);
            Assert.Equal(Target, WebView(form).Source.ToString());
            Assert.False(NoInternetLabel(form).Visible);
            Assert.Equal(new System.Drawing.Size(1280, 800), form.ClientSize);
            Assert.Equal("dalbelix", form.Text);

            var navigations = 0;
            WebView(form).NavigationStarting += (_, _) => navigations++;
            // Calls the private tick handler directly, with a null sender; once the page has
            // loaded, it must start no navigation.
            typeof(Form1).GetMethod("RetryTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, EventArgs.Empty });
            Assert.Equal(0, navigations);
        }

        [Fact]
        public void NoInternet_CoversFailedPageUntilRetryLoadsIt()
        {
            using var form = Start();
            // Set before pumping, so the first navigation completes as a failure.
            WebView(form).Offline = true;
            PumpUntilLoaded(form);
            Assert.True(NoInternetLabel(form).Visible);
            Assert.False(WebView(form).Visible);

            WebView(form).Offline = false;
            var loaded = false;
            // Keeps the IsSuccess of the latest completion; up to 7 seconds leaves time for a
            // retry.
            WebView(form).NavigationCompleted += (_, e) => loaded = e.IsSuccess;
            Pump(7000, () => loaded);
            Assert.True(loaded);
            Assert.False(NoInternetLabel(form).Visible);
            Assert.True(WebView(form).Visible);
        }

        [Fact]
        public void OffDomain_IsCancelledAndRetryBringsPageBack()
        {
            using var form = Start();
            PumpUntilLoaded(form);
            // Hiding the label first shows that each navigation itself brings it back; a cancelled
            // navigation leaves Source unchanged.
            foreach (var uri in new[] { "http://webapp.example/", "https://other.example/" })
            {
                NoInternetLabel(form).Visible = false;
                WebView(form).CoreWebView2.Navigate(uri);
                Assert.True(NoInternetLabel(form).Visible);
                Assert.Equal(Target, WebView(form).Source.ToString());
            }

            Pump(7000, () => !NoInternetLabel(form).Visible);
            Assert.False(NoInternetLabel(form).Visible);
            Assert.True(WebView(form).Visible);
        }

        [Theory]
        [InlineData("--headless", false, false, false)]
        [InlineData("--no-internet-screen", false, true, true)]
        public void StartOptions_SetScreensAtLoad(string option, bool webViewVisible, bool labelVisible, bool webViewVisibleOnceLoaded)
        {
            using var form = Start(option);
            // Still null here, because initialization completes later on the message loop.
            Assert.Null(WebView(form).CoreWebView2);
            Assert.Equal(webViewVisible, WebView(form).Visible);
            Assert.Equal(labelVisible, NoInternetLabel(form).Visible);

            PumpUntilLoaded(form);
            Assert.Equal(webViewVisibleOnceLoaded, WebView(form).Visible);
            Assert.False(NoInternetLabel(form).Visible);
        }

        [Fact]
        public void Animation_FadesIn()
        {
            using var form = Start("--animation");
            Assert.Equal(0, form.Opacity);
            Pump(600);
            Assert.Equal(1, form.Opacity);
        }

        [Fact]
        public void DeepLink_StartsOnTarget()
        {
            using var form = Start("dalbelix://webapp.example/some/path");
            PumpUntilLoaded(form);
            Assert.Equal(Target, WebView(form).Source.ToString());
        }
    }
}
