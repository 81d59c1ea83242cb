/*
 * Collects outline entries, each with a level, a position and a caption, which can be read back as
 * a collection or cleared.
 */
using System.Collections.Generic;
using Zalsatix.PDFFlow.Models.Fields;

namespace Zalsatix.PDFFlow.Infrastructure.Services
{
    internal interface IOutlineService
    {
        void CreateOutlineElement(uint level, float top, float left, string caption);
        ICollection<OutlineElement> GetOutlineElements();
        void Clear();
    }
}
