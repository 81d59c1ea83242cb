/*
 * Loads the page's XAML and binds it to a fresh NewItemViewModel created here, not resolved from
 * the container.
 */
using RalriTix.Models;
using RalriTix.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class NewItemPage : ContentPage
    {
        public Item Item { get; set; }

        public NewItemPage()
        {
            InitializeComponent();
            // This is set after InitializeComponent, so the XAML bindings resolve against this
            // view model.
            BindingContext = new NewItemViewModel();
        }
    }
}
