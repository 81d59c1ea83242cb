/*
 * Code-behind of the clients page; it only loads the layout defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class ClientesPage : ContentPage
    {
        public ClientesPage()
        {
            InitializeComponent();
        }
    }
}
