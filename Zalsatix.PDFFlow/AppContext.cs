using System;
using Microsoft.Extensions.DependencyInjection;
using Zalsatix.PDFFlow.Controllers;
using Zalsatix.PDFFlow.Core;
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Infrastructure.Services;
using Zalsatix.PDFFlow.Layouting;
using Zalsatix.PDFFlow.Layouting.Tables;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Rendering;
using Zalsatix.PDFFlow.Services;

namespace Zalsatix.PDFFlow
{
    /// <summary>
    /// The library's dependency-injection container. Each document build works in its own scope,
    /// which holds one native document and the services that share it.
    /// </summary>
    internal sealed class AppContext
    {
        private static readonly Lazy<AppContext> _instance = new Lazy<AppContext>(() => new AppContext());

        private readonly IServiceProvider _serviceProvider;

        private AppContext()
        {
            var services = new ServiceCollection();
            Register(services);
            _serviceProvider = services.BuildServiceProvider();
        }

        public static AppContext Instance => _instance.Value;

        public IServiceScope CreateNewScope() => _serviceProvider.CreateScope();

        private static void Register(IServiceCollection services)
        {
            services.AddScoped<DocumentController>();
            // One section controller per document, so it can finish the page counts after the last
            // section.
            services.AddScoped<SectionController>();
            services.AddScoped<INativeDocument, LibharuDocument>();
            services.AddScoped<IDocumentService, DocumentService>();
            services.AddScoped<IOutlineService, OutlineService>();
            services.AddScoped<IMultilevelListService, MultilevelListService>();

            services.AddScoped<IEventBus, EventBus>();
            services.AddScoped<IPublicationStrategy, InProcessPublicationStrategy>();
            services.AddScoped<IEventHandlerContainer>(sp => new HandlerContainer(sp, typeof(AppContext).Assembly));
            // The handler container resolves handlers by their own types.
            services.AddScoped<DocumentClosedEventHandler>();
            services.AddScoped<NewPageCreatedEventHandler>();
            services.AddScoped<OutlineCreateEventHandler>();

            // Layouters keep state of the item they lay out, so each request gets a new one.
            services.AddScoped<ILayoutProvider, LayoutProvider>();
            services.AddTransient<ILayouter<Paragraph>, ParagraphLayouter>();
            services.AddTransient<ILayouter<StackFlow>, StackFlowLayouter>();
            services.AddTransient<ILayouter<EmptyItem>, EmptyLayouter>();
            services.AddTransient<ILayouter<Image>, ImageLayouter>();
            services.AddTransient<ILayouter<Line>, LineLayouter>();
            services.AddTransient<ILayouter<Table>, TableLayouter>();

            services.AddScoped<IRendererFactory, RendererFactory>();
            services.AddTransient<IRenderer<Paragraph>, ParagraphRenderer>();
            services.AddTransient<IRenderer<Image>, ImageRenderer>();
            services.AddTransient<IRenderer<Line>, LineRenderer>();
            services.AddTransient<IRenderer<Table>, TableRenderer>();
            services.AddTransient<IRenderer<StackFlow>, StackFlowRenderer>();
            services.AddTransient<IRenderer<EmptyItem>, EmptyRenderer>();
        }
    }
}
