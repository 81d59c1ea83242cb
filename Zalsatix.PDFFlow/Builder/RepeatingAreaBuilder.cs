using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Zalsatix.PDFFlow.Models.Document;
using Zalsatix.PDFFlow.Models.Exceptions;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Represents a PDFFlow repeating area builder.
    /// </summary>
    public sealed class RepeatingAreaBuilder
    {
        /// <summary>
        /// Used only for absolute positioning; SetPosition requires a positive width and height.
        /// </summary>
        internal Envelope Position { get; private set; }
        internal bool IsAutomaticallyPositioned { get; }
        internal RepeatingAreaType AreaType { get; }
        private SectionBuilder _innerSectionBuilder;
        private StyleFactory _styleFactory;
        internal StyleBuilder Style { get; private set; }
        /// <summary>
        /// Write-once: a value can be set only while the current one is null. Setting it again
        /// after a non-null value throws ReadOnlyException.
        /// </summary>
        internal SectionBuilder SectionBuilder
        {
            get => _innerSectionBuilder;
            set
            {
                if (_innerSectionBuilder == null)
                    _innerSectionBuilder = value;
                else
                    throw new ReadOnlyException();
            }
        }

        /// <summary>
        /// Returns to the <see cref="DocumentBuilder"/>
        /// </summary>
        /// <returns></returns>
        public DocumentBuilder ToDocument()
        {
            // Throws like ToSection when the area has no section.
            return ToSection().ToDocument();
        }

        /// <summary>
        /// Returns to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <returns></returns>
        public SectionBuilder ToSection()
        {
            // An area that was never attached to a section cannot return to one.
            if (SectionBuilder == null)
                throw new UnableToChangeFluentContextException("section", "this repeating area was not added to section");

            return SectionBuilder;
        }

        /// <summary>
        /// Applies <see cref="StyleBuilder"/> to the <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder ApplyStyle(StyleBuilder style)
        {
            Style = style;
            return this;
        }

        /// <summary>
        /// Always false in this builder.
        /// </summary>
        internal bool HasBordersOwnFormatting => false;

        internal bool HasMarginsOwnFormatting => false;

        internal StyleBuilder GetStyle()
        {
            // The area's own style wins; the section style is used only when none is set. With no
            // section, the result can be null.
            if (SectionBuilder != null)
                return Style ?? SectionBuilder.GetStyle();
            return Style;
        }

        internal StyleSet GetStyleSet()
        {
            // With a section, the area's style set is merged with the section's; without one, the
            // own set is returned as it is.
            return SectionBuilder != null ? StyleSet.MergeStyleSet(StyleSet, SectionBuilder.GetStyleSet()) : StyleSet;
        }

        internal StyleFactory GetStyleFactory()
        {
            // With no factory of its own, the section's factory is used when the section has one.
            // Otherwise the own field is returned, which may be null.
            if (_styleFactory == null)
            {
                var sectionBuilderStyleFactory = SectionBuilder?.GetStyleFactory();
                if (sectionBuilderStyleFactory != null)
                {
                    return sectionBuilderStyleFactory;
                }
            }

            return _styleFactory;
        }

        /// <summary>
        /// Sets base style for the <see cref="ParagraphBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetParagraphStyle(StyleBuilder styleBuilder)
        {
            // A style without a parent gets the default style as parent, so unset properties still
            // resolve. A parent the caller set is kept.
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.ParagraphStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// Sets base style for the <see cref="TableBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetTableStyle(StyleBuilder styleBuilder)
        {
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.TableStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// Sets base style for the <see cref="ImageBuilder"/> and <see cref="InlineImageBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetImageStyle(StyleBuilder styleBuilder)
        {
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.ImageStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// Sets base style for the <see cref="LineBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetLineStyle(StyleBuilder styleBuilder)
        {
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.LineStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// Sets base style for the <see cref="MultiLevelListBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetListStyle(StyleBuilder styleBuilder)
        {
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.MultiLevelListStyle = styleBuilder;
            return this;
        }
        
        /// <summary>
        /// Sets base style for the <see cref="StackFlowBuilder"/>
        /// </summary>
        /// <param name="styleBuilder"></param>
        /// <returns></returns>
        internal RepeatingAreaBuilder SetStackFlowStyle(StyleBuilder styleBuilder)
        {
            if (!styleBuilder.HasParentStyle)
                styleBuilder.SetParentStyle(StyleSheet.DefaultStyle());
            StyleSet.StackFlowStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// Holds builders of any kind; each is turned into an IContentItem only in Build.
        /// </summary>
        internal ICollection<object> Items { get; } = new List<object>();

        internal StyleSet StyleSet { get; } = new StyleSet();

        /// <summary>
        /// The section may be null here; the setter still allows one later assignment.
        /// </summary>
        private RepeatingAreaBuilder(bool isAutomaticallyPositioned, RepeatingAreaType areaType, SectionBuilder sectionBuilder)
        {
            SectionBuilder = sectionBuilder;
            IsAutomaticallyPositioned = isAutomaticallyPositioned;
            AreaType = areaType;
        }

        /// <summary>
        /// Creates new <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="isAutomaticallyPositioned">Indicates is area should be positioned automatically or by absolute coordinates</param>
        /// <param name="areaType">Identifies for which sections this area should be displayed</param>
        /// <param name="sectionBuilder">Section</param>
        /// <returns></returns>
        public static RepeatingAreaBuilder New(bool isAutomaticallyPositioned, RepeatingAreaType areaType, SectionBuilder sectionBuilder = null)
        {
            var area = new RepeatingAreaBuilder(isAutomaticallyPositioned, areaType, sectionBuilder);
            // An area placed by coordinates joins its section here; the section adds its headers
            // and footers itself.
            if (!isAutomaticallyPositioned)
                sectionBuilder?.AddFixedArea(area);
            return area;
        }

        /// <summary>
        /// Sets position of the <see cref="RepeatingAreaBuilder"/> if it has absolute positioning
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public RepeatingAreaBuilder SetPosition(XUnit left, XUnit top, XUnit width, XUnit height)
        {
            // Width and height must be strictly positive; left and top are not checked and may be
            // zero or negative.
            if (height <= 0 || width <= 0)
                throw new InvalidOperationException("Repeating area's height and width must be greater than 0.");
            Position = new Envelope(left, top, width, height);
            return this;
        }

        /// <summary>
        /// Sets position of the <see cref="RepeatingAreaBuilder"/> if it has absolute positioning
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        internal RepeatingAreaBuilder SetPosition(Envelope position)
        {
            // Same size rule as the public overload.
            if (position.Height <= 0 || position.Width <= 0)
                throw new InvalidOperationException("Repeating area's height and width must be greater than 0.");
            Position = position;
            return this;
        }

        /// <summary>
        /// Gets position of the <see cref="RepeatingAreaBuilder"/> if it has absolute positioning
        /// </summary>
        /// <returns></returns>
        internal Envelope GetPosition()
        {
            return Position;
        }

        internal RepeatingAreaBuilder CloneArea()
        {
            // The position is copied as it is, so an automatically positioned area with no
            // position set clones too. It keeps the same section.
            var newArea = new RepeatingAreaBuilder(IsAutomaticallyPositioned, AreaType, SectionBuilder) { Position = Position };

            newArea.StyleSet.ImageStyle = StyleSet.ImageStyle;
            newArea.StyleSet.LineStyle = StyleSet.LineStyle;
            newArea.StyleSet.ParagraphStyle = StyleSet.ParagraphStyle;
            newArea.StyleSet.TableStyle = StyleSet.TableStyle;
            newArea.StyleSet.StackFlowStyle = StyleSet.StackFlowStyle;
            newArea.StyleSet.MultiLevelListStyle = StyleSet.MultiLevelListStyle;

            // Items are added by reference, so the clone and the original share the same builder
            // objects.
            foreach (object builder in Items)
                newArea.AddContent(builder);

            // The style builder is shared, not copied, so changes to it affect both areas.
            newArea.Style = Style;

            return newArea;
        }

        internal RepeatingAreaBuilder AddContent(object item)
        {
            Items.Add(item);
            return this;
        }

        /// <summary>
        /// Adds <see cref="TableBuilder"/> to the <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="itemConfigure"></param>
        /// <returns></returns>
        public TableBuilder AddTable(Action<TableBuilder> itemConfigure)
        {
            var tableBuilder = TableBuilder.FromArea(this);
            itemConfigure?.Invoke(tableBuilder);
            return tableBuilder;
        }

        /// <summary>
        /// Adds <see cref="LineBuilder"/> to the <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="itemConfigure"></param>
        /// <returns></returns>
        public LineBuilder AddLine(Action<LineBuilder> itemConfigure)
        {
            var lineBuilder = LineBuilder.FromArea(this);
            itemConfigure?.Invoke(lineBuilder);
            return lineBuilder;
        }

        /// <summary>
        /// Adds <see cref="ImageBuilder"/> to the <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="itemConfigure"></param>
        /// <returns></returns>
        public ImageBuilder AddImage(Action<ImageBuilder> itemConfigure)
        {
            var imageBuilder = ImageBuilder.FromArea(this);
            itemConfigure?.Invoke(imageBuilder);
            return imageBuilder;
        }

        internal RepeatingArea Build()
        {
            // Each item is built when this is called, so changes to the builders before Build show
            // up in the result.
            return new RepeatingArea(Position, new SectionContent
            {
                Items = Items.Select(it => BuilderUtils.Build<IContentItem>(it)).ToList()
            });
        }
    }
}
