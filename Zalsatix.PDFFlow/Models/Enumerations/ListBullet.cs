/*
 * Marker kinds for bulleted lists: bullet or dash.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum ListBullet
    {
        Bullet,
        Dash,
    }
}
