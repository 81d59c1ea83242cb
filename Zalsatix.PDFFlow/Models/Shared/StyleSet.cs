/*
 * Groups one style builder per content kind: paragraph, line, table, image, stack flow and
 * multi-level list. Any slot may be null. MergeStyleSet combines two sets slot by slot, taking
 * each slot from the higher-priority set and falling back to the lower one.
 */
using Zalsatix.PDFFlow.Builder;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal sealed class StyleSet
    {
        public StyleBuilder ParagraphStyle { get; set; }
        public StyleBuilder LineStyle { get; set; }
        public StyleBuilder TableStyle { get; set; }
        public StyleBuilder ImageStyle { get; set; }
        public StyleBuilder StackFlowStyle { get; set; }
        public StyleBuilder MultiLevelListStyle { get; set; }

        /// <summary>
        /// Leaves every style null, so in a merge this set defers entirely to the other one.
        /// </summary>
        public StyleSet()
        {
        }

        public StyleSet(StyleBuilder paragraphStyle,
            StyleBuilder lineStyle, 
            StyleBuilder tableStyle,
            StyleBuilder imageStyle, 
            StyleBuilder stackFlowStyle,
            StyleBuilder multiLevelListStyle)
        {
            ParagraphStyle = paragraphStyle;
            LineStyle = lineStyle;
            TableStyle = tableStyle;
            ImageStyle = imageStyle;
            StackFlowStyle = stackFlowStyle;
            MultiLevelListStyle = multiLevelListStyle;
        }

        /// <summary>
        /// Either argument may be null. Each slot takes the higher set's builder when it is not
        /// null, otherwise the lower set's builder. For example, if the higher set has only
        /// TableStyle and the lower set has TableStyle and ImageStyle, the result keeps the higher
        /// table style and the lower image style. It always returns a new set and leaves both
        /// inputs unchanged.
        /// </summary>
        internal static StyleSet MergeStyleSet(StyleSet higherPriority, StyleSet lowerPriority)
        {
            var paragraphStyle = higherPriority?.ParagraphStyle ?? lowerPriority?.ParagraphStyle;
            var lineStyle = higherPriority?.LineStyle ?? lowerPriority?.LineStyle;
            var tableStyle = higherPriority?.TableStyle ?? lowerPriority?.TableStyle;
            var imageStyle = higherPriority?.ImageStyle ?? lowerPriority?.ImageStyle;
            var stackFlowStyle = higherPriority?.StackFlowStyle ?? lowerPriority?.StackFlowStyle;
            var multiLevelListStyle = higherPriority?.MultiLevelListStyle ?? lowerPriority?.MultiLevelListStyle;

            return new StyleSet(paragraphStyle, lineStyle, tableStyle, imageStyle, stackFlowStyle, multiLevelListStyle);
        }
    }
}
