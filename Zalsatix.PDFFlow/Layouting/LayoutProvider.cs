using System;
using Zalsatix.PDFFlow.Infrastructure.Layouting;

namespace Zalsatix.PDFFlow.Layouting
{
    /// <summary>
    /// Resolves the layouter of an item type through the DI container, keyed by ILayouter&lt;T&gt;
    /// of that type; null when none is registered.
    /// </summary>
    internal class LayoutProvider : ILayoutProvider
    {
        private readonly IServiceProvider _serviceProvider;

        public LayoutProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public ILayouter GetLayouter(Type layouteeType)
        {
            return _serviceProvider.GetService(typeof(ILayouter<>).MakeGenericType(layouteeType)) as ILayouter;
        }
    }
}
