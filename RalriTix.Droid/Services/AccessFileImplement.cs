/*
 * Builds PDF documents for an order and for a collection receipt, saves each under a
 * "PDFsFuerzaVenta" folder, and returns the full path. It can also open the file. Each public
 * Create method calls a private Crear method. That method picks a base folder by Android SDK
 * level, builds one portrait section with a repeating header, a two-cell info table, a detail
 * table with total rows and, for receipts, a subtotal table. It then writes the file with Build.
 * The static PageWidth is shared by both documents through BuildHeader. When SoloCrear is true on
 * SDK above 29, the file is opened through the Xamarin.Essentials Launcher, and the call blocks
 * until that request finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.OS;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using RalriTix.Interfaces;
using GaldaLio.Interfaces;
using BraneVel.Constants;
using Xamarin.Essentials;
using Xamarin.Forms;
using AbsolutePosition = Zalsatix.PDFFlow.Models.Shared.AbsolutePosition;
using Color = Zalsatix.PDFFlow.Models.Shared.Color;
using UtilFonts = Zalsatix.PDFFlow.Utils.Fonts;
using DocumentBuilder = Zalsatix.PDFFlow.Builder.DocumentBuilder;
using SectionBuilder = Zalsatix.PDFFlow.Builder.SectionBuilder;
using TableRowBuilder = Zalsatix.PDFFlow.Builder.TableRowBuilder;
using TableBuilder = Zalsatix.PDFFlow.Builder.TableBuilder;
using Environment = Android.OS.Environment;
using Acr.UserDialogs;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.UserUtils;
using GaldaLio.Models;
using RalriTix.Droid.Services;
using RalriTix.Services;

[assembly: Dependency(typeof(AccessFileImplement))]

namespace RalriTix.Droid.Services
{
    /// <summary>
    /// Registered by the assembly-level Dependency attribute, so the Xamarin.Forms
    /// DependencyService hands out this class when asked for IAccessFile.
    /// </summary>
    public class AccessFileImplement : IAccessFile
    {
        internal static readonly Box Margins = new Box(29F, 20F, 29F, 20F);
        /// <summary>
        /// Letter width minus the left and right values of Margins; BuildHeader uses it as the
        /// length of the gray rule under the company lines.
        /// </summary>
        internal static readonly XUnit PageWidth = PredefinedSizeBuilder.ToSize(PaperSize.Letter).Width - (Margins.Left + Margins.Right);

        /// <summary>
        /// Any exception from building or opening the file is caught, shown as a toast, and
        /// reported by returning an empty string, so callers must treat "" as failure. With
        /// SoloCrear set, the file is opened afterwards only on SDK above 29; on older devices the
        /// path is simply returned.
        /// </summary>
        public string CreatePedidoPdf(IPedido encabezado, ObservableCollection<IPedidoDetalle> productospedido, bool SoloCrear=false)
        {
            try
            {
               string NombreArchivoGenerado = CrearPedidoPdf(encabezado, productospedido);
                if (SoloCrear)
                {
                    // Si se quiere mostrar el archivo solamente (No ir a Adjuntar / Compartir el archivo en forma predeterminada)
                    if ((int)Build.VERSION.SdkInt > 29)
                    {
                       // Wait blocks the calling thread until the launch request completes, so the
                       // path is returned only after the viewer has been asked to open it; a
                       // failure here lands in the catch below.
                       Launcher.OpenAsync(new OpenFileRequest {File = new ReadOnlyFile(NombreArchivoGenerado)}).Wait();

                    }

                }

                return NombreArchivoGenerado;
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Toast(e.Message);
                return "";
            }
            
           
        }
        /// <summary>
        /// Builds the order PDF and returns its path; all layout happens through the builder before
        /// the single Build call at the end writes the file.
        /// </summary>
        private string CrearPedidoPdf(IPedido encabezado, ObservableCollection<IPedidoDetalle> productospedido)
        {
            string basedir;
            // SDK 29 and below write into the shared Documents folder on external storage; newer
            // levels use the folder returned for the Personal special folder instead.
            if ((int) Build.VERSION.SdkInt <= 29)
            {
                basedir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                  Android.OS.Environment.DirectoryDocuments);
         
            }
            else
            {
                // For >29
                basedir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            string dir = Path.Combine(basedir, "PDFsFuerzaVenta");
                
            // CreateDirectory creates any missing parent folders and does nothing when the folder
            // already exists, so repeated calls are harmless.
            Directory.CreateDirectory(dir);
                
            // The name comes only from CodigoPedido, so the same order always maps to the same
            // path, for example CodigoPedido "P12" gives ".../PDFsFuerzaVenta/P12.pdf".
            string filename = Path.Combine(dir, $"{encabezado.CodigoPedido}.pdf");

            var builder = DocumentBuilder.New();
            SectionBuilder section = builder.AddSection();

            section.SetOrientation(PageOrientation.Portrait);

           

            // Header height 80 and footer height 70 are reserved on every page; the footer carries
            // the page number.
            BuildHeader(section.AddHeaderToBothPages(80));
            BuildFooter(section.AddFooterToBothPages(70));
            

            // Two columns of 60% and 40% with empty column titles; the first row holds the
            // right-aligned captions "Cliente" and "Documento" above the two detail blocks.
            TableBuilder infoTable = section.AddTable().SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("", 60)
                .AddColumnPercentToTable("", 40)
                .AddRow()
                .AddCell("Cliente")
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToRow()
                .AddCell("Documento")
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToTable();


            // Second row whose two cells each get a nested table, client data on the left and
            // document data on the right.
            TableRowBuilder row = infoTable.AddRow();

            AddClientInfoPartToCell(row.AddCell(), encabezado);
            AddDocumentInfoPartToCell(row.AddCell(), encabezado);

            infoTable.SetMarginBottom(10);

           
            
            // Column shares are 10+45+10+10+10+15 = 100 percent of the section width.
            TableBuilder productosTable = section.AddTable().SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("Codigo",10)
                .AddColumnPercentToTable("Descripcion",45)
                .AddColumnPercentToTable("Uni",10)
                .AddColumnPercentToTable("Cant",10)
                .AddColumnPercentToTable("Precio pre",10)
                .AddColumnPercentToTable("Precio tot",15);

            // One row per line item in collection order; an empty collection leaves only the
            // column titles and a total of 0.00.
            foreach (var item in productospedido) 
            {
                TableRowBuilder productoRow = productosTable.AddRow();
                AddProductsToTable(productoRow, item);
            }

            

            // The blank padding cell built with 4 is followed by the label and the sum, which
            // place the total at the right end of the row. The sum adds the stored
            // PrecioTotalSolicitado values and does not recompute them, so 10.50 and 4.25 print as
            // "14.75".
            productosTable.AddRow()
                .AddCellToRow("",4)
                .AddCellToRow("Total")
                .AddCellToRow(productospedido.Sum(x=>x.PrecioTotalSolicitado).ToString("0.00"))
                .SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToTable();



            builder.Build(filename);

            return filename;
        }

        /// <summary>
        /// Opens an existing PDF only on SDK above 29; on 29 and below the call returns without
        /// doing anything.
        /// </summary>
        private void MostrarPdfCreado(string RutaCompleta)
        {
            // Si se quiere mostrar el archivo solamente (No ir a Adjuntar / Compartir el archivo en forma predeterminada)
            if ((int)Build.VERSION.SdkInt > 29)
            {
                Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(RutaCompleta) }).Wait();

            }

        }

        /// <summary>
        /// The company name and address from AppConstants appear at the top of every page, followed
        /// by a 1.5-point gray line spanning PageWidth, 5 points below the text.
        /// </summary>
        private void BuildHeader(RepeatingAreaBuilder builder)
        {
            builder.AddParagraph(AppConstants.RazonSocial, false);
            builder.AddParagraph(AppConstants.Direccion, false);
            builder.AddLine(PageWidth, 1.5f, Stroke.Single, Color.Gray)
                .SetMarginTop(5);
        }

        /// <summary>
        /// A right tab stop at 550 pushes the "Pagina" text and the page number toward the right
        /// edge of the footer.
        /// </summary>
        private void BuildFooter(RepeatingAreaBuilder builder)
        {
            builder.AddParagraph()
                .AddTabSymbol()
                .SetUrlStyle(StyleBuilder.New()
                    .SetFont(UtilFonts.Helvetica(7)
                        .SetBold()
                        .SetUnderline(Stroke.Single, Color.Blue)))
                .AddTabulation()
                .AddTabulation(550, TabulationType.Right)
                .AddTextToParagraph(" ", null, true, false)
                .AddTextToParagraph("Pagina ", null, false, false)
                .AddPageNumber();
        }


        /// <summary>
        /// Codigo, description and unit stay left-aligned, while the three numeric cells are
        /// formatted with two decimals and centered, so a quantity of 3 prints as "3.00".
        /// </summary>
        private void AddProductsToTable(TableRowBuilder row, IPedidoDetalle item)
        {
            row
                .AddCellToRow(
                    item.CodigoProducto)
                .AddCellToRow(Helpers.RemoveAccentsWithNormalization(item.DescripcionProducto))
                .AddCellToRow(item.Presentacion)
                .AddCell(item.CantidadSolicitada.ToString("0.00"))
                .SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToRow()
                .AddCell(item.PrecioUnitario.ToString("0.00")).SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToRow()
                .AddCell(item.PrecioTotalSolicitado.ToString("0.00")).SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToRow();
               

        }

        /// <summary>
        /// A null or blank RazonSocial or Direccion becomes "" before it reaches the helper. Rif,
        /// Telefono, Email and IdInterno are passed unchanged. Labels take 25% and values 75% of
        /// the cell.
        /// </summary>
        private void AddClientInfoPartToCell(TableCellBuilder cell,IPedido _encabezado)
        {
            string razonsoc = Helpers.RemoveAccentsWithNormalization(!string.IsNullOrWhiteSpace(_encabezado.RazonSocial)
                   ? _encabezado.RazonSocial
                   : "");

            string dircliente = Helpers.RemoveAccentsWithNormalization(!string.IsNullOrWhiteSpace(_encabezado.Direccion)
                ? _encabezado.Direccion
                : "");


            cell.AddTable()
                .SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("",25)
                .AddColumnPercentToTable("",75)
                .AddRow()
                .AddCellToRow("Razon Social")
                .AddCellToRow(razonsoc)
                .ToTable()
                .AddRow()
                .AddCellToRow("Rif")
                .AddCellToRow(_encabezado.Rif)
                .ToTable()
                .AddRow()
                .AddCellToRow("Direccion")
                .AddCellToRow(dircliente)
                .ToTable()
                .AddRow()
                .AddCellToRow("Telefono")
                .AddCellToRow(_encabezado.Telefono)
                .ToTable()
                .AddRow()
                .AddCellToRow("Email")
                .AddCellToRow(_encabezado.Email)
                .ToTable()
                .AddRow()
                .AddCellToRow("Codigo Cliente")
                .AddCellToRow(_encabezado.IdInterno)
                .ToTable();


        }

        /// <summary>
        /// Date and seller name are right-aligned in the 60% value column. The date format is
        /// day/month/four-digit year.
        /// </summary>
        private void AddDocumentInfoPartToCell(TableCellBuilder cell ,IPedido _encabezado)
        {
            cell.AddTable()
                .SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("",40)
                .AddColumnPercentToTable("",60)
                .AddRow()
                .AddCellToRow("Fecha")
                .AddCell(_encabezado.FechaPedido.ToString("dd/MM/yyyy"))
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToTable()
                .AddRow()
                .AddCellToRow("Nro Ped")
                .AddCellToRow(_encabezado.CodigoPedido)
                .ToTable()
                .AddRow()
                .AddCellToRow("Vend.")
                .AddCell(_encabezado.NombreVendedor)
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToTable()
                .AddRow()
                .AddCellToRow("Nro Vend")
                .AddCellToRow(_encabezado.NroVendedor)
                .ToTable();

        }

        #region Creacion Comprobante cobro
        /// <summary>
        /// Unlike CreatePedidoPdf, there is no try/catch here, so any exception from building or
        /// opening the file reaches the caller instead of producing a toast and "".
        /// </summary>
        public string CreateCobroPdf(ICobro encabezado, ObservableCollection<ICobroDetalle> cobrosdetalles, string nombreadicional = "", bool SoloCrear = false)
        {
            

            string NombreArchivoGenerado = CrearCobroPdf(encabezado, cobrosdetalles, nombreadicional);
            if (SoloCrear)
            {
                // Si se quiere mostrar el archivo solamente (No ir a Adjuntar / Compartir el archivo en forma predeterminada)
                if ((int)Build.VERSION.SdkInt > 29)
                {
                    Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(NombreArchivoGenerado) }).Wait();

                }

            }

            return NombreArchivoGenerado;
        }
        /// <summary>
        /// Same folder logic as CrearPedidoPdf. The receipt has only a header, with no footer or
        /// page number, and adds a subtotal table after the detail rows.
        /// </summary>
        private string CrearCobroPdf(ICobro encabezado, ObservableCollection<ICobroDetalle> cobrosdetalles, string nombreadicional = "")
        {
            string basedir;
            if ((int)Build.VERSION.SdkInt <= 29)
            {
                basedir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                  Android.OS.Environment.DirectoryDocuments);

            }
            else
            {
                // For >29
                basedir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            string dir = Path.Combine(basedir, "PDFsFuerzaVenta");
            Directory.CreateDirectory(dir);

            // The parts are joined with no separator, so Id 15, CodigoVendedor "V7" and an empty
            // nombreadicional give "cobro15V7.pdf". A null element is treated as empty by
            // string.Concat.
            string[] NombreArchivo = new string[]
            {
                "cobro",encabezado.Id.ToString(),encabezado.CodigoVendedor,nombreadicional,".pdf"
            };
            string filename = Path.Combine(dir, string.Concat(NombreArchivo));

            var builder = DocumentBuilder.New();
            SectionBuilder section = builder.AddSection();

            section.SetOrientation(PageOrientation.Portrait);



            BuildHeader(section.AddHeaderToBothPages(80));



            TableBuilder infoTable = section.AddTable().SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("", 60)
                .AddColumnPercentToTable("", 40)
                .AddRow()
                .AddCell("Vendedor/Cobrador")
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToRow()
                .AddCell("Documento")
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToTable();


            TableRowBuilder row = infoTable.AddRow();

            AddVendedorInfoPartToCell(row.AddCell(), encabezado);
            AddDocumentCobroInfoPartToCell(row.AddCell(), encabezado);

            infoTable.SetMarginBottom(10);



            // Column shares are 15+15+10+15+30+15 = 100 percent.
            TableBuilder cobrosTable = section.AddTable().SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("Tipo Cobro", 15)
                .AddColumnPercentToTable("Factura", 15)
                .AddColumnPercentToTable("Fecha", 10)
                .AddColumnPercentToTable("Cod. Cliente", 15)
                .AddColumnPercentToTable("Adic", 30)
                .AddColumnPercentToTable("Monto", 15);

            foreach (var item in cobrosdetalles)
            {
                TableRowBuilder cobroRow = cobrosTable.AddRow();
                AddCobrosToTable(cobroRow, item);
            }

            // One total row per currency. The symbol comes from the group's first item, and the
            // amount is recomputed by filtering the whole collection on that currency, which
            // equals the group's own sum. "N2" adds group separators, so 1234.5 prints as
            // "1,234.50" under an English culture.
            foreach (var grupoMoneda in cobrosdetalles.GroupBy(x => x.TipoMonedaFormaPago).ToList())
            {
                cobrosTable.AddRow()
                    .AddCellToRow("", 4)
                    .AddCellToRow("Total " + grupoMoneda.First().SimboloFormaPago + " ")
                    .AddCellToRow(cobrosdetalles.Where(x => x.TipoMonedaFormaPago == grupoMoneda.Key).Sum(x => x.Monto).ToString("N2"))
                    .SetHorizontalAlignment(HorizontalAlignment.Center)
                    .ToTable();
            }
            cobrosTable.SetMarginBottom(10);


            // Narrower table at 60% width that summarizes per payment method rather than per
            // currency.
            TableBuilder subtotalesTable = section.AddTable().SetWidth(XUnit.FromPercent(60))
                .AddColumnPercentToTable("Tipo Cobro", 50)
                .AddColumnPercentToTable("Cant Registros", 20)
                .AddColumnPercentToTable("Montos", 30);

            // Groups by IdFormaPago, so two payment methods in the same currency produce separate
            // subtotal rows even though the totals above merged them.
            List<IGrouping<int, ICobroDetalle>> gruposSubTotales = cobrosdetalles.GroupBy(x => x.IdFormaPago).ToList();
            foreach (var item in gruposSubTotales)
            {
                TableRowBuilder subtotalRow = subtotalesTable.AddRow();
                AddSubTotalToTable(subtotalRow, item);
            }


            builder.Build(filename);

            return filename;
        }



        /// <summary>
        /// GroupBy never yields an empty group, so First() always has an item. Description and
        /// symbol are taken from that first item, and the count and sum cover the whole group.
        /// </summary>
        private void AddSubTotalToTable(TableRowBuilder row, IGrouping<int, ICobroDetalle> item)
        {

            row
                .AddCellToRow(item.First().DescripcionFormaPago)
                .AddCellToRow(item.Count().ToString())
                .AddCell(item.First().SimboloFormaPago + " " + item.Sum(x => x.Monto).ToString("N2"))
                .SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToRow();



            
        }
        /// <summary>
        /// The "Adic" cell packs client name, pending balance and reference into one string. The
        /// balance uses plain ToString rather than the "N2" format of the amount cell.
        /// </summary>
        private void AddCobrosToTable(TableRowBuilder row, ICobroDetalle item)
        {
            row
                .AddCellToRow(item.DescripcionFormaPago)
                .AddCellToRow(item.NroFactura)
                .AddCellToRow(item.FechaPago.ToString("dd/MM/yyyy"))
                .AddCellToRow(item.IdInterno)
                .AddCellToRow("Razon social: " + item.RazonSocial+" - Saldo pendiente: " + item.SaldoPendiente.ToString()+" - Referencia: "+ item.Referencia)
                .AddCell(item.SimboloFormaPago+" "+item.Monto.ToString("N2"))
                .SetHorizontalAlignment(HorizontalAlignment.Center)
                .ToRow();


        }


        /// <summary>
        /// The receipt number shown is Id and CodigoVendedor joined with a dash, for example
        /// "15-V7", while the file name joins the same values without one.
        /// </summary>
        private void AddDocumentCobroInfoPartToCell(TableCellBuilder cell, ICobro encabezado)
        {
            cell.AddTable()
                .SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("", 40)
                .AddColumnPercentToTable("", 60)
                .AddRow()
                .AddCellToRow("Fecha")
                .AddCell(encabezado.FechaCierre.ToString("dd/MM/yyyy"))
                .SetHorizontalAlignment(HorizontalAlignment.Right)
                .ToTable()
                .AddRow()
                .AddCellToRow("Nro Cobro")
                .AddCellToRow(encabezado.Id.ToString()+"-"+encabezado.CodigoVendedor)
                .ToTable();

        }
        /// <summary>
        /// NombreVendedor goes to the helper with no null or blank check, unlike the client fields
        /// in AddClientInfoPartToCell.
        /// </summary>
        private void AddVendedorInfoPartToCell(TableCellBuilder cell, ICobro encabezado)
        {
            string nombreVendedor = Helpers.RemoveAccentsWithNormalization(encabezado.NombreVendedor);


            cell.AddTable()
                .SetWidth(XUnit.FromPercent(100))
                .AddColumnPercentToTable("", 25)
                .AddColumnPercentToTable("", 75)
                .AddRow()
                .AddCellToRow("Nombre")
                .AddCellToRow(nombreVendedor)
                .ToTable()
                .AddRow()
                .AddCellToRow("Nro Vendedor")
                .AddCellToRow(encabezado.CodigoVendedor)
                .ToTable();


        }
        #endregion


        /// <summary>
        /// Public entry for opening an already generated file, with the same SDK-above-29
        /// restriction as MostrarPdfCreado.
        /// </summary>
        public void OpenPdfFile(string completeroute)
        {
            MostrarPdfCreado(completeroute);
        }
    }
}
