using GaldaLio.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace RalriTix.ViewModels
{
    public partial class CobroViewModel
    {
        /// <summary>
        /// Keeps the collection lines picked in the list, so that the PDF can be made of them alone.
        /// </summary>
        private void SelectionItemsChange(object seleccion)
        {
            ItemsCobroSelected = (seleccion as IEnumerable<object>)?.OfType<ICobroDetalle>().ToList() ?? new List<ICobroDetalle>();
            EsPdfDetalle = ItemsCobroSelected.Count > 0;
        }
    }
}
