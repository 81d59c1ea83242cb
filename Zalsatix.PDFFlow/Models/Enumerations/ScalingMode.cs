/*
 * Scaling modes. None is set to 4, so the value 3, between Stretch and None, is unassigned.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum ScalingMode
    {
        UserDefined,
        OriginalSize,
        Stretch,
        None = 4
    }
}
