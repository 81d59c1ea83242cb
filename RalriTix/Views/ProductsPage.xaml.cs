/*
 * Code-behind for a page whose constructor only loads its compiled XAML layout, with every member
 * marked to be kept by the linker.
 */
namespace RalriTix.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    using RalriTix.ViewModels;
    using System.Timers;
    using CommonServiceLocator;
    using RalriTix.Infrastructure;
    using GaldaLio.Models;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ProductsPage : ContentPage
    {


        public ProductsPage()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {

                // Rethrowing keeps the original stack trace, so a layout load failure still aborts
                // page creation.
                throw;
            }
        }
    }
}
