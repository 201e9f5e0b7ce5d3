/*
 * Lays out one or more styled text segments inside a box and draws them on the WPF drawingContext,
 * measuring glyphs with System.Drawing fonts. TextOut joins the segments into one UVSString with
 * TAG_HTS separators. A first pass then walks every character, handles the inline tags, measures
 * each glyph and breaks the text into lines; each line's start, length, widths and glyph sizes go
 * into parallel per-line arrays. A second pass over those lines totals widths, tallest glyphs and
 * wide/narrow transitions, from which the vertical start, the shrink factor w_Zoom and each line's
 * horizontal offset are worked out. The drawing pass pushes a clip for `clip`, draws each glyph
 * (or, on the fast path, the rest of the line in one call) with FormattedText under translate and
 * rotate transforms, and adds underline and strike lines through PolylineEx; alcO97 == 255 hands
 * the job to TextOutR, and TAG_LINE fill text re-enters TextOut.
 */
using System;
using System.Linq;

using System.Drawing;

using System.Windows;
using System.Windows.Media;


using System.Drawing.Imaging;

using System.Windows.Media.Effects;

namespace JalvoRia.VBReport.Wpf
{
    public partial class WpfDraw
    {
        /// <summary>
        /// Rectangles here carry their far edges in Width and Height, so widths are computed as
        /// Width - X and heights as Height - Y. org sets the wrapping width (and, for rotated text,
        /// the available length), rc is the box the text is aligned in, and clip bounds what is
        /// drawn. alcO97 selects rotated layouts (1 to 180) or the TextOutR route (255), alcH and
        /// alcV pick placement, alcK and fSFit change wrapping and fitting, sIdnt sets an indent in
        /// multiples of the font size, and angle rotates the text about rc's centre when alcO97 is
        /// 0.
        /// </summary>
        public void TextOut(TextInfo[] textInfo, int count, Rectangle org, Rectangle rc, int alcO97, int alcV, int alcK, int alcH, int fSFit, int sIdnt, Rectangle clip, int angle, bool isComp)
        {
            // Because Width and Height hold far edges, equal near and far coordinates mean an
            // empty clip, so nothing could show.
            if (clip.X == clip.Width || clip.Y == clip.Height)
            {
                return;
            }

            // Nothing to draw when no segment is given or the only one is null or empty. Every
            // other segment that is read must have at least one character, since the loop below
            // reads text[0] of each.
            if (count == 0 || count == 1 && (textInfo[0].text == null || textInfo[0].text.Length == 0))
            {
                return;
            }

            // A segment starting with TAG_LINE needs the fill handling in this method, so the 255
            // value that would route to TextOutR is turned into 0 here.
            for (int n = 0; n < count; n++)
            {
                if (textInfo[n].text[0] == (uint)UVSCode.TAG_LINE && alcO97 == 255)
                {
                    alcO97 = 0;
                }
            }

            // The 255 case is laid out by TextOutR; the other arguments pass through and angle is
            // dropped.
            if (alcO97 == 255)
            {
                TextOutR(textInfo, count, org, rc, alcO97, alcV, alcK, alcH, fSFit, sIdnt, clip, 0);
                return;
            }

            // fast selects the path that draws a whole line with one DrawText call instead of
            // glyph by glyph; any tag or UVS sequence in the text clears it later.
            bool fast = false;
            string fontName;
            double fontPoint, sizePoint;
            int fontStyle, fontULine;

            // The single-call path is only taken for one unrotated segment with no indent, no
            // fitting, alcK 0, alcH up to 3 and alcV up to 2, and only when horizontal and
            // vertical resolution match; anything else needs per-glyph positioning.
            if (alcO97 == 0 && angle == 0 && alcK == 0
             && alcH <= 3 && alcV <= 2 && fSFit == 0 && sIdnt == 0 && count == 1 && !isComp && dpiX == dpiY)
            {
                fast = true;
            }

            // The first segment's font attributes are used, and any that are empty or zero fall
            // back to the instance defaults, so zero means inherit and cannot switch a nonzero
            // default off.
            fontName = !string.IsNullOrEmpty(textInfo[0].fontName) ? textInfo[0].fontName : this.fontName;
            fontPoint = textInfo[0].fontPoint != 0 ? textInfo[0].fontPoint : this.fontPoint;
            fontStyle = textInfo[0].fontStyle != 0 ? textInfo[0].fontStyle : this.fontStyle;
            fontULine = textInfo[0].fontULine != 0 ? textInfo[0].fontULine : this.fontULine;
            uint ch = textInfo[0].text[0];

            // The first character decides the initial charset: code points of 256 and above, and
            // the backslash, select the charset byte 0x80 for the fonts created below, anything
            // else selects 0.
            bool isDBCSfont = !(ch < 256 && ch != '\\');
            bool isFontChange = false;

            // alcO97 values 1 to 90 become a negative angle of the same size and 91 to 180 become
            // alcO97 - 90, so 30 gives -30 and 135 gives 45; other values keep the angle argument.
            if (alcO97 > 0 && alcO97 <= 90)
            {
                angle = -alcO97;
            }
            if (alcO97 > 90 && alcO97 <= 180)
            {
                angle = alcO97 - 90;
            }

            // Bold, italic and strike-out bits map onto System.Drawing styles; underline is not a
            // font style here and is drawn later as separate lines.
            var drawingFontStyle = System.Drawing.FontStyle.Regular;
            if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Bold; }
            if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Italic; }
            if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Strikeout; }
            // Pixel height is resolution times the pageZoom percent times points over 72,
            // truncated and kept at least 1; 96 dpi, pageZoom 100 and 10.5 points give 14 pixels.
            var scaledFontSize = (int)(dpiX * pageZoom / 100 * fontPoint / 72d);
            Font font = new Font(fontName, scaledFontSize > 0 ? scaledFontSize : 1, drawingFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);

            // Digits are measured together and their average width becomes sc_W, which every digit
            // uses later so all digits advance by the same amount.
            var sizeD = MeasureCharacterRanges("0123456789", font);
            System.Drawing.Size sizeN = new System.Drawing.Size((int)sizeD.Width / 10, (int)sizeD.X);
            int sc_W = sizeN.Width;
            int sc_H = sizeN.Height;
            int w_Lines = 0;
            // Per-line tables, indexed by line number and sized for at most 1024 lines: uHsum is a
            // line's start index in str, iCsum its code count, iTsum and iXofs its measured width
            // and X offset, iWsum the word widths summed by the breaker, ss_Pos the summed glyph
            // widths, pShwD the tallest glyph, bClF its wide/narrow transition count, uVsum 1 when
            // it ended at a newline, bAlpF its super/subscript flags and stCW each glyph's size.
            // iSepPos keeps the index of each segment separator.
            int[] uHsum = new int[1024];
            int[] iCsum = new int[1024];
            int[] bClF = new int[1024];
            int[] ss_Pos = new int[1024];
            int[] iTsum = new int[1024];
            int[] iWsum = new int[1024];
            int[] iXofs = new int[1024];
            int[] pShwD = new int[1024];
            int[] iSepPos = new int[1024];
            int[] uVsum = new int[1024];
            int[] bAlpF = new int[1024];
            System.Drawing.Size[][] stCW = new System.Drawing.Size[1024][];
            System.Drawing.Color ClF = System.Drawing.Color.Black;
            UVSString str = new UVSString();
            UVSString wstr = new UVSString();

            // Walk state: w_Char_C indexes str, w_Line_C counts glyphs on the current line, w_H is
            // that line's width so far, sw_Pos is where a break would start the next line, ew_Pos
            // is the end of the last non-space glyph, w_Word_Sp is width not yet added to iWsum,
            // and w_First marks a line with no glyph yet.
            int w_Word_W = 0, w_Char_C = 0, w_Line_C = 0, w_p = 0, init_W = 0, w_Word_C = 0, sw_Pos = 0, ew_Pos = 0, w_Word_Sp = 0;
            bool w_First = true, w_Word_Wrap = false;
            int w_n_W, w_Prev = 0;
            int w_H, w_W, w_i, w_j, w_l, w_m, w_n, w_o, w_Zoom;
            int code;
            bool he;

            // lZoom comes from Tools.Round9 applied to zoom and dblpageZoom scaled by 100, and
            // serves as a percentage for the wrap width and the indent.
            int lZoom = Tools.Round9(zoom * 100, Tools.Round9(dblpageZoom * 100d, 96d));

            if (sIdnt != 0)
            {
                // The indent is sIdnt font sizes in pixels scaled by lZoom; 10 points at 96 dpi,
                // lZoom 100 and sIdnt 2 give 26 pixels.
                init_W = (int)(fontPoint * dpiX * lZoom / 100d / 72d * sIdnt);
            }

            w_H = 0;
            // The wrap width is org's width scaled by the lZoom percentage less the indent, so org
            // 0 to 400 with lZoom 100 and an indent of 26 leaves 374.
            w_W = org.Width - org.X;
            w_W = w_W * lZoom / 100 - init_W;

            // alcH 7 takes the indent off a second time, in line with its spread step below, which
            // subtracts two indents from the spare width.
            if (alcH == 7)
            {
                w_W -= init_W;
            }

            w_j = 0;
            w_i = 0;

            // All segments become one string with TAG_HTS between them, so "AB" and "CD" give A,
            // B, separator, C, D with iSepPos[0] = 2; the passes below switch to the next
            // segment's font whenever they meet a separator.
            str.Value = textInfo[w_j].text;

            // Text holding UVS sequences is never drawn by the single-call path.
            if (str.IsContainedUVS())
            {
                fast = false;
            }

            for (w_j = 1; w_j < count; w_j++)
            {
                var startIndex = str.Length;
                str += (int)UVSCode.TAG_HTS;
                iSepPos[w_j - 1] = startIndex;
                str += textInfo[w_j].text;
            }

            uHsum[0] = 0;
            pShwD[0] = 0;
            iCsum[0] = 0;
            uVsum[0] = 0;

            // A segment of type 1 with alcH 0 is placed as alcH 3, which the placement switch
            // treats as right-aligned.
            if (textInfo[0].type == 1)
            {
                if (alcH == 0)
                {
                    alcH = 3;
                }
            }

            // Superscript and subscript text is set at two thirds of its point size, so 12 points
            // become 8; heights are scaled back by 3/2 where line heights are compared.
            sizePoint = fontPoint;
            if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
            {
                sizePoint = sizePoint * 2 / 3;
            }

            drawingFontStyle = System.Drawing.FontStyle.Regular;
            if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Bold; }
            if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Italic; }
            if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Strikeout; }

            // The measuring font is rebuilt from zoom rather than pageZoom; the previous Font is
            // disposed before the variable is replaced, as at every rebuild below.
            font.Dispose();
            scaledFontSize = (int)(dpiX * zoom / 100 * sizePoint / 72d);
            font = new Font(fontName, scaledFontSize > 0 ? scaledFontSize : 1, drawingFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);

            // Each segment is measured whole with its own font, unset attributes falling back to
            // the instance defaults, giving iTsum and iXofs per segment; the breaker later
            // overwrites these slots with per-line values as it reaches them.
            for (int j = 0; j < count; j++)
            {
                string textFontName = !string.IsNullOrEmpty(textInfo[j].fontName) ? textInfo[j].fontName : this.fontName;
                double textPoint = textInfo[j].fontPoint != 0 ? textInfo[j].fontPoint : this.fontPoint;
                int textStyle = textInfo[j].fontStyle != 0 ? textInfo[j].fontStyle : this.fontStyle;

                var textFontStyle = System.Drawing.FontStyle.Regular;
                if ((textStyle & (int)Define.FontStyle.Bold) != 0) { textFontStyle |= System.Drawing.FontStyle.Bold; }
                if ((textStyle & (int)Define.FontStyle.Italic) != 0) { textFontStyle |= System.Drawing.FontStyle.Italic; }
                if ((textStyle & (int)Define.FontStyle.StrikeOut) != 0) { textFontStyle |= System.Drawing.FontStyle.Strikeout; }

                if ((textStyle & (int)Define.FontStyle.Superscript) != 0 || (textStyle & (int)Define.FontStyle.Subscript) != 0)
                {
                    textPoint = textPoint * 2 / 3;
                }

                int textSize = (int)(dpiX * zoom / 100 * textPoint / 72d);
                // The charset here still follows the first character of the whole text, not of
                // this segment.
                Font swapfont = new Font(textFontName, textSize > 0 ? textSize : 1, textFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);

                sizeD = MeasureCharacterRanges(textInfo[j].text, swapfont);
                if (swapfont != null)
                {
                    swapfont.Dispose();
                }
                iTsum[j] = (int)sizeD.Width;
                iXofs[j] = (int)sizeD.X;
            }

            // First pass: walk every code in str, skipping or acting on tags, measuring each glyph
            // and deciding line breaks. isFontChange starts true so the font is rebuilt for the
            // first glyph.
            isFontChange = true;
            w_j = 0;
            w_i = 0;
            for (w_Char_C = 0; w_Char_C < str.Length; w_Char_C++)
            {
                // Each line gets its glyph size array on first use, with str.Length slots, enough
                // for any line, or 1024 when isComp is set.
                if (stCW[w_Lines] == null)
                {
                    stCW[w_Lines] = new System.Drawing.Size[isComp ? 1024 : str.Length];
                }

                ch = str[w_Char_C];
                code = (int)ch;

                switch (code)
                {
                    // Tags take no width and are skipped here. The drawing pass acts on them, so
                    // they rule out the single-call path, which would draw them as glyphs.
                    case (int)UVSCode.TAG_IGNORE:
                        fast = false;
                        continue;
                    case (int)UVSCode.TAG_UNDERLINE:
                        fast = false;
                        continue;
                    case (int)UVSCode.TAG_STRIKE:
                        fast = false;
                        continue;
                    case (int)UVSCode.TAG_SBCS:
                        fast = false;
                        continue;
                    // TAG_LINE followed by a fill character and at least one more code fills the
                    // rest of the line: the text before the tag plus as many fill characters as
                    // fit is drawn by a nested call, and layout then restarts on the text after
                    // the fill character. With fewer codes after it, the tag is just skipped.
                    case (int)UVSCode.TAG_LINE:
                        {
                            if (str.Length > w_Char_C + 2)
                            {
                                UVSString wstr1 = str.Substring(0, w_Char_C);
                                UVSString wstr2 = str.Substring(w_Char_C + 2);
                                uint fill_c = str[w_Char_C + 1];
                                // Digit fill characters use the average digit width; any other
                                // fill character is measured alone.
                                if (fill_c >= '0' && fill_c <= '9')
                                {
                                    sizeN.Width = sc_W;
                                }
                                else
                                {
                                    UVSString fill_cs = new UVSString(UVSString.ConvertFromUtf32(fill_c));
                                    sizeD = MeasureCharacterRanges(fill_cs, font);
                                    sizeN.Width = (int)sizeD.Width;
                                    sizeN.Height = (int)sizeD.Height;
                                }

                                // Copies that fit in the space left after the widths summed so
                                // far: w_W 374, w_Word_W 100 and a 7 pixel fill character give 39
                                // copies. A zero fill width is treated as 1 to avoid dividing by
                                // zero.
                                int fill_n = (w_W - w_Word_W) / (sizeN.Width != 0 ? sizeN.Width : 1);

                                if (fill_n > 0)
                                {
                                    var wwstr = wstr1.Clone();

                                    for (int k = 0; k < fill_n; k++)
                                    {
                                        wwstr += (int)fill_c;
                                    }

                                    // The nested call reads textInfo[0], so the caller's first
                                    // segment text is overwritten with the prefix and fill, which
                                    // is then drawn as a single segment with alcH 1.
                                    textInfo[0].text = wwstr.ToString();
                                    alcH = 1;

                                    TextOut(textInfo, 1, org, rc, alcO97, alcV, alcK, alcH, fSFit, sIdnt, clip, angle, isComp); // page width filled

                                    // If nothing follows the fill character, the nested call has
                                    // drawn everything.
                                    if (wstr2.Length == 0)
                                    {
                                        return;
                                    }

                                    // The remainder becomes the only text, again written into
                                    // textInfo[0]. w_Char_C is set to -1 so the loop resumes at
                                    // index 0, the remainder's width is measured anew, alignment
                                    // becomes 3 and the current line's tables are cleared.
                                    str.Value = textInfo[0].text = wstr2.ToString();
                                    w_Char_C = -1;
                                    w_j = 0;
                                    w_i = 0;
                                    sizeD = MeasureCharacterRanges(str, font);
                                    iTsum[w_j] = (int)sizeD.Width;
                                    iXofs[w_j] = (int)sizeD.X;
                                    alcH = 3;
                                    w_Line_C = 0;
                                    uHsum[w_Lines] = 0;
                                    iCsum[w_Lines] = 0;
                                    uVsum[w_Lines] = 0;
                                    pShwD[w_Lines] = 0;
                                }
                            }
                            continue;
                        }
                    // TAG_ALPB is followed by one code holding a palette index; both are skipped
                    // here and the drawing pass reads the index as the new colour.
                    case (int)UVSCode.TAG_ALPB:
                        fast = false;
                        w_Char_C++;
                        continue;
                    // At a segment separator the walk moves to the next segment if the array has
                    // one. Only attributes that segment sets replace the current ones, so unset
                    // values carry on from the previous segment instead of falling back to the
                    // defaults.
                    case (int)UVSCode.TAG_HTS:
                        if (textInfo.Length > w_j + 1)
                        {
                            isFontChange = true;
                            w_j++;
                            // w_i advances unless the previous segment holds a newline after its
                            // first character; in that case this segment's width is added into the
                            // same iTsum slot.
                            if (w_j > 0)
                            {
                                if (textInfo[w_j - 1].text.IndexOf("\n") <= 0)
                                {
                                    w_i++;
                                }
                            }
                            if (!string.IsNullOrEmpty(textInfo[w_j].fontName))
                            {
                                fontName = textInfo[w_j].fontName;
                            }
                            if (textInfo[w_j].fontPoint != 0) { fontPoint = textInfo[w_j].fontPoint; }
                            if (textInfo[w_j].fontStyle != 0) { fontStyle = textInfo[w_j].fontStyle; }
                            if (textInfo[w_j].fontULine != 0) { fontULine = textInfo[w_j].fontULine; }

                            sizePoint = fontPoint;
                            if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
                            {
                                sizePoint = sizePoint * 2 / 3;
                            }

                            drawingFontStyle = System.Drawing.FontStyle.Regular;
                            if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Bold; }
                            if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Italic; }
                            if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Strikeout; }

                            font.Dispose();
                            scaledFontSize = (int)(dpiX * zoom / 100 * sizePoint / 72d);
                            font = new Font(fontName, scaledFontSize > 0 ? scaledFontSize : 1, drawingFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);

                            // The new segment is measured whole with its own font and its width
                            // added to iTsum[w_i].
                            sizeD = MeasureCharacterRanges(textInfo[w_j].text, font);
                            iTsum[w_i] = iTsum[w_i] + (int)sizeD.Width;
                            iXofs[w_i] = (int)sizeD.X;
                        }
                        continue;
                }

                // Switching between wide characters (including backslash) and narrow ones changes
                // the charset, so the font must be rebuilt, which isFontChange marks.
                if (ch >= 0x100 || ch == '\\')
                {
                    if (!isDBCSfont)
                    {
                        isFontChange = true;
                    }
                    isDBCSfont = true;
                }
                else
                {
                    if (isDBCSfont)
                    {
                        isFontChange = true;
                    }
                    isDBCSfont = false;
                }

                // The font is rebuilt only after a segment or charset change, and the digit width
                // and height are measured again for the new font.
                if (isFontChange)
                {
                    isFontChange = false;

                    sizePoint = fontPoint;
                    if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
                    {
                        sizePoint = sizePoint * 2 / 3;
                    }

                    drawingFontStyle = System.Drawing.FontStyle.Regular;
                    if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Bold; }
                    if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Italic; }
                    if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Strikeout; }

                    font.Dispose();
                    scaledFontSize = (int)(dpiX * zoom / 100 * sizePoint / 72d);
                    font = new Font(fontName, scaledFontSize > 0 ? scaledFontSize : 1, drawingFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);

                    sizeD = MeasureCharacterRanges("0123456789", font);
                    sc_W = (int)sizeD.Width / 10;
                    sc_H = (int)sizeD.Height;
                }

                // w_Dbcs counts only code points of 0x100 and up; unlike the charset choice above,
                // a backslash counts as narrow for breaking.
                bool w_Dbcs = ch >= 0x100;
                w_n_W = 1;
                bool b_Wordwrap = false;

                // A glyph measured with zero width or height takes the digit size instead, so no
                // glyph advances by nothing.
                if (ch >= '0' && ch <= '9')
                {
                    sizeN.Width = sc_W;
                    sizeN.Height = sc_H;
                }
                else
                {
                    UVSString cs = new UVSString(UVSString.ConvertFromUtf32(ch));
                    sizeD = MeasureCharacterRanges(cs, font);
                    sizeN.Width = (int)sizeD.Width != 0 ? (int)sizeD.Width : sc_W;
                    sizeN.Height = (int)sizeD.Height != 0 ? (int)sizeD.Height : sc_H;
                }

                // w_Word_W sums every measured width since the walk began and is read only by the
                // TAG_LINE fill.
                w_Word_W += sizeN.Width;
                // Heights are converted to vertical device units after the width is added, so at
                // 96 by 192 dpi a 16 pixel height becomes 32.
                sizeN.Height = sizeN.Height * this.dpiY / this.dpiX;

                // Width-based wrapping only happens when alcH is 5 or 7, alcV is 3 or 4, or alcK
                // is set; otherwise only newlines break lines. The quick test uses summed glyph
                // widths, and the text from the line start through this code is then measured
                // whole to confirm the overflow.
                if ((alcH == 5 || alcH == 7) || ((alcV == 3 || alcV == 4) || alcK != 0))
                {
                    if (w_H + sizeN.Width > w_W || (ch == '\n' && w_Lines == 0))
                    {
                        // The first line always starts at 0; later lines start at their uHsum
                        // entry.
                        int wRmStart = w_Lines == 0 ? 0 : uHsum[w_Lines];
                        UVSString ms = str.Substring(wRmStart, w_Char_C + 1 - wRmStart);
                        if (ms.Length > 0)
                        {
                            sizeD = MeasureCharacterRanges(ms, font);
                            if (sizeD.Width >= w_W || ch == '\n')
                            {
                                // A wide character or a space can itself start the next line, so
                                // the break point moves onto it.
                                if (w_Dbcs || ch == ' ')
                                {
                                    sw_Pos = w_Char_C;
                                    iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                                    w_Word_Sp = 0;
                                }

                                // On a real overflow the width recorded for the line is the text
                                // up to the break point, without the part that moves down.
                                if (sizeD.Width >= w_W)
                                {
                                    ms = str.Substring(wRmStart, sw_Pos - wRmStart);
                                    if (ms.Length > 0)
                                    {
                                        sizeD = MeasureCharacterRanges(ms, font);
                                    }
                                }
                                iTsum[w_Lines] = (int)sizeD.Width;
                                iXofs[w_Lines] = (int)sizeD.X;
                                b_Wordwrap = true;
                            }
                        }
                    }
                }
                // A newline always asks for a break, whatever the alignment mode.
                if (ch == '\n')
                {
                    b_Wordwrap = true;
                }

                if (!w_First && b_Wordwrap && ch != ' ' && ch != 12288)
                {
                    // The newline stays on its line: the break moves past it, and uVsum marks the
                    // line as ended by a newline.
                    if (ch == '\n')
                    {
                        uVsum[w_Lines] = 1;
                        w_Char_C += 1;
                        ew_Pos = sw_Pos = w_Char_C;
                        iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                        w_Word_Sp = 0;
                    }
                    else if (str[sw_Pos] == (uint)UVSCode.TAG_HTS && w_j > 0)
                    {
                        w_j--;
                    }

                    // Once a word boundary has been seen, a wide character breaks right before
                    // itself.
                    if (w_Dbcs && w_Word_Wrap)
                    {
                        ew_Pos = sw_Pos = w_Char_C;
                        iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                        w_Word_Sp = 0;
                    }

                    // The line's code count runs from its start to the break point.
                    iCsum[w_Lines] = sw_Pos - uHsum[w_Lines];

                    // Sizes recorded for glyphs that move to the next line are zeroed; a zero
                    // width also ends the glyph sum in the fitting step of the drawing pass.
                    for (int h = iCsum[w_Lines]; h < w_Line_C; h++)
                    {
                        stCW[w_Lines][h] = default(System.Drawing.Size);
                    }

                    // The walk resumes at the break point; the decrement below lets the loop
                    // increment land exactly on it.
                    w_Char_C = sw_Pos;
                    w_Lines++;

                    // The new line's width is measured from the break point to the next newline,
                    // or to the end when no newline follows or it is the first code.
                    if (str.Length - sw_Pos > 0)
                    {
                        UVSString rest = str.Substring(sw_Pos, str.Length - sw_Pos);
                        var index = rest.IndexOf('\n');
                        if (index > 0)
                        {
                            rest = rest.Substring(0, index);
                        }
                        sizeD = MeasureCharacterRanges(rest, font);
                        iTsum[w_Lines] = (int)sizeD.Width;
                        iXofs[w_Lines] = (int)sizeD.X;
                    }

                    uHsum[w_Lines] = w_Char_C;
                    iCsum[w_Lines] = 0;
                    uVsum[w_Lines] = 0;
                    pShwD[w_Lines] = 0;
                    w_H = 0;
                    w_Char_C -= 1;
                    w_First = true;
                    w_Word_Wrap = false;
                    w_Line_C = 0;
                    w_Word_Sp = 0;
                }
                else
                {
                    // No break: ew_Pos moves past each non-space glyph, so trailing spaces fall
                    // outside it.
                    if (ch != ' ' && ch != 12288)
                    {
                        ew_Pos = w_Char_C + w_n_W;
                    }

                    w_Word_Sp += sizeN.Width;

                    // For narrow text every glyph of the first word moves the break point, so a
                    // word too long for the line splits at the overflow; after a space has
                    // followed a word, the break point stays just after the last space.
                    if (!w_Dbcs)
                    {
                        if (ch == ' ')
                        {
                            if (w_Word_C != 0)
                            {
                                w_Word_Wrap = true;
                            }

                            sw_Pos = w_Char_C + w_n_W;
                            iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                            w_Word_Sp = 0;
                        }
                        else
                        {
                            w_Word_C++;
                        }

                        if (!w_Word_Wrap)
                        {
                            sw_Pos = w_Char_C + w_n_W;
                            iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                            w_Word_Sp = 0;
                        }
                    }
                    else
                    {
                        // Any wide glyph allows a break right after it.
                        w_Word_Wrap = true;
                        sw_Pos = w_Char_C + w_n_W;
                        iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                        w_Word_Sp = 0;
                    }

                    // Super and subscript heights are scaled back by 3/2, undoing the two-thirds
                    // size, so an 8 pixel glyph counts as 12 toward the line height.
                    int w_n_H = sizeN.Height;

                    if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
                    {
                        w_n_H = w_n_H * 3 / 2;
                    }

                    // When the line grows taller in a rotated layout, the wrap width is recomputed
                    // from org's height: that height less the line height times the cosine term,
                    // divided by the sine term of the rotation.
                    if (pShwD[w_Lines] < w_n_H)
                    {
                        pShwD[w_Lines] = w_n_H;

                        int w_L = (org.Height - org.Y) * lZoom / 100;
                        if (alcO97 > 0 && alcO97 <= 90)
                        {
                            w_W = (int)((w_L - sizeN.Height * System.Math.Cos(alcO97 * 2 * dblPai / 360d)) / System.Math.Sin(alcO97 * 2 * dblPai / 360d));
                        }
                        else if (alcO97 != 0)
                        {
                            w_W = (int)((w_L - sizeN.Height * System.Math.Cos((alcO97 - 90) * 2 * dblPai / 360d)) / System.Math.Sin((alcO97 - 90) * 2 * dblPai / 360d));
                        }
                    }

                    // Sizes are stored by glyph count rather than by index in str, since tags take
                    // no slot; the later passes index stCW with their own glyph counters.
                    stCW[w_Lines][w_Line_C] = sizeN;
                    w_Line_C++;

                    // A newline at the start of a line arrives here as a glyph, because no break
                    // is taken while w_First is set; stepping back makes the loop read it again,
                    // and the break branch then handles it.
                    if (ch == '\n')
                    {
                        w_Char_C--;
                    }

                    w_H += sizeN.Width;
                    w_Char_C += w_n_W - 1;
                    w_First = false;

                    // At the last code any width not yet moved into iWsum is added.
                    if (w_Char_C + 1 >= str.Length && w_Word_Sp > 0)
                    {
                        iWsum[w_Lines] = iWsum[w_Lines] + w_Word_Sp;
                        w_Word_Sp = 0;
                    }
                }
            }

            // The last line runs to the end of str, or with alcK only to ew_Pos, which drops
            // trailing spaces: "AB" plus two spaces counts 2 codes with alcK and 4 without.
            if (alcK != 0)
            {
                iCsum[w_Lines] = Math.Min(str.Length, ew_Pos - uHsum[w_Lines]);
            }
            else
            {
                iCsum[w_Lines] = Math.Min(str.Length, w_Char_C - uHsum[w_Lines]);
            }
            // An empty last line takes the height of the line before it.
            if (pShwD[w_Lines] == 0 && w_Lines > 0)
            {
                pShwD[w_Lines] = pShwD[w_Lines - 1];
            }

            // w_Lines now holds the number of lines.
            w_Lines++;

            // Several lines with alcV 2 fall back to 0 when the first line's height times 4/3
            // already fills rc; a 30 pixel line in a 40 pixel box gives 40 and switches.
            if (w_Lines > 1 && alcV == 2 && pShwD[0] * 4 / 3 >= rc.Height - rc.Y)
            {
                alcV = 0;
            }

            // Fonts and charset are reset to the first segment before the later passes.
            isDBCSfont = true;
            isFontChange = true;

            fontName = this.fontName;
            fontPoint = this.fontPoint;
            fontStyle = this.fontStyle;
            fontULine = this.fontULine;

            w_j = 0;
            if (!string.IsNullOrEmpty(textInfo[w_j].fontName)) { fontName = textInfo[w_j].fontName; }
            if (textInfo[w_j].fontPoint != 0) { fontPoint = textInfo[w_j].fontPoint; }
            if (textInfo[w_j].fontStyle != 0) { fontStyle = textInfo[w_j].fontStyle; }
            if (textInfo[w_j].fontULine != 0) { fontULine = textInfo[w_j].fontULine; }

            // Second pass: for each line, re-walk its codes skipping tags, summing glyph widths
            // into ss_Pos, taking the tallest glyph into pShwD, counting wide/narrow transitions
            // in bClF and noting super or subscript in bAlpF.
            for (w_Char_C = 0; w_Char_C < w_Lines; w_Char_C++)
            {
                bool f1 = false, f2 = false;
                wstr = str.Substring(uHsum[w_Char_C], iCsum[w_Char_C]);
                if (wstr.Length != 0)
                {
                    // These per-line values are rebuilt from the stored glyph sizes rather than
                    // kept from the first pass.
                    ss_Pos[w_Char_C] = 0;
                    pShwD[w_Char_C] = 0;
                    bClF[w_Char_C] = 0;
                    w_Prev = 0;
                    isFontChange = true;
                    w_p = 0;
                    for (w_Line_C = 0; w_Line_C < iCsum[w_Char_C]; w_Line_C++)
                    {
                        ch = wstr[w_Line_C];
                        code = (int)ch;

                        switch (code)
                        {
                            case (int)UVSCode.TAG_IGNORE:
                            case (int)UVSCode.TAG_UNDERLINE:
                            case (int)UVSCode.TAG_SBCS:
                            case (int)UVSCode.TAG_HTS:
                            case (int)UVSCode.TAG_STRIKE:
                                continue;
                            case (int)UVSCode.TAG_ALPB:
                                w_Line_C++;
                                continue;
                        }

                        if ((fontStyle & (int)Define.FontStyle.Superscript) != 0)
                        {
                            f1 = true;
                        }
                        if ((fontStyle & (int)Define.FontStyle.Subscript) != 0)
                        {
                            f2 = true;
                        }

                        // w_p counts glyphs only, matching how stCW was filled.
                        int c_W1 = stCW[w_Char_C][w_p].Width;

                        // With alcK, a space that would run past the wrap width adds no width, so
                        // overflowing spaces do not widen the line.
                        if (!(w_W < (ss_Pos[w_Char_C] + c_W1) && alcK != 0 && (ch == ' ' || ch == 12288)))
                        {
                            ss_Pos[w_Char_C] = ss_Pos[w_Char_C] + c_W1;
                        }

                        int c_H1 = stCW[w_Char_C][w_p].Height;

                        if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
                        {
                            c_H1 = c_H1 * 3 / 2;
                        }

                        if (pShwD[w_Char_C] < c_H1)
                        {
                            pShwD[w_Char_C] = c_H1;
                        }

                        // Transitions are counted between neighbouring glyphs: narrow to wide,
                        // wide to wide and wide to narrow each add one, as does a narrow code with
                        // bit 0x80 after another narrow one; "A", two wide glyphs, "B" gives 3.
                        // The count later divides spare width for alcH 5 and 7.
                        if (ch >= 0x100)
                        {
                            w_n_W = 2;
                        }
                        else
                        {
                            w_n_W = 1;
                        }

                        if (ch != '\n')
                        {
                            if (w_Prev == 1 && w_n_W == 2 || w_Prev == 2 && w_n_W == 2 || w_Prev == 2 && w_n_W == 1)
                            {
                                bClF[w_Char_C] = bClF[w_Char_C] + 1;
                            }

                            if (w_Prev == 1 && w_n_W == 1 && (ch & 0x80) != 0)
                            {
                                bClF[w_Char_C] = bClF[w_Char_C] + 1;
                            }
                            w_Prev = w_n_W;
                        }
                        w_p++;
                    }

                    // Lines with super or subscript gain 20% of their height per flag, so 30
                    // becomes 36 with one flag and 42 with both.
                    int w_Ext = pShwD[w_Char_C] * 2 / 10;
                    bAlpF[w_Char_C] = 0;

                    if (f1)
                    {
                        bAlpF[w_Char_C] = bAlpF[w_Char_C] | (int)Define.FontStyle.Superscript;
                        pShwD[w_Char_C] = pShwD[w_Char_C] + w_Ext;
                    }

                    if (f2)
                    {
                        bAlpF[w_Char_C] = bAlpF[w_Char_C] | (int)Define.FontStyle.Subscript;
                        pShwD[w_Char_C] = pShwD[w_Char_C] + w_Ext;
                    }
                }
            }

            // w_o is the total height: all line heights plus one gap between each pair of lines,
            // the gap coming from Tools.Round9 of 5 * dpiY * zoom / 100 and 300.
            w_n = 0;
            w_o = 0;
            for (w_Char_C = 0; w_Char_C < w_Lines; w_Char_C++)
            {
                w_o += pShwD[w_Char_C];
            }

            if (w_Lines > 1)
            {
                w_o += Tools.Round9(5 * dpiY * zoom / 100, 300d) * (w_Lines - 1);
            }

            // w_Zoom is a shrink factor in thousandths, 1000 meaning none. With fSFit and no alcK,
            // the widest line, each taken as the smaller of ss_Pos and iTsum, is fitted to the
            // wrap width: 400 against 300 gives 750.
            w_Zoom = 1000;
            if (alcK == 0 && fSFit != 0)
            {
                int wk0 = 0;
                for (w_Char_C = 0; w_Char_C < w_Lines; w_Char_C++)
                {
                    int wk1 = Math.Min(ss_Pos[w_Char_C], iTsum[w_Char_C]);
                    if (wk0 < wk1)
                    {
                        wk0 = wk1;
                    }
                }
                if (w_W < wk0)
                {
                    isFontChange = true;
                    w_Zoom = w_W * 1000 / wk0;
                }
            }

            // Centring several lines is dropped when their total height exceeds rc, so the text
            // starts at the top.
            if (w_Lines > 1 && alcV == 1 && w_o > rc.Height - rc.Y)
            {
                alcV = 0;
            }

            w_m = 0;

            // For unrotated text the top of the first line is set: alcV 1 centres, 2 aligns the
            // bottom, 4 centres only a single line, and others keep rc.Y; a box from 100 to 300
            // with 80 of text centres it at 160.
            if (alcO97 == 0)
            {
                if (alcV == 1)
                {
                    rc.Y = (rc.Height - rc.Y - w_o * w_Zoom / 1000) / 2 + rc.Y;
                }
                else if (alcV == 2)
                {
                    rc.Y = rc.Height - w_o * w_Zoom / 1000;
                }
                else if (alcV == 4)
                {
                    if (w_Lines == 1)
                    {
                        rc.Y = (rc.Height - rc.Y - w_o * w_Zoom / 1000) / 2 + rc.Y;
                    }
                }

                w_m = rc.Y;
            }

            // he turns on at a TAG_IGNORE and stays on for the rest of the call; from then on a
            // backslash selects the wide charset.
            he = false;

            isDBCSfont = true;

            fontName = this.fontName;
            fontPoint = this.fontPoint;
            fontStyle = this.fontStyle;
            fontULine = this.fontULine;

            w_j = 0;
            if (!string.IsNullOrEmpty(textInfo[w_j].fontName)) { fontName = textInfo[w_j].fontName; }
            if (textInfo[w_j].fontPoint != 0) { fontPoint = textInfo[w_j].fontPoint; }
            if (textInfo[w_j].fontStyle != 0) { fontStyle = textInfo[w_j].fontStyle; }
            if (textInfo[w_j].fontULine != 0) { fontULine = textInfo[w_j].fontULine; }
            // An explicit textColor wins; otherwise fontColor is looked up in document's palette.
            if (textInfo[w_j].textColor != System.Drawing.Color.Empty)
            {
                ClF = textInfo[w_j].textColor;
            }
            else
            {
                ClF = document.GetPalette((short)textInfo[w_j].fontColor);
            }

            // draw
            PathFigure myPathFigure = new PathFigure();
            // A closed rectangle through the clip corners, with unstroked edges, becomes the clip
            // for all drawing below and is popped once after the last line.
            myPathFigure.IsClosed = true;
            System.Drawing.Point[] pts = new System.Drawing.Point[5];
            pts[0].X = clip.X;
            pts[0].Y = clip.Y;
            pts[1].X = clip.Width;
            pts[1].Y = clip.Y;
            pts[2].X = clip.Width;
            pts[2].Y = clip.Height;
            pts[3].X = clip.X;
            pts[3].Y = clip.Height;
            pts[4].X = clip.X;
            pts[4].Y = clip.Y;

            myPathFigure.StartPoint = new System.Windows.Point(pts[0].X, pts[0].Y);
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            for (w_Char_C = 1; w_Char_C < pts.Length; w_Char_C++)
            {
                LineSegment myLineSegment = new LineSegment(
                          new System.Windows.Point(pts[w_Char_C].X, pts[w_Char_C].Y), false);
                myPathSegmentCollection.Add(myLineSegment);
            }

            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);

            PathGeometry myPathGeometry = new PathGeometry();
            myPathGeometry.Figures = myPathFigureCollection;

            this.drawingContext.PushClip(myPathGeometry);

            // Drawing pass, one line at a time; w_m is the top of the current line and w_l the pen
            // position along it.
            for (w_Char_C = 0; w_Char_C < w_Lines; w_Char_C++)
            {
                wstr = str.Substring(uHsum[w_Char_C], iCsum[w_Char_C]);
                isFontChange = true;
                // Each line after the first moves down by the previous line's height scaled by
                // w_Zoom plus the gap.
                if (w_Char_C > 0)
                {
                    w_m = w_m + pShwD[w_Char_C - 1] * w_Zoom / 1000 + Tools.Round9(5 * dpiY * zoom / 100, 300d);
                }

                if (wstr.Length != 0)
                {
                    // w is a margin of twice the first segment's X offset; ws is the line width,
                    // taken from glyph sums when lines and segments differ in number and from the
                    // measured width otherwise.
                    int w = iXofs[0] * 2;
                    int ws = 0;

                    if (w_Lines != count)
                    {
                        ws = ss_Pos[w_Char_C] * w_Zoom / 1000;
                    }
                    else
                    {
                        ws = iTsum[w_Char_C] * w_Zoom / 1000;
                    }

                    // When fitting and the line fills rc, or at a dpiX of 96, the width is rebuilt
                    // from the scaled glyph sizes up to the first zeroed entry, and the margin is
                    // dropped.
                    if (fSFit != 0)
                    {
                        if (ws >= rc.Width - rc.X || dpiX == 96)
                        {
                            ws = w * w_Zoom / 1000;
                            for (w_Line_C = 0; w_Line_C < stCW[w_Char_C].Length; w_Line_C++)
                            {
                                if (stCW[w_Char_C][w_Line_C].Width == 0)
                                {
                                    break;
                                }
                                ws += stCW[w_Char_C][w_Line_C].Width * w_Zoom / 1000;
                            }
                            w = 0;
                        }
                    }

                    if (alcO97 == 0)
                    {
                        if (w_Char_C != 0)
                        {
                            // alcV 3 and 4 spread spare height between lines; because w_m carries
                            // forward, each later line adds one share, so 200 of height, 80 of
                            // text and 3 lines give 60 per gap.
                            if (alcV == 3 || alcV == 4)
                            {
                                if (rc.Height - rc.Y >= w_o)
                                {
                                    w_m = w_m + (rc.Height - rc.Y - w_o * w_Zoom / 1000) / (w_Lines - 1);
                                }
                            }
                        }

                        // Horizontal start: alcH 0 and 1 sit at the left less half the margin, 2
                        // and 6 centre in rc, 3 aligns to the right edge less the indent, and 7
                        // centres only lines with no transitions; modes 2, 6, 3 and 7 clamp to
                        // rc's left edge with alcK or fSFit. With rc 0 to 400, ws 100 and w 4,
                        // centring gives 148.
                        w_l = rc.X + init_W;

                        switch (alcH)
                        {
                            case 0: // Left
                            case 1:
                                w_l = w_l - (w / 2);
                                break;
                            case 2: // Center
                            case 6:
                                w_l = w_l + (rc.Width - rc.X - ws - w) / 2;
                                if ((alcK != 0 || fSFit != 0) && w_l < rc.X)
                                {
                                    w_l = rc.X;
                                }
                                break;
                            case 3: // Right
                                w_l = rc.Width - ws - w / 2 - init_W;
                                if ((alcK != 0 || fSFit != 0) && w_l < rc.X)
                                {
                                    w_l = rc.X;
                                }
                                break;
                            case 7:
                                if (bClF[w_Char_C] == 0)
                                {
                                    w_l = w_l + (rc.Width - rc.X - ws - w / 2) / 2 - init_W;
                                }
                                if ((alcK != 0 || fSFit != 0) && w_l < rc.X)
                                {
                                    w_l = rc.X;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // For rotated text w_l is the offset along the baseline within the wrap
                        // width: for 1 to 90, alcV 0 puts the line at the far end and 1 or 4
                        // centre it; for other angles 1 or 4 centre it and 2 uses the far end.
                        w_l = 0;
                        if (alcO97 > 0 && alcO97 <= 90)
                        {
                            switch (alcV)
                            {
                                case 0: // Upper
                                    w_l = w_W - ws;
                                    break;
                                case 1:
                                case 4: // Middle
                                    w_l = (w_W - ws) / 2;
                                    break;
                            }
                        }
                        else if (alcO97 != 0)
                        {
                            switch (alcV)
                            {
                                case 1:
                                case 4: // Middle
                                    w_l = (w_W - ws) / 2;
                                    break;
                                case 2: // Lower
                                    w_l = w_W - ws;
                                    break;
                            }
                        }
                    }

                    // At exactly 90 and 180, w_n is the sideways offset of each line's column. A
                    // single line with mode 5 is placed as 1 at 90 or 3 at 180, and mode 7 as 2.
                    if (alcO97 == 90)
                    {
                        if (alcH == 5 && w_Lines <= 1)
                        {
                            alcH = 1;
                        }
                        if (alcH == 7 && w_Lines <= 1)
                        {
                            alcH = 2;
                        }

                        // For 90, modes 0 and 3 push the block to the right edge and step one
                        // column per line: width 400, w_o 90 and 3 lines put the second line at
                        // 340. Mode 1 starts at 0, 2 centres, and 5 or 7 spread the columns across
                        // the width.
                        switch (alcH)
                        {
                            case 0:
                            case 3:
                                w_n = (rc.Width - rc.X - w_o + w_Char_C * (w_o / w_Lines));
                                break;
                            case 1:
                                w_n = (w_Char_C * (w_o / w_Lines));
                                break;
                            case 2:
                                w_n = ((rc.Width - rc.X) / 2) - (w_o / 2) + w_Char_C * (w_o / w_Lines);
                                break;
                            case 5:
                            case 7:
                                if (w_Lines > 1)
                                {
                                    w_n = ((rc.Width - rc.X - w_o / w_Lines) / (w_Lines - 1) * w_Char_C);
                                }
                                break;
                        }
                    }
                    else if (alcO97 == 180)
                    {
                        // For 180 the columns run in reverse line order, counting from w_Lines -
                        // w_Char_C.
                        if (alcH == 5 && w_Lines <= 1)
                        {
                            alcH = 3;
                        }
                        if (alcH == 7 && w_Lines <= 1)
                        {
                            alcH = 2;
                        }
                        switch (alcH)
                        {
                            case 0:
                            case 1:
                                w_n = ((w_Lines - w_Char_C) * (w_o / w_Lines));
                                break;
                            case 2:
                                w_n = ((rc.Width - rc.X) / 2) - (w_o / 2) + (w_Lines - w_Char_C) * (w_o / w_Lines);
                                break;
                            case 3:
                                w_n = (rc.Width - rc.X - w_o + (w_Lines - w_Char_C) * (w_o / w_Lines));
                                break;
                            case 5:
                            case 7:
                                if (w_Lines > 1)
                                {
                                    w_n = (rc.Width - rc.X - ((rc.Width - rc.X - w_o / w_Lines) / (w_Lines - 1) * w_Char_C));
                                }
                                break;
                        }
                    }

                    bool hg = false;
                    int w_Drop = 0;

                    // P1 holds the start and end of the underline or strike segment still to draw;
                    // Int32.MaxValue means this line has no start yet.
                    System.Windows.Point[] P1 = new System.Windows.Point[2];
                    P1[0].X = P1[0].Y = P1[1].X = P1[1].Y = Int32.MaxValue;

                    // This starting pen width is replaced from fontPoint before either kind of
                    // line is drawn.
                    int w_LW = pShwD[w_Char_C] * 110;
                    var isDrawing = true;
                    // w_n1 carries the fractional part of the spacing correction from glyph to
                    // glyph.
                    double w_n1 = 0;
                    w_p = 0;
                    // w_p counts glyphs again so each one finds its stored size in stCW.
                    for (w_Line_C = 0; w_Line_C < iCsum[w_Char_C]; w_Line_C++)
                    {
                        ch = wstr[w_Line_C];
                        code = (int)ch;

                        switch (code)
                        {
                            case (int)UVSCode.TAG_IGNORE:
                                {
                                    he = true; break;
                                }
                            // TAG_SBCS makes the next glyph advance the pen without being drawn.
                            case (int)UVSCode.TAG_SBCS:
                                {
                                    hg = true; break;
                                }
                            case (int)UVSCode.TAG_ALPB:
                                {
                                    if (wstr.Length > w_Line_C + 1)
                                    {
                                        try
                                        {
                                            // The code after TAG_ALPB is a palette index; if the
                                            // lookup throws, the previous colour stays.
                                            ClF = document.GetPalette((short)wstr[w_Line_C + 1]);
                                        }
                                        catch
                                        {
                                        }
                                        w_Line_C++;
                                    }
                                    break;
                                }
                            // As in the first pass, only set attributes replace the current ones,
                            // and the colour follows the new segment. w_j is not reset between
                            // lines, so segments are taken in order across the whole text.
                            case (int)UVSCode.TAG_HTS:
                                {
                                    if (textInfo.Length > w_j + 1)
                                    {
                                        isFontChange = true;
                                        w_j++;
                                        if (!string.IsNullOrEmpty(textInfo[w_j].fontName))
                                        {
                                            fontName = textInfo[w_j].fontName;
                                        }
                                        if (textInfo[w_j].fontPoint != 0) { fontPoint = textInfo[w_j].fontPoint; }
                                        if (textInfo[w_j].fontStyle != 0) { fontStyle = textInfo[w_j].fontStyle; }
                                        if (textInfo[w_j].fontULine != 0) { fontULine = textInfo[w_j].fontULine; }

                                        if (textInfo[w_j].textColor != System.Drawing.Color.Empty)
                                        {
                                            ClF = textInfo[w_j].textColor;
                                        }
                                        else
                                        {
                                            ClF = document.GetPalette((short)textInfo[w_j].fontColor);
                                        }
                                    }
                                    break;
                                }
                            // Underline tags and newlines draw nothing and do not move w_p.
                            case (int)UVSCode.TAG_UNDERLINE:
                                {
                                    break;
                                }
                            case '\n':
                                {
                                    break;
                                }
                            default:
                                {
                                    // In this pass a backslash selects the wide charset only after
                                    // a TAG_IGNORE has been seen.
                                    if (ch >= 0x100 || (ch == '\\' && he))
                                    {
                                        if (!isDBCSfont)
                                        {
                                            isFontChange = true;
                                        }
                                        isDBCSfont = true;
                                    }
                                    else
                                    {
                                        if (isDBCSfont)
                                        {
                                            isFontChange = true;
                                        }
                                        isDBCSfont = false;
                                    }

                                    if (isFontChange)
                                    {
                                        isFontChange = false;

                                        sizePoint = fontPoint;
                                        if ((fontStyle & (int)Define.FontStyle.Superscript) != 0 || (fontStyle & (int)Define.FontStyle.Subscript) != 0)
                                        {
                                            sizePoint = sizePoint * 2 / 3;
                                        }

                                        drawingFontStyle = System.Drawing.FontStyle.Regular;
                                        if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Bold; }
                                        if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Italic; }
                                        if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0) { drawingFontStyle |= System.Drawing.FontStyle.Strikeout; }

                                        font.Dispose();
                                        // The drawing font uses dpiY and the shrink factor, so 12
                                        // points at 96 dpi, zoom 100 and w_Zoom 750 give 12
                                        // pixels.
                                        scaledFontSize = (int)(dpiY * zoom / 100 * sizePoint / 72d * w_Zoom / 1000d);
                                        font = new Font(fontName, scaledFontSize > 0 ? scaledFontSize : 1, drawingFontStyle, GraphicsUnit.Pixel, isDBCSfont ? (byte)0x80 : (byte)0);
                                    }

                                    w_n_W = 1;

                                    // The glyph box is the stored size scaled by w_Zoom and kept
                                    // at least one pixel each way.
                                    sizeN.Width = stCW[w_Char_C][w_p].Width * w_Zoom / 1000;
                                    sizeN.Height = stCW[w_Char_C][w_p].Height * w_Zoom / 1000;

                                    if (sizeN.Width <= 0) sizeN.Width = 1;
                                    if (sizeN.Height <= 0) sizeN.Height = 1;

                                    w_p++;

                                    // w_Drop drops shorter glyphs to the bottom of the line. With
                                    // style bit 0x08 the glyph stays at the top, and without 0x10
                                    // on a line that has it, the extra 20% is taken off again.
                                    if ((fontStyle & (int)Define.FontStyle.Superscript) != 0)
                                    {
                                        w_Drop = 0;
                                    }
                                    else
                                    {
                                        w_Drop = pShwD[w_Char_C] * w_Zoom / 1000 - sizeN.Height;
                                        if ((fontStyle & (int)Define.FontStyle.Subscript) == 0 && (bAlpF[w_Char_C] & (int)Define.FontStyle.Subscript) != 0)
                                        {
                                            w_Drop = w_Drop - pShwD[w_Char_C] * 2 / 10;
                                        }
                                    }

                                    if (!hg)
                                    {
                                        var i1 = 0;
                                        var u1 = 0;

                                        // Rotation 1 to 90: the glyph origin is derived from rc's
                                        // left and bottom edges, the line top w_m and the offset
                                        // w_l through the sine and cosine of alcO97; at exactly 90
                                        // the column offset w_n sets the horizontal position
                                        // instead.
                                        if (alcO97 > 0 && alcO97 <= 90)
                                        {
                                            if (alcO97 == 90)
                                            {
                                                i1 = rc.X + w_n;
                                            }
                                            else
                                            {
                                                i1 = rc.X + (int)(w_m / System.Math.Sin(alcO97 * 2 * dblPai / 360d));
                                                i1 = i1 + (int)(System.Math.Cos(alcO97 * 2 * dblPai / 360d) * w_l);
                                            }

                                            u1 = rc.Height - (int)(pShwD[w_Char_C] * System.Math.Cos(alcO97 * 2 * dblPai / 360d));
                                            u1 = u1 - (int)(System.Math.Sin(alcO97 * 2 * dblPai / 360d) * w_l);

                                            if (fontULine != 0)
                                            {
                                                // The underline start is fixed at the line's first
                                                // drawn glyph and its end follows each glyph, both
                                                // displaced by the line height at right angles to
                                                // the baseline.
                                                if (P1[0].X == Int32.MaxValue)
                                                {
                                                    P1[0] = new System.Windows.Point(i1 + (int)(System.Math.Cos((90 - alcO97) * 2 * dblPai / 360d) * pShwD[w_Char_C]), u1 + (int)(System.Math.Sin((90 - alcO97) * 2 * dblPai / 360d) * pShwD[w_Char_C]));
                                                }

                                                P1[1] = new System.Windows.Point(i1 + (int)(System.Math.Cos(-alcO97 * 2 * dblPai / 360d) * sizeN.Width), u1 + (int)(System.Math.Sin(-alcO97 * 2 * dblPai / 360d) * sizeN.Width));
                                                P1[1] = new System.Windows.Point(P1[1].X + (int)(System.Math.Cos((90 - alcO97) * 2 * dblPai / 360d) * pShwD[w_Char_C]), P1[1].Y + (int)(System.Math.Sin((90 - alcO97) * 2 * dblPai / 360d) * pShwD[w_Char_C]));
                                            }
                                        }
                                        else if (alcO97 != 0)
                                        {
                                            // Rotation 91 to 180 works the same way from rc's
                                            // right and bottom edges using 180 - alcO97; at
                                            // exactly 180 the column offset w_n is used.
                                            if (alcO97 == 180)
                                            {
                                                i1 = rc.X + w_n;
                                            }
                                            else
                                            {
                                                i1 = rc.Width - (int)(w_W * System.Math.Sin((180 - alcO97) * 2 * dblPai / 360d));
                                                i1 = i1 - (int)(w_m * w_Zoom / 1000 / System.Math.Cos((180 - alcO97) * 2 * dblPai / 360d));
                                                i1 = i1 + (int)(System.Math.Sin((180 - alcO97) * 2 * dblPai / 360d) * w_l);
                                            }

                                            u1 = rc.Height - (int)(w_W * System.Math.Cos((180 - alcO97) * 2 * dblPai / 360d));
                                            u1 = u1 - (int)(pShwD[w_Char_C] * w_Zoom / 1000 * System.Math.Sin((180 - alcO97) * 2 * dblPai / 360d));
                                            u1 = u1 + (int)(System.Math.Cos((180 - alcO97) * 2 * dblPai / 360d) * w_l);

                                            if (fontULine != 0)
                                            {
                                                if (P1[0].X == Int32.MaxValue)
                                                {
                                                    P1[0] = new System.Windows.Point(i1 + (int)(System.Math.Cos(alcO97 * 2 * dblPai / 360d) * pShwD[w_Char_C]), u1 + (int)(System.Math.Sin(alcO97 * 2 * dblPai / 360d) * pShwD[w_Char_C]));
                                                }

                                                P1[1] = new System.Windows.Point(i1 + (int)(System.Math.Cos((alcO97 - 90) * 2 * dblPai / 360d) * sizeN.Width), u1 + (int)(System.Math.Sin((alcO97 - 90) * 2 * dblPai / 360d) * sizeN.Width));
                                                P1[1] = new System.Windows.Point(P1[1].X + (int)(System.Math.Cos(alcO97 * 2 * dblPai / 360d) * pShwD[w_Char_C]), P1[1].Y + (int)(System.Math.Sin(alcO97 * 2 * dblPai / 360d) * pShwD[w_Char_C]));
                                            }
                                        }
                                        else if (angle != 0)
                                        {
                                            System.Windows.Point[] c1 = new System.Windows.Point[2];
                                            c1[0].X = (rc.Width - rc.X) / 2;
                                            c1[0].Y = (rc.Height - rc.Y) / 2;
                                            c1[1].X = (w_l - rc.X);
                                            c1[1].Y = (w_m + w_Drop - rc.Y);
                                            double r1 = GetRadian(c1, 0);

                                            c1[1] = new System.Windows.Point(System.Math.Abs(c1[0].X - c1[1].X), System.Math.Abs(c1[0].Y - c1[1].Y));
                                            double a1 = Math.Sqrt(c1[1].X * c1[1].X + c1[1].Y * c1[1].Y);
                                            i1 = (int)(System.Math.Cos(r1 + angle * 2 * dblPai / 360d) * a1);
                                            u1 = (int)(System.Math.Sin(r1 + angle * 2 * dblPai / 360d) * a1);
                                            i1 = i1 + rc.X + (int)c1[0].X;
                                            u1 = u1 + rc.Y + (int)c1[0].Y;

                                            // The underline point is rotated the same way but from
                                            // the line top without the drop, then offset by the
                                            // line height at right angles.
                                            if (fontULine != 0)
                                            {
                                                c1[1] = new System.Windows.Point(w_l - rc.X, w_m - rc.Y);
                                                double r2 = GetRadian(c1, 0);

                                                c1[1] = new System.Windows.Point(Math.Abs(c1[0].X - c1[1].X), Math.Abs(c1[0].Y - c1[1].Y));
                                                double a2 = Math.Sqrt(c1[1].X * c1[1].X + c1[1].Y * c1[1].Y);
                                                int i2 = (int)(System.Math.Cos(r2 + angle * 2 * dblPai / 360d) * a2);
                                                int u2 = (int)(System.Math.Sin(r2 + angle * 2 * dblPai / 360d) * a2);
                                                i2 = i2 + rc.X + (int)c1[0].X;
                                                u2 = u2 + rc.Y + (int)c1[0].Y;

                                                if (P1[0].X == Int32.MaxValue)
                                                {
                                                    P1[0] = new System.Windows.Point((i2 + (int)(System.Math.Cos((angle + 90) * 2 * dblPai / 360d) * pShwD[w_Char_C])), (u2 + (int)(System.Math.Sin((angle + 90) * 2 * dblPai / 360d) * pShwD[w_Char_C])));
                                                }

                                                P1[1] = new System.Windows.Point((i2 + (int)(System.Math.Cos(angle * 2 * dblPai / 360d) * sizeN.Width)), (u2 + (int)(System.Math.Sin(angle * 2 * dblPai / 360d) * sizeN.Width)));
                                                P1[1] = new System.Windows.Point((P1[1].X + (int)(System.Math.Cos((angle + 90) * 2 * dblPai / 360d) * pShwD[w_Char_C])), (P1[1].Y + (int)(System.Math.Sin((angle + 90) * 2 * dblPai / 360d) * pShwD[w_Char_C])));
                                            }
                                        }
                                        else
                                        {
                                            // Unrotated: the glyph sits at the pen with its drop,
                                            // and the underline or strike segment runs along the
                                            // bottom of the line, shifted right by two thirds of
                                            // the current segment's X offset.
                                            i1 = w_l;
                                            u1 = w_m + w_Drop;

                                            if (fontULine != 0 || (fontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                                            {
                                                int ulineShift = iXofs[w_j] * 2 / 3;
                                                if (P1[0].X == Int32.MaxValue)
                                                {
                                                    P1[0] = new System.Windows.Point(w_l + ulineShift, w_m + pShwD[w_Char_C] * w_Zoom / 1000);
                                                }
                                                P1[1] = new System.Windows.Point((w_l + sizeN.Width + ulineShift), (P1[0].Y));
                                            }
                                        }

                                        double dr = 0;
                                        // Underlined text is raised by 12% of the first line's
                                        // scaled height, 3.6 pixels for a 30 pixel line.
                                        double dy = fontULine != 0 ? -(pShwD[0] * w_Zoom / 1000 * 12d / 100d) : 0;

                                        // theta maps the layout to a WPF rotation in degrees with
                                        // the same rule used for angle at the start.
                                        int theta = 0;

                                        if (alcO97 > 0 && alcO97 <= 90)
                                        {
                                            theta = -alcO97;
                                        }
                                        else if (alcO97 != 0)
                                        {
                                            theta = alcO97 - 90;
                                        }
                                        else if (angle != 0)
                                        {
                                            theta = angle;
                                        }

                                        var weight = System.Windows.FontWeights.Normal;
                                        var wStyle = System.Windows.FontStyles.Normal;

                                        if ((fontStyle & (int)Define.FontStyle.Bold) != 0) { weight = System.Windows.FontWeights.Bold; }
                                        if ((fontStyle & (int)Define.FontStyle.Italic) != 0) { wStyle = System.Windows.FontStyles.Italic; }

                                        // Width and height add 1 because clip's far edges are
                                        // inclusive.
                                        Rect wRect = new Rect(clip.X, clip.Y, clip.Width - clip.X + 1, clip.Height - clip.Y + 1);

                                        // Fast path: the rest of the line from this glyph is drawn
                                        // as one FormattedText. Clip, translation and optional
                                        // rotation are pushed and then popped in reverse, so every
                                        // push needs its Pop; isDrawing false then ends this line.
                                        if (fast
                                           && fontULine == 0 && (fontStyle & (int)Define.FontStyle.StrikeOut) == 0)
                                        {
                                            var lineText = new System.Windows.Media.FormattedText(wstr.Substring(w_Line_C).ToString(),
                                            new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID),
                                            System.Windows.FlowDirection.LeftToRight,
                                            new Typeface(new System.Windows.Media.FontFamily(GetFontNameWithEudc(font)), wStyle, weight, System.Windows.FontStretches.Normal),
                                            font.Size,
                                            new SolidColorBrush(System.Windows.Media.Color.FromArgb(ClF.A, ClF.R, ClF.G, ClF.B)));

                                            this.drawingContext.PushClip(new RectangleGeometry(wRect));
                                            this.drawingContext.PushTransform(new TranslateTransform(i1 + dr, u1 + dy));

                                            var origin = new System.Windows.Point(0, 0);

                                            if (theta != 0)
                                            {
                                                this.drawingContext.PushTransform(new RotateTransform(theta));
                                            }

                                            this.drawingContext.DrawText(lineText, origin);

                                            if (theta != 0)
                                            {
                                                this.drawingContext.Pop();
                                            }

                                            this.drawingContext.Pop();
                                            this.drawingContext.Pop();

                                            isDrawing = false;

                                            break;
                                        }

                                        // Otherwise each glyph is drawn alone at its computed
                                        // origin, with the same push and pop order.
                                        var ft = new System.Windows.Media.FormattedText(wstr.Substring(w_Line_C, 1).ToString(),
                                        new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID),
                                        System.Windows.FlowDirection.LeftToRight,
                                        new Typeface(new System.Windows.Media.FontFamily(GetFontNameWithEudc(font)), wStyle, weight, System.Windows.FontStretches.Normal),
                                        font.Size,
                                        new SolidColorBrush(System.Windows.Media.Color.FromArgb(ClF.A, ClF.R, ClF.G, ClF.B)));

                                        this.drawingContext.PushClip(new RectangleGeometry(wRect));

                                        int textShift;
                                        // Centred modes 2 and 7 shift each glyph left by the first
                                        // segment's X offset.
                                        switch (alcH)
                                        {
                                            case 2:
                                            case 7:
                                                textShift = -iXofs[0];
                                                break;
                                            default:
                                                textShift = 0;
                                                break;
                                        }

                                        var wPoint = new System.Windows.Point(i1 + dr + textShift, u1 + dy);

                                        this.drawingContext.PushTransform(new TranslateTransform(wPoint.X, wPoint.Y));

                                        wPoint = new System.Windows.Point(0, 0);

                                        if (theta != 0) { this.drawingContext.PushTransform(new RotateTransform(theta)); }
                                        this.drawingContext.DrawText(ft, wPoint);
                                        if (theta != 0) { this.drawingContext.Pop(); }

                                        this.drawingContext.Pop();
                                        this.drawingContext.Pop();

                                        // Underline: the pen width comes from fontPoint, a double
                                        // underline uses twice it, and the endpoints are moved
                                        // left by 1.5 times the first X offset only while drawing.
                                        if (fontULine != 0)
                                        {
                                            w_LW = (int)(fontPoint * 12700d / 10d);
                                            P1[0].X = P1[0].X - iXofs[0] * 3 / 2;
                                            P1[1].X = P1[1].X - iXofs[0] * 3 / 2;
                                            if (fontULine == (int)Define.UnderLine.DoubleUnderLine)
                                            {
                                                PolylineEx(P1, 2, w_LW * 2, (uint)PenStyle.PsDouble, ClF, System.Drawing.Color.White, null);
                                            }
                                            else
                                            {
                                                PolylineEx(P1, 2, w_LW, (uint)PenStyle.PsSolid, ClF, System.Drawing.Color.White, null);
                                            }

                                            P1[0].X = P1[0].X + iXofs[0] * 3 / 2;
                                            P1[1].X = P1[1].X + iXofs[0] * 3 / 2;
                                            // With strike-through the segment is still needed
                                            // below, which moves the start on instead.
                                            if ((fontStyle & (int)Define.FontStyle.StrikeOut) == 0)
                                                P1[0] = P1[1];
                                        }

                                        // Strike-through draws the same segment raised by half the
                                        // first line's scaled height, restores the points, and
                                        // moves the start to the end so the next glyph draws the
                                        // next piece.
                                        if ((fontStyle & (int)Define.FontStyle.StrikeOut) != 0)
                                        {
                                            w_LW = (int)(fontPoint * 12700d / 10d);
                                            P1[0].X = P1[0].X - iXofs[0] * 3 / 2;
                                            P1[1].X = P1[1].X - iXofs[0] * 3 / 2;
                                            P1[0].Y = P1[0].Y - pShwD[0] * w_Zoom / 1000 / 2;
                                            P1[1].Y = P1[1].Y - pShwD[0] * w_Zoom / 1000 / 2;
                                            PolylineEx(P1, 2, w_LW, (uint)PenStyle.PsSolid, ClF, System.Drawing.Color.White, null);
                                            P1[0].X = P1[0].X + iXofs[0] * 3 / 2;
                                            P1[1].X = P1[1].X + iXofs[0] * 3 / 2;
                                            P1[0].Y = P1[0].Y + pShwD[0] * w_Zoom / 1000 / 2;
                                            P1[1].Y = P1[1].Y + pShwD[0] * w_Zoom / 1000 / 2;
                                            P1[0] = P1[1];
                                        }
                                    }

                                    // Spacing correction: the difference between iWsum and iTsum
                                    // is spread over the line's gaps, one fewer than its codes and
                                    // one fewer again if it holds a newline. w_n1 keeps the
                                    // fractions, so 10 over 4 gaps gives 2, 3, 2, 3.
                                    bool f_z = false;
                                    int wl = iWsum[w_Char_C] - iTsum[w_Char_C];
                                    var wn = (iCsum[w_Char_C] != 0) ? iCsum[w_Char_C] - 1 : str.Length - 1;
                                    if (wstr.IndexOf('\n') != -1)
                                    {
                                        wn--;
                                    }
                                    var oL = 0;
                                    if (wn != 0)
                                    {
                                        w_n1 = w_n1 + (double)wl / wn - wl / wn;
                                        oL = (int)w_n1;
                                        w_n1 = w_n1 - oL;
                                        oL = oL + wl / wn;
                                    }
                                    // The correction is never negative, so it never makes the
                                    // advance wider than the glyph, and with several segments it
                                    // is not applied.
                                    if (oL < 0)
                                    {
                                        oL = 0;
                                    }

                                    if (count > 1)
                                    {
                                        oL = 0;
                                    }

                                    // The pen moves by the glyph width less the correction, and by
                                    // at least one pixel.
                                    if (sizeN.Width - oL > 0)
                                    {
                                        w_l = w_l + sizeN.Width - oL;
                                    }
                                    else
                                    {
                                        w_l = w_l + 1;
                                    }

                                    // With fSFit the line stops once the pen reaches rc's right
                                    // edge, or its bottom for angle 90 or -90.
                                    if (fSFit != 0)
                                    {
                                        if (angle == -90 || angle == 90)
                                        {
                                            if (w_l >= rc.Height)
                                            {
                                                isDrawing = false;
                                            }
                                        }
                                        else
                                        {
                                            if (w_l >= rc.Width)
                                            {
                                                isDrawing = false;
                                            }
                                        }
                                        if (!isDrawing)
                                        {
                                            break;
                                        }
                                    }

                                    // f_z marks a glyph that is wide or followed by a wide one,
                                    // where spare width can be inserted.
                                    if (ch >= 0x100)
                                    {
                                        f_z = true;
                                    }

                                    if (w_Line_C < wstr.Length - 1 && wstr[w_Line_C + 1] >= 0x100)
                                    {
                                        f_z = true;
                                    }

                                    // alcH 5 spreads rc's spare width over bClF at such glyphs,
                                    // except on the last line and on lines ended by a newline; 100
                                    // spare over 4 transitions adds 25. alcH 7 does this on every
                                    // line, less the margin and both indents.
                                    if (alcH == 5 && f_z && w_Char_C != w_Lines - 1 && uVsum[w_Char_C] == 0)
                                    {
                                        w_l = w_l + (rc.Width - rc.X - ws) / (bClF[w_Char_C] > 0 ? bClF[w_Char_C] : 1);
                                    }
                                    if (alcH == 7 && f_z)
                                    {
                                        w_l = w_l + (rc.Width - rc.X - ws - w - 2 * init_W) / (bClF[w_Char_C] > 0 ? bClF[w_Char_C] : 1);
                                    }

                                    // TAG_SBCS covers only one glyph.
                                    hg = false;
                                    break;
                                }
                        }

                        // Leaves the line once the fast path has drawn it or fitting reached the
                        // edge.
                        if (!isDrawing)
                        {
                            break;
                        }
                    }
                }
            }

            // Pops the clip pushed before the drawing loop and frees the last font.
            this.drawingContext.Pop();
            font.Dispose();
        }
    }
}
