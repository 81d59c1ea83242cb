/*
 * Draws a line item as a horizontal stroke across its unit's work area at the vertical middle. A
 * None stroke is skipped, and a Double stroke becomes two parallel lines.
 */
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class LineRenderer : RendererBase<Line>
    {
        private Graphics _graphics;

        public LineRenderer(INativeDocument nativeDocument)
            : base(nativeDocument)
        {
        }

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);
            _graphics = NativeDocument.CreateGraphics(snapshot.Context.PageNumber);

            var unit = snapshot.Unit;
            var line = snapshot.Item as Line;

            // Returns before SetStroke, so a None stroke changes no stroke settings.
            if (line.Stroke == Models.Enumerations.Stroke.None)
            {
                return;
            }

            var rectangle = unit.WorkArea.GetRectangle(false);
            _graphics.SetStroke(line.Stroke, line.Color, line.Width);
            // The vertical midpoint of the work area, for example top 10 and bottom 20 give 15.
            float center = (rectangle.Top + rectangle.Bottom) / 2;

            if (line.Stroke != Models.Enumerations.Stroke.Double)
            {
                _graphics.DrawLine(rectangle.Left, center, rectangle.Left + rectangle.Width, center);
            }
            else
            {
                // The two lines of a Double stroke lie half the line width above and below the
                // center. For example, width 2 at center 15 draws lines at 14 and 16.
                float half = (float)line.Width / 2;
                _graphics.DrawLine(rectangle.Left, center - half, rectangle.Left + rectangle.Width, center - half);
                _graphics.DrawLine(rectangle.Left, center + half, rectangle.Left + rectangle.Width, center + half);
            }
        }
    }
}
