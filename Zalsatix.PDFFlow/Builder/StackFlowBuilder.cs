/*
 * Collects settings for a stack flow in a fluent chain and turns them into a StackFlow model on
 * Build. Size, orientation and spacing go straight into a StackFlowFormatting object. Margins,
 * alignment, page break, keep-with-next, border and background wait in a ContentItemBuilder until
 * Build copies the set ones over. Build also picks a style if none was applied, builds queued
 * image builders, merges style and user formatting, and validates the result. The builder
 * registers with its section as it is constructed, and the public ApplyStyle must come before any
 * formatting call.
 */
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Internal;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using Shared = Zalsatix.PDFFlow.Models.Shared;
using NewStyle = Zalsatix.PDFFlow.Models.Content.NewStyle;
using PageBreak = Zalsatix.PDFFlow.Models.Enumerations.PageBreak;
using NotSupportedException = Zalsatix.PDFFlow.Models.Exceptions.NotSupportedException;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class StackFlowBuilder
	{
		internal Shared.StyleApplierType StyleApplierType { get; } = Shared.StyleApplierType.Default;

		/// <summary>
		/// Set by ApplyStyle, or chosen in Build when still null; Build calls methods on it from
		/// that point on.
		/// </summary>
		public StyleBuilder Style { get; private set; }

		private StyleFactory _styleFactory = null;

		/// <summary>
		/// Width, Height and StackFlowOrientation read through to the formatting object, so they
		/// reflect the latest setter call.
		/// </summary>
		private XUnit Width => _formatting.Width;

		private XUnit Height => _formatting.Height;

		private StackFlowOrientation? StackFlowOrientation => _formatting.Orientation;

		/// <summary>
		/// Writing assigns each side separately, so all four spacing sides are overwritten at once.
		/// </summary>
		private Box Spacing
		{
			get => _formatting.Spacing;
			set
			{
				_formatting.SpacingLeft = value.Left;
				_formatting.SpacingTop = value.Top;
				_formatting.SpacingRight = value.Right;
				_formatting.SpacingBottom = value.Bottom;
			}
		}

		/// <summary>
		/// Holds user-set values; Build merges them over the style's formatting, and ApplyStyle
		/// throws once this reports being set up.
		/// </summary>
		private readonly StackFlowFormatting _formatting = new StackFlowFormatting();

        /// <summary>
        /// Builders whose models are produced only in Build, where they are appended after items
        /// already in Content.
        /// </summary>
        private List<object> Builders { get; } = new List<object>();
        private List<IContentItem> Content { get; } = new List<IContentItem>();
        internal readonly ContentItemBuilder ContentItemBuilder = new ContentItemBuilder();

        private readonly SectionBuilder _sectionBuilder;

		private StackFlowBuilder()
		{
		}

		/// <summary>
		/// Registers this builder with the section before any settings are made and keeps what
		/// AddItemToSection returns as the parent for ToSection and BuildToSection.
		/// </summary>
		private StackFlowBuilder(StyleFactory factory, SectionBuilder sectionBuilder)
			:this()
		{
			_styleFactory = factory;
			_sectionBuilder = sectionBuilder.AddItemToSection(this);
		}

		/// <summary>
		/// Seeds the builder from an existing model: box properties go to ContentItemBuilder, while
		/// content, size, spacing and orientation go to the formatting, so a later Build starts
		/// from the model's values.
		/// </summary>
		private StackFlowBuilder(StyleFactory factory, StackFlow stackflow, SectionBuilder sectionBuilder)
			: this()
		{
			_styleFactory = factory;
			_sectionBuilder = sectionBuilder.AddItemToSection(this);
			ContentItemBuilder.Margins = stackflow.Margins;
			ContentItemBuilder.Alignment = stackflow.HorizontalAlignment;
			ContentItemBuilder.PageBreak = stackflow.PageBreak;
			ContentItemBuilder.KeepWithNext = stackflow.KeepWithNext;
			ContentItemBuilder.Border = stackflow.Border;
			ContentItemBuilder.BackgroundColor = stackflow.BackgroundColor;

			Content = stackflow.Content;
			_formatting.Width = stackflow.Width;
			_formatting.Height = stackflow.Height;
			_formatting.SpacingLeft = stackflow.Spacing.Left;
			_formatting.SpacingTop = stackflow.Spacing.Top;
			_formatting.SpacingRight = stackflow.Spacing.Right;
			_formatting.SpacingBottom = stackflow.Spacing.Bottom;
			_formatting.Orientation = stackflow.Orientation;
		}

		public static StackFlowBuilder New(SectionBuilder sectionBuilder = null) => new StackFlowBuilder(null, sectionBuilder);

		internal static StackFlowBuilder FromStackFlow(StackFlow stackflow, SectionBuilder sectionBuilder = null) => new StackFlowBuilder(null, stackflow, sectionBuilder);

		public SectionBuilder ToSection() => _sectionBuilder ?? throw new UnableToChangeFluentContextException("section", "this stack flow does not have a parent container yet");

		public DocumentBuilder ToDocument() => ToSection().ToDocument();

		public StackFlowBuilder SetWidth(float width)
		{
			// The error from Precondition.NotNegative names the property as StackFlow.Width.
			Precondition.NotNegative(width, nameof(StackFlow) + "." + nameof(Width), null);
			_formatting.Width = width;
			return this;
		}

		public StackFlowBuilder SetHeight(float height)
		{
			Precondition.NotNegative(height, nameof(StackFlow) + "." + nameof(Height), null);
			_formatting.Height = height;
			return this;
		}

		public StackFlowBuilder SetSize(float width, float height) => SetWidth(width).SetHeight(height);

		public StackFlowBuilder SetOrientation(StackFlowOrientation orientation)
		{
			_formatting.Orientation = orientation;
			return this;
		}

		/// <summary>
		/// The overloads below build a Box from one, two or four floats and all land here.
		/// </summary>
		public StackFlowBuilder SetSpacing(Box spacing)
		{
			Spacing = spacing;
			_formatting.SpacingLeft = spacing.Left;
			_formatting.SpacingRight = spacing.Right;
			_formatting.SpacingTop = spacing.Top;
			_formatting.SpacingBottom = spacing.Bottom;
			return this;
		}

		public StackFlowBuilder SetSpacing(float all) => SetSpacing(new Box(all));

		public StackFlowBuilder SetSpacing(float vertical, float horizontal) => SetSpacing(new Box(vertical, horizontal));
		public StackFlowBuilder SetSpacing(float left = 0, float top = 0, float right = 0, float bottom = 0) => SetSpacing(new Box(left, top, right, bottom));

        #region ContentItemBuilder
        
		/// <summary>
		/// This setter and the ones below only forward to ContentItemBuilder; their values reach
		/// the model when Build copies them into the formatting.
		/// </summary>
		public StackFlowBuilder SetMargins(float margins)
		{
			ContentItemBuilder.SetMargins(margins);
			return this;
		}

		public StackFlowBuilder SetMarginLeft(float value)
		{
			ContentItemBuilder.SetMarginLeft(value);
			return this;
		}

		public StackFlowBuilder SetMarginTop(float value)
		{
			ContentItemBuilder.SetMarginTop(value);
			return this;
		}

		public StackFlowBuilder SetMarginRight(float value)
		{
			ContentItemBuilder.SetMarginRight(value);
			return this;
		}

		public StackFlowBuilder SetMarginBottom(float value)
		{
			ContentItemBuilder.SetMarginBottom(value);
			return this;
		}

		public StackFlowBuilder SetMargins(float left, float top, float right, float bottom)
		{
			ContentItemBuilder.SetMargins(left, top, right, bottom);
			return this;
		}

		public StackFlowBuilder SetAlignment(HorizontalAlignment alignment)
		{
			ContentItemBuilder.Alignment = alignment;
			return this;
		}

		/// <summary>
		/// With no argument the page break is PageBreak.NextPage; SetKeepWithNext likewise defaults
		/// to true.
		/// </summary>
		public StackFlowBuilder SetPageBreak(PageBreak pageBreak = PageBreak.NextPage)
		{
			ContentItemBuilder.SetPageBreak(pageBreak);
			return this;
		}

		public StackFlowBuilder SetKeepWithNext(bool keepWithNext = true)
		{
			ContentItemBuilder.SetKeepWithNext(keepWithNext);
			return this;
		}
		
		public StackFlowBuilder SetBorder(Action<BorderBuilder> borderConfigure)
		{
			ContentItemBuilder.SetBorder(borderConfigure);
			return this;
		}

		public StackFlowBuilder SetBorder(Stroke strokeStyle, Color color, float width)
		{
			ContentItemBuilder.SetBorder(strokeStyle, color, width);
			return this;
		}

		public StackFlowBuilder SetBorder(Stroke strokeStyle, Color color)
		{
			ContentItemBuilder.SetBorder(strokeStyle, color);
			return this;
		}
		public StackFlowBuilder SetBorder(Stroke strokeStyle = Stroke.Solid)
		{
			ContentItemBuilder.SetBorder(strokeStyle);
			return this;
		}

		 public StackFlowBuilder SetBorderStroke(Stroke strokeStyle)
		{
			ContentItemBuilder.SetBorderStroke(strokeStyle);
			return this;
		}

		public StackFlowBuilder SetBorderColor(Color color)
		{
			ContentItemBuilder.SetBorderColor(color);
			return this;
		}
		public StackFlowBuilder SetBorderWidth(float width)
		{
			ContentItemBuilder.SetBorderWidth(width);
			return this;
		}

		internal StackFlowBuilder SetBackColor(Color color)
		{
			ContentItemBuilder.SetBackColor(color);
			return this;
		}
		#endregion

		internal StackFlowBuilder AddContent(params IContentItem[] items)
		{
			// An empty params call adds nothing; a null array makes Any throw
			// ArgumentNullException.
			if (items.Any())
				Content.AddRange(items);
			return this;
		}
		
		/// <summary>
		/// The image is built later in Build, so settings made on imageBuilder after this call
		/// still apply.
		/// </summary>
		public StackFlowBuilder AddImage(ImageBuilder imageBuilder)
		{
			Builders.Add(imageBuilder);
			return this;
		}

		internal IContentItem Build()
		{
			// Each queued builder is built on every call and its model appended after the directly
			// added items.
			foreach (var b in Builders)
				Content.Add(b.Build<IContentItem>());
				
			// Keeps a style given to ApplyStyle; otherwise uses the default style without a
			// section, or the section's stack flow style, falling back to the section's own style
			// when that is null.
			if (Style == null)
			{
				Style = _sectionBuilder == null
					? StyleSheet.DefaultStyleBuilder()
					: (_sectionBuilder?.GetStyleSet().StackFlowStyle ?? _sectionBuilder?.GetStyle());
			}
			
			// Only properties the caller set are copied, so unset ones leave the formatting
			// untouched and the style's values can apply in the merge below.
			if(ContentItemBuilder.PageBreak.HasValue)
				_formatting.PageBreak = ContentItemBuilder.PageBreak.Value;
			if(ContentItemBuilder.KeepWithNext.HasValue)
				_formatting.KeepWithNext = ContentItemBuilder.KeepWithNext.Value;
			if(ContentItemBuilder.BackgroundColor.HasValue)
				_formatting.BackColor = ContentItemBuilder.BackgroundColor;
			if(ContentItemBuilder.Alignment.HasValue)
				_formatting.HorizontalAlignment = ContentItemBuilder.Alignment.Value;
			if(ContentItemBuilder.Border.HasValue)
			{
				_formatting.BorderLeft = ContentItemBuilder.Border.Value.Left;
				_formatting.BorderTop = ContentItemBuilder.Border.Value.Top;
				_formatting.BorderRight = ContentItemBuilder.Border.Value.Right;
				_formatting.BorderBottom = ContentItemBuilder.Border.Value.Bottom;
			}
			if(ContentItemBuilder.Margins.HasValue)
			{
				_formatting.MarginLeft = ContentItemBuilder.Margins.Value.Left;
				_formatting.MarginTop = ContentItemBuilder.Margins.Value.Top;
				_formatting.MarginRight = ContentItemBuilder.Margins.Value.Right;
				_formatting.MarginBottom = ContentItemBuilder.Margins.Value.Bottom;
				// A style without margins receives the caller's margins too, so both sides of the
				// merge carry them; a style with its own margins keeps those.
				if(!Style.GetMargins().HasValue)
				{
					Style.SetMarginLeft(ContentItemBuilder.Margins.Value.Left);
					Style.SetMarginTop(ContentItemBuilder.Margins.Value.Top);
					Style.SetMarginRight(ContentItemBuilder.Margins.Value.Right);
					Style.SetMarginBottom(ContentItemBuilder.Margins.Value.Bottom);
				}
			}
			
			// Style values and user formatting are combined into the final formatting, and
			// Validate runs on the finished model before it is returned.
			var model =
				new StackFlow(StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues(Style.BuildForStackFlow(),
					this._formatting), this.Content);
			model.Validate(nameof(this.Build));
			return model;
		}

		public SectionBuilder BuildToSection()
		{
			// Throws ArgumentException when no section is held; otherwise the returned section is
			// the one this builder joined in its constructor.
			if(_sectionBuilder == null)
			{
				throw new ArgumentException("Section builder was not passed to the method. Check StackFlowBuilder.New or StackFlowBuilder.FromStackFlow", nameof(_sectionBuilder));
			}

			Build();
			return _sectionBuilder;
		}

        /// <summary>
        /// Apply a style to the stack flow.
        /// </summary>
        /// <param name="style">Style</param>
        public StackFlowBuilder ApplyStyle(StyleBuilder style)
		{
			// ContentItemBuilder properties are checked by Precondition.BePropertiesNotSetup, and
			// any size, spacing or orientation already set makes the next check throw
			// InvalidOperationException.
			Precondition.BePropertiesNotSetup(ContentItemBuilder);

            if (_formatting.IsSetup())
				throw new InvalidOperationException("Must apply the style first, apply formatting next.");

			Style = style;
			return this;
		}
		
		/// <summary>
		/// Replaces Style with a StyleBuilder wrapping the model style, without the ordering checks
		/// of the public overload.
		/// </summary>
		internal void ApplyStyle(NewStyle style) => Style = StyleBuilder.New(style);
	}
}
