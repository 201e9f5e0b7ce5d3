/*
 * Builds the colour stops of a gradient fill and passes them to a WpfGradation object for
 * painting. DrawGradation creates the gradation and gives it the full style value. It then uses
 * the two bits of style masked by 0x18 to choose how stops are made: flat and shade modes derive
 * six stops from two colours, and preset mode reads the second colour's ARGB integer as the number
 * of a fixed colour table. In every branch, stops are added in ascending offset order from 0 to
 * 100. Drawing happens last, after all stops are in place, using this WpfDraw instance, the
 * bounding box and the point array.
 */
using System;
using System.Printing;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;
using Color = System.Drawing.Color;

namespace JalvoRia.VBReport.Wpf
{
	public partial class WpfDraw
	{
		/// <summary>
		/// Fills an area with a gradient and returns nothing; the painting is done by the Draw call
		/// at the end. rcX, rcY, rcWidth, rcHeight and pt are passed unchanged to
		/// WpfGradation.Draw. style carries the gradient type, passed whole to SetType, and the
		/// colour mode in the bits masked by 0x18. color1 is the start colour. Depending on the
		/// mode, color2 is the end colour, a brightness level, or a preset number.
		/// </summary>
		private void DrawGradation(Double rcX, Double rcY, Double rcWidth, Double rcHeight, Point[] pt, UInt32 style, Color color1, Color color2)
		{
			// A new gradation is created on each call, so stops from an earlier fill never carry
			// over; every Add below fills this one instance before Draw reads it.
			WpfGradation ohGr = new WpfGradation();

			// The unmasked style is passed here, so SetType receives the mode bits as well as the
			// type bits; how it splits them is decided inside WpfGradation.
			ohGr.SetType((int)style);

			// Only the bits in 0x18 choose the branch. A value that matches none of the three
			// cases adds no stops, and Draw is still called on the empty gradation.
			switch (style & 0x18)
			{
				// Flat and shade share the stop-building code below. Flat differs only in first
				// replacing color2 with a shade derived from color1.
				case (uint)GradationExType.GR_EX_FLAT:
				case (uint)GradationExType.GR_EX_SHADE:
					//１色目のRGB値を求める
					int red = color1.R;
					int green = color1.G;
					int blue = color1.B;

					// In flat mode color2 is not used as a colour. Its ToArgb integer is read as a
					// level L and compared with GR_EX_FLAT_TOPPOINT, called T here. When L equals
					// T, both formulas below return color1 unchanged.
					if ((style & 0x18) == (uint)GradationExType.GR_EX_FLAT)
					{
						// Below T the start colour is darkened in proportion: each channel becomes
						// channel * L / T with integer division. For example, L of half T turns
						// red 200 into 100, and L of zero gives black.
						if (color2.ToArgb() < (int)GradationExType.GR_EX_FLAT_TOPPOINT)
						{
							// Each product is divided after multiplying, so the ratio is not lost
							// to integer truncation. The three-argument FromArgb sets alpha to
							// 255, so the derived colour is opaque.
							color2 = Color.FromArgb(red * color2.ToArgb() / (int)GradationExType.GR_EX_FLAT_TOPPOINT, green * color2.ToArgb() / (int)GradationExType.GR_EX_FLAT_TOPPOINT, blue * color2.ToArgb() / (int)GradationExType.GR_EX_FLAT_TOPPOINT);
						}
						else
						{
							// At or above T, each channel moves toward 255 by the share (L - T) /
							// T of its remaining headroom. With L = 1.5 * T, red 200 becomes 200 +
							// 55 * 0.5, truncated to 227.
							color2 = Color.FromArgb(red + (255 - red) * (color2.ToArgb() - (int)GradationExType.GR_EX_FLAT_TOPPOINT) / (int)GradationExType.GR_EX_FLAT_TOPPOINT, green + (255 - green) * (color2.ToArgb() - (int)GradationExType.GR_EX_FLAT_TOPPOINT) / (int)GradationExType.GR_EX_FLAT_TOPPOINT, blue + (255 - blue) * (color2.ToArgb() - (int)GradationExType.GR_EX_FLAT_TOPPOINT) / (int)GradationExType.GR_EX_FLAT_TOPPOINT);

						}
					}

					//２色目のRGB値を求める
					int red2 = color2.R;
					int green2 = color2.G;
					int blue2 = color2.B;

					// Stops at 0 and 100 are the two colours exactly, and the four between them at
					// 20, 40, 60 and 80 are integer blends. The channels red2, green2 and blue2
					// are read from color2 after any flat adjustment, so the ramp runs toward the
					// derived shade, not the raw argument.
					ohGr.Add(0, color1);//必ず0から

					// These are scratch values reused for each intermediate stop; every channel is
					// recomputed before each Add.
					int red3, green3, blue3;
					//１、２色の色を含ませる
					int percentUp = 10;
					// At each stop percentUp weights color2 and percentDown weights color1, and
					// each product is truncated by integer division on its own. At offset 20 the
					// weights are 10 and 90, so red 200 with red2 100 gives 10 + 180 = 190.
					int percentDown = 90;
					red3 = red2 * percentUp / 100 + red * percentDown / 100;
					// Only an upper cap is applied: a blend above the larger of the two channel
					// values is cut back to that value. This keeps every channel within the 0 to
					// 255 range that Color.FromArgb accepts. With weights that sum to 100, as
					// here, truncation can only lower the sum, so the cap does not trigger.
					if (red3 > Math.Max(red, red2))
					{
						red3 = Math.Max(red, red2);
					}
					green3 = green2 * percentUp / 100 + green * percentDown / 100;
					if (green3 > Math.Max(green, green2))
					{
						green3 = Math.Max(green, green2);
					}
					blue3 = blue2 * percentUp / 100 + blue * percentDown / 100;
					if (blue3 > Math.Max(blue, blue2))
					{
						blue3 = Math.Max(blue, blue2);
					}
					ohGr.Add(20, Color.FromArgb(red3, green3, blue3));

					// These weights sum to 110, so a blend can exceed both inputs and the cap
					// matters. With both reds at 200, 80 + 140 = 220 is cut to 200. With red 200
					// and red2 100, 40 + 140 = 180 stays.
					percentUp = 40;
					percentDown = 70;
					red3 = red2 * percentUp / 100 + red * percentDown / 100;
					if (red3 > Math.Max(red, red2))
					{
						red3 = Math.Max(red, red2);
					}
					green3 = green2 * percentUp / 100 + green * percentDown / 100;
					if (green3 > Math.Max(green, green2))
					{
						green3 = Math.Max(green, green2);
					}
					blue3 = blue2 * percentUp / 100 + blue * percentDown / 100;
					if (blue3 > Math.Max(blue, blue2))
					{
						blue3 = Math.Max(blue, blue2);
					}
					// The offsets 20, 40, 60 and 80 are fixed; only the colours placed at them
					// depend on the inputs.
					ohGr.Add(40, Color.FromArgb(red3, green3, blue3));

					// These weights also total 110, but now lean toward color2. With red 200 and
					// red2 100 the result is 70 + 80 = 150, below the cap of 200.
					percentUp = 70;
					percentDown = 40;
					red3 = red2 * percentUp / 100 + red * percentDown / 100;
					if (red3 > Math.Max(red, red2))
					{
						red3 = Math.Max(red, red2);
					}
					green3 = green2 * percentUp / 100 + green * percentDown / 100;
					if (green3 > Math.Max(green, green2))
					{
						green3 = Math.Max(green, green2);
					}
					blue3 = blue2 * percentUp / 100 + blue * percentDown / 100;
					if (blue3 > Math.Max(blue, blue2))
					{
						blue3 = Math.Max(blue, blue2);
					}
					ohGr.Add(60, Color.FromArgb(red3, green3 , blue3));

					// The last blend is 90 percent color2 and 10 percent color1, mirroring the
					// stop at 20, so the ramp is already close to the end colour before the exact
					// stop at 100.
					percentUp = 90;
					percentDown = 10;
					red3 = red2 * percentUp / 100 + red * percentDown / 100;
					if(red3 > Math.Max(red, red2))
					{
						red3 = Math.Max(red,red2);
					}
					green3 = green2 * percentUp / 100 + green * percentDown / 100;
					if (green3 > Math.Max(green, green2))
					{
						green3 = Math.Max(green, green2);
					}
					blue3 = blue2 * percentUp / 100 + blue * percentDown / 100;
					if (blue3 > Math.Max(blue, blue2))
					{
						blue3 = Math.Max(blue, blue2);
					}
					ohGr.Add(80, Color.FromArgb(red3, green3, blue3));

					// The final stop is color2 itself, which completes the ascending sequence from
					// 0 to 100.
					ohGr.Add(100, color2);

					break;
				// Preset mode ignores color1 entirely; each case below writes its own fixed table
				// of stops.
				case (uint)GradationExType.GR_EX_PRESET:

					// The ARGB integer of color2 is cast to GradationType to pick the table. A
					// value with no matching case adds no stops, and the method still goes on to
					// Draw.
					switch ((GradationType)color2.ToArgb())
					{
						// Every table starts at offset 0, ends at 100 and has strictly ascending
						// offsets between them. Several tables, this one included, use six stops
						// spaced 20 apart.
						case GradationType.GR_FL_TYPE01:

							ohGr.Add(0, Color.FromArgb(3, 0, 130));
							ohGr.Add(20, Color.FromArgb(69, 0, 138));
							ohGr.Add(40, Color.FromArgb(127, 0, 130));
							ohGr.Add(60, Color.FromArgb(174, 0, 107));
							ohGr.Add(80, Color.FromArgb(228, 0, 38));
							ohGr.Add(100, Color.FromArgb(255, 127, 0));

							break;
						case GradationType.GR_FL_TYPE02:

							ohGr.Add(0, Color.FromArgb(0, 0, 3));
							ohGr.Add(20, Color.FromArgb(1, 0, 64));
							ohGr.Add(40, Color.FromArgb(42, 0, 64));
							ohGr.Add(60, Color.FromArgb(97, 0, 64));
							ohGr.Add(80, Color.FromArgb(180, 43, 39));
							ohGr.Add(100, Color.FromArgb(254, 188, 0));

							break;
						case GradationType.GR_FL_TYPE03:

							ohGr.Add(0, Color.FromArgb(0, 0, 2));
							ohGr.Add(20, Color.FromArgb(5, 9, 70));
							ohGr.Add(40, Color.FromArgb(10, 18, 140));
							ohGr.Add(60, Color.FromArgb(19, 24, 180));
							ohGr.Add(80, Color.FromArgb(74, 14, 206));
							ohGr.Add(100, Color.FromArgb(139, 60, 145));

							break;
						case GradationType.GR_FL_TYPE04:
							//94,158,255
							//114,176,255
							//134,194,254
							//176,207,241
							//216,221,240
							//254,254,249

							ohGr.Add(0, Color.FromArgb(94, 158, 255));//94,158,255
							ohGr.Add(20, Color.FromArgb(114, 176, 255));//114,176,255
							ohGr.Add(40, Color.FromArgb(134, 194, 254));//134,194,254
							ohGr.Add(60, Color.FromArgb(176, 207, 241));//176,207,241
							ohGr.Add(80, Color.FromArgb(216, 221, 240));//216,221,240
							ohGr.Add(100, Color.FromArgb(254, 254, 249));//254,254,249

							break;
						case GradationType.GR_FL_TYPE05:
							//210,227,239
							//138,172,199
							//118,143,185
							//129,164,193
							//208,222,232
							//240,233,232
							//162,110,108
							//129,48,45
							//193,86,81
							//210,140,135
							//234,215,209
							//87,40,30

							ohGr.Add(0, Color.FromArgb(210, 227, 239)); //210,227,239
							// Stops only two units apart at 54, 56 and 58 make a sharp change from
							// a pale colour to dark red rather than a long blend.
							ohGr.Add(7, Color.FromArgb(138, 172, 199));//138,172,199
							ohGr.Add(14, Color.FromArgb(118, 143, 185));//118,143,185
							ohGr.Add(20, Color.FromArgb(129, 164, 193));//129,164,193
							ohGr.Add(40, Color.FromArgb(208, 222, 232));//208,222,232
							ohGr.Add(54, Color.FromArgb(240, 233, 232));//240,233,232
							ohGr.Add(56, Color.FromArgb(162, 110, 108));//162,110,108
							ohGr.Add(58, Color.FromArgb(129, 48, 45));//129,48,45
							ohGr.Add(70, Color.FromArgb(193, 86, 81));//193,86,81
							ohGr.Add(80, Color.FromArgb(210, 140, 135));//210,140,135
							ohGr.Add(94, Color.FromArgb(234, 215, 209));//234,215,209
							ohGr.Add(100, Color.FromArgb(87, 40, 30));

							break;

						case GradationType.GR_FL_TYPE06:
							//251,159,198
							//250,167,141
							//248,175,74
							//250,201,151
							//253,230,241
							//252,194,221
							//242,72,148
							//196,8,73
							//188,35,103
							//181,57,128
							//217,124,100
							//247,175,73

							ohGr.Add(0, Color.FromArgb(251, 159, 198));//251,159,198
							ohGr.Add(10, Color.FromArgb(250, 167, 141));//250,167,141
							ohGr.Add(20, Color.FromArgb(248, 175, 74));//248,175,74
							ohGr.Add(40, Color.FromArgb(250, 201, 151));//250,201,151
							// Offsets 62, 63, 66 and 67 pack four stops into five units, giving
							// near-abrupt bands inside an otherwise gradual ramp.
							ohGr.Add(62, Color.FromArgb(253, 230, 241));//253,230,241
							ohGr.Add(63, Color.FromArgb(252, 194, 221));//252,194,221
							ohGr.Add(66, Color.FromArgb(242, 72, 148));//242,72,148
							ohGr.Add(67, Color.FromArgb(196, 8, 73));//196,8,73
							ohGr.Add(75, Color.FromArgb(188, 35, 103));//188,35,103
							ohGr.Add(80, Color.FromArgb(181, 57, 128));//181,57,128
							ohGr.Add(90, Color.FromArgb(217, 124, 100));//217,124,100
							ohGr.Add(100, Color.FromArgb(247, 175, 73));//247,175,73

							break;

						case GradationType.GR_FL_TYPE07:
							//3,212,168
							//27,213,214
							//22,190,225
							//9,158,228
							//0,124,220
							//0,92,191

							ohGr.Add(0, Color.FromArgb(3, 212, 168));//3,212,168
							ohGr.Add(20, Color.FromArgb(27, 213, 214));//27,213,214
							ohGr.Add(40, Color.FromArgb(22, 190, 225));//22,190,225
							ohGr.Add(60, Color.FromArgb(9, 158, 228));//9,158,228
							ohGr.Add(80, Color.FromArgb(0, 124, 220));//0,124,220
							ohGr.Add(100, Color.FromArgb(0, 92, 191));//0,92,191

							break;

						case GradationType.GR_FL_TYPE08:
							//201,204,255
							//153,204,255
							//153,102,255
							//184,133,255
							//203,152,255
							//155,201,255
							//203,204,255

							ohGr.Add(0, Color.FromArgb(201, 204, 255));//201,204,255
							ohGr.Add(17, Color.FromArgb(153, 204, 255));//153,204,255
							ohGr.Add(27, Color.FromArgb(153, 102, 255));//153,102,255
							ohGr.Add(50, Color.FromArgb(184, 133, 255));//184,133,255
							ohGr.Add(60, Color.FromArgb(203, 152, 255));//203,152,255
							ohGr.Add(80, Color.FromArgb(155, 201, 255));//155,201,255
							ohGr.Add(100, Color.FromArgb(203, 204, 255));//203,204,255

							break;

						case GradationType.GR_FL_TYPE09:
							//255,241,0
							//255,186,0
							//255,132,0
							//255,48,0
							//247,3,0
							//190,4,2
							//78,7,7

							ohGr.Add(0, Color.FromArgb(255, 241, 0));//255,241,0
							ohGr.Add(20, Color.FromArgb(255, 186, 0));//255,186,0
							ohGr.Add(40, Color.FromArgb(255, 132, 0));//255,132,0
							ohGr.Add(60, Color.FromArgb(255, 48, 0));//255,48,0
							ohGr.Add(70, Color.FromArgb(247, 3, 0));//247,3,0
							ohGr.Add(80, Color.FromArgb(190, 4, 2));//190,4,2
							ohGr.Add(100, Color.FromArgb(78, 7, 7));//78,7,7

							break;

						case GradationType.GR_FL_TYPE10:
							//132,136,196
							//151,156,210
							//171,178,225
							//190,198,238
							//208,218,252
							//183,198,205
							//151,172,150

							ohGr.Add(0, Color.FromArgb(132, 136, 196));//132,136,196
							ohGr.Add(20, Color.FromArgb(151, 156, 210));//151,156,210
							ohGr.Add(40, Color.FromArgb(171, 178, 225));//171,178,225
							ohGr.Add(60, Color.FromArgb(190, 198, 238));//190,198,238
							ohGr.Add(80, Color.FromArgb(208, 218, 252));//208,218,252
							ohGr.Add(90, Color.FromArgb(183, 198, 205));//183,198,205
							ohGr.Add(100, Color.FromArgb(151, 172, 150));//151,172,150

							break;

						case GradationType.GR_FL_TYPE11:
							//219,233,204
							//194,213,166
							//168,193,128
							//128,168,91
							//72,136,53
							//21,107,19

							ohGr.Add(0, Color.FromArgb(219, 233, 204));//219,233,204
							ohGr.Add(20, Color.FromArgb(194, 213, 166));//194,213,166
							ohGr.Add(40, Color.FromArgb(168, 193, 128));//168,193,128
							ohGr.Add(60, Color.FromArgb(128, 168, 91));//128,168,91
							ohGr.Add(80, Color.FromArgb(72, 136, 53));//72,136,53
							ohGr.Add(100, Color.FromArgb(21, 107, 19));//21,107,19

							break;

						case GradationType.GR_FL_TYPE12:
							//48,155,252
							//15,188,219
							//2,203,204
							//77,178,229
							//120,163,244
							//151,152,253
							//79,118,180
							//46,103,146
							//50,51,204
							//16,111,253
							//6,105,192
							//0,102,153

							ohGr.Add(0, Color.FromArgb(48, 155, 252));//48,155,252
							ohGr.Add(10, Color.FromArgb(15, 188, 219));//15,188,219
							ohGr.Add(16, Color.FromArgb(2, 203, 204));//2,203,204
							ohGr.Add(30, Color.FromArgb(77, 178, 229));//77,178,229
							ohGr.Add(40, Color.FromArgb(120, 163, 244));//120,163,244
							ohGr.Add(47, Color.FromArgb(151, 152, 253));//151,152,253
							ohGr.Add(56, Color.FromArgb(79, 118, 180));//79,118,180
							ohGr.Add(60, Color.FromArgb(46, 103, 146));//46,103,146
							ohGr.Add(70, Color.FromArgb(50, 51, 204));//50,51,204
							ohGr.Add(80, Color.FromArgb(16, 111, 253));//16,111,253
							ohGr.Add(90, Color.FromArgb(6, 105, 192));//6,105,192
							ohGr.Add(100, Color.FromArgb(0, 102, 153));//0,102,153

							break;

						case GradationType.GR_FL_TYPE13:
							//251,233,200
							//253,230,239
							//250,203,142
							//250,181,125
							//250,169,125
							//251,208,153
							//253,230,241

							ohGr.Add(0, Color.FromArgb(251, 233, 200));//251,233,200
							ohGr.Add(18, Color.FromArgb(253, 230, 239));//253,230,239
							ohGr.Add(33, Color.FromArgb(250, 203, 142));//250,203,142
							ohGr.Add(50, Color.FromArgb(250, 181, 125));//250,181,125
							ohGr.Add(60, Color.FromArgb(250, 169, 125));//250,169,125
							ohGr.Add(80, Color.FromArgb(251, 208, 153));//251,208,153
							ohGr.Add(100, Color.FromArgb(253, 230, 241));//253,230,241

							break;

						case GradationType.GR_FL_TYPE14:
							//253,238,209
							//246,236,211
							//240,235,212
							//213,201,167

							ohGr.Add(0, Color.FromArgb(253, 238, 209));//253,238,209
							// This table has only four stops with wide gaps, so its colours change
							// slowly across the span.
							ohGr.Add(40, Color.FromArgb(246, 236, 211));//246,236,211
							ohGr.Add(60, Color.FromArgb(240, 235, 212));//240,235,212
							ohGr.Add(100, Color.FromArgb(213, 201, 167));//213,201,167

							break;

						case GradationType.GR_FL_TYPE15:
							//213,176,155
							//212,164,123
							//199,138,90
							//176,102,56
							//143,72,32
							//102,48,18

							ohGr.Add(0, Color.FromArgb(213, 176, 155));//213,176,155
							ohGr.Add(20, Color.FromArgb(212, 164, 123));//212,164,123
							ohGr.Add(40, Color.FromArgb(199, 138, 90));//199,138,90
							ohGr.Add(60, Color.FromArgb(176, 102, 56));//176,102,56
							ohGr.Add(80, Color.FromArgb(143, 72, 32));//143,72,32
							ohGr.Add(100, Color.FromArgb(102, 48, 18));//102,48,18

							break;

						case GradationType.GR_FL_TYPE16:
							//162,3,173
							//84,14,212
							//9,35,234
							//13,62,193
							//102,179,47
							//254,251,0
							//247,173,9
							//238,71,21
							//234,41,64
							//228,21,105
							//166,3,170

							ohGr.Add(0, Color.FromArgb(162, 3, 173));//162,3,173
							ohGr.Add(10, Color.FromArgb(84, 14, 212));//84,14,212
							ohGr.Add(22, Color.FromArgb(9, 35, 234));//9,35,234
							ohGr.Add(25, Color.FromArgb(13, 62, 193));//13,62,193
							ohGr.Add(40, Color.FromArgb(102, 179, 47));//102,179,47
							ohGr.Add(52, Color.FromArgb(254, 251, 0));//254,251,0
							ohGr.Add(60, Color.FromArgb(247, 173, 9));//247,173,9
							ohGr.Add(70, Color.FromArgb(238, 71, 21));//238,71,21
							ohGr.Add(80, Color.FromArgb(234, 41, 64));//234,41,64
							ohGr.Add(90, Color.FromArgb(228, 21, 105));//228,21,105
							ohGr.Add(100, Color.FromArgb(166, 3, 170));//166,3,170

							break;

						case GradationType.GR_FL_TYPE17:
							//255,52,149
							//255,92,69
							//255,195,19
							//249,253,3
							//147,217,60
							//12,151,169
							//50,102,254

							ohGr.Add(0, Color.FromArgb(255, 52, 149));//255,52,149
							ohGr.Add(20, Color.FromArgb(255, 92, 69));//255,92,69
							ohGr.Add(40, Color.FromArgb(255, 195, 19));//255,195,19
							ohGr.Add(50, Color.FromArgb(249, 253, 3));//249,253,3
							ohGr.Add(60, Color.FromArgb(147, 217, 60));//147,217,60
							ohGr.Add(80, Color.FromArgb(12, 151, 169));//12,151,169
							ohGr.Add(100, Color.FromArgb(50, 102, 254));//50,102,254

							break;

						case GradationType.GR_FL_TYPE18:
							//230,219,169
							//230,215,141
							//214,194,107
							//199,172,77
							//221,202,120
							//229,214,137
							//225,208,128
							//216,196,110
							//206,192,91
							//202,177,86
							//215,197,126
							//229,218,168

							ohGr.Add(0, Color.FromArgb(230, 219, 169));//230,219,169
							// Twelve stops are spaced mostly ten units apart, with an extra one at
							// 45. The colours darken, brighten and darken again rather than
							// running one way.
							ohGr.Add(10, Color.FromArgb(230, 215, 141));//230,215,141
							ohGr.Add(20, Color.FromArgb(214, 194, 107));//214,194,107
							ohGr.Add(30, Color.FromArgb(199, 172, 77));//199,172,77
							ohGr.Add(40, Color.FromArgb(221, 202, 120));//221,202,120
							ohGr.Add(45, Color.FromArgb(229, 214, 137));//229,214,137
							ohGr.Add(50, Color.FromArgb(225, 208, 128));//225,208,128
							ohGr.Add(60, Color.FromArgb(216, 196, 110));//216,196,110
							ohGr.Add(70, Color.FromArgb(206, 192, 91));//206,192,91
							ohGr.Add(80, Color.FromArgb(202, 177, 86));//202,177,86
							ohGr.Add(90, Color.FromArgb(215, 197, 126));//215,197,126
							ohGr.Add(100, Color.FromArgb(229, 218, 168));//229,218,168

							break;

						case GradationType.GR_FL_TYPE19:
							//248,224,168
							//189,147,43
							//217,184,103
							//244,218,159
							//161,120,32
							//133,97,26
							//158,132,67
							//248,225,181

							ohGr.Add(0, Color.FromArgb(248, 224, 168));//248,224,168
							ohGr.Add(20, Color.FromArgb(189, 147, 43));//189,147,43
							ohGr.Add(40, Color.FromArgb(217, 184, 103));//217,184,103
							ohGr.Add(64, Color.FromArgb(244, 218, 159));//244,218,159
							ohGr.Add(68, Color.FromArgb(161, 120, 32));//161,120,32
							ohGr.Add(70, Color.FromArgb(133, 97, 26));//133,97,26
							ohGr.Add(80, Color.FromArgb(158, 132, 67));//158,132,67
							ohGr.Add(100, Color.FromArgb(248, 225, 181));//248,225,181

							break;

						case GradationType.GR_FL_TYPE20:
							//132,87,0
							//254,167,0
							//132,87,0
							//254,167,0
							//132,87,0
							//254,167,0
							//132,87,0
							//254,167,0

							ohGr.Add(0, Color.FromArgb(132, 87, 0));//132,87,0
							// Two colours alternate every 14 units, which gives repeating stripes.
							// The last interval, from 84 to 100, is 16 units wide because the
							// final stop sits at 100.
							ohGr.Add(14, Color.FromArgb(254, 167, 0));//254,167,0
							ohGr.Add(28, Color.FromArgb(132, 87, 0));//132,87,0
							ohGr.Add(42, Color.FromArgb(254, 167, 0));//254,167,0
							ohGr.Add(56, Color.FromArgb(132, 87, 0));//132,87,0
							ohGr.Add(70, Color.FromArgb(254, 167, 0));//254,167,0
							ohGr.Add(84, Color.FromArgb(132, 87, 0));//132,87,0
							ohGr.Add(100, Color.FromArgb(254, 167, 0));//254,167,0

							break;

						case GradationType.GR_FL_TYPE21:
							//255,255,255
							//32,32,32
							//254,254,254
							//100,100,100
							//201,201,201
							//32,32,32
							//255,255,255
							//131,131,131

							ohGr.Add(0, Color.FromArgb(255, 255, 255));//255,255,255
							// Adjacent stops at 16 and 18 jump from near black to near white,
							// which makes a hard edge inside the gradient.
							ohGr.Add(16, Color.FromArgb(32, 32, 32));//32,32,32
							ohGr.Add(18, Color.FromArgb(254, 254, 254));//254,254,254
							ohGr.Add(42, Color.FromArgb(100, 100, 100));//100,100,100
							ohGr.Add(65, Color.FromArgb(201, 201, 201));//201,201,201
							ohGr.Add(76, Color.FromArgb(32, 32, 32));//32,32,32
							ohGr.Add(80, Color.FromArgb(255, 255, 255));//255,255,255
							ohGr.Add(100, Color.FromArgb(131, 131, 131));//131,131,131

							break;

						case GradationType.GR_FL_TYPE22:
							//200,200,200
							//95,95,95
							//171,171,171
							//241,241,241
							//111,111,111
							//42,42,42
							//112,112,112
							//233,233,233

							ohGr.Add(0, Color.FromArgb(200, 200, 200));//200,200,200
							ohGr.Add(20, Color.FromArgb(95, 95, 95));//95,95,95
							ohGr.Add(40, Color.FromArgb(171, 171, 171));//171,171,171
							ohGr.Add(64, Color.FromArgb(241, 241, 241));//241,241,241
							ohGr.Add(69, Color.FromArgb(111, 111, 111));//111,111,111
							ohGr.Add(71, Color.FromArgb(42, 42, 42));//42,42,42
							ohGr.Add(80, Color.FromArgb(112, 112, 112));//112,112,112
							ohGr.Add(100, Color.FromArgb(233, 233, 233));//233,233,233

							break;

						case GradationType.GR_FL_TYPE23:
							//252,252,252
							//229,229,229
							//126,133,150
							//224,224,224

							ohGr.Add(0, Color.FromArgb(252, 252, 252));//252,252,252
							ohGr.Add(32, Color.FromArgb(125, 132, 150));//125,132,150
							ohGr.Add(47, Color.FromArgb(229, 229, 229));//229,229,229
							ohGr.Add(85, Color.FromArgb(126, 133, 150));//126,133,150
							ohGr.Add(100, Color.FromArgb(224, 224, 224));//224,224,224

							break;

						case GradationType.GR_FL_TYPE24:
							//0,1,132
							//0,70,253
							//0,1,132
							//0,70,253
							//0,1,132
							//0,70,253
							//0,1,132
							//0,70,253

							ohGr.Add(0, Color.FromArgb(0, 1, 132));//0,1,132
							// This uses the same 14-unit alternating layout as GR_FL_TYPE20, here
							// with two blues.
							ohGr.Add(14, Color.FromArgb(0, 70, 253));//0,70,253
							ohGr.Add(28, Color.FromArgb(0, 1, 132));//0,1,132
							ohGr.Add(42, Color.FromArgb(0, 70, 253));//0,70,253
							ohGr.Add(56, Color.FromArgb(0, 1, 132));//0,1,132
							ohGr.Add(70, Color.FromArgb(0, 70, 253));//0,70,253
							ohGr.Add(84, Color.FromArgb(0, 1, 132));//0,1,132
							ohGr.Add(100, Color.FromArgb(0, 70, 253));//0,70,253

							break;
					}

					break;
			}
			// This call runs in every mode, including when no stops were added. It receives this
			// drawer, the bounding box and the points, and WpfGradation.Draw decides how they are
			// used.
			ohGr.Draw(this, rcX, rcY, rcWidth, rcHeight, pt);
		}
	}
}
