/*
 * Lays out and draws vertical text: several text segments, each with its own font settings, are
 * placed in top-to-bottom columns inside rc and drawn one character at a time onto drawingContext.
 * TextOutR makes three passes over the joined string. The first pass breaks it into columns where
 * the running height reaches dy and stores each character's measured size. The second sums each
 * column's width, height and gap count, and the third places each column by the horizontal
 * setting, spaces characters by the vertical setting, and draws glyphs and lines. Each pass sets
 * the font state from textInfo[0] and advances a segment index at every FONT_CHANGE marker, while
 * MeasureCharacterRanges measures through the shared graphics, stringFormat and characterRanges
 * fields, and GetOffset and GetAngle shift or rotate particular punctuation and kana.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using JalvoRia.VBReport;

namespace JalvoRia.VBReport.Wpf
{
    public partial class WpfDraw
    {
        /// <summary>
        /// テキスト出力［拡張］
        /// </summary>
        /// <param name="textInfo">出力文字列情報の配列</param>
        /// <param name="count">文字列数</param>
        /// <param name="org">出力原点の座標</param>
        /// <param name="rc">文字列の出力域の矩形</param>
        /// <param name="alcO97">未使用</param>
        /// <param name="alcV">縦方向の配置</param>
        /// <param name="alcK">延長モード</param>
        /// <param name="alcH">横方向の配置</param>
        /// <param name="fSFit">延長モードが0のとき、0以外なら出力域に収まるよう縮小する</param>
        /// <param name="sIdnt">字下げ字数</param>
        /// <param name="clip">クリッピング矩形</param>
        /// <param name="angle">文字列の回転角度</param>
        public void TextOutR(
            TextInfo[] textInfo, int count,
            System.Drawing.Rectangle org, System.Drawing.Rectangle rc,
            int alcO97, int alcV, int alcK, int alcH,
            int fSFit, int sIdnt, System.Drawing.Rectangle clip, int angle
        ) {
            // Font attributes start from the first segment; an empty name or a zero point size,
            // style or underline value falls back to the drawer's own default fields.
            string currentFontName = !string.IsNullOrEmpty(textInfo[0].fontName) ? textInfo[0].fontName : fontName;
            double currentFontPoint = textInfo[0].fontPoint != 0 ? textInfo[0].fontPoint : fontPoint;
            int currentFontStyle = textInfo[0].fontStyle != 0 ? textInfo[0].fontStyle : fontStyle;
            int currentFontULine = textInfo[0].fontULine != 0 ? textInfo[0].fontULine : fontULine;
            
            // currentFontPointR is the point size the font is actually built at; it drops to two
            // thirds of currentFontPoint for sub and superscript. isDBCSfont starts true, so fonts
            // are built with charset byte 128 until a narrow character is met.
            double currentFontPointR;
            bool isDBCSfont = true;
            bool isFontChange = false;
            System.Drawing.FontStyle drawingFontStyle = System.Drawing.FontStyle.Regular;
            if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Bold;
            if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Italic;
            if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
            // Pixel size is the resolution times the page zoom times points over 72; at dpiX 96,
            // pageZoom 100 and 12 points this gives 96 * 12 / 72 = 16 pixels. A result below 1 is
            // raised to 1 when the font is created.
            int size = (int)((dpiX * pageZoom / 100) * currentFontPoint / 72);
            System.Drawing.Font font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);
            // The ten digits are measured together and divided by ten to get one digit cell; each
            // digit later takes this cell without its own measurement, and it also stands in when
            // a measurement comes back with zero width or height.
            System.Drawing.RectangleF sizef = MeasureCharacterRanges("0123456789", font);
            System.Drawing.Size sizeZ = new System.Drawing.Size((int)sizef.Width / 10, (int)sizef.Height);
            int sizeZWidth = sizeZ.Width;
            int sizeZHeight = sizeZ.Height;

            // The row lists are parallel and hold one entry per column of vertical text: its start
            // index and length in the joined string, its height and width, its gap and character
            // counts, and whether a newline ended it. sizes keeps the measured cell of each stored
            // character, per column.
            int rowCount = 0;
            List<int> rowStart = new List<int>();
            List<int> rowLength = new List<int>();
            List<int> rowHeight = new List<int>();
            List<int> rowWidth = new List<int>();
            List<int> rowGapCount = new List<int>();
            List<int> rowCharCount = new List<int>();
            List<int> colTurn = new List<int>();
            List<List<System.Drawing.Size>> sizes = new List<List<System.Drawing.Size>>();
            System.Drawing.Color drawingColor = System.Drawing.Color.Black;
            // lineSpace is the gap left between neighbouring columns; it is added once per gap to
            // the total block width and once per later column when a column's x position is worked
            // out.
            int lineSpace = Tools.Round9(6 * dpiX * zoom / 100, 300);

            UVSString v = new UVSString();
            UVSString u = new UVSString();
            uint code;
            // In the first pass charNumInRow is an index into the whole joined string, not into a
            // column; row is the height already used in the current column and wrapPos is the
            // index where the column would break.
            int charNumInRow = 0;
            int wordCharCount = 0;
            int prev = 0;
            int sizeIndex = 0;
            int nextRow = 0;
            // isRowStart stays true until a column has taken a character, which keeps a column
            // from breaking before it holds anything, even when its first character is taller than
            // dy.
            bool isTurn = true;
            bool isRowStart = true;
            bool isWordWrap = false;
            // Column 0 is opened here with start 0 so the lists already have an entry when the
            // loop first closes a column.
            rowStart.Add(0);
            rowLength.Add(0);
            colTurn.Add(0);
            rowHeight.Add(0);
            int charWidth;
            int wrapPos = 0;
            int yIndent = 0;
            if (sIdnt != 0)
            {
                // The indent is one character's pixel height times the indent count; at 12 points,
                // dpiY 96 and zoom 100 that is 16 per character, so sIdnt 2 takes 32 off the
                // usable height.
                yIndent = ((int)(currentFontPoint * dpiY * zoom / 100 / 72)) * sIdnt;
            }
            //行末調整
            int dy = ((org.Height - org.Y) * 100 / Tools.Round5(pageZoom * 100, 96)) * zoom / 100 - yIndent;
            // dy, set just above, is the usable column height: org's Height serves as a bottom
            // edge and Y as a top edge, their difference is rescaled through Tools.Round5 and
            // zoom, and the indent is taken off. A character moves to a new column once the
            // running height would reach dy.
            int row = 0;
            int charTurn = 0;
            int page = 0;
            // All segment texts are joined into one string with a FONT_CHANGE marker before each
            // segment after the first, so every pass finds where the next textInfo entry takes
            // over by counting markers.
            v.Value = textInfo[page].text;
            for (page = 1; page < count; page++)

            {
                v += (int)ControlChar.FONT_CHANGE;
                v += textInfo[page].text;
            }
            // The font is rebuilt from zoom rather than pageZoom, and at two thirds size for sub
            // and superscript, before any character is measured; the first font served only to
            // measure the digit cell.
            currentFontPointR = currentFontPoint;
            if (((currentFontStyle & (int)Define.FontStyle.Subscript) != 0) || ((currentFontStyle & (int)Define.FontStyle.Superscript) != 0))
            {
                currentFontPointR = currentFontPointR * 2 / 3;
            }
            drawingFontStyle = System.Drawing.FontStyle.Regular;
            if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Bold;
            if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Italic;
            if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                drawingFontStyle |= System.Drawing.FontStyle.Strikeout;

            font.Dispose();
            size = (int)(dpiX * zoom / 100 * currentFontPointR / 72);
            font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);




            // page restarts at 0 because the joining loop left it at count; from here on it is the
            // index of the textInfo entry in effect.
            page = 0;

            //以下、行またがりのあるものはこの部分から
            for (charNumInRow = 0; charNumInRow < v.Length; charNumInRow++)
            {
                // A size list is opened for a column the first time a character is looked at in
                // it, so sizes always has an entry for the current column.
                if (rowCount == sizes.Count)
                {
                    sizes.Add(new List<System.Drawing.Size>());
                }
                code = v[charNumInRow];
                switch ((int)code)
                {
                    // Mark characters carry no glyph and take no space, so they are skipped
                    // without a size entry.
                    case (int)CharDefine.FONT_SIZE_START_MARK:
                        continue;
                    case (int)CharDefine.FONT_SIZE_END_MARK:
                        continue;
                    case (int)CharDefine.UNDER_LINE_MARK:
                        continue;
                    case (int)CharDefine.VERICAL_MARK:
                        continue;
                    // In normal character mode a zero horizontal setting is replaced by 3, which
                    // then steers both the break rule below and the column placement in the last
                    // pass.
                    case (int)CharDefine.NORMAL_CHAR_MODE:
                        {
                            alcH = alcH != 0 ? alcH : 3;
                            break;
                        }
                    //エスケープシンボル
                    case (int)ControlChar.ESCAPE_SYMBOL:
                        {
                            // The escape symbol and the character after it are both passed over;
                            // the draw pass reads that following character as a palette index for
                            // the text colour.
                            charNumInRow++;
                            break;
                        }
                    //フォントチェンジ
                    case (int)ControlChar.FONT_CHANGE:
                        {
                            // A marker with no further textInfo entry is ignored, so a surplus
                            // marker cannot index past the array.
                            if (textInfo.Length <= page + 1) break;
                            // Only attributes set in the new segment replace the current ones; an
                            // empty name or a zero value keeps what the previous segment used.
                            // isFontChange stays true, so the next drawn character rebuilds the
                            // font again and remeasures the digit cell.
                            isFontChange = true;
                            page++;
                            if (!string.IsNullOrEmpty(textInfo[page].fontName))
                            {
                                currentFontName = textInfo[page].fontName;
                            }
                            if (textInfo[page].fontPoint != 0)
                            {
                                currentFontPoint = textInfo[page].fontPoint;
                            }
                            if (textInfo[page].fontStyle != 0)
                            {
                                currentFontStyle = textInfo[page].fontStyle;
                            }
                            if (textInfo[page].fontULine != 0)
                            {
                                currentFontULine = textInfo[page].fontULine;
                            }
                            currentFontPointR = currentFontPoint;
                            if (((currentFontStyle & (int)Define.FontStyle.Subscript) != 0) || ((currentFontStyle & (int)Define.FontStyle.Superscript) != 0))
                            {
                                currentFontPointR = currentFontPointR * 2 / 3;
                            }
                            drawingFontStyle = System.Drawing.FontStyle.Regular;
                            if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Bold;
                            if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Italic;
                            if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
                            font.Dispose();
                            size = (int)(dpiX * zoom / 100 * currentFontPointR / 72);
                            font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);
                            break;
                        }
                    default:
                        // isDBCSfont is true for full-width characters and the backslash, and
                        // false for narrow ones. The value selects the GDI charset byte, 128
                        // or 0, passed to the Font constructor. Switching between the two forces
                        // the font to be rebuilt.
                        if (code >= 0x100 || code == '\\')//全角文字
                        {
                            if (!isDBCSfont) isFontChange = true;
                            isDBCSfont = true;
                        }
                        else
                        {
                            if (isDBCSfont) isFontChange = true;
                            isDBCSfont = false;
                        }

                        // The font is rebuilt and the digit cell remeasured whenever the segment
                        // or the wide/narrow charset has changed, so later measurements use the
                        // current segment's settings and charset.
                        if (isFontChange)
                        {
                            isFontChange = false;
                            currentFontPointR = currentFontPoint;
                            if (((currentFontStyle & (int)Define.FontStyle.Subscript) != 0) || ((currentFontStyle & (int)Define.FontStyle.Superscript) != 0))
                            {
                                currentFontPointR = currentFontPointR * 2 / 3;
                            }
                            drawingFontStyle = System.Drawing.FontStyle.Regular;
                            if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Bold;
                            if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Italic;
                            if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                                drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
                            font.Dispose();
                            size = (int)(dpiX * zoom / 100 * currentFontPointR / 72);
                            font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);
                            sizef = MeasureCharacterRanges("0123456789", font);
                            sizeZWidth = (int)(sizef.Width / 10);
                            sizeZHeight = (int)(sizef.Height);
                        }


                        // isDbcsChar is true for code points of 0x100 and above. These are wrap
                        // points at every character, while narrow text wraps only at spaces.
                        bool isDbcsChar = code >= 0x100;
                        System.Drawing.Size size1 = new System.Drawing.Size();
                        charWidth = 1;
                        // Digits share the digit cell so they line up in a column; other
                        // characters are measured one at a time, and a zero width or height is
                        // replaced by the digit cell.
                        if (code >= '0' && code <= '9')
                        {
                            size1.Width = sizeZWidth;
                            size1.Height = sizeZHeight;
                        }
                        else
                        {
                            UVSString s = new UVSString(UVSString.ConvertFromUtf32(code));
                            sizef = MeasureCharacterRanges(s, font);

                            size1.Width = (int)sizef.Width != 0 ? (int)sizef.Width : sizeZWidth;
                            size1.Height = (int)sizef.Height != 0 ? (int)sizef.Height : sizeZHeight;
                        }
                        // Every cell height is stretched by a tenth, leaving space between
                        // characters down the column; a measured height of 20 becomes 22.
                        size1.Height = size1.Height * 11 / 10;

                        isTurn = false;
                        // For FitFixed and Basis a column breaks whenever the next character would
                        // reach dy. For other settings it breaks only when the vertical setting is
                        // Fixed or Scatter or the stretch mode is not Basis; otherwise a column
                        // grows until a newline. With dy 100, row 80 and a cell height of 22, 102
                        // reaches the limit and a break is taken.
                        switch (alcH)
                        {
                            case (int)HAlign.FitFixed:
                            case (int)HAlign.Basis:
                                if (row + size1.Height >= dy) { isTurn = true; }
                                break;
                            default:
                                if ((alcV == (int)VAlign.Fixed || alcV == (int)VAlign.Scatter || alcK != (int)KLevel.Basis))
                                {
                                    if (row + size1.Height >= dy) { isTurn = true; }
                                }
                                break;
                        }
                        if (code == '\n') isTurn = true;
                        //改行まわりここから
                        if (isTurn && !isRowStart && code != ' ' && code != 0x3000)//改行
                        {
                            // For a newline the column keeps the newline itself: colTurn marks the
                            // column as ended by a newline and wrapPos moves past it, so the next
                            // column starts on the following character.
                            if (code == '\n')
                            {
                                colTurn[rowCount] = 1;
                                charNumInRow++;
                                wrapPos = charNumInRow;
                            }
                            else if (v[wrapPos] == (int)ControlChar.FONT_CHANGE && page > 0)
                            {
                                // The loop is about to rewind to wrapPos; a FONT_CHANGE marker
                                // standing there will be read again, so page is stepped back to
                                // keep it from advancing twice.
                                page--;
                            }
                            // When a break point was already recorded and the overflowing
                            // character is wide, the column breaks right before that character
                            // instead of going back to the recorded point.
                            if (isWordWrap && isDbcsChar)
                            {
                                wrapPos = charNumInRow;
                            }
                            // The column is closed at wrapPos and the loop index set one before
                            // it, so the loop's increment resumes on the new column's first
                            // character. Characters between wrapPos and the overflow point are
                            // measured again for the new column, and the old column's size list
                            // may keep extra entries past its length, which later passes never
                            // reach.
                            rowLength[rowCount] = wrapPos - rowStart[rowCount];
                            charNumInRow = wrapPos;
                            rowCount++;
                            rowStart.Add(charNumInRow);
                            rowLength.Add(0);
                            colTurn.Add(0);
                            rowHeight.Add(0);
                            row = 0;
                            charNumInRow--;
                            isRowStart = true;
                            isWordWrap = false;
                        }
                        else
                        {
                            // Narrow characters break only at spaces: wrapPos follows each
                            // character until a space comes after a word character, then stays
                            // just past that space. Tracing "ab cd" with the break at 'd': wrapPos
                            // is 1, 2, then 3 at the space, stays 3 for 'c', and the column closes
                            // as "ab " with the next one starting at 'c'.
                            if (!isDbcsChar)
                            {
                                if (code == ' ')
                                {
                                    if (wordCharCount != 0)
                                    {
                                        isWordWrap = true;
                                    }
                                    wrapPos = charNumInRow + charWidth;
                                }
                                else
                                {
                                    wordCharCount++;
                                }
                                if (!isWordWrap)
                                {
                                    wrapPos = charNumInRow + charWidth;
                                }
                            }
                            else
                            {
                                // A wide character is a break point on its own, so wrapPos moves
                                // past it and later overflow in the column breaks there.
                                isWordWrap = true;
                                wrapPos = charNumInRow + charWidth;
                            }
                            // A column's width in this pass is the widest cell it holds; the
                            // measurement pass resets and recomputes it.
                            if (rowWidth.Count <= rowCount)
                            {
                                rowWidth.Add(size1.Width);
                            }
                            else if (rowWidth[rowCount] < size1.Width)
                            {
                                rowWidth[rowCount] = size1.Width;
                            }
                            sizes[rowCount].Add(size1);

                            // A newline that opens a column gets a size here and the index is
                            // moved back, so the next iteration reads the same newline again with
                            // isRowStart false and closes the column through the break branch; an
                            // empty line thus becomes a column holding only the newline.
                            if (code == '\n') charNumInRow--;
                            row += size1.Height;
                            charNumInRow += charWidth - 1;//uvs
                            isRowStart = false;
                        }
                        break;
                }
            }
            // The last column is closed at the end of the text; from here rowStart.Count is the
            // number of columns that the later passes loop over.
            rowLength[rowCount] = charNumInRow - rowStart[rowCount];
            rowCount++;
            // The font state goes back to the defaults and the first segment's values because the
            // layout pass left it at the last segment; isFontChange forces a rebuild on the first
            // drawn character.
            isDBCSfont = true;
            isFontChange = true;
            currentFontName = fontName;
            currentFontPoint = fontPoint;
            currentFontStyle = fontStyle;
            currentFontULine = fontULine;
            //フォント設定初期化　タグが先に処理された場合への対処
            page = 0;
            if (!string.IsNullOrEmpty(textInfo[page].fontName))
            {
                currentFontName = textInfo[page].fontName;
            }
            if (textInfo[page].fontPoint != 0)
            {
                currentFontPoint = textInfo[page].fontPoint;
            }
            if (textInfo[page].fontStyle != 0)
            {
                currentFontStyle = textInfo[page].fontStyle;
            }
            if (textInfo[page].fontULine != 0)
            {
                currentFontULine = textInfo[page].fontULine;
            }

            //行ごとの幅と高さの計測
            int squareWidth = 0;
            for (rowCount = 0; rowCount < rowStart.Count; rowCount++)
            {
                // Each column's slice is taken from the joined string and its four totals are
                // zeroed or appended, so the widths found in the layout pass are replaced here.
                u = v.Substring(
                        rowStart[rowCount],
                        rowLength[rowCount]
                   );
                if (rowWidth.Count <= rowCount)
                {
                    rowWidth.Add(0);
                }
                else
                {
                    rowWidth[rowCount] = 0;
                }
                if (rowHeight.Count <= rowCount)
                {
                    rowHeight.Add(0);
                }
                else
                {
                    rowHeight[rowCount] = 0;
                }
                if (rowGapCount.Count <= rowCount)
                {
                    rowGapCount.Add(0);
                }
                else
                {
                    rowGapCount[rowCount] = 0;
                }
                if (rowCharCount.Count <= rowCount)
                {
                    rowCharCount.Add(0);
                }
                else
                {
                    rowCharCount[rowCount] = 0;
                }
                // Empty columns keep zero width and height and are skipped.
                if (u.Length == 0) continue;
                prev = 0;
                sizeIndex = 0;
                for (charNumInRow = 0; charNumInRow < rowLength[rowCount]; charNumInRow++)
                {
                    // Here the loop index walks the column slice, not the whole string.
                    if (charNumInRow >= u.Length) break;
                    code = u[charNumInRow];
                    switch ((int)code)
                    {
                        case (int)CharDefine.NORMAL_CHAR_MODE:
                            continue;
                        case (int)CharDefine.FONT_SIZE_START_MARK:
                            continue;
                        case (int)CharDefine.FONT_SIZE_END_MARK:
                            continue;
                        case (int)CharDefine.VERICAL_MARK:
                            continue;
                        case (int)ControlChar.FONT_CHANGE:
                            // Markers are handled as in the layout pass, and the text colour is
                            // taken too: the segment's explicit colour, or else a palette entry
                            // chosen by fontColor.
                            if (textInfo.Length <= page + 1) continue;
                            isFontChange = true;
                            page++;
                            if (!string.IsNullOrEmpty(textInfo[page].fontName))
                            {
                                currentFontName = textInfo[page].fontName;
                            }
                            if (textInfo[page].fontPoint != 0)
                            {
                                currentFontPoint = textInfo[page].fontPoint;
                            }
                            if (textInfo[page].fontStyle != 0)
                            {
                                currentFontStyle = textInfo[page].fontStyle;
                            }
                            if (textInfo[page].fontULine != 0)
                            {
                                currentFontULine = textInfo[page].fontULine;
                            }
                            if (textInfo[page].textColor != System.Drawing.Color.Empty)
                            {
                                drawingColor = textInfo[page].textColor;
                            }
                            else
                            {
                                drawingColor = document.GetPalette((short)textInfo[page].fontColor);
                            }
                            continue;
                        // The escape symbol and its palette character are passed over without a
                        // size.
                        case (int)ControlChar.ESCAPE_SYMBOL:
                            charNumInRow++;
                            continue;
                    }
                    if (code >= 0x100 || code == '\\')//全角文字
                    {
                        if (!isDBCSfont) isFontChange = true;
                        isDBCSfont = true;
                    }
                    else
                    {
                        if (isDBCSfont) isFontChange = true;
                        isDBCSfont = false;
                    }

                    // Each character's rotation comes from GetAngle and replaces the angle
                    // argument; a change forces a rebuild, so squareWidth and charTurn are
                    // remeasured.
                    if (angle != GetAngle(UVSString.ConvertFromUtf32(code)))
                    {
                        angle = GetAngle(UVSString.ConvertFromUtf32(code));
                        isFontChange = true;
                    }

                    if (isFontChange)
                    {
                        isFontChange = false;
                        currentFontPointR = currentFontPoint;
                        if (((currentFontStyle & (int)Define.FontStyle.Subscript) != 0) || ((currentFontStyle & (int)Define.FontStyle.Superscript) != 0))
                        {
                            // Sub and superscript are measured at two thirds, the size they are
                            // drawn at. The size feeds squareWidth and the fallback cell.
                            currentFontPointR = currentFontPointR * 2 / 3;
                        }
                        drawingFontStyle = System.Drawing.FontStyle.Regular;
                        if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Bold;
                        if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Italic;
                        if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
                        font.Dispose();
                        size = (int)(dpiX * zoom / 100 * currentFontPointR / 72);
                        font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);
                        // The full-width square's width becomes squareWidth, and half its measured
                        // left offset becomes charTurn, which the draw pass subtracts from each
                        // column's x. Both change only on a rebuild, so they hold across a run of
                        // characters with the same font, charset and angle.
                        sizef = MeasureCharacterRanges("■", font);
                        squareWidth = (int)sizef.Width;
                        charTurn = (int)(sizef.X / 2);
                    }
                    // If the layout pass stored no size for this position, the latest measurement
                    // in sizef is appended so the index stays in range.
                    List<System.Drawing.Size> rowSizes = sizes[rowCount];
                    if (rowSizes.Count <= sizeIndex)
                    {
                        rowSizes.Add(new System.Drawing.Size((int)sizef.Width, (int)sizef.Height));
                    }
                    System.Drawing.Size charSize = rowSizes[sizeIndex];
                    if (code != '\n')
                    {
                        // With a stretch mode other than Basis, a space that would push the column
                        // past dy adds no height, matching the layout pass letting spaces hang at
                        // the column foot. Newlines never add height.
                        bool isOverSpace = dy < rowHeight[rowCount] + charSize.Height && alcK != (int)KLevel.Basis && (code == ' ' || code == 0x3000);
                        if (!isOverSpace)
                        {
                            rowHeight[rowCount] += charSize.Height;
                        }
                    }
                    // A column's width becomes the largest square width among the fonts used in
                    // it, whatever the narrower glyphs it holds.
                    if (rowWidth[rowCount] < squareWidth)
                    {
                        rowWidth[rowCount] = squareWidth;
                    }
                    charWidth = 1;
                    // prev == 2 marks a full-width character. The following character then counts
                    // as one more gap slot in rowGapCount, which Scatter and Fixed divide the free
                    // height by.
                    if (charNumInRow != 0 && code > 0x100)
                    {
                        prev = 2;
                    }
                    rowCharCount[rowCount]++;
                    // charWidth is 1 here, so the third clause matches every character that just
                    // set prev to 2; each character above 0x100 after the slice's first position
                    // adds one gap, and "あいう" gives rowGapCount 2.
                    if ((prev == 1 && charWidth == 2) || (prev == 2 && charWidth == 2) || (prev == 2 && charWidth == 1))
                    {
                        rowGapCount[rowCount]++;
                    }
                    prev = charWidth;
                    rowCount += charWidth - 1;
                    sizeIndex++;
                }
            }

            // widthSum2 is the width of the whole block: all column widths plus lineSpace between
            // each pair. Three columns of 20 with lineSpace 6 give 60 + 12 = 72. After the loop
            // rowCount equals the column count, which the gap term uses.
            int widthSum = 0;
            int heightSum = 0;
            int widthSum2 = 0;
            for (rowCount = 0; rowCount < rowStart.Count; rowCount++)
            {
                widthSum2 += rowWidth[rowCount];
            }
            if (rowCount > 1) widthSum2 += lineSpace * (rowCount - 1);//行間


            // The font and colour state is replayed from the start once more because the
            // measurement pass moved page to the last segment.
            isDBCSfont = true;
            isFontChange = true;
            currentFontName = fontName;
            currentFontPoint = fontPoint;
            currentFontStyle = fontStyle;
            currentFontULine = fontULine;
            //ふぉんとやらせってやつふたたび
            page = 0;
            if (!string.IsNullOrEmpty(textInfo[page].fontName))
            {
                currentFontName = textInfo[page].fontName;
            }
            if (textInfo[page].fontPoint != 0)
            {
                currentFontPoint = textInfo[page].fontPoint;
            }
            if (textInfo[page].fontStyle != 0)
            {
                currentFontStyle = textInfo[page].fontStyle;
            }
            if (textInfo[page].fontULine != 0)
            {
                currentFontULine = textInfo[page].fontULine;
            }
            if (textInfo[page].textColor != System.Drawing.Color.Empty)
            {
                drawingColor = textInfo[page].textColor;
            }
            else
            {
                drawingColor = document.GetPalette((short)textInfo[page].fontColor);
            }

            // fitPer scales sizes in thousandths and stays 1000 unless shrink-to-fit is on in
            // Basis stretch mode and the tallest column exceeds dy. With dy 150 and a tallest
            // column of 200 it becomes 750, and the draw pass multiplies cell sizes, the font size
            // and column heights by 0.75.
            int fitPer = 1000;
            //短長調整
            if (alcK == (int)KLevel.Basis && fSFit != 0)
            {
                int heightMax = 0;
                for (rowCount = 0; rowCount < rowStart.Count; rowCount++)
                {
                    if (heightMax < rowHeight[rowCount]) heightMax = rowHeight[rowCount];
                }
                if (dy < heightMax)
                {
                    isFontChange = true;
                    fitPer = dy * 1000 / heightMax;
                }
            }

            for (rowCount = 0; rowCount < rowStart.Count; rowCount++)
            {
                //テキストの表示１行ごと
                u = v.Substring(
                        rowStart[rowCount],
                        rowLength[rowCount]
                   );

                if (rowCount > 0)
                {
                    heightSum += rowHeight[rowCount - 1] * fitPer / 1000 + Tools.Round9(5 * dpiY * zoom / 100, 300);
                }
                if (u.Length == 0) continue;
                int heightSum2 = rowHeight[rowCount] * fitPer / 1000;
                // Each column starts from rc.X less charTurn, and the switch below adds the offset
                // for the horizontal setting; rc's Width and Height are used as its right and
                // bottom edges.
                widthSum = rc.X - charTurn;
                // In each listed case a column's x adds the width plus lineSpace of every later
                // column, so column 0 is rightmost and the last column sits at the left of the
                // block.
                switch (alcH)
                {
                    case (int)HAlign.LeftAlign:
                        nextRow = rowCount + 1;
                        for (; nextRow < rowStart.Count; nextRow++)
                        {
                            widthSum += rowWidth[nextRow] + lineSpace;
                        }
                        break;
                    case (int)HAlign.FitParent:
                    case (int)HAlign.CenteringH:
                        // Centring adds half the free width, the part of the span from rc.X to the
                        // right edge that the block does not take; a 100 wide span holding a 72
                        // wide block gains 14.
                        widthSum += (rc.Width - rc.X - widthSum2) / 2;
                        nextRow = rowCount + 1;
                        for (; nextRow < rowStart.Count; nextRow++)
                        {
                            widthSum += rowWidth[nextRow] + lineSpace;
                        }
                        break;
                    case (int)HAlign.RightAlign:
                        // Right alignment starts the block at the right edge minus its total
                        // width, so column 0 ends at rc.Width less its own width and charTurn.
                        widthSum = rc.Width - widthSum2 - charTurn;
                        nextRow = rowCount + 1;
                        for (; nextRow < rowStart.Count; nextRow++)
                        {
                            widthSum += rowWidth[nextRow] + lineSpace;
                        }
                        break;
                    case (int)HAlign.FitFixed:
                        // A single column is right-aligned; with several, the free width is shared
                        // out so column 0 gets all of it and the last none, spreading the columns
                        // across the area. With three columns and 30 free, columns 0, 1 and 2 gain
                        // 30, 15 and 0.
                        if (rowStart.Count == 1)
                        {
                            widthSum = rc.Width - widthSum2 - charTurn;
                            nextRow = rowCount + 1;
                            for (; nextRow < rowStart.Count; nextRow++)
                            {
                                widthSum += rowWidth[nextRow] + lineSpace;
                            }
                        }
                        else
                        {
                            nextRow = rowCount + 1;
                            for (; nextRow < rowStart.Count; nextRow++)
                            {
                                widthSum += rowWidth[nextRow] + lineSpace;
                            }
                            widthSum += (rc.Width - rc.X - widthSum2) * (rowStart.Count - rowCount - 1) / (rowStart.Count > 1 ? rowStart.Count - 1 : 1);
                        }
                        break;
                    case (int)HAlign.Basis:
                        // Basis centres a single column and otherwise spreads the columns as
                        // FitFixed does.
                        if (rowStart.Count == 1)
                        {
                            widthSum += (rc.Width - rc.X - widthSum2) / 2;
                            nextRow = rowCount + 1;
                            for (; nextRow < rowStart.Count; nextRow++)
                            {
                                widthSum += rowWidth[nextRow] + lineSpace;
                            }
                        }
                        else
                        {
                            nextRow = rowCount + 1;
                            for (; nextRow < rowStart.Count; nextRow++)
                            {
                                widthSum += rowWidth[nextRow] + lineSpace;
                            }
                            widthSum += (rc.Width - rc.X - widthSum2) * (rowStart.Count - rowCount - 1) / (rowStart.Count > 1 ? rowStart.Count - 1 : 1);
                        }
                        break;
                }
                // Each column's vertical start is worked out from rc.Y alone.
                heightSum = rc.Y;
                switch (alcV)
                {
                    case (int)VAlign.CenteringV:
                        // Centring uses the scaled column height; with a top of 0, a bottom of 200
                        // and a 150 high column, the column starts at 25.
                        heightSum += (rc.Height - rc.Y - heightSum2) / 2;
                        break;
                    case (int)VAlign.DownAlign:
                        // Bottom alignment makes the column end at rc.Height, using its unscaled
                        // height.
                        heightSum = rc.Height - rowHeight[rowCount];
                        break;
                    case (int)VAlign.Fixed:
                        // Fixed centres only a column holding a single character; longer columns
                        // start at the top and are spread by gaps as they are drawn.
                        if (rowCharCount[rowCount] == 1)
                            heightSum += (rc.Height - rc.Y - rowHeight[rowCount]) / 2;
                        break;

                    default://上端合わせ
                        break;
                }
                // VERICAL_MARK sets isTate for the next character only, and it is cleared after
                // each character; while it is set the character is not drawn but still takes its
                // height. drawPoints holds the current underline or strike segment, and
                // int.MaxValue means none has started in this column.
                bool isTate = false;
                int xIndentAss = 0;
                int yIndentAss = 0;
                System.Windows.Point[] drawPoints = new System.Windows.Point[2];
                drawPoints[0].X = drawPoints[0].Y = drawPoints[1].X = drawPoints[1].Y = int.MaxValue;
                // lineSize is handed to PolylineEx with every underline and strike segment in this
                // column, doubled for a double underline.
                int lineSize = rowWidth[rowCount] * 110;
                sizeIndex = 0;
                for (charNumInRow = 0; charNumInRow < rowLength[rowCount]; charNumInRow++)
                {//1字ずつ
                    if (charNumInRow >= u.Length) break;
                    code = u[charNumInRow];
                    switch ((int)code)
                    {
                        case (int)CharDefine.NORMAL_CHAR_MODE:
                            continue;
                        case (int)CharDefine.FONT_SIZE_START_MARK:
                            continue;
                        case (int)CharDefine.FONT_SIZE_END_MARK:
                            continue;
                        case (int)CharDefine.VERICAL_MARK:
                            isTate = true;
                            continue;
                        case (int)ControlChar.ESCAPE_SYMBOL:
                            // The character after the escape is taken as a palette index and
                            // becomes the drawing colour; a failed lookup is ignored and the
                            // colour stays as it was. Both characters are then passed over.
                            if (u.Length > charNumInRow + 1)
                            {
                                try
                                {
                                    drawingColor = document.GetPalette((short)u[charNumInRow + 1]);
                                }
                                catch { }
                            }
                            charNumInRow++;
                            continue;
                        //文中補正
                        case (int)ControlChar.FONT_CHANGE:
                            if (textInfo.Length <= page + 1) continue;
                            isFontChange = true;
                            page++;
                            if (!string.IsNullOrEmpty(textInfo[page].fontName))
                            {
                                currentFontName = textInfo[page].fontName;
                            }
                            if (textInfo[page].fontPoint != 0)
                            {
                                currentFontPoint = textInfo[page].fontPoint;
                            }
                            if (textInfo[page].fontStyle != 0)
                            {
                                currentFontStyle = textInfo[page].fontStyle;
                            }
                            if (textInfo[page].fontULine != 0)
                            {
                                currentFontULine = textInfo[page].fontULine;
                            }
                            if (textInfo[page].textColor != System.Drawing.Color.Empty)
                            {
                                drawingColor = textInfo[page].textColor;
                            }
                            else
                            {
                                drawingColor = document.GetPalette((short)textInfo[page].fontColor);
                            }
                            continue;
                    }
                    if (code >= 0x100 || code == '\\')//全角文字
                    {
                        if (!isDBCSfont) isFontChange = true;
                        isDBCSfont = true;
                    }
                    else
                    {
                        if (isDBCSfont) isFontChange = true;
                        isDBCSfont = false;
                    }

                    if (angle != GetAngle(UVSString.ConvertFromUtf32(code)))
                    {
                        angle = GetAngle(UVSString.ConvertFromUtf32(code));
                        isFontChange = true;
                    }


                    if (isFontChange)
                    {
                        isFontChange = false;
                        currentFontPointR = currentFontPoint;
                        if (((currentFontStyle & (int)Define.FontStyle.Subscript) != 0) || ((currentFontStyle & (int)Define.FontStyle.Superscript) != 0))
                        {
                            currentFontPointR = currentFontPointR * 2 / 3;
                        }
                        drawingFontStyle = System.Drawing.FontStyle.Regular;
                        if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Bold;
                        if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Italic;
                        if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                            drawingFontStyle |= System.Drawing.FontStyle.Strikeout;
                        font.Dispose();
                        // The drawing font is sized from dpiY and scaled by fitPer; at dpiY 96,
                        // zoom 100, 12 points and fitPer 750 it is 16 * 750 / 1000 = 12 pixels.
                        size = (int)(dpiY * zoom / 100 * currentFontPointR / 72 * fitPer / 1000);
                        font = new System.Drawing.Font(currentFontName, size > 0 ? size : 1, drawingFontStyle, System.Drawing.GraphicsUnit.Pixel, isDBCSfont ? (byte)128 : (byte)0);
                    }
                    charWidth = 1;

                    // sizeIndex walks sizes in step with the visible characters. Any control
                    // that advances it must also have a stored size, or the index runs past the
                    // end.
                    System.Drawing.Size size1 = sizes[rowCount][sizeIndex];
                    // The stored cell is scaled like the font, so with fitPer 750 a 20 by 22 cell
                    // becomes 15 by 16.
                    size1.Width = size1.Width * fitPer / 1000;
                    size1.Height = size1.Height * fitPer / 1000;
                    if (!isTate)
                    {
                        // The glyph is centred across the column by half the gap between the
                        // column width and its own unscaled width, scaled afterwards; a 24 wide
                        // column and a 16 wide glyph give 4 at fitPer 1000. GetOffset then shifts
                        // punctuation and small kana.
                        xIndentAss = (rowWidth[rowCount] - sizes[rowCount][sizeIndex].Width) / 2 * fitPer / 1000;
                        xIndentAss += GetOffset(UVSString.ConvertFromUtf32(code), size1).Width;
                        yIndentAss = GetOffset(UVSString.ConvertFromUtf32(code), size1).Height;

                        // A rotated glyph takes its x offset from its height instead. WPF turns
                        // positive angles clockwise with y pointing down, so a glyph turned 90
                        // degrees about its origin extends to the left; moving the origin right by
                        // 105 percent of the height, 21 for a height of 20, brings it back into
                        // the column.
                        if (angle != 0)
                        {
                            xIndentAss = size1.Height * 105 / 100;
                        }
                        //文垂直

                        int pointOpX = widthSum + xIndentAss;//文字描画原点位置x
                        int pointOpY = heightSum + yIndentAss;//文字描画原点位置y
                        int modifX = 0;//調整点描画原点位置x
                        int modifY = 0;//調整点描画原点位置y
                        string ez = u.Substring(charNumInRow, 1).ToString();
                        System.Windows.FontWeight weight = FontWeights.Normal;
                        if ((currentFontStyle & (int)Define.FontStyle.Bold) != 0)
                            weight = FontWeights.Bold;
                        System.Windows.FontStyle wStyle = FontStyles.Normal;
                        if ((currentFontStyle & (int)Define.FontStyle.Italic) != 0)
                            wStyle = FontStyles.Italic;
                        // The clip is built from left, top, right and bottom values with both
                        // edges included; X 10 and Width 109 give a 100 wide clip.
                        System.Windows.Rect wRect = new System.Windows.Rect(clip.X, clip.Y, clip.Width - clip.X + 1, clip.Height - clip.Y + 1);
                        // Each character is drawn as a one-character FormattedText in the current
                        // colour, sized by font.Size, which is in pixels because the font was made
                        // with GraphicsUnit.Pixel.
                        System.Windows.Media.FormattedText ft = new System.Windows.Media.FormattedText(
                            ez,
                            new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID),
                            System.Windows.FlowDirection.LeftToRight,
                            new System.Windows.Media.Typeface(
                                new System.Windows.Media.FontFamily(GetFontNameWithEudc(font)),
                                wStyle,
                                weight,
                                System.Windows.FontStretches.Normal),
                            font.Size,
                            new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B))
                        );
                        // Clip, translate and the optional rotation are pushed in that order and
                        // popped in reverse after drawing; every push needs its own Pop, or later
                        // drawing on the same context inherits the transform or clip.
                        drawingContext.PushClip(new System.Windows.Media.RectangleGeometry(wRect));
                        drawingContext.PushTransform(new System.Windows.Media.TranslateTransform(pointOpX + modifX, pointOpY + modifY));
                        if (angle != 0)
                        {
                            drawingContext.PushTransform(new System.Windows.Media.RotateTransform(angle));
                        }
                        System.Windows.Point wPoint = new System.Windows.Point(0, 0);
                        drawingContext.DrawText(ft, wPoint);

                        if (angle != 0)
                        {
                            drawingContext.Pop();
                        }
                        drawingContext.Pop(); //移動位置の修正
                        drawingContext.Pop(); //垂直クリッピング


                        // An underline in vertical text is a vertical line down the column's right
                        // side, from this character's top to its bottom; each segment starts where
                        // the last one ended, so consecutive characters join into one line.
                        if (currentFontULine != 0)
                        {
                            if (drawPoints[0].X == int.MaxValue)
                            {
                                drawPoints[0] = new System.Windows.Point(widthSum + rowWidth[rowCount] * fitPer / 1000, heightSum);
                            }
                            drawPoints[1] = new System.Windows.Point(drawPoints[0].X, heightSum + size1.Height);

                            if (currentFontULine == (int)Define.UnderLine.DoubleUnderLine)
                            {
                                PolylineEx(drawPoints, 2, lineSize * 2, (uint)PenStyle.PsDouble, drawingColor, System.Drawing.Color.White, null);
                            }
                            else
                            {
                                PolylineEx(drawPoints, 2,
                                lineSize, (uint)PenStyle.PsSolid, drawingColor, System.Drawing.Color.White, null);
                            }
                            drawPoints[0] = drawPoints[1];
                        }
                        // Strike-through runs down the middle of the column the same way and
                        // shares drawPoints with the underline.
                        if ((currentFontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                        {
                            if (drawPoints[0].X == int.MaxValue)
                            {
                                drawPoints[0] = new System.Windows.Point(widthSum + rowWidth[rowCount] * fitPer / 1000 / 2, heightSum);
                            }
                            drawPoints[1] = new System.Windows.Point(drawPoints[0].X, heightSum + size1.Height);

                            PolylineEx(drawPoints, 2,
                            lineSize, (uint)PenStyle.PsSolid, drawingColor, System.Drawing.Color.White, null);
                            drawPoints[0] = drawPoints[1];
                        }


                    }
                    // sizeIndex and heightSum advance even for characters not drawn under isTate,
                    // so positions below stay in step with the stored sizes.
                    sizeIndex++;
                    heightSum += size1.Height;//改めて語ると１文字描画ごとのｙ座標
                    charNumInRow += charWidth - 1;
                    // Scatter shares the free height among the column's gaps after each wide
                    // character, except in the last column and in columns ended by a newline; with
                    // 60 free and 3 gaps, 20 is added after each wide character.
                    if (alcV == (int)VAlign.Scatter)
                    {
                        if (charWidth == 2 || code >= 0x100)
                        {
                            if (rowCount != rowStart.Count - 1 && colTurn[rowCount] == 0)
                            {
                                heightSum += (rc.Height - rc.Y - heightSum2) / (rowGapCount[rowCount] <= 0 ? 1 : rowGapCount[rowCount]);
                            }
                        }
                    }
                    // Fixed adds the same share in every column, including the last and those
                    // ended by a newline.
                    if (alcV == (int)VAlign.Fixed)
                    {
                        if (charWidth == 2 || code >= 0x100)
                        {
                            heightSum += (rc.Height - rc.Y - heightSum2) / (rowGapCount[rowCount] <= 0 ? 1 : rowGapCount[rowCount]);
                        }
                    }
                    isTate = false;
                }
            }
            // Only the last font is left to dispose here; each rebuild above disposed the previous
            // one first.
            font.Dispose();
        }

        /// <summary>
        /// The string overload wraps the text in a UVSString and measures it the same way.
        /// </summary>
        public System.Drawing.RectangleF
MeasureCharacterRanges(string value, System.Drawing.Font font)
        {
            return MeasureCharacterRanges(new UVSString(value), font);
        }

        /// <summary>
        /// Returns the bounding box of the text as GDI+ lays it out in rcLayout, using one
        /// character range that spans the whole string.
        /// </summary>
        public System.Drawing.RectangleF
            MeasureCharacterRanges(UVSString value, System.Drawing.Font font)
        {
            // For each character, only element 0 of the code array from GetCodeWithUVS goes into
            // the measured string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (uint c in value)
            {
                uint[] u32 = UVSString.GetCodeWithUVS(c);
                sb.Append(UVSString.ConvertFromUtf32(u32[0]));
            }

            string value2 = sb.ToString();
            // The shared characterRanges and stringFormat fields are changed on every call, so the
            // range set here holds only until the next measurement.
            characterRanges[0].Length = value2.Length;

            stringFormat.SetMeasurableCharacterRanges(characterRanges);

            System.Drawing.Region[] reg = graphics.MeasureCharacterRanges(value2, font, rcLayout, stringFormat);

            // Only the first region is read, since a single range was set; every returned region
            // is disposed once the bounds are taken.
            System.Drawing.RectangleF f = reg[0].GetBounds(graphics);

            foreach (System.Drawing.Region r in reg)
            {
                r.Dispose();
            }
            return f;
        }

        /// <summary>
        /// Returns an x,y shift for a glyph within its cell: the ideographic full stop and comma
        /// move right by two thirds of the width and up by half the height, so a 24 by 26 cell
        /// gives (16, -13); small kana move right and up by a seventh; anything else stays put.
        /// Only the first character of s is checked.
        /// </summary>
        private System.Drawing.Size GetOffset(string s, System.Drawing.Size size)
        {
            if (s[0] == '。' || s[0] == '、')
            {
                return new System.Drawing.Size(size.Width * 2 / 3, -size.Height / 2);
            }
            else if (s[0] == 'ぁ' || s[0] == 'ぃ' || s[0] == 'ぅ' || s[0] == 'ぇ' || s[0] == 'ぉ' || s[0] == 'ゃ' || s[0] == 'ゅ' || s[0] == 'ょ' ||
                s[0] == 'っ' || s[0] == 'ァ' || s[0] == 'ィ' || s[0] == 'ゥ' || s[0] == 'ェ' || s[0] == 'ォ' || s[0] == 'ャ' ||
                s[0] == 'ュ' || s[0] == 'ョ' || s[0] == 'ッ')
            {
                return new System.Drawing.Size(size.Width / 7, -size.Height / 7);
            }
            else
            {
                return new System.Drawing.Size(0, 0);
            }
        }

        /// <summary>
        /// Returns 90 for brackets, dashes, the long vowel mark, ellipses and similar marks, which
        /// are drawn turned in vertical text, and 0 for any other character; the measurement and
        /// draw passes rotate by this and rebuild the font when it changes.
        /// </summary>
        private int GetAngle(string s)
        {
            if (s[0] == '（' || s[0] == '）' || s[0] == '｜' || s[0] == '「' || s[0] == '」' || s[0] == '『' || s[0] == '』' ||
                s[0] == '｛' || s[0] == '｝' || s[0] == '［' || s[0] == '］' || s[0] == '〈' || s[0] == '〉' ||
                s[0] == '〔' || s[0] == '〕' || s[0] == '《' || s[0] == '》' || s[0] == '【' || s[0] == '】' ||
                s[0] == '～' || s[0] == '＝' || s[0] == 'ー' || s[0] == '―' || s[0] == '‐' ||
                s[0] == '＿' || s[0] == '∥' || s[0] == '‥' || s[0] == '…' || s[0] == '〓' ||
                s[0] == '(' || s[0] == ')' || s[0] == '{' || s[0] == '}' || s[0] == '｢' || s[0] == '｣' ||
                s[0] == '[' || s[0] == ']' || s[0] == '<' || s[0] == '>' || s[0] == 'ｰ')
            {
                return 90;
            }
            else
            {
                return 0;
            }
        }
    }
}
