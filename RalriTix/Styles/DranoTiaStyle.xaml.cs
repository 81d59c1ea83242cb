/*
 * Code-behind for a XAML resource dictionary; the constructor loads its declared resources.
 */
using Xamarin.Forms;

namespace RalriTix.Styles
{
public partial class DranoTiaStyle : ResourceDictionary
	{
		public DranoTiaStyle()
		{
			InitializeComponent ();
		}
	}
}
