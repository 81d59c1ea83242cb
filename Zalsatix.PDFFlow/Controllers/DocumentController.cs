/*
 * Drives saving of a document. Process stores the document in a new ControllerContext. SaveToFile
 * or SaveToStream then validates each section and hands it to a SectionController, writes the
 * result through the document service, and closes it. Process must run before either save method,
 * because both read the context it sets. After a save the service reports closed, so a second save
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Events.Data;
using Zalsatix.PDFFlow.Infrastructure.Services;
using Zalsatix.PDFFlow.Models;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Controllers
{
    internal class DocumentController
    {
        #region Properties

        protected IServiceProvider ServiceProvider { get; private set; }

        protected IDocumentService DocumentService { get; private set; }

        private ControllerContext _controllerContext;
        internal ControllerContext Context => _controllerContext;

        #endregion Properties

        #region Construction

        public DocumentController(IDocumentService documentService, IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            DocumentService = documentService;
        }

        #endregion Construction

        /// <summary>
        /// Converts the content of `document` to PDF Document.
        /// </summary>
        /// <param name="document">Document to convert.</param>
        /// <exception cref="System.ArgumentNullException">`document` is <see langword="null"/>.</exception>
        public void Process(Infrastructure.IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Replaces any earlier context, so calling Process again points later saves at the new
            // document.
            _controllerContext = new ControllerContext(document);
        }

        /// <summary>
        /// Creates PDF Document and saves it to file.
        /// </summary>
        /// <param name="fileName">File name where to save the PDF document.</param>
        public virtual void SaveToFile(string fileName)
        {
            // Checked before the file name, so a second save fails with InvalidOperationException
            // even when the name is also blank.
            if (DocumentService.IsClosed)
            {
                throw new InvalidOperationException("The document is already closed. Make sure that you aren't trying to save it twice.");
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            ProcessSections();

            DocumentService.Save(fileName);

            CloseDocument();
        }

        /// <summary>
        /// Creates PDF Document and saves it to `output`.
        /// </summary>
        /// <param name="output">Stream to save the PDF document.</param>
        public virtual void SaveToStream(Stream output)
        {
            if (DocumentService.IsClosed)
            {
                throw new InvalidOperationException("The document is already closed. Make sure that you aren't trying to save it twice.");
            }

            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            ProcessSections();

            DocumentService.Save(output);
            // The stream is flushed but not disposed; the caller keeps ownership of output.
            output.Flush();

            CloseDocument();
        }

        /// <summary>
        /// The foreach casts each item to IValidate, so an item that doesn't implement it throws
        /// InvalidCastException. Among the non-null items, only Table items are validated, with
        /// "Table" passed as the name.
        /// </summary>
        private void ItemsValidate(ICollection<IContentItem> items)
        {
            foreach (IValidate item in items)
            {
                if (item != null)
                {
                    if (item is Table)
                    {
                        item.Validate(item.GetType().Name);
                    }
                }
            }
        }

        private void ProcessSections()
        {
            // Marks the section collection finished so the consuming loop below ends once it is
            // drained instead of waiting for more. Consumed sections are removed as they are read.
            _controllerContext.Document.Sections.CompleteAdding();
            foreach (var section in _controllerContext.Document.Sections.GetConsumingEnumerable())
            {
                ItemsValidate(section.Content.Items);

                // A SectionController is fetched from the service provider for every section, and
                // each one gets the same controller context.
                var sectionController = ServiceProvider.GetService(typeof(SectionController)) as SectionController;
                sectionController.Process(_controllerContext, section);
            }
        }

        private void CloseDocument()
        {
            DocumentService.Close();
            // Publishing happens after Close, so handlers see the document service already closed.
            var eventBus = ServiceProvider.GetService(typeof(IEventBus)) as IEventBus;
            eventBus.Publish(new DocumentClosed());
        }
    }
}
