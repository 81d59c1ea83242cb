/*
 * Layout contract that works on an item and a shared LayoutingContext. BeginPipeline takes an
 * optional cancellation token, and GetNextLayout returns a LayoutResult.
 */
using System.Threading;
using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Infrastructure.Layouting
{
	internal interface ILayouter
	{
		void BeginPipeline(
			object item, 
			LayoutingContext layoutingContext,
			CancellationToken cancellationToken = default);
		LayoutResult GetNextLayout(object item, LayoutingContext layoutingContext);
	}
}
