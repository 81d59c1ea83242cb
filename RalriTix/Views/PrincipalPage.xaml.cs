/*
 * Code-behind for a page whose constructor only loads its compiled XAML layout; no binding context
 * or other state is set here.
 */
namespace RalriTix.Views
{
    using Autofac;

    using CommonServiceLocator;

    using RalriTix.Infrastructure;
    using RalriTix.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrincipalPage : ContentPage
    {
        public PrincipalPage()
        {
            this.InitializeComponent();

        }
    }
}
