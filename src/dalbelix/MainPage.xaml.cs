/*
 * A page whose whole layout comes from its XAML markup, built in the constructor.
 */
namespace dalbelix
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
