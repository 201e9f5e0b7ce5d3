/*
 * Parses a comma list of single pages and "from-to" ranges into pairs sorted by start page. Check
 * keeps a cursor that only moves forward, so one pass over ascending pages stays cheap. First
 * resets the cursor before another pass.
 */
using System.Collections.Generic;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// "1-3,5" 形式のページ範囲です。Check は 1 回の走査の中で昇順に呼ばれるものとして、
	/// 読み進めた範囲の位置を覚えます。First で先頭に戻ります。
	/// </summary>
	public class FromTo
	{
		private readonly List<int[]> ranges = new List<int[]>();
		/// <summary>
		/// Position of the first range that has not yet ended before the last page checked.
		/// </summary>
		private int index;

		/// <summary>
		/// ページ範囲の文字列を解析します。解釈できない項目はどのページも選びません。
		/// </summary>
		public FromTo(string pageInfo)
		{
			foreach (string item in (pageInfo ?? "").Split(','))
			{
				string[] part = item.Split('-');
				int from, to;
				// For example, "1-3, 5,x,4-2,0" keeps [1,3] and [5,5]. "x" cannot be parsed, and
				// "4-2" and "0" fail the check below.
				if (part.Length == 1 && int.TryParse(part[0].Trim(), out from))
					to = from;
				else if (part.Length != 2 || !int.TryParse(part[0].Trim(), out from) || !int.TryParse(part[1].Trim(), out to))
					continue;
				if (from >= 1 && from <= to)
					ranges.Add(new int[] { from, to });
			}
			ranges.Sort((a, b) => a[0].CompareTo(b[0]));
		}

		/// <summary>
		/// ページ（1 から）が範囲に含まれるかを返します。
		/// </summary>
		public bool Check(int page)
		{
			// Ranges that end before this page are skipped for good. A smaller page checked
			// without First will not see them again.
			while (index < ranges.Count && ranges[index][1] < page)
				index++;
			// Ranges may overlap, so every range that starts at or before the page is tried.
			for (int i = index; i < ranges.Count && ranges[i][0] <= page; i++)
			{
				if (page <= ranges[i][1])
					return true;
			}
			return false;
		}

		/// <summary>
		/// 走査を先頭に戻します。
		/// </summary>
		public void First()
		{
			index = 0;
		}
	}
}
