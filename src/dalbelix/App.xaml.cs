/*
 * Loads the app's XAML markup first, then sets a new MainPage as the root page.
 */
namespace dalbelix
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new MainPage();
        }
    }
}
