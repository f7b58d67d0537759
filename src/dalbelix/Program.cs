using System;
using System.Windows.Forms;

namespace dalbelix
{
    internal static class Program
    {
        /// <summary>
        /// The WinForms UI thread must be a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Must come before the form is constructed.
            ApplicationConfiguration.Initialize();

            var startupArguments = new StartupArguments(args);
            Application.Run(new Form1(startupArguments));
        }
    }

    public sealed class StartupArguments
    {
        public string[] Raw { get; }
        public string? ProtocolUrl { get; }
        public bool Headless { get; }
        public bool NoInternetScreen { get; }
        public bool Animation { get; }

        public StartupArguments(string[] args)
        {
            Raw = args ?? Array.Empty<string>();
            foreach (var arg in Raw)
            {
                if (string.IsNullOrWhiteSpace(arg))
                    continue;

                var trimmed = arg.Trim();
                if (trimmed.StartsWith("dalbelix://", StringComparison.OrdinalIgnoreCase))
                {
                    ProtocolUrl = trimmed;
                    continue;
                }

                if (trimmed.Equals("--headless", StringComparison.OrdinalIgnoreCase))
                {
                    Headless = true;
                    continue;
                }

                if (trimmed.Equals("--no-internet-screen", StringComparison.OrdinalIgnoreCase))
                {
                    NoInternetScreen = true;
                    continue;
                }

                if (trimmed.Equals("--animation", StringComparison.OrdinalIgnoreCase))
                {
                    Animation = true;
                }
            }
        }
    }
}
