/*
 * Resolves PDF fonts for PdfSharpCore from the fonts that SixLabors.Fonts finds on the system.
 * Family chooses, for a requested name and a character, a font that has a TrueType glyph for it,
 * trying the name and then the fallback list. Both caches are guarded by a lock on the fonts
 * dictionary. ResolveTypeface turns a family into "path|index" and asks for simulated bold or
 * italic when the face lacks that style. GetFont reads that file and, for a collection, cuts out
 * the single face.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PdfSharpCore.Fonts;
using SixLabors.Fonts;
using SixLabors.Fonts.Tables.TrueType;
using SixLabors.Fonts.Unicode;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// PDF に埋め込むフォントを、この機械のフォント（.ttf、.otf、.ttc）から英語名または日本語名で探します。
	/// 文字のないフォントでは、その文字のある次の代わりのフォントを使います。
	/// </summary>
	internal class PdfFontResolver : IFontResolver
	{
		/// <summary>
		/// One shared resolver, so the caches serve every caller.
		/// </summary>
		internal static readonly PdfFontResolver Instance = new PdfFontResolver();

		/// <summary>
		/// Names are matched in both cultures, so a family can be requested by its English or its
		/// Japanese name.
		/// </summary>
		private static readonly CultureInfo[] cultures = { CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("ja-JP") };
		// 英数字は MS P ゴシック、Arial、DejaVu Sans の順に、日本語はそのどれかか、Linux の IPA、Noto CJK で書きます
		private static readonly string[] fallbacks = { "MS PGothic", "MS Gothic", "Meiryo", "Yu Gothic", "Arial", "DejaVu Sans", "IPAPGothic", "IPAGothic", "Noto Sans CJK JP" };
		/// <summary>
		/// Keyed without regard to case. Missing fonts are cached as null so the system lookup is
		/// not repeated.
		/// </summary>
		private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Caches the chosen family for each name and character, keyed as name, newline, code.
		/// </summary>
		private readonly Dictionary<string, string> families = new Dictionary<string, string>();

		/// <summary>
		/// With an empty name, this is the first font in the fallback list that has a glyph for a
		/// space.
		/// </summary>
		public string DefaultFontName => Family("", ' ');

		/// <summary>文字 ch を書くフォント名：name のフォントにその文字があれば name、なければ文字のある代わりのフォントです。</summary>
		internal string Family(string name, int ch)
		{
			// Control characters and surrogate halves fall back to a space, so they share one
			// cache entry.
			if (ch < ' ' || ch >= 0xD800 && ch < 0xE000)
				ch = ' ';
			lock (fonts)
			{
				string key = name + "\n" + ch, family;
				if (families.TryGetValue(key, out family))
					return family;
				// PdfSharpCore が埋め込めるのは TrueType のアウトラインだけなので、CFF のフォントは使えないものとします
				foreach (string n in new[] { name }.Concat(fallbacks))
				{
					Font font = Find(n);
					IReadOnlyList<Glyph> glyphs;
					// Skips fonts that are not installed, lack the code point, or have CFF
					// outlines.
					if (font == null || !font.TryGetGlyphs(new CodePoint(ch), out glyphs) || !(glyphs[0].GlyphMetrics is TrueTypeGlyphMetrics))
						continue;
					// Glyph id 0 is the missing-glyph box. Such a font is remembered only as a
					// last resort on the next line.
					if (glyphs[0].GlyphMetrics.GlyphId != 0)
						return families[key] = n;
					family = family ?? n;
				}
				// If no font has a real glyph, the result is the first TrueType font tried, then
				// the first installed font, then the requested name. That choice is cached too.
				return families[key] = family ?? new[] { name }.Concat(fallbacks).FirstOrDefault(n => Find(n) != null) ?? name;
			}
		}

		private Font Find(string name)
		{
			Font font;
			if (!fonts.TryGetValue(name, out font))
			{
				FontFamily family = default(FontFamily);
				// The size 12 has no effect on the result; the font is used only for lookups.
				fonts[name] = font = Array.Exists(cultures, c => SystemFonts.TryGet(name, c, out family)) ? family.CreateFont(12) : null;
			}
			return font;
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			Font font;
			lock (fonts)
				font = Find(familyName);
			if (font == null)
				return null;
			FontStyle want = isBold ? (isItalic ? FontStyle.BoldItalic : FontStyle.Bold) : (isItalic ? FontStyle.Italic : FontStyle.Regular);
			if (font.Family.GetAvailableStyles().Contains(want))
				font = font.Family.CreateFont(12, want);
			string path;
			font.TryGetPath(out path);
			// コレクションの中の位置は、書体の名前で探します
			string faceName = font.FontMetrics.Description.FontNameInvariantCulture;
			// A .ttc file holds several faces, so the index of the face is found by matching its
			// invariant name.
			int index = Path.GetExtension(path).Equals(".ttc", StringComparison.OrdinalIgnoreCase)
				? Array.FindIndex(FontDescription.LoadFontCollectionDescriptions(path), d => d.FontNameInvariantCulture == faceName) : 0;
			// The path and face index travel together in the face name that GetFont receives. Bold
			// or italic is simulated only when requested and the chosen face lacks it.
			return new FontResolverInfo(path + "|" + index, isBold && !font.IsBold, isItalic && !font.IsItalic);
		}

		public byte[] GetFont(string faceName)
		{
			int bar = faceName.LastIndexOf('|');
			// Splits at the last bar, where ResolveTypeface appended the face index.
			return Face(File.ReadAllBytes(faceName.Substring(0, bar)), int.Parse(faceName.Substring(bar + 1)));
		}

		/// <summary>TrueType コレクション（'ttcf'）から index 番目の書体を取り出し、1 書体のフォントファイルにします。</summary>
		private static byte[] Face(byte[] data, int index)
		{
			// A file that is not a collection is returned unchanged.
			if (Read(data, 0) != 0x74746366)
				return data;
			// 書体の表の一覧（12 バイトの見出しと 16 バイトずつの項目）に続けて、表を 4 バイト境界に並べ直します
			int start = Read(data, 12 + 4 * index), count = (data[start + 4] << 8) | data[start + 5], size = 12 + 16 * count;
			for (int i = 0; i < count; i++)
				size += (Read(data, start + 12 + 16 * i + 12) + 3) & ~3;
			var face = new byte[size];
			// Copies the face's header and directory, which are then patched in place.
			Array.Copy(data, start, face, 0, 12 + 16 * count);
			for (int i = 0, pos = 12 + 16 * count; i < count; i++)
			{
				int entry = 12 + 16 * i, length = Read(face, entry + 12);
				Array.Copy(data, Read(face, entry + 8), face, pos, length);
				for (int b = 0; b < 4; b++)
					face[entry + 8 + b] = (byte)(pos >> (24 - 8 * b));
				pos += (length + 3) & ~3;
			}
			return face;
		}

		private static int Read(byte[] data, int offset)
		{
			// Reads a big-endian 32-bit value.
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
