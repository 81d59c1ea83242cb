/*
 * Code-behind of the collections list page; it only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class CobrosListadoPage : ContentPage
    {
        public CobrosListadoPage()
        {
            InitializeComponent();
        }
    }
}
