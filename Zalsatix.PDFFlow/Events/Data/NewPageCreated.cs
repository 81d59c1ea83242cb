/*
 * Event payload carrying the number of a newly created page.
 */
namespace Zalsatix.PDFFlow.Events.Data
{
    internal class NewPageCreated
    {
        public uint PageNumber { get; set; }
    }
}
