/*
 * Code-behind for the login page; XamlCompilation compiles its XAML at build time, and the
 * Preserve-marked constructor only loads it.
 */
using Acr.UserDialogs;
using RalriTix.ViewModels;
using GaldaLio.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RalriTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        [Preserve(AllMembers = true)]
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
