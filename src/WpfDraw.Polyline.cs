/*
 * Draws a styled polyline onto the class's drawingContext. Without a pattern, PolylineEx turns the
 * style bits into a dash pattern. It then calls itself once per parallel stroke (single, double or
 * triple) with point lists offset by MakePolyPoint, and afterwards overlays a tiled bitmap pattern
 * through DrawPatternLine. With a pattern, it walks each segment and alternately draws and skips
 * runs whose lengths come from that pattern. Drawn runs become filled quadrilaterals mitred into
 * the next segment, thin lines, or circles for leader dots; isCrossLine is the side test used to
 * order a joint quadrilateral's corners.
 */
using System;
using System.Windows;
using System.Windows.Media;
using JalvoRia.VBReport;
using JalvoRia.VBReport.Wpf.Properties;

namespace JalvoRia.VBReport.Wpf
{
	public partial class WpfDraw
	{
		/// <summary>
		/// The first call has linepat null and only derives patterns and offset point lists; each
		/// nested call passes a non-null pattern and so reaches the drawing branch. cnt is how many
		/// points of pt are used. style packs a dash kind in bits 0–3, a multi-line kind in bits
		/// 4–7 and a bitmap pattern number in bits 8–13.
		/// </summary>
		public void PolylineEx(System.Windows.Point[] pt, int cnt, int weight, uint style, global::System.Drawing.Color foreColor, global::System.Drawing.Color backColor, int[] linepat)
		{
            // Integer arithmetic: zoom 100 with pageZoom 96 gives 100, which the bitmap dot size
            // below divides back down.
            int outputZoom = this.zoom * 96 / this.pageZoom;
			
			double theta;
			double rightAngle;
			int usercount;
			int run_length;
			double dy;
			int line_length;
			// trig is true while the current pattern run is drawn and false during a gap. It
			// carries over from one segment to the next, so a run cut at a vertex resumes there;
			// skip_f2 marks that a joint already set the start corners in resPoint.
			bool trig = true;
			bool trigDraw = false;
			double disp;
			double disp2;
			bool finish_f;
			bool skip_f2 = false;
			bool circle_f;
			double new_x;
			double new_y;
			int[] pattern;
			int f = 0;
			int pattern_length;
			int rest_length;
			System.Windows.Point[] resPoint;
			System.Windows.Point[] resPoint2;
            System.Windows.Media.SolidColorBrush lineBrush;
			if(linepat == null)
			{
				System.Windows.Point[] pt2;
				// Zero entries after the used ones end the pattern, and the drawing branch wraps
				// to entry 0 when it meets one; a lone -1 means a solid line.
				int[] tmppat = new int[10];
				int[] tmppat2 = new int[10];
				int pat_count = 0;
				// Weights below 3175 are raised to it, which puts a floor under every derived dash
				// length and offset.
				if(weight < 3175)
				{
					weight = 3175;
				}
				switch(style & 0x000f)
				{
					case (uint)LineStyle.SW_LEADERDOT :
					case (uint)LineStyle.SW_LEADERDOTLONG :
						// Leader dots use one entry, the dot spacing: twice the weight but at
						// least 12700. Weight 3175 gives 12700 and weight 10000 gives 20000.
						if(weight <= 6350)
						{
							tmppat[0] = 6350 * 2;
						}
						else
						{
                            tmppat[0] = weight * 2;
						}
						pat_count = 1;
						break;
					// Even entries are drawn runs and odd ones are gaps, each a multiple of the
					// weight; for weight 3175, SW_DASH2 gives 9525 on and 3175 off.
					case (uint)LineStyle.SW_DASH :
						tmppat[0] = weight;
						tmppat[1] = weight;
						pat_count = 2;
						break;
					case (uint)LineStyle.SW_DASH2 :
						tmppat[0] = weight * 3;
						tmppat[1] = weight;
						pat_count = 2;
						break;
					case (uint)LineStyle.SW_DASHDOT :
						tmppat[0] = weight * 4;
						tmppat[1] = weight * 3;
						pat_count = 2;
						break;
					case (uint)LineStyle.SW_DASHDOTDASH :
						tmppat[0] = weight * 4;
						tmppat[1] = weight * 3;
						tmppat[2] = weight;
						tmppat[3] = weight * 3;
						pat_count = 4;
						break;
					case (uint)LineStyle.SW_TWODASH :
						tmppat[0] = weight * 8;
						tmppat[1] = weight * 3;
						pat_count = 2;
						break;
					case (uint)LineStyle.SW_TWODASHDOT :
						tmppat[0] = weight * 8;
						tmppat[1] = weight * 3;
						tmppat[2] = weight;
						tmppat[3] = weight * 3;
						pat_count = 4;
						break;
					case (uint)LineStyle.SW_TWODASHDOT2 :
						tmppat[0] = weight * 8;
						tmppat[1] = weight * 3;
						tmppat[2] = weight;
						tmppat[3] = weight * 3;
						tmppat[4] = weight;
						tmppat[5] = weight * 3;
						pat_count = 6;
						break;
					default :
						// Any other dash kind draws a solid line.
						tmppat[0] = -1;
						pat_count = 1;
						break;
				}

				switch(style & 0x00f0)
				{
					// Two strokes, each a fifth of the weight wide, offset by a fifth of the
					// weight to opposite sides, with dashes cut to a third.
					case (uint)LineStyle.SW_DOUBLE_OUTER :
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						// Each of these loops copies tmppat first, then scales entries up to the
						// first 0 or -1, so a solid pattern stays -1 and is never divided.
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] /= 3;
						}
						usercount = cnt;
						// MakePolyPoint builds the offset point list and sets usercount to its
						// length, which is why usercount is reset to cnt before every call.
						pt2 = this.MakePolyPoint(pt, ref usercount, true, this.ConvertValue(weight / 5.0), false);
						this.PolylineEx(pt2, usercount, weight / 5, style, foreColor, backColor, tmppat2);
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] /= 3;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, false, this.ConvertValue(weight / 5.0), false);
						this.PolylineEx(pt2, usercount, weight / 5, style, foreColor, backColor, tmppat2);
						break;
					// Unequal pair: a thin stroke (one fifth) offset two fifths to one side and a
					// thicker stroke (three fifths) offset one fifth to the other, each with
					// dashes scaled to match its width.
					case (uint)LineStyle.SW_DOUBLE_INNER :
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] /= 5;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, false, this.ConvertValue(weight * 2.0 / 5.0), false);
						this.PolylineEx(pt2, usercount, weight / 5, style, foreColor, backColor, tmppat2);
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] * 3 / 5;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, true, this.ConvertValue(weight / 5.0), false);
						this.PolylineEx(pt2, usercount, weight * 3 / 5, style, foreColor, backColor, tmppat2);
						break;
					// Same pair of widths as SW_DOUBLE_INNER, with the sides swapped.
					case (uint)LineStyle.SW_DOUBLE_INNER_OUTER :
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] / 5;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, true, this.ConvertValue(weight * 2.0 / 5.0), false);
						this.PolylineEx(pt2, usercount, weight / 5, style, foreColor, backColor, tmppat2);
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] * 3 / 5;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, false, this.ConvertValue(weight / 5.0), false);
						this.PolylineEx(pt2, usercount, weight * 3 / 5, style, foreColor, backColor, tmppat2);
						break;
					case (uint)LineStyle.SW_DOUBLE_WIDTH :
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] / 6;
						}
						usercount = cnt;
						// Triple style: two 1/6-width strokes offset by 5/12 on each side, plus a
						// 1/3-width centre stroke. The centre call strokes the original pt, so it
						// takes cnt and not the count of the last MakePolyPoint call.
						pt2 = this.MakePolyPoint(pt, ref usercount, false, this.ConvertValue(weight * 5.0 /12.0), false);
						this.PolylineEx(pt2, usercount, weight / 6, style, foreColor, backColor, tmppat2);
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] / 6;
						}
						usercount = cnt;
						pt2 = this.MakePolyPoint(pt, ref usercount, true, this.ConvertValue(weight * 5.0 / 12.0), false);
						this.PolylineEx(pt2, usercount, weight / 6, style, foreColor, backColor, tmppat2);
						for(int i = 0;i < pat_count;i++)
						{
							tmppat2[i] = tmppat[i];
						}
						for(int i = 0; tmppat2[i] != 0 && tmppat2[i] != -1 && i < pat_count; i++)
						{
							tmppat2[i] = tmppat2[i] / 3;
						}
						this.PolylineEx(pt, cnt, weight / 3, style, foreColor, backColor, tmppat2);
						break;
					default :
						// Style 0 draws no stroke; any other single-line style is drawn once,
						// unshifted.
						if(style != 0)
						{
							this.PolylineEx(pt, cnt, weight, style, foreColor, backColor, tmppat);
						}
						break;
				}
				// Bits 8–13 choose a bitmap fill that is drawn over the stroke along the same
				// points.
				if((style & 0x3f00) >> 8 != 0)
				{
					int baseDot;

                    // Dot size for the pattern bitmap. At dpiX 96 and outputZoom 100 it is
                    // 96*100/100/75 = 1; integer division can give 0, which is raised to 1.
                    baseDot = this.dpiX * outputZoom / 100 / 75;
                    if (baseDot == 0) baseDot = 1;
                    if (!noDraw)
                    {
                        System.Drawing.Bitmap bmp = null;
                        // Values 1 to 48 in bits 8–13 pick Line01 to Line48.
                        switch(((style & 0x3f00) >> 8) - 1)
                        {
                            case 0 :
                                bmp = Resources.Line01;
                                break;
                            case 1 :
                                bmp = Resources.Line02;
                                break;
                            case 2 :
                                bmp = Resources.Line03;
                                break;
                            case 3 :
                                bmp = Resources.Line04;
                                break;
                            case 4 :
                                bmp = Resources.Line05;
                                break;
                            case 5 :
                                bmp = Resources.Line06;
                                break;
                            case 6 :
                                bmp = Resources.Line07;
                                break;
                            case 7 :
                                bmp = Resources.Line08;
                                break;
                            case 8 :
                                bmp = Resources.Line09;
                                break;
                            case 9 :
                                bmp = Resources.Line10;
                                break;
                            case 10 :
                                bmp = Resources.Line11;
                                break;
                            case 11 :
                                bmp = Resources.Line12;
                                break;
                            case 12 :
                                bmp = Resources.Line13;
                                break;
                            case 13 :
                                bmp = Resources.Line14;
                                break;
                            case 14 :
                                bmp = Resources.Line15;
                                break;
                            case 15 :
                                bmp = Resources.Line16;
                                break;
                            case 16 :
                                bmp = Resources.Line17;
                                break;
                            case 17 :
                                bmp = Resources.Line18;
                                break;
                            case 18 :
                                bmp = Resources.Line19;
                                break;
                            case 19 :
                                bmp = Resources.Line20;
                                break;
                            case 20 :
                                bmp = Resources.Line21;
                                break;
                            case 21 :
                                bmp = Resources.Line22;
                                break;
                            case 22 :
                                bmp = Resources.Line23;
                                break;
                            case 23 :
                                bmp = Resources.Line24;
                                break;
                            case 24 :
                                bmp = Resources.Line25;
                                break;
                            case 25 :
                                bmp = Resources.Line26;
                                break;
                            case 26 :
                                bmp = Resources.Line27;
                                break;
                            case 27 :
                                bmp = Resources.Line28;
                                break;
                            case 28 :
                                bmp = Resources.Line29;
                                break;
                            case 29 :
                                bmp = Resources.Line30;
                                break;
                            case 30 :
                                bmp = Resources.Line31;
                                break;
                            case 31 :
                                bmp = Resources.Line32;
                                break;
                            case 32 :
                                bmp = Resources.Line33;
                                break;
                            case 33 :
                                bmp = Resources.Line34;
                                break;
                            case 34 :
                                bmp = Resources.Line35;
                                break;
                            case 35 :
                                bmp = Resources.Line36;
                                break;
                            case 36 :
                                bmp = Resources.Line37;
                                break;
                            case 37 :
                                bmp = Resources.Line38;
                                break;
                            case 38 :
                                bmp = Resources.Line39;
                                break;
                            case 39 :
                                bmp = Resources.Line40;
                                break;
                            case 40 :
                                bmp = Resources.Line41;
                                break;
                            case 41 :
                                bmp = Resources.Line42;
                                break;
                            case 42 :
                                bmp = Resources.Line43;
                                break;
                            case 43 :
                                bmp = Resources.Line44;
                                break;
                            case 44 :
                                bmp = Resources.Line45;
                                break;
                            case 45 :
                                bmp = Resources.Line46;
                                break;
                            case 46 :
                                bmp = Resources.Line47;
                                break;
                            case 47 :
                                bmp = Resources.Line48;
                                break;
                        }
                        System.Windows.Media.ImageBrush myBrush = new System.Windows.Media.ImageBrush(CreatePattern(bmp, baseDot, foreColor, backColor, false));
                        myBrush.TileMode = System.Windows.Media.TileMode.Tile;
                        // Tile size is the bitmap's pixel size scaled by zoom percent and by
                        // device dpi over 96; an 8-pixel bitmap at zoom 100 and 96 dpi tiles every
                        // 8 units.
                        myBrush.Viewport = new System.Windows.Rect(0, 0, bmp.Width * this.zoom * this.dpiX / 96.0 / 100, bmp.Height * this.zoom * this.dpiY / 96.0 / 100);
                        myBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
                        // The weight is passed divided by 12700, so 3175 becomes 0.25.
                        DrawPatternLine(myBrush, pt, cnt, weight / 12700D);
                        // The bitmap is disposed only after CreatePattern has built the brush
                        // image from it.
                        bmp.Dispose();
                    }
				}
			}
			else
			{
				// This angle is added to and subtracted from each segment's direction to place the
				// two edges of the stroke.
				rightAngle = 180 * dblPai / 360;
				trig = true;
				skip_f2 = false;

				// Leader dots are drawn as a circle at every pattern step instead of as runs.
				circle_f = (((style & 0x000f) == ((byte)LineStyle.SW_LEADERDOT)) || ((style & 0x000f) == ((byte)LineStyle.SW_LEADERDOTLONG)));
				
				// Stroke width in drawing units, at least 1; disp2 and disp2_rev are the distances
				// of the two edges from the centre line.
				disp = ConvertValue(weight);
				if(disp == 0)
				{
					disp = 1;
				}
				disp2 = disp / 2;
				double disp2_rev = disp2;
				pattern = linepat;
				f = 0;
				pattern_length = ConvertValue((uint)pattern[f]);
				// -1 marks a solid pattern; 0x1fffffff is longer than any segment, so the first
				// run never ends.
				if(pattern[f] == -1)
				{
					pattern_length = 0x1fffffff;
				}
				// A zero run length would stop pos from advancing and the loop would never end, so
				// it is raised to 1.
				if(pattern_length == 0)
				{
					pattern_length = 1;
				}
				resPoint = new System.Windows.Point[5];
				resPoint2 = new System.Windows.Point[5];
                // One brush serves every fill and line drawn by this call.
                lineBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(foreColor.A, foreColor.R, foreColor.G, foreColor.B));
				for(int i = 0; i < cnt - 1; i++)
				{
					// theta is the segment's direction from GetRadian360, and line_length is its
					// rounded length; from (0,0) to (3,4) it is 5.
					theta = GetRadian360(pt[i].X, pt[i].Y, pt[i + 1].X, pt[i + 1].Y);
                    double dx = Math.Abs(pt[i].X - pt[i + 1].X);
					dy = Math.Abs(pt[i].Y - pt[i + 1].Y);
					line_length = (int)(Math.Sqrt(dx * dx + dy * dy) + 0.5);
					int pos = 0;
					// Walks the segment one pattern run at a time; pos is the distance of the
					// run's start from pt[i].
					while(pos < line_length)
					{
						// A run that would pass the segment end is clipped. With pattern_length 10
						// on a segment of length 25, the run at pos 20 gets run_length 5 and
						// finish_f true.
						rest_length = pos + pattern_length;
						finish_f = (rest_length > line_length);
						run_length = (finish_f) ? (line_length - pos) : pattern_length;
						// The body runs at most once per run, and only for drawn runs; every path
						// leaves by break.
						while(trig)
						{
							System.Windows.Point[] polyPoint;
							// After a joint, resPoint[0] and [1] already hold the corners where
							// this segment starts, so they are kept.
							if(skip_f2)
							{
								skip_f2 = false;
							}
							else
							{
								trigDraw = false;
								// The start point's offset along the segment is truncated to whole
								// units before pt[i] is added.
								new_x = (int)(Math.Cos(theta) * pos) + pt[i].X;
								new_y = (int)(Math.Sin(theta) * pos) + pt[i].Y;
								if(circle_f)
								{
									this.Circle((int)new_x, (int)new_y, (int)disp2, foreColor);
									trig = false;
									break;
								}
								// At the start of a closed polyline on a wide or patterned stroke,
								// the start corners come from the joint with the last segment
								// (pt[cnt-2] to pt[0]), so the closing vertex is mitred too.
								if((((style & 0x3f00) >> 8) != 0 || disp2 > 1) && i == 0 && pt[0].X == pt[cnt - 1].X && pos == 0 && pt[0].Y == pt[cnt - 1].Y)
								{
									resPoint2[0] = pt[cnt - 2];
									resPoint2[1] = pt[i];
									resPoint2[2] = pt[i + 1];
									usercount = 3;
									polyPoint = MakePolyPoint(resPoint2, ref usercount, true, (int)disp2_rev, false);
									// MakePolyPoint runs once per side on the three points, and
									// its middle result is the mitred corner at the shared vertex;
									// that corner is used only when all three points came back.
									if(usercount == 3)
									{
										resPoint[1] = polyPoint[1];
										usercount = 3;
										polyPoint = MakePolyPoint(resPoint2, ref usercount, false, (int)disp2, false);
										if(usercount == 3)
										{
											resPoint[0] = polyPoint[1];
											trigDraw = true;
										}
									}
								}
								// Otherwise the start corners are the centre point moved by the
								// half widths perpendicular to the segment.
								if(trigDraw == false)
								{
									resPoint[0].X = Math.Cos(theta - rightAngle) * disp2 + new_x;
									resPoint[0].Y = Math.Sin(theta - rightAngle) * disp2 + new_y;
									resPoint[1].X = Math.Cos(theta + rightAngle) * disp2_rev + new_x;
									resPoint[1].Y = Math.Sin(theta + rightAngle) * disp2_rev + new_y;
								}
							}
							trigDraw = false;
							// A wide or patterned run that reaches the segment end is closed with
							// a mitred joint to the next segment instead of square corners.
							if((((style & 0x3f00) >> 8) != 0 || disp2 > 1) && finish_f)
							{
								bool hasNext = false;
								if(i == cnt - 2)
								{
									// The last segment has a next one only when the polyline is
									// closed; it then joins to pt[1], because pt[cnt-1] and pt[0]
									// coincide.
									if(cnt > 2 && pt[0].X == pt[cnt - 1].X && pt[0].Y == pt[cnt - 1].Y)
									{
										resPoint2[0] = pt[i];
										resPoint2[1] = pt[i + 1];
										resPoint2[2] = pt[1];
										hasNext = true;
									}
								}
								else
								{
									resPoint2[0] = pt[i];
									resPoint2[1] = pt[i + 1];
									resPoint2[2] = pt[i + 2];
									hasNext = true;
								}
								if(hasNext)
								{
									System.Windows.Point[] nextPoint = new System.Windows.Point[2];
									usercount = 3;
									polyPoint = MakePolyPoint(resPoint2, ref usercount, true, (int)disp2_rev, false);
									if(usercount == 3)
									{
										// The joint corners end this run's quadrilateral. They are
										// also kept in nextPoint as the start corners of the next
										// segment's first run.
										nextPoint[1] = resPoint[2] = polyPoint[1];
										usercount = 3;
										polyPoint = MakePolyPoint(resPoint2, ref usercount, false, (int)disp2, false);
										if(usercount == 3)
										{
											nextPoint[0] = resPoint[3] = polyPoint[1];
											resPoint[4] = resPoint[0];
											
											System.Windows.Media.PathFigure pf = new System.Windows.Media.PathFigure();
											pf.StartPoint = resPoint[0];
											pf.Segments.Add(new LineSegment(resPoint[1], false));
											// A side test against the line from resPoint[0] to
											// resPoint[3] decides which end corner follows
											// resPoint[1] in the outline.
											if(isCrossLine(resPoint[0], resPoint[3], resPoint[1], resPoint[2]))
											{
												pf.Segments.Add(new LineSegment(resPoint[3], false));
												pf.Segments.Add(new LineSegment(resPoint[2], false));
											}
											else
											{
												pf.Segments.Add(new LineSegment(resPoint[2], false));
												pf.Segments.Add(new LineSegment(resPoint[3], false));
											}
											pf.Segments.Add(new LineSegment(resPoint[4], false));
											
											System.Windows.Media.PathGeometry pg = new System.Windows.Media.PathGeometry();
											pg.Figures.Add(pf);
											this.drawingContext.DrawGeometry(lineBrush, null, pg);
											
											// skip_f2 stops the next pass from recomputing these
											// start corners, and trigDraw ends this run.
											resPoint[0] = nextPoint[0];
											resPoint[1] = nextPoint[1];
											trigDraw = skip_f2 = true;
										}
									}
								}
							}
							if(trigDraw)
							{
								break;
							}
							// These are the far corners of the run, at distance pos + run_length
							// from pt[i]; resPoint[4] repeats resPoint[0] to close the outline.
							new_x = Math.Cos(theta) * (pos + run_length) + pt[i].X;
							new_y = Math.Sin(theta) * (pos + run_length) + pt[i].Y;
							resPoint[3].X = Math.Cos(theta - rightAngle) * disp2 + new_x;
							resPoint[3].Y = Math.Sin(theta - rightAngle) * disp2 + new_y;
							resPoint[2].X = Math.Cos(theta + rightAngle) * disp2_rev + new_x;
							resPoint[2].Y = Math.Sin(theta + rightAngle) * disp2_rev + new_y;
							resPoint[4] = resPoint[0];
							// Wide or patterned strokes are filled as a five-point polygon;
							// thinner ones fall through to a single line.
							if(((style & 0x3f00) >> 8) != 0 || disp2 > 1)
							{
								// When both ends have collapsed to single points the outline has
								// no area, so two corners are moved one unit in X.
								if(resPoint[0].X == resPoint[1].X && resPoint[0].Y == resPoint[1].Y && resPoint[2].X == resPoint[3].X && resPoint[2].Y == resPoint[3].Y)
								{
									resPoint[1].X++;
									resPoint[2].X++;
								}
                                System.Windows.Media.PathFigure pf = new System.Windows.Media.PathFigure();
                                for (int idx = 0; idx < resPoint.Length; idx++)
                                {
                                    if (idx == 0)
                                    {
                                        pf.StartPoint = resPoint[idx];
                                    }
                                    else
                                    {
                                        pf.Segments.Add(new LineSegment(resPoint[idx], false));
                                    }
                                }

                                System.Windows.Media.PathGeometry pg = new System.Windows.Media.PathGeometry();
                                pg.Figures.Add(pf);
                                this.drawingContext.DrawGeometry(lineBrush, null, pg);
								break;
							}
							// A run that covers the whole segment uses the exact vertices instead
							// of the computed corner points.
							if(run_length == line_length)
							{
								resPoint[1] = pt[i];
								resPoint[2] = pt[i + 1];
							}
							// The pen width is the full stroke width disp.
							this.drawingContext.DrawLine(new System.Windows.Media.Pen(lineBrush, disp), resPoint[1], resPoint[2]);
							break;
						}
						// Moves to the next run. While still inside the segment, it flips between
						// drawn and gap and takes the next pattern entry.
						pos += pattern_length;
						if(finish_f == false)
						{
							// trig was cleared when the circle was drawn and is set again below,
							// so dots never alternate and a circle appears at every spacing step.
							if(circle_f == false)
							{
								trig = !trig;
							}
							if(pattern[f] == -1)
							{
								pattern_length = 0x1fffffff;
							}
							else
							{
								// This wrap depends on linepat holding a 0 after its used entries,
								// as the tmppat arrays do.
								if(pattern[++f] == 0)
								{
									f = 0;
								}
								pattern_length = ConvertValue((uint)pattern[f]);
								if(pattern_length == 0)
								{
									pattern_length = 1;
								}
								if(circle_f)
								{
									trig = true;
								}
							}
						}
						else
						{
							// The run was cut at the segment end, so the rest of it starts the
							// next segment with trig unchanged. In the 10/25 example, pos becomes
							// 30, the loop ends and 5 remains.
							pattern_length -= run_length;
						}
					}
				}
			}
		}

        /// <summary>
        /// Returns false only when p3 and p4 lie strictly on the same side of the line through p1
        /// and p2; it returns true when they are on opposite sides or either lies on the line. With
        /// p1 (0,0) and p2 (1,0) the factors are -p3.Y and -p4.Y, so p3.Y 1 with p4.Y -1 gives a
        /// negative product and true.
        /// </summary>
        private bool isCrossLine(System.Windows.Point p1, System.Windows.Point p2, System.Windows.Point p3, System.Windows.Point p4)
		{
			return !(((p1.X - p2.X) * (p3.Y - p1.Y) + (p1.Y - p2.Y) * (p1.X - p3.X))
				* ((p1.X - p2.X) * (p4.Y - p1.Y) + (p1.Y - p2.Y) * (p1.X - p4.X)) > 0);
		}
	}
}
