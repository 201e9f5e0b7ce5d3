/*
 * Stores text as a list of code points in which a variation selector is folded into the element
 * before it. Bits 0-20 hold the base code point and bits 21 and up hold the selector number: 1-16
 * for U+FE00-FE0F and 17-256 for U+E0100-E01EF. Append folds selectors in as text arrives, and
 * GetCodeWithUVS unfolds them when ToString rebuilds the string. Length, indexes and substrings
 * therefore count a base character and its selector as one element. Substring, Clone and the +
 * operators all return instances with their own list and leave this one unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 異体字セレクタ（U+FE00-FE0F、U+E0100-E01EF）を前の文字とまとめて 1 要素とする文字列です。
	/// 要素はコードポイントで、異体字シーケンスはビット 21 以上にセレクタの番号（1-256）を持ちます。
	/// </summary>
	public class UVSString : IEnumerable<uint>
	{
		private const int VsShift = 21;
		/// <summary>
		/// 21 bits cover every Unicode code point (up to U+10FFFF), so any value above CodeMask
		/// carries a selector.
		/// </summary>
		private const uint CodeMask = (1u << VsShift) - 1;
		private List<uint> codes = new List<uint>();

		/// <summary>空の文字列を作ります。</summary>
		public UVSString()
		{
		}

		/// <summary>文字列から作ります。</summary>
		public UVSString(string value)
		{
			Append(codes, value);
		}

		/// <summary>文字列の値（セレクタを含む）</summary>
		public string Value
		{
			get { return ToString(); }
			// Replacing the list rather than clearing it keeps any list already handed to another
			// instance unchanged.
			set { codes = new List<uint>(); Append(codes, value); }
		}

		/// <summary>要素数（異体字シーケンスは 1 と数えます）</summary>
		public int Length { get { return codes.Count; } }

		/// <summary>要素（異体字シーケンスはセレクタの番号を含む値）</summary>
		public uint this[int index] { get { return codes[index]; } }

		/// <summary>index 以降の部分文字列を返します。</summary>
		public UVSString Substring(int index)
		{
			return Substring(index, codes.Count - index);
		}

		/// <summary>index から length 要素の部分文字列を返します。</summary>
		public UVSString Substring(int index, int length)
		{
			// GetRange copies the range into a new list and throws when index or length falls
			// outside the elements.
			return new UVSString { codes = codes.GetRange(index, length) };
		}

		/// <summary>文字が最初に現れる要素の位置を返します。ないときは -1 です。</summary>
		public int IndexOf(char c)
		{
			// An element with a folded selector is above CodeMask, so it never matches a plain
			// char.
			return codes.IndexOf(c);
		}

		/// <summary>異体字シーケンスを含むかを返します。</summary>
		public bool IsContainedUVS()
		{
			return codes.Exists(c => c > CodeMask);
		}

		/// <summary>複製を返します。</summary>
		public UVSString Clone()
		{
			return new UVSString { codes = new List<uint>(codes) };
		}

		/// <summary>セレクタを含む文字列を返します。</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (uint c in codes)
				sb.Append(ConvertFromUtf32(c));
			return sb.ToString();
		}

		/// <summary>要素（異体字シーケンスはセレクタ付き）を文字列にします。</summary>
		public static string ConvertFromUtf32(uint code)
		{
			uint[] u = GetCodeWithUVS(code);
			// Lone surrogates, which Append keeps as single elements, are written back as a char
			// because char.ConvertFromUtf32 rejects surrogate values.
			string s = u[0] >= 0xD800 && u[0] <= 0xDFFF ? ((char)u[0]).ToString() : char.ConvertFromUtf32((int)u[0]);
			return u.Length > 1 ? s + char.ConvertFromUtf32((int)u[1]) : s;
		}

		/// <summary>要素を [0] 基底の文字、[1] 異体字セレクタ（あれば）に分けます。</summary>
		public static uint[] GetCodeWithUVS(uint code)
		{
			uint vs = code >> VsShift;
			if (vs == 0)
				return new uint[] { code };
			// Selector numbers 1-16 go back to U+FE00-FE0F and 17-256 to U+E0100-E01EF; number 17
			// gives U+E0100.
			return new uint[] { code & CodeMask, vs <= 16 ? 0xFE00 + vs - 1 : 0xE0100 + vs - 17 };
		}

		/// <summary>要素を 1 つ足した文字列を返します。</summary>
		public static UVSString operator +(UVSString s, int code)
		{
			UVSString r = s.Clone();
			r.codes.Add((uint)code);
			return r;
		}

		/// <summary>文字列を足した文字列を返します。</summary>
		public static UVSString operator +(UVSString s, string value)
		{
			UVSString r = s.Clone();
			Append(r.codes, value);
			return r;
		}

		/// <summary>要素を順に返します。</summary>
		public IEnumerator<uint> GetEnumerator()
		{
			return codes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		// 文字列を要素に分け、セレクタは前の要素にまとめる
		private static void Append(List<uint> list, string value)
		{
			if (value == null)
				return;
			for (int i = 0; i < value.Length; i++)
			{
				uint c = value[i];
				// A valid surrogate pair becomes one code point and i skips the low half; an
				// unpaired surrogate stays as its own element.
				if (char.IsHighSurrogate(value[i]) && i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
					c = (uint)char.ConvertToUtf32(value[i], value[++i]);
				// For example, U+FE0E gives number 15 and U+E0100 gives 17; any other character
				// gives 0.
				uint vs = c >= 0xFE00 && c <= 0xFE0F ? c - 0xFE00 + 1 : c >= 0xE0100 && c <= 0xE01EF ? c - 0xE0100 + 17 : 0;
				int last = list.Count - 1;
				// A selector is folded in only when a previous element exists and has no selector
				// yet. A leading selector, or a second one in a row, is kept as its own element.
				if (vs != 0 && last >= 0 && list[last] <= CodeMask)
					list[last] |= vs << VsShift;
				else
					list.Add(c);
			}
		}
	}
}
