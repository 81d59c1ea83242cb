/*
 * Event payload carrying the level of a multilevel list being created.
 */
namespace Zalsatix.PDFFlow.Events.Data
{
    internal class MultilevelListCreate
    {
        public uint Level { get; set; }
    }
}
