/*
 * Code-behind whose constructor only loads the page's XAML; Preserve marks it to be kept by the
 * linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GaldaLio.Interfaces;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class ClientePedidoPage : ContentPage
    {
        [Preserve(AllMembers = true)]
        public ClientePedidoPage()
        {
            InitializeComponent();
        }
    }
}
