using System.Windows.Forms;

/// <summary>
/// SetCompatibleTextRenderingDefault must run before any window is created, so this goes first in
/// Main.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
#if NET
        Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
    }
}
