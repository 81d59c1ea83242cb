/*
 * Collects sections for a document and turns them into a PDF written to a file or a stream.
 * Sections either go straight into the Sections collection already built, or arrive as
 * SectionBuilders. Only one builder is held as pending at a time, and registering a new one builds
 * the previous one. Build first flushes the pending builder and needs at least one section. It
 * then gets a DocumentController from a service scope, processes a Document made from Sections and
 * saves it. The per-instance StyleSet holds the element styles, while the language flags and the
 * font and page-count dictionaries are static and shared by every instance.
 */
using Zalsatix.PDFFlow.Controllers;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Core.Utility.Exceptions;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Models.Document;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Extensions.DependencyInjection;

namespace Zalsatix.PDFFlow.Builder
{
    public class DocumentBuilder
    {
        /// <summary>
        /// These flags are static, so New resets them to 0 for every builder in the process, not
        /// just the new one.
        /// </summary>
        internal static int isChineseSimplifiedEnabled;
        internal static int isChineseTraditionalEnabled;
        internal static int isJapaneseEnabled;
        internal static int isKoreanEnabled;

        /// <summary>
        /// These are keyed by native document and live for the whole process, shared across all
        /// DocumentBuilder instances.
        /// </summary>
        internal static Dictionary<INativeDocument, Dictionary<string, string>> _loadedFonts;
        internal static Dictionary<INativeDocument, uint> PageCountsPerDocument;

