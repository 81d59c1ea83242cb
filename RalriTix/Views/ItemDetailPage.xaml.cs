/*
 * Code-behind whose constructor only loads the XAML and is marked Preserve.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        [Preserve(AllMembers = true)]
        public ItemDetailPage()
        {
            InitializeComponent();
        }
    }
}
