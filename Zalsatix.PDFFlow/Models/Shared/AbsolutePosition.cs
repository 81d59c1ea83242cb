namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// A point on the page, measured from its top-left corner.
    /// </summary>
    public readonly struct AbsolutePosition
    {
        public AbsolutePosition(XUnit left, XUnit top)
        {
            Left = left;
            Top = top;
        }

        public XUnit Left { get; }
        public XUnit Top { get; }
    }
}
