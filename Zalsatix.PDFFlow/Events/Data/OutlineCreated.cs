/*
 * Event payload describing one outline entry: its level, top and left position, and caption.
 */
namespace Zalsatix.PDFFlow.Events.Data
{
    internal class OutlineCreated
    {
        public uint Level { get; set; }
        public float Top { get; set; }
        public float Left { get; set; }
        public string Caption { get; set; }
    }
}
