/*
 * Turns a StackFlowFormatting and its child items into the stack flow the layout works with. Unset
 * width and height become zero, unset orientation and spacing sides take their defaults, and
 * padding is always empty. Validate checks the size first, then each child in order.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Items stacked side by side (horizontal) or one under the other (vertical), with spacing
    /// around each. A width or height of 0 takes the whole work area.
    /// </summary>
    internal sealed class StackFlow : ContentItem
    {
        internal StackFlow(StackFlowFormatting formatting, List<IContentItem> content)
            : base(formatting.Margins, formatting.HorizontalAlignment.GetValueOrDefault(), formatting.PageBreak,
                formatting.KeepWithNext, formatting.Border, formatting.BackColor.GetValueOrDefault())
        {
            // A stack flow spaces its children through Spacing instead of padding.
            Paddings = Box.Empty;
            Content = content;
            // When HasValue is false the size becomes XUnit.Zero, which the class comment reads as
            // the whole work area.
            Width = formatting.Width.HasValue() ? formatting.Width : XUnit.Zero;
            Height = formatting.Height.HasValue() ? formatting.Height : XUnit.Zero;
            Orientation = formatting.Orientation.GetValueOrDefault();
            // Box takes its sides in Left, Top, Right, Bottom order.
            Spacing = new Box(formatting.SpacingLeft.GetValueOrDefault(), formatting.SpacingTop.GetValueOrDefault(),
                formatting.SpacingRight.GetValueOrDefault(), formatting.SpacingBottom.GetValueOrDefault());
        }

        public List<IContentItem> Content { get; }
        public XUnit Width { get; }
        public XUnit Height { get; }
        public Box Spacing { get; }
        public StackFlowOrientation Orientation { get; }

        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            // A negative width or height throws, while zero passes. The context message goes only
            // to the children, not to these two checks.
            Precondition.NotNegative(Width, nameof(StackFlow) + "." + nameof(Width), null);
            Precondition.NotNegative(Height, nameof(StackFlow) + "." + nameof(Height), null);
            foreach (IContentItem item in Content)
                item.Validate(contextMessage);
        }
    }
}
