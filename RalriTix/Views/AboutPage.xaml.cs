/*
 * Code-behind for a page whose constructor only loads its XAML content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