        static DocumentBuilder()
        {
            isChineseSimplifiedEnabled = 0;
            isChineseTraditionalEnabled = 0;
            isJapaneseEnabled = 0;
            isKoreanEnabled = 0;
            _loadedFonts = new Dictionary<INativeDocument, Dictionary<string, string>>();
            PageCountsPerDocument = new Dictionary<INativeDocument, uint>();
            // Registering the code pages provider lets Encoding.GetEncoding return legacy
            // code-page encodings. The static constructor runs once, so this happens once per
            // process.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        internal StyleBuilder Style
        {
            // If no style was applied, or null was passed to ApplyStyle, the getter falls back to
            // the style sheet default on each read.
            get => _style ?? UserUtils.StyleSheet.DefaultStyleBuilder();
            private set => _style = value;
        }

        public DocumentBuilder ApplyStyle(StyleBuilder style)
        {
            Style = style;
            return this;
        }

        internal StyleFactory GetStyleFactory() => _styleFactory;

        public DocumentBuilder SetParagraphStyle(StyleBuilder styleBuilder)
        {
            StyleSet.ParagraphStyle = styleBuilder;
            return this;
        }

        public DocumentBuilder SetTableStyle(StyleBuilder styleBuilder)
        {
            StyleSet.TableStyle = styleBuilder;
            return this;
        }

        public DocumentBuilder SetImageStyle(StyleBuilder styleBuilder)
        {
            StyleSet.ImageStyle = styleBuilder;
            return this;
        }

        public DocumentBuilder SetLineStyle(StyleBuilder styleBuilder)
        {
            StyleSet.LineStyle = styleBuilder;
            return this;
        }

        public DocumentBuilder SetListStyle(StyleBuilder styleBuilder)
        {
            StyleSet.MultiLevelListStyle = styleBuilder;
            return this;
        }

        internal DocumentBuilder SetStackFlowStyle(StyleBuilder styleBuilder)
        {
            StyleSet.StackFlowStyle = styleBuilder;
            return this;
        }

        /// <summary>
        /// When _scope is null, every read creates a new scope from AppContext, so each Build gets
        /// its own scope, which its using declaration disposes.
        /// </summary>
        internal IServiceScope Scope => _scope ?? AppContext.Instance.CreateNewScope();
        /// <summary>
        /// This property is write-only and rejects null with ArgumentNullException.
        /// </summary>
        internal DocumentController DocumentController { set => _controller = value ?? throw new ArgumentNullException(); }

        internal StyleSet StyleSet { get; } = new StyleSet();

        private DocumentController? _controller;
        private IServiceScope? _scope;
        private StyleBuilder? _style;

        private StyleFactory _styleFactory = StyleFactory.CreateDefaultStyleFactory();

        /// <summary>
        /// Sections are added in order, and Build hands this same collection to the Document.
        /// </summary>
        internal BlockingCollection<Models.Document.Section> Sections = new BlockingCollection<Models.Document.Section>();

        private DocumentBuilder()
        {
        }

        public static DocumentBuilder New()
        {
            var builder = new DocumentBuilder();
            isChineseSimplifiedEnabled = 0;
            isChineseTraditionalEnabled = 0;
            isJapaneseEnabled = 0;
            isKoreanEnabled = 0;
            return builder;
        }

        /// <summary>
        /// Marked volatile so that a write from one thread is seen by reads on other threads. It
        /// holds the last registered section builder that has not been built yet.
        /// </summary>
        private volatile SectionBuilder? _notBuiltSection;

        internal void SetNotBuiltSection(SectionBuilder builder)
        {
            // The field already points at the new builder when prev.Build runs. So if
            // CompleteNotBuiltSection(prev) is called during that build, the reference check fails
            // and the new builder stays pending.
            var prev = _notBuiltSection;
            _notBuiltSection = builder;
            prev?.Build();
        }

        internal void CompleteNotBuiltSection(SectionBuilder sectionBuilder)
        {
            // The field is cleared only if it still holds this exact builder, so a builder that
            // finishes late cannot drop a newer pending one.
            if (ReferenceEquals(_notBuiltSection, sectionBuilder))
                _notBuiltSection = null;
        }

        private void CompleteNotBuiltSectionInternal()
        {
            // The field is nulled only after Build returns; if Build throws, the builder stays
            // pending.
            _notBuiltSection?.Build();
            _notBuiltSection = null;
        }

        internal DocumentBuilder OverrideStyleFactory(StyleFactory factory)
        {
            _styleFactory = factory;
            return this;
        }

        /// <summary>
        /// add section to document: a delegate can be passed to modify SectionBuilder properties.
        /// </summary>
        public DocumentBuilder AddSectionToDocument(Action<SectionBuilder>? configureBuilder = null)
        {
            // This does the same work as AddSection(Action) but returns the document builder for
            // chaining instead of the section builder.
            var sectionBuilder = SectionBuilder.New(this);
            configureBuilder?.Invoke(sectionBuilder);
            return this;
        }

        /// <summary>
        /// adds an already built section to document.
        /// </summary>
        internal DocumentBuilder AddSectionToDocument(Section section)
        {
            Precondition.NotNull(section, nameof(section));
            Sections.Add(section);
            return this;
        }

        public SectionBuilder AddSection(Action<SectionBuilder>? configure = null)
        {
            var sectionBuilder = SectionBuilder.New(this);
            configure?.Invoke(sectionBuilder);
            return sectionBuilder;
        }

        public SectionBuilder AddSection(SectionBuilder sectionBuilder)
        {
            // The style factory reference is copied when the section is added. A later
            // OverrideStyleFactory call replaces only the document's factory, not this section's.
            sectionBuilder.DocumentBuilder = this;
            SetNotBuiltSection(sectionBuilder);
            sectionBuilder._styleFactory = GetStyleFactory();
            return sectionBuilder;
        }

        public DocumentBuilder AddSectionToDocument(SectionBuilder sectionBuilder)
        {
            sectionBuilder.DocumentBuilder = this;
            SetNotBuiltSection(sectionBuilder);
            sectionBuilder._styleFactory = GetStyleFactory();
            return this;
        }

        public void Build(string fileName)
        {
            Precondition.NotNull(fileName, null);
            // For a bare name such as "out.pdf" the directory is "", so no check is made. For
            // "reports/out.pdf" the folder "reports" must already exist.
            var directory = Path.GetDirectoryName(fileName);
            if (directory != "" && !Directory.Exists(directory))
                throw new ArgumentException(ErrorMessages.FormatPathDoesNotExistsErr(directory));

            // The pending section builder is built here, before Sections is counted, so a section
            // still held as a builder is counted.
            CompleteNotBuiltSectionInternal();

            if (Sections.Count == 0)
                throw new InvalidOperationException("No Sections found in the Document");

            // A controller is resolved for each build from the scope, replacing any controller set
            // before. The scope and its services are disposed when the build ends.
            using var scope = Scope;
            _controller = scope.ServiceProvider.GetService<DocumentController>();
            var document = new Models.Document.Document(Sections);
            _controller.Process(document);
            _controller.SaveToFile(fileName);

        }

        /// <summary>
        /// builds the document and saves it to the stream
        /// </summary>
        public void Build(Stream outputStream)
        {
            // This follows the same steps as Build(string) but has no directory check, and it
            // throws InvalidOperationException with no message when there are no sections.
            Precondition.NotNull(outputStream, null);

            CompleteNotBuiltSectionInternal();

            if (Sections.Count == 0)
                throw new InvalidOperationException();

            using var scope = Scope;
            _controller = scope.ServiceProvider.GetService<DocumentController>();
            var document = new Models.Document.Document(Sections);
            _controller.Process(document);
            _controller.SaveToStream(outputStream);
        }
    }
}
