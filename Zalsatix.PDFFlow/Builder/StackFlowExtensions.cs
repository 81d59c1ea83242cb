/*
 * Extensions on SectionBuilder that create a stack flow builder tied to the section through
 * StackFlowBuilder.New and return it for further chaining.
 */
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using System;

namespace Zalsatix.PDFFlow.Builder
{
	internal static class StackFlowExtensions
	{
			/// <summary>
			/// The configure action runs on the new builder and is skipped when null.
			/// </summary>
			public static StackFlowBuilder AddStackFlow(this SectionBuilder sectionBuilder, Action<StackFlowBuilder> configure)
			{
					StackFlowBuilder builder = StackFlowBuilder.New(sectionBuilder);
				configure?.Invoke(builder);
				return builder;
			}
			
			internal static StackFlowBuilder AddStackFlow(this SectionBuilder sectionBuilder, StackFlowOrientation orientation, params IContentItem[] items)
				=> StackFlowBuilder.New(sectionBuilder)
					.SetOrientation(orientation)
					.AddContent(items);

			/// <summary>
			/// Width is set and checked before height, then every given item is added as content.
			/// </summary>
			internal static StackFlowBuilder AddStackFlow(this SectionBuilder sectionBuilder, float width, float height, params ContentItem[] items)
				=> StackFlowBuilder.New(sectionBuilder)
					.SetWidth(width)
					.SetHeight(height)
					.AddContent(items);
	}
}
