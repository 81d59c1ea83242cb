/*
 * Drives the shared app through a saved order and a saved collection, then finds in what the phone
 * printed the PDF the launcher opened, the outbox folder an e-mail went to, or the chat link it
 * sent. PDF contents are checked by running pdftotext on the files. Each test logs in and syncs
 * through the fixture first, so the checks rest on the catalogue and clients the server sends. The
 * regexes here follow the phone's "[launcher] file" and "[email] ... -> folder" print lines, so a
 * change to those formats breaks the helpers.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RalriTix.Tests
{
    /// <summary>
    /// The PDFs of an order and of a collection receipt, made from their pages on the phone, and
    /// sent on by share, e-mail and WhatsApp.
    /// </summary>
    [Collection("app")]
    public class AppPdfTests
    {
        /// <summary>
        /// Shared by every test of the "app" collection, so orders and collections made by earlier
        /// tests are still in the app.
        /// </summary>
        readonly AppFixture _app;

        public AppPdfTests(AppFixture app) => _app = app;

        [Fact]
        public void The_order_pdf_is_written_under_its_code_and_opened()
        {
            // A fresh order is saved so that its code is the newest one on the saved-orders list.
            var code = OpenNewOrder();
            var output = _app.Do("tap PDF");
            var file = OpenedFile(output);
            Assert.Equal(code + ".pdf", Path.GetFileName(file));
            // Only the last segment of the PDF's folder is checked, not where that folder sits.
            Assert.Equal("PDFsFuerzaVenta", Path.GetFileName(Path.GetDirectoryName(file)));
            var text = PdfText(file);
            Assert.Contains("Comercial Ejemplo", text);
            Assert.Contains("Bodega La Esquina", text);
            Assert.Contains("Nro Ped", text);
            Assert.Contains("Jugo de naranja", text);
            // pdftotext with -layout keeps the columns apart, so spaces sit between Total and the
            // amount; one Jugo at 1.80 gives 1.80.
            Assert.Matches(@"Total\s+1\.80", text);
        }

        [Fact]
        public void The_order_is_shared_mailed_to_the_administration_and_sent_by_whatsapp()
        {
            var code = OpenNewOrder();
            // The share title of an order is "Pedido"; the file path after it is not checked here.
            Assert.Contains($"[share] Pedido: ", _app.Do("tap Compartir"));
            var mail = Mailed(_app.Do("tap Email"));
            Assert.Contains("To: administracion@empresa.example; cobranza@empresa.example", mail.message);
            Assert.Contains(code + ".pdf", mail.attachments);
            // Each of the message's six line breaks reaches the chat escaped once.
            var link = _app.Do("tap Whatsapp");
            Assert.Contains("whatsapp://send/?phone=584120000001", link);
            Assert.Equal(6, Regex.Matches(link, "%0A").Count);
        }

        [Fact]
        public void The_receipt_pdf_has_all_lines_or_the_picked_ones_and_is_sent_on()
        {
            _app.LoggedInAndSynced();
            // Two lines, one paid in dollars (25) and one in bolivares (300), each with its own
            // invoice number, so both the full and the picked PDF can be told apart by F-77 and
            // F-78.
            _app.Do("go //CobroPage", "tap Registrar pago", "pick Forma de pago = Efectivo dolares", "tap Cliente",
                "tap Seleccionar @ Bodega", "type Monto = 25", "type Factura = F-77", "tap Guardar pago");
            _app.Do("tap Registrar pago", "pick Forma de pago = Efectivo bolivares", "tap Cliente",
                "tap Seleccionar @ Abastos", "type Monto = 300", "type Factura = F-78", "tap Guardar pago");
            _app.Do("tap Guardar cobro", "go //CobrosListadoPage");
            // The id is read from the "Cobro: n" header of the collection that was opened, and it
            // names both PDFs.
            var id = Regex.Match(_app.Do("tap Ver"), @"Cobro: (\d+)").Groups[1].Value;

            var all = OpenedFile(_app.Do("tap PDF"));
            Assert.Equal($"cobro{id}V07.pdf", Path.GetFileName(all));
            var text = PdfText(all);
            Assert.Contains("F-77", text);
            Assert.Contains("F-78", text);
            // The dollar total is 25.00: the 300 paid in bolivares is not added into it.
            Assert.Matches(@"Total \$\s+25\.00", text);

            // "pick Abastos" selects that client's line; the PDF of the picked lines adds twelve
            // digits after V07, checked only as digits.
            var picked = OpenedFile(_app.Do("pick Abastos", "tap PDF de los seleccionados"));
            Assert.Matches($@"cobro{id}V07\d{{12}}\.pdf", Path.GetFileName(picked));
            text = PdfText(picked);
            Assert.Contains("F-78", text);
            Assert.DoesNotContain("F-77", text);

            Assert.Contains("[share]", _app.Do("tap Compartir"));
            var mail = Mailed(_app.Do("tap Email"));
            Assert.Contains("administracion@empresa.example", mail.message);
            Assert.Contains($"cobro{id}V07.pdf", mail.attachments);
            var link = _app.Do("tap Whatsapp");
            Assert.Contains("whatsapp://send/?phone=584120000001", link);
            Assert.Equal(8, Regex.Matches(link, "%0A").Count);
        }

        /// <summary>
        /// Saves an order of one product for a client and opens it from the saved orders.
        /// </summary>
        string OpenNewOrder()
        {
            _app.LoggedInAndSynced();
            var code = _app.SaveOrder("Jugo", "1", "Bodega");
            _app.Do("tap Ver @ " + code);
            return code;
        }

        static string OpenedFile(string output)
        {
            // If no launcher line is printed, the match is empty and File.Exists fails the
            // assertion, which then shows the whole output.
            var file = Regex.Match(output, @"\[launcher\] file (.+\.pdf)").Groups[1].Value.Trim();
            Assert.True(File.Exists(file), output);
            return file;
        }

        /// <summary>The message and attachments in the outbox folder the phone printed for the send.</summary>
        static (string message, string[] attachments) Mailed(string output)
        {
            // The folder is the text after "->" on the line Email.ComposeAsync prints, and
            // message.txt holds the recipients, subject and body.
            var folder = Regex.Match(output, @"\[email\] .* -> (.+)").Groups[1].Value.Trim();
            return (File.ReadAllText(Path.Combine(folder, "message.txt")),
                Directory.GetFiles(folder, "*.pdf").Select(Path.GetFileName).ToArray());
        }

        static string PdfText(string file)
        {
            // Needs pdftotext on the PATH; the final "-" sends the text to standard output, which
            // is read to the end before waiting for exit.
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{file}\" -") { RedirectStandardOutput = true });
            var text = pdftotext.StandardOutput.ReadToEnd();
            pdftotext.WaitForExit();
            return text;
        }
    }
}
