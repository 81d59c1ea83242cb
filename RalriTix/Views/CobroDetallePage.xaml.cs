/*
 * Page code-behind that blanks an Entry showing exactly "0.00" when it gains focus, so typing
 * starts on an empty field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.Views
{
    [Preserve(AllMembers = true)]
    public partial class CobroDetallePage : ContentPage
    {
        public CobroDetallePage()
        {
            InitializeComponent();
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            // Only this exact text is cleared; "0" or "0,00" stay as they are.
            if (entry.Text == "0.00")
            {
                entry.Text = "";
            }
        }
    }
}
