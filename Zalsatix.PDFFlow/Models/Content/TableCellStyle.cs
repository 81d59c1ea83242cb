/*
 * A table cell style that adds a minimum height, text overflow handling and strikethrough settings
 * to the base style. Clone delegates the copying to ObjectCopier.
 */
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Reflection;
using System;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal sealed class TableCellStyle : Style, ICloneable<TableCellStyle>
    {
        public XUnit MinHeight { get; set; }

        public TextOverflowAction TextOverflowAction { get; set; }

        public bool Strikethrough { get; set; }
        /// <summary>
        /// Strikethrough draws nothing unless enabled, but defaults to a solid black line when it
        /// is.
        /// </summary>
        public Stroke StrikethroughStyle { get; set; } = Stroke.Solid;
        public Color StrikethroughColor { get; set; } = Color.Black;

        public TableCellStyle Clone() => ObjectCopier.Clone(this);

        /// <summary>
        /// Each construction assigns a new Guid, so independently created styles never share one.
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();
    }
}
