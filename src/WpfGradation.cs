/*
 * Collects gradient stops, each a percentage and a colour, plus a packed type word, and turns them
 * into a series of band draws on a WpfDraw. Callers create the object, call Add once per stop in
 * the order the bands should run and SetType to choose shape and direction, then call Draw. Draw
 * splits the type word with two masks, one for the shape and one for the direction flag. For each
 * pair of neighbouring stops it calls DrawGradation2 with a shape mode number, a start and end
 * percentage and the two colours, passing the rectangle and point array through untouched.
 */
using System.Windows;
using System.Drawing;

namespace JalvoRia.VBReport.Wpf {
    /// <summary>
    /// State is filled only by Add and SetType and read only by Draw; nothing clears it, so a
    /// second round of Add calls appends to the stops already stored.
    /// </summary>
    class WpfGradation {
        public WpfGradation() {
            // Both counters start at zero, so a fresh object has no stops and a type word whose
            // shape and direction bits are all zero.
            itemCount = gradationType = 0;
            // Both arrays are sized once to 100 entries, which is the most stops Add can store;
            // the same index in each array describes one stop.
            perArray = new byte[100];
            colorArray = new Color[100];
        }
        /// <summary>
        /// Number of stops stored so far, and the next free slot in both arrays.
        /// </summary>
        int itemCount;
        /// <summary>
        /// Packed word: bits under 0xE0 pick the shape and bits under 0x300000 pick the direction
        /// flag; Draw ignores all other bits.
        /// </summary>
        int gradationType;
        /// <summary>
        /// Stop positions as percentages; Draw subtracts them from 100 or halves them, so values
        /// are meant to lie in 0 to 100.
        /// </summary>
        byte[] perArray;
        Color[] colorArray;

        /// <summary>
        /// Appends one stop without sorting; Draw pairs stops by insertion order, so positions
        /// should be added in ascending order for the bands to line up.
        /// </summary>
        public void Add(byte per, Color color) {
            perArray[itemCount] = per;
            colorArray[itemCount] = color;
            ++itemCount;
        }
    

        /// <summary>
        /// Stores the packed type word as given; it is decoded only when Draw runs, so it may be
        /// set before or after the stops are added.
        /// </summary>
        public void SetType(int type) {
            gradationType = type;
        }

        /// <summary>
        /// Emits one DrawGradation2 call per pair of neighbouring stops, or two per pair for the
        /// centre and surround flags; with fewer than two stops every loop is skipped and nothing
        /// is drawn. A shape or direction value not matched by a case also draws nothing.
        /// </summary>
        public void Draw(WpfDraw wpfDraw, double rcX, double rcY, double rcWidth, double rcHeight, System.Windows.Point[] pt) {
            int i;
            // Only the shape bits are kept here; the direction bits are tested separately inside
            // each shape branch.
            GradationType type = (GradationType)(gradationType & 0xE0);
            switch (type) {
                case GradationType.GRADATION_HORIZONTAL: // 左右
                    {
                        // The direction flag is read from its own bit field under 0x300000.
                        switch ((GradationType)(gradationType & 0x300000)) {
                            case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                                // Each band runs from stop i-1 to stop i unchanged; with stops at
                                // 0 and 40, one band covers 0 to 40, going from the first colour
                                // to the second.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                        perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                                }
                                break;
                            case GradationType.FLAG_GRADATION_INVERSE: // 反転


                                // Mirrors each band around 100 and swaps its colours so the start
                                // stays below the end: stops at 0 and 40 give a band from 60 to
                                // 100, going from the second colour to the first.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                        100 - perArray[i], 100 - perArray[i - 1], colorArray[i], colorArray[i - 1]);
                                }
                                break;
                            case GradationType.FLAG_GRADATION_CENTER: // 中央
                                // Integer halves of the stop positions are added to 50, squeezing
                                // the whole gradient into the upper half; stops at 0 and 100 give
                                // a band from 50 to 100. Odd positions lose their half, so 25
                                // becomes 62 rather than 62.5.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                        50 + perArray[i - 1] / 2, 50 + perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                                }
                                // Mirror of the first pass below 50 with colours swapped, so the
                                // first stop's colour sits at 50 and the last stop's colour
                                // reaches 0; stops at 0 and 100 give a band from 0 to 50.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                           50 - perArray[i] / 2, 50 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                                }


                                break;
                            case GradationType.FLAG_GRADATION_SURROUND: // 周囲
                                // Upper half from the far edge inward: stops at 0 and 100 give a
                                // band from 50 to 100 whose colour at 100 is the first stop's.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                           100 - perArray[i] / 2, 100 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                                }

                                // Lower half from the near edge inward: the same stops give 0 to
                                // 50 starting with the first colour, so both edges share the first
                                // colour and the last colour meets itself at 50.
                                for (i = 1; i < itemCount; i++) {
                                    wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 1/*横左右*/,
                                       perArray[i - 1] / 2, perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                                }

                                break;
                        }
                    }
                    break;

                // Mode 2 is passed to DrawGradation2 for this shape. The position and colour
                // arithmetic matches the horizontal case.
                case GradationType.GRADATION_VERTICAL: // 上下
                    switch ((GradationType)(gradationType & 0x300000)) {
                        case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                    perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_INVERSE: // 反転
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                    100 - perArray[i], 100 - perArray[i - 1], colorArray[i], colorArray[i - 1]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_SURROUND: // 周囲
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                    100 - perArray[i] / 2, 100 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                   perArray[i - 1] / 2, perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_CENTER: // 中央
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                       50 + perArray[i - 1] / 2, 50 + perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }

                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 2,
                                   50 - perArray[i] / 2, 50 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            break;
                    }
                    break;

