/*
 * Collects outline elements in creation order. Each new element's parent is the most recently
 * added element with a smaller level, and the element itself is created through graphics for the
 * native document's current page.
 */
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Infrastructure.Services;
using Zalsatix.PDFFlow.Models.Fields;

namespace Zalsatix.PDFFlow.Services
{
    internal class OutlineService : IOutlineService
    {
        private readonly IDocumentService _documentService;
        private readonly List<OutlineElement> _documentOutlines;

        public OutlineService(IDocumentService documentService)
        {
            _documentService = documentService;
            _documentOutlines = new List<OutlineElement>();
        }

        public void CreateOutlineElement(uint level, float top, float left, string caption)
        {
            var graphics = _documentService.NativeDocument.CreateGraphics(_documentService.NativeDocument.CurrentPage);
            // This is null when no earlier element has a smaller level, which makes the new
            // element top-level.
            var parent = _documentOutlines.LastOrDefault(x => x.Level < level);
            var outline = graphics.CreateOutlineElement(parent, level, top, left, caption);
            _documentOutlines.Add(outline);
        }

        public ICollection<OutlineElement> GetOutlineElements()
        {
            // Returns a copy, so callers cannot change the internal list.
            return _documentOutlines.ToList();
        }

        public void Clear()
        {
            _documentOutlines.Clear();
        }
    }
}
