namespace RalriTix.ViewModels
{
    /// <summary>
    /// View model of the template's new-item page.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class NewItemViewModel : BaseViewModel
    {
        public NewItemViewModel()
        {
            Title = "Nuevo";
        }
    }
}
