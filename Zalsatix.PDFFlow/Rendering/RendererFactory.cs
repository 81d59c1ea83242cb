/*
 * Finds the renderer registered in the service provider for a content item by closing IRenderer<>
 * over the item's exact runtime type.
 */
using System;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class RendererFactory : IRendererFactory
    {
        private readonly IServiceProvider _serviceProvider;

        public RendererFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        
        public IRenderer GetRenderer(IContentItem contentItem)
        {
            var type = typeof(IRenderer<>);

            // A subclass does not match a registration made for its base type. A missing
            // registration, or a service that is not an IRenderer, throws a plain Exception.
            return _serviceProvider.GetService(type.MakeGenericType(contentItem.GetType())) 
                is IRenderer renderer ? renderer : throw new Exception();
        }
    }
}
