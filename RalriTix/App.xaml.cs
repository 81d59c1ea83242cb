using Xamarin.Forms;

namespace RalriTix
{
    /// <summary>
    /// The app's start: its resources (styles and the view-model locator) and the shell, which
    /// opens at the login page.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            new Xamarin.CommunityToolkit.Initializer.XCTInitCaller().CallInit();

            MainPage = new AppShell();
        }
    }
}