                // Mode 3, with the same per-flag position and colour arithmetic as the horizontal
                // case.
                case GradationType.GRADATION_ULTOLR:  // 左上から右下
                    switch ((GradationType)(gradationType & 0x300000)) {
                        case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                    perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_INVERSE: // 反転
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                    100 - perArray[i], 100 - perArray[i - 1], colorArray[i], colorArray[i - 1]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_SURROUND: // 周囲
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                    100 - perArray[i] / 2, 100 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                   perArray[i - 1] / 2, perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_CENTER: // 中央
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                              50 + perArray[i - 1] / 2, 50 + perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }

                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 3,
                                  50 - perArray[i] / 2, 50 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            break;
                    }
                    break;

                // Mode 4, again with the horizontal case's per-flag arithmetic.
                case GradationType.GRADATION_ULTOLL:   // 右上から左下
                    switch ((GradationType)(gradationType & 0x300000)) {
                        case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                    perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_INVERSE: // 反転
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                    100 - perArray[i], 100 - perArray[i - 1], colorArray[i], colorArray[i - 1]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_SURROUND: // 周囲
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                    100 - perArray[i] / 2, 100 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                   perArray[i - 1] / 2, perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_CENTER: // 中央
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                        50 + perArray[i - 1] / 2, 50 + perArray[i] / 2, colorArray[i - 1], colorArray[i]);
                            }

                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 4,
                                   50 - perArray[i] / 2, 50 - perArray[i - 1] / 2, colorArray[i], colorArray[i - 1]);
                            }
                            break;
                    }
                    break;

                // Mode 5: all four direction flags pass the stops unchanged, so for this shape the
                // flag makes no difference to the calls.
                case GradationType.GRADATION_CENTER: // 中央
                    switch ((GradationType)(gradationType & 0x300000)) {
                        case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 5,
                                   perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_INVERSE: // 反転
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 5,
                                   perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_SURROUND: // 周囲
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 5,
                                   perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_CENTER: // 中央
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 5,
                                   perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                    }
                    break;

                // Mode 9 handles only the normal and inverse flags; the centre and surround flags
                // draw nothing for this shape.
                case GradationType.GRADATION_ON_THE_END_CIRCLE:
                    switch ((GradationType)(gradationType & 0x300000)) {
                        case GradationType.FLAG_GRADATION_DIRECTION_NORMAL: // 通常
                            // Walks the pairs from last to first and mirrors each around 100 with
                            // colours swapped: stops at 0, 30 and 100 give the band 0 to 70 first,
                            // then 70 to 100, with the first colour ending at 100.
                            for (i = itemCount - 1; i >= 1; i--) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 9,
                                    100 - perArray[i], 100 - perArray[i - 1], colorArray[i], colorArray[i - 1]);
                            }
                            break;
                        case GradationType.FLAG_GRADATION_INVERSE: // 反転
                            // The inverse flag here uses the stops as stored, in forward order,
                            // which is what the normal flag does for the other shapes.
                            for (i = 1; i < itemCount; i++) {
                                wpfDraw.DrawGradation2(rcX, rcY, rcWidth, rcHeight, pt, 9,
                                    perArray[i - 1], perArray[i], colorArray[i - 1], colorArray[i]);
                            }
                            break;
                    }
                    break;
            }
        }
    }
}
