namespace Zalsatix.PDFFlow.Models
{
    /// <summary>
    /// Typed copy of an object.
    /// </summary>
    internal interface ICloneable<out T>
    {
        T Clone();
    }
}
