/*
 * Abstracts the underlying PDF document: its current page, version, font loading, page creation,
 * per-page graphics, font overrides and saving to a path or stream. It is IDisposable, so whoever
 * holds it must dispose it.
 */
using System;
using Zalsatix.PDFFlow.Rendering;

namespace Zalsatix.PDFFlow.Infrastructure
{
    internal interface INativeDocument : IDisposable
	{
		uint CurrentPage { get; set; }
		string Version { get; }
		object LoadFontFromTtfFile(string file, bool embedding);
		bool AddNewPage(float width, float height);
		void Save(string path);
		void Save(System.IO.Stream output);
		void Close();
		Graphics CreateGraphics(uint page);
		void AddFontOverride(string overrideFont, string overrideBy);
	}
}
