using GaldaLio.Interfaces;
using System.Collections.ObjectModel;

namespace RalriTix.Interfaces
{
    /// <summary>
    /// Platform files: the PDFs of an order and of a collection receipt, and opening a PDF.
    /// Each Create returns the path of the file written.
    /// </summary>
    public interface IAccessFile
    {
        string CreatePedidoPdf(IPedido encabezado, ObservableCollection<IPedidoDetalle> productospedido, bool SoloCrear = false);

        string CreateCobroPdf(ICobro encabezado, ObservableCollection<ICobroDetalle> cobrosdetalles, string nombreadicional = "", bool SoloCrear = false);

        void OpenPdfFile(string completeroute);
    }
}
