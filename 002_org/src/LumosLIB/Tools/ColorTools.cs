/*
 * Compares, converts, parses, formats, mixes and previews colors across System.Drawing.Color, XNA
 * Color, EnumColor and LumosColor. Component access works on a 0..255 scale: string names are
 * resolved by tryParseComponent and then handed to the enum overloads. Nearest-color search maps
 * every candidate to a System.Drawing.Color through a selector and tries for an exact ARGB hit.
 * Failing that, a private scan converts each candidate into the chosen model (RGB, HSV or Lab) and
 * keeps the smallest distance. Object-to-color conversion runs from ConvertToColor through
 * TryConvertToColor into TryString2Color, which ends with ColorTranslator. The preview painters
 * split a rectangle into stripes or gradient segments according to a fanning operator string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Exceptions;

namespace LumosLIB.Tools
{
    /// <summary>
    /// The class has no fields, so every result depends only on the arguments. The preview painters
    /// are the one exception: they reverse the arrays passed to them in place for the "&lt;" and
    /// "&gt;&lt;" operators.
    /// </summary>
    public static class ColorTools
    {
        #region Exstention Methods

        #region ToString
        public static string FormatColor(this Color c)
        {
            // Only the decimal red, green and blue bytes are written and alpha is dropped, so
            // Color.FromArgb(255, 128, 0) becomes "255;128;0". That is the same three-part layout
            // TryString2Color accepts back.
            return string.Format("{0};{1};{2}", c.R, c.G, c.B);
        }
        #endregion

        #region compare Colors

        public static bool ColorsEqual(this EnumColor c1, EnumColor c2)
        {
            // Two null references count as equal and a single null as unequal. Only when both
            // sides exist are they cast to Color and compared by packed ARGB, alpha included.
            if (c1 == null && c2 == null) return true;
            else if (c1 == null || c2 == null) return false;
            else return ColorsEqual((Color)c1, (Color)c2);
        }
        public static bool ColorsEqual(this LumosColor c1, LumosColor c2)
        {
            // After the null cases, the comparison is whatever LumosColor.Equals defines.
            if (c1 == null && c2 == null) return true;
            else if (c1 == null || c2 == null) return false;
            else return c1.Equals(c2);
        }

        public static bool ColorsEqual(this EnumColor c1, Color c2)
        {
            // A null EnumColor never equals any Color, not even Color.Empty.
            return c1 != null && ColorsEqual((Color)c1, c2);
        }

        public static bool ColorsEqual(this Color c1, Color c2)
        {
            // Comparing the packed ARGB ints ignores the known-color name that Color's own
            // equality also checks, so Color.Red and Color.FromArgb(255, 0, 0) count as equal
            // here.
            return c1.ToArgb() == c2.ToArgb();
        }

        public static bool ColorsEqualXna(this Microsoft.Xna.Framework.Color c1, Microsoft.Xna.Framework.Color c2)
        {
            // PackedValue holds all four channels, so two XNA colors that differ only in alpha are
            // unequal.
            return c1.PackedValue == c2.PackedValue;
        }
        #endregion

        #region get / set components

        public static double getColorComponent(this LumosColor color, string component)
        {
            EColorComponent c;
            // The name is matched by prefix, and an unrecognised name yields 0 rather than an
            // exception.
            if (tryParseComponent(component, out c))
                return getColorComponent(color, c);
            else return 0;
        }

        public static double getColorComponent(this LumosColor color, EColorComponent c)
        {
            // The value comes straight from the LumosColor property, so its scale is whatever
            // LumosColor uses; UNKNOWN and any other value give 0.
            switch (c)
            {
                case EColorComponent.RED:
                    return color.Red;
                case EColorComponent.GREEN:
                    return color.Green;
                case EColorComponent.BLUE:
                    return color.Blue;
                case EColorComponent.CYAN:
                    return color.Cyan;
                case EColorComponent.MAGENTA:
                    return color.Magenta;
                case EColorComponent.YELLOW:
                    return color.Yellow;
                case EColorComponent.HUE:
                    return color.Hue;
                case EColorComponent.SATURATION:
                    return color.Saturation;
                case EColorComponent.VALUE:
                    return color.Value;
                default:
                    return 0;
            }
        }
        public static double getColorComponent(this Color color, string component)
        {
            EColorComponent c;
            if (tryParseComponent(component, out c))
                return getColorComponent(color, c);
            else return 0;
        }
        public static double getColorComponent(this Color color, EColorComponent c)
        {
            // Every case returns a number on a 0..255 scale so it lines up with getMAX and getMIN.
            // For example, cyan, magenta and yellow are the complements of the RGB bytes, so R =
            // 200 gives a cyan of 55.
            switch (c)
            {
                case EColorComponent.RED:
                    return color.R;
                case EColorComponent.GREEN:
                    return color.G;
                case EColorComponent.BLUE:
                    return color.B;
                case EColorComponent.CYAN:
                    return 255 - color.R;
                case EColorComponent.MAGENTA:
                    return 255 - color.G;
                case EColorComponent.YELLOW:
                    return 255 - color.B;
                case EColorComponent.HUE:
                    // A negative hue from the converter is reported as 0. Otherwise the 0..360 hue
                    // is rescaled to 0..255, and because the result is a double it can be
                    // fractional.
                    HSV thsv = HSVConverter.ColortoHSV(color);
                    if (thsv.H < 0) return 0;
                    return LumosTools.RuleOfThree(thsv.H, 360, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                case EColorComponent.SATURATION:
                    thsv = HSVConverter.ColortoHSV(color);
                    // Saturation and value come from the converter on a 0..1 scale and are
                    // stretched to 0..255 to match the RGB components.
                    return LumosTools.RuleOfThree(thsv.S, 1, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                case EColorComponent.VALUE:
                    thsv = HSVConverter.ColortoHSV(color);
                    return LumosTools.RuleOfThree(thsv.V, 1, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                default:
                    return 0;
            }
        }


        public static Color setColorComponent(Color color, string component, double value)
        {
            EColorComponent c;
            // An unrecognised component name returns the input color unchanged.
            if (tryParseComponent(component, out c))
                return setColorComponent(color, c, value);
            else return color;
        }
        public static Color setColorComponent(Color color, EColorComponent c, double value)
        {
            // Each case builds a new Color with the three-argument FromArgb, so the result is
            // always fully opaque whatever the input alpha was. The value is truncated by the int
            // cast, so 12.9 becomes 12. A value outside 0..255 makes FromArgb throw
            // ArgumentException.
            switch (c)
            {
                case EColorComponent.RED:
                    return Color.FromArgb((int)value, color.G, color.B);
                case EColorComponent.GREEN:
                    return Color.FromArgb(color.R, (int)value, color.B);
                case EColorComponent.BLUE:
                    return Color.FromArgb(color.R, color.G, (int)value);
                case EColorComponent.CYAN:
                    // Cyan, magenta and yellow are stored as complements, so setting cyan to 55
                    // writes a red of 200.
                    return Color.FromArgb((int)(255 - value), color.G, color.B);
                case EColorComponent.MAGENTA:
                    return Color.FromArgb(color.R, (int)(255 - value), color.B);
                case EColorComponent.YELLOW:
                    return Color.FromArgb(color.R, color.G, (int)(255 - value));
                case EColorComponent.HUE:
                    // The HSV cases run a round trip: convert to HSV, replace one channel after
                    // rescaling the 0..255 input to its native range (0..360 for hue), then
                    // convert back to RGB. The other two HSV channels are preserved only as far as
                    // the conversion allows.
                    HSV thsv = HSVConverter.ColortoHSV(color);
                    thsv.H = LumosTools.RuleOfThree(value, 255, 0, 360, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    return HSVConverter.HSVtoRGB(thsv).ToColor();
                case EColorComponent.SATURATION:
                    thsv = HSVConverter.ColortoHSV(color);
                    thsv.S = LumosTools.RuleOfThree(value, 255, 0, 1, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    return HSVConverter.HSVtoRGB(thsv).ToColor();
                case EColorComponent.VALUE:
                    thsv = HSVConverter.ColortoHSV(color);
                    thsv.V = LumosTools.RuleOfThree(value, 255, 0, 1, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    return HSVConverter.HSVtoRGB(thsv).ToColor();
                default:
                    return color;
            }
        }
        public static void setColorComponent(LumosColor color, EColorComponent c, double value)
        {
            // Unlike the Color overloads, this one mutates the LumosColor instance it is given and
            // returns nothing. An unknown component leaves the instance untouched.
            switch (c)
            {
                case EColorComponent.RED:
                    color.Red = value;
                    break;
                case EColorComponent.GREEN:
                    color.Green = value;
                    break;
                case EColorComponent.BLUE:
                    color.Blue = value;
                    break;
                case EColorComponent.CYAN:
                    color.Cyan = value;
                    break;
                case EColorComponent.MAGENTA:
                    color.Magenta = value;
                    break;
                case EColorComponent.YELLOW:
                    color.Yellow = value;
                    break;
                case EColorComponent.HUE:
                    color.Hue = value;
                    break;
                case EColorComponent.SATURATION:
                    color.Saturation = value;
                    break;
                case EColorComponent.VALUE:
                    color.Value = value;
                    break;
                default:
                    break;
            }
        }


        /// <summary> return the max-Value by a component </summary>
        public static double getMAX(string component)
        {
            // Unknown names give 0 here, the same value getMIN returns, so callers see an empty
            // range.
            EColorComponent c;
            if (tryParseComponent(component, out c))
                return getMAX(c);
            else return 0;
        }
        /// <summary> return the max-Value by a component </summary>
        public static double getMAX(EColorComponent c)
        {
            // Every known component, the HSV ones included, tops out at 255 because
            // getColorComponent on a Color reports hue, saturation and value rescaled to 0..255.
            switch (c)
            {
                case EColorComponent.RED:
                case EColorComponent.GREEN:
                case EColorComponent.BLUE:
                case EColorComponent.CYAN:
                case EColorComponent.MAGENTA:
                case EColorComponent.YELLOW:
                    return 255;
                case EColorComponent.HUE:
                case EColorComponent.SATURATION:
                case EColorComponent.VALUE:
                    return 255;
                default:
                    return 0;
            }
        }
        /// <summary> return the min-Value by a component </summary>
        public static double getMIN(string component)
        {
            EColorComponent c;
            // Unknown names give 0, the same result every known component gets.
            if (tryParseComponent(component, out c))
                return getMIN(c);
            else return 0;
        }
        /// <summary> return the min-Value by a component </summary>
        public static double getMIN(EColorComponent c)
        {
            // All components start at 0, so these ranges together with getMAX describe the 0..255
            // scale used throughout.
            switch (c)
            {
                case EColorComponent.RED:
                case EColorComponent.GREEN:
                case EColorComponent.BLUE:
                case EColorComponent.CYAN:
                case EColorComponent.MAGENTA:
                case EColorComponent.YELLOW:
                case EColorComponent.HUE:
                case EColorComponent.SATURATION:
                case EColorComponent.VALUE:
                    return 0;
                default:
                    return 0;
            }
        }
        #region Parsing

        private static bool tryParseComponent(string input, out EColorComponent c)
        {
            // Enum.GetValues lists members by underlying value, and the first member whose name
            // starts with the input wins, ignoring case; "r" therefore resolves to RED. An empty
            // input matches the first member in that order, and a null input makes StartsWith
            // throw ArgumentNullException.
            c = EColorComponent.UNKNOWN;

            foreach (EColorComponent comp in Enum.GetValues(typeof(EColorComponent)))
            {
                // UNKNOWN is itself a member, so a prefix of it parses successfully; the getters
                // then still return 0.
                if (comp.ToString().StartsWith(input, StringComparison.InvariantCultureIgnoreCase))
                {
                    c = comp;
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion
        #endregion

        #region matching Color
        public static double matchingColor(EnumColor input, IEnumerable<EnumColor> possibleOnes, out EnumColor output, EColorModel model)
        {
            // The input is checked here before its ColorColor is read; candidates are projected
            // through ColorColor as well.
            if (input == null) throw new ArgumentNullException(nameof(input));
            return matchingColor<EnumColor>(input, possibleOnes, out output, model, c => c.ColorColor);
        }


        public static double matchingColor(Color input, IEnumerable<EnumColor> possibleOnes, out EnumColor output, EColorModel model)
        {
            // the generic matching needs an object with a color selector, so the input is wrapped into an EnumColor
            return matchingColor<EnumColor>(EnumColor.FromColor(input), possibleOnes, out output, model, c => c.ColorColor);
        }

        public static double matchingColor(Color input, IEnumerable<Color> possibleOnes, out Color output, EColorModel model)
        {
            // The identity selector lets plain Color lists use the same generic search.
            return matchingColor<Color>(input, possibleOnes, out output, model, c => c);
        }

        public static double matchingColor<T>(T input, IEnumerable<T> possibleOnes, out T output, EColorModel model, Func<T, System.Drawing.Color> colorSelector)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (colorSelector == null) throw new ArgumentNullException(nameof(colorSelector));

            // The candidates are materialised once so that the projected color list below shares
            // indexes with this list and the sequence is not enumerated again.
            var possible = LumosTools.ToListIfRequired(possibleOnes, LumosTools.EToCollectionBehaviour.EMPTY); // faster
            if (possible.Count == 0)
            {
                // With no candidates the input itself is echoed back and the distance is
                // double.MaxValue, which callers can treat as no match.
                output = input;
                return double.MaxValue;
            }

            var inputColor = colorSelector(input);
            // Each candidate is projected once, and possibleColors[i] always belongs to
            // possible[i]; the index found later relies on that.
            var possibleColors = possible.Select(colorSelector).ToList();

            // An exact ARGB match short-circuits with distance 0, and the first identical
            // candidate wins. A candidate that differs only in alpha is not caught here, but it
            // still scores 0 in the RGB model below because the distances ignore alpha.
            int index = LumosTools.IndexOf(possibleColors, (c) => ColorsEqual(c, inputColor));
            if (index != -1)
            {
                output = possible[index];
                return 0;
            }

            double dist;
            // Any model value besides HSV and LAB falls to RGB. Distances are not comparable
            // across models: RGB is a squared distance up to 195075, HSV is a hue angle from 0 to
            // 180, and Lab uses Lab.Distance.
            switch (model)
            {
                case EColorModel.RGB:
                default:
                    dist = matchingColor(inputColor, possibleColors, out index, c => c, distanceRGB);
                    break;
                case EColorModel.HSV:
                    dist = matchingColor(inputColor, possibleColors, out index, HSVConverter.ColortoHSV, distanceHSV);
                    break;
                case EColorModel.LAB:
                    dist = matchingColor(inputColor, possibleColors, out index, c => new Lab(c), Lab.Distance);
                    break;
            }

            // The scan reports index -1 only for an empty sequence, and that case has already
            // returned above.
            if (index == -1)
            {
                output = input;
                return double.MaxValue;
            }
            output = possible[index];
            return dist;
        }

        /// <summary>
        /// Match a color
        /// </summary>
        /// <param name="input">wanted color</param>
        /// <param name="possibleOnes">possible resulting color</param>
        /// <param name="index">index in possibleOnes that fits best to input</param>
        /// <returns>color distance, 0 is an exact match</returns>
        private static double matchingColor<T>(System.Drawing.Color input, IEnumerable<System.Drawing.Color> possibleOnes, out int index, Func<System.Drawing.Color, T> converter, Func<T, T, double> distFunction)
        {
            // Both delegates are checked before any work so that a missing one fails immediately
            // instead of inside the loop.
            if (distFunction == null) throw new ArgumentNullException(nameof(distFunction));
            if (converter == null) throw new ArgumentNullException(nameof(converter));

            index = -1;

            // The input is converted once, while candidates are converted lazily as the enumerator
            // advances, so each conversion runs a single time.
            T inputC = converter(input);

            int i = 0;
            using (var e = possibleOnes.Select(converter).GetEnumerator())
            {
                if (e.MoveNext())
                {
                    // first item
                    double minDist = distFunction(inputC, e.Current);
                    // The first candidate seeds the minimum, so a one-element list returns its own
                    // distance and index 0.
                    index = i;
                    while (e.MoveNext())
                    {
                        i++;
                        double locDist = distFunction(inputC, e.Current);
                        // A strict comparison keeps the earliest of equal distances: distances 5,
                        // 3, 3 give index 1.
                        if (locDist < minDist)
                        {
                            minDist = locDist;
                            index = i;
                        }
                    }
                    return minDist;
                }
                else return double.MaxValue;
            }
        }

        private static double distanceRGB(Color a, Color b)
        {
            // The sum of squared channel differences is never square-rooted. That keeps the same
            // ordering as Euclidean distance at lower cost: (0,0,0) against (3,4,0) scores 25, not
            // 5.
            double dist = Math.Pow((double)a.R - b.R, 2) +
                Math.Pow((double)a.G - b.G, 2) +
                Math.Pow((double)a.B - b.B, 2);
            return dist;
        }

        private static double distanceHSV(HSV a, HSV b)
        {
            // Only the hue is compared; saturation and value are ignored. The difference is
            // wrapped around the circle, so 350 against 10 gives 20.
            double dist = Math.Abs(a.H - b.H);
            // Taking the shorter arc caps the result at 180.
            return Math.Min(dist, 360 - dist);
        }
        #endregion

        #region Color calculation
        /// <summary> simple additiv construction. Adds the values of each color and limit the 
        /// destination color to 255 for each component</summary>
        /// <param name="c1">frist color</param>
        /// <param name="c2">additional colors to add</param>
        /// <returns>the added color</returns>
        public static System.Drawing.Color AddAdditiv(Color c1, params Color[] c2)
        {
            // With no extra colors, c1 is returned as is, alpha included; otherwise the result is
            // opaque.
            if (LumosTools.Empty(c2)) return c1;

            // The sums are kept in int so they can exceed a byte before clamping. For example,
            // (200,100,0) plus (100,100,0) sums to (300,200,0) and is limited to (255,200,0).
            int newR = c1.R;
            int newG = c1.G;
            int newB = c1.B;

            foreach (Color c in c2)
            {
                newR += c.R;
                newG += c.G;
                newB += c.B;
            }

            return Color.FromArgb(
                LumosTools.Limit(newR, 0, 255),
                LumosTools.Limit(newG, 0, 255),
                LumosTools.Limit(newB, 0, 255)
                );
        }

        /// <summary> simple subtractiv construction. Inverts all colors, adds them and
        /// inverts the result color. Therefore, each color starts with maximum level</summary>
        /// <param name="c1">frist color</param>
        /// <param name="c2">additional colors to add</param>
        /// <returns>the added color</returns>
        public static System.Drawing.Color AddSubtractiv(Color c1, params Color[] c2)
        {
            // With no extra colors, c1 is returned unchanged.
            if (LumosTools.Empty(c2)) return c1;

            // Each color is inverted first, so a channel at 255 contributes nothing. Yellow
            // (255,255,0) plus cyan (0,255,255) inverts to (0,0,255) and (255,0,0), sums to
            // (255,0,255), and inverts back to green (0,255,0).
            int newR = 255 - c1.R;
            int newG = 255 - c1.G;
            int newB = 255 - c1.B;

            foreach (Color c in c2)
            {
                newR += 255 - c.R;
                newG += 255 - c.G;
                newB += 255 - c.B;
            }

            // A negative channel after the final inversion, such as 255 - 510 when two colors both
            // lack green, is clamped to 0, so red plus blue gives black.
            return Color.FromArgb(
                LumosTools.Limit(255 - newR, 0, 255),
                LumosTools.Limit(255 - newG, 0, 255),
                LumosTools.Limit(255 - newB, 0, 255)
                );
        }
        #endregion

        #region slika color

        /// <summary>
        /// convert a color to a non-zero-sized bitmap with all the same color
        /// </summary>
        /// <param name="c">color</param>
        /// <param name="z">size of the bitmap</param>
        /// <returns>color bitmap</returns>
        public static System.Drawing.Image Color2Image(Color c, Size z)
        {
            // Width and height are taken from the Size and passed on unchanged.
            return Color2Image(c, z.Width, z.Height);
        }

        /// <summary>
        /// convert a color to a non-zero-sized bitmap with all the same color
        /// </summary>
        /// <param name="c">color</param>
        /// <param name="width">width of the bitmap</param>
        /// <param name="height">height of the bitmap</param>
        /// <returns>color bitmap</returns>
        public static System.Drawing.Image Color2Image(Color c, int width, int height)
        {
            // The Bitmap is returned to the caller, who owns it and must dispose it. A zero or
            // negative size makes the Bitmap constructor throw ArgumentException.
            Bitmap bitmap = new Bitmap(width, height);
            // The Graphics object is disposed before the bitmap is returned, so all drawing is
            // finished by then.
            using (Graphics graph = Graphics.FromImage(bitmap))
            {
                graph.Clear(c);

                // hack. the first rectangle won't be shown on monitors (shows black instead).
                // so, if the color is black, this color is drawn once in every case
                if (c.R == 0 && c.G == 0 && c.B == 0)
                {
                    using (SolidBrush brush = new SolidBrush(c))
                    {
                        graph.FillRectangle(brush, new Rectangle(0, 0, width, height));
                    }
                }
            }
            return bitmap;
        }
        #endregion

        #region drawing preview

        public static void DrawColorFannedValue(LumosLIB.Kernel.Scene.Fanning.ColorFannedValue v, System.Drawing.Graphics source, System.Drawing.Rectangle bounds)
        {
            // The hue path is used only when every value has an HSV color set; the Hue array is
            // built from the same Values, so its length matches.
            if (v.Values.All(c => c.IsHSVColorSet))
                DrawColorValues(v.Values.Select(c => c.ColorValue).ToArray(), v.Operator, source, bounds, v.Values.Select(c => c.Hue).ToArray());
            else
                DrawColorValues(v.Values.Select(c => c.ColorValue).ToArray(), v.Operator, source, bounds);
        }

        /// <summary>
        /// draws a preview of colors as they are applied with a fanning operator
        /// </summary>
        /// <param name="values">colors used for gradient</param>
        /// <param name="op">how to apply the gradient (aka the same symbol as on the scene screen</param>
        /// <param name="source">the graph to paint on</param>
        /// <param name="bounds">bounds on the source graph</param>
        /// <param name="hValues">optional: if you want a fading of hue use hsv-Color<br />
        /// <b>ATTENTION:</b> both arrays must have same length</param>
        public static void DrawColorValues(Color[] values, string op, System.Drawing.Graphics source, System.Drawing.Rectangle bounds, double[] hValues = null)
        {
            // Nothing is drawn for an empty array.
            if (LumosTools.Empty(values))
                return;


            // Equal lengths are required because hValues[i] is read alongside values[i] in the
            // gradient cases.
            if (hValues != null && hValues.Length != values.Length)
                throw new ArgumentException("values.length and hValues.length not equal!");

            // A single value always paints a solid fill, whatever the operator, because the
            // gradient cases divide by values.Length - 1.
            if (values.Length == 1) op = "";

            switch (op)
            {
                // The empty operator fills the whole bounds with the first color.
                case "":
                    using (var b = new SolidBrush(values[0]))
                    {
                        source.FillRectangle(b, bounds);
                    }
                    return;

                case "|":
                case "#":
                case "?":
                    // Each color gets an equal stripe in order: three colors on a width of 300
                    // give stripes 100 wide.
                    float locW = bounds.Width / (float)values.Length;
                    for (int i = 0; i < values.Length; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        using (var b = new SolidBrush(values[i]))
                        {
                            source.FillRectangle(b, locBounds);
                        }
                    }
                    return;

                case "||":
                case "##":
                case "??":
                    // The sequence is drawn forward and then mirrored, giving twice as many
                    // stripes. With three colors, i = 0..5 picks the indexes 0, 1, 2, 2, 1, 0; for
                    // example, i = 4 gives 3 - 1 - 1 = 1.
                    locW = bounds.Width / (float)(values.Length * 2);
                    for (int i = 0; i < values.Length * 2; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        using (var b = new SolidBrush(values[i >= values.Length ? values.Length - i % values.Length - 1 : i]))
                        {
                            source.FillRectangle(b, locBounds);
                        }
                    }
                    return;

                case "<":
                    // Reversing happens in place, so after the call the caller's arrays are in
                    // reverse order; the code then continues with the ">" layout.
                    Array.Reverse(values);
                    if (hValues != null) Array.Reverse(hValues);
                    goto case ">";

                case ">":
                    // n colors make n - 1 gradient segments, each running from values[i] to
                    // values[i + 1].
                    locW = bounds.Width / (float)(values.Length - 1);
                    for (int i = 0; i < values.Length - 1; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        if (hValues == null)
                            using (var b = new LinearGradientBrush(locBounds, values[i], values[i + 1], LinearGradientMode.Horizontal))
                            {
                                source.FillRectangle(b, locBounds);
                            }
                        else
                        {

                            // The hues are clamped to 0..360 and interpolated linearly without
                            // wrapping, so 350 to 10 passes through 180 instead of crossing 0.
                            double hA = LumosTools.Limit(hValues[i], 0, 360);
                            double hB = LumosTools.Limit(hValues[i + 1], 0, 360);

                            // Dividing by locW - 1 makes the last one-pixel column land on hB.
                            double locHDif = (hB - hA) / (locW - 1);
                            for (int j = 0; j < locW; j++)
                            {
                                var locBounds2 = new RectangleF(bounds.X + i * locW + j, bounds.Y, 1, bounds.Height);

                                // Each column is drawn at full saturation and value, and the hue
                                // base of 360 lets FromHSV trim the hue. White is used only if
                                // FromHSV returns null.
                                Color? color = ColorTools.FromHSV(hA + j * locHDif, 1, 1, 360);
                                Color c = color ?? Color.White;

                                using (var b = new SolidBrush(c))
                                {
                                    source.FillRectangle(b, locBounds2);
                                }
                            }
                        }
                    }
                    return;

                case "><":
                    // The arrays are reversed in place before the "<>" layout is used.
                    Array.Reverse(values);
                    if (hValues != null) Array.Reverse(hValues);
                    goto case "<>";
                case "<>":
                    // Each segment is split into two halves, so locW is half a segment. Three
                    // colors on a width of 200 give locW 50: A to B over 0..50, then B back to A
                    // over 50..100.
                    locW = bounds.Width / (float)(values.Length - 1) / 2;
                    for (int i = 0; i < values.Length - 1; i++)
                    {
                        if (hValues == null)
                        {
                            var locBoundsA = new RectangleF(bounds.X + i * locW * 2, bounds.Y, locW, bounds.Height);
                            using (var b = new LinearGradientBrush(locBoundsA, values[i], values[i + 1], LinearGradientMode.Horizontal))
                            {
                                source.FillRectangle(b, locBoundsA);
                            }
                            // The second half starts where the first ended and uses the same width
                            // with the colors swapped, so every segment returns to its starting
                            // color.
                            locBoundsA.X += locW;
                            using (var b = new LinearGradientBrush(locBoundsA, values[i + 1], values[i], LinearGradientMode.Horizontal))
                            {
                                source.FillRectangle(b, locBoundsA);
                            }
                        }
                        else
                        {
                            double hA = LumosTools.Limit(hValues[i], 0, 360);
                            double hB = LumosTools.Limit(hValues[i + 1], 0, 360);

                            // The step is computed over half a segment, so each half spans the
                            // full hue range from hA to hB.
                            double locHDif = (hB - hA) / (locW - 1);

                            // A->B
                            for (int j = 0; j < locW; j++)
                            {
                                var locBounds2 = new RectangleF(bounds.X + i * locW * 2 + j, bounds.Y, 1, bounds.Height);

                                Color? color = ColorTools.FromHSV(hA + j * locHDif, 1, 1, 360);
                                Color c = color ?? Color.White;

                                using (var b = new SolidBrush(c))
                                {
                                    source.FillRectangle(b, locBounds2);
                                }
                            }
                            // B-A
                            for (int j = 0; j < locW; j++)
                            {
                                var locBounds2 = new RectangleF(bounds.X + i * locW * 2 + j + locW, bounds.Y, 1, bounds.Height);

                                // The return half walks the same hue steps backwards from hB.
                                Color? color = ColorTools.FromHSV(hB - j * locHDif, 1, 1, 360);
                                Color c = color ?? Color.White;

                                using (var b = new SolidBrush(c))
                                {
                                    source.FillRectangle(b, locBounds2);
                                }
                            }
                        }

                    }
                    return;
            }

            // Any unrecognised operator falls through the switch to a solid fill with the first
            // color.
            using (var brush = new SolidBrush(values[0]))
            {
                source.FillRectangle(brush, bounds);
            }
        }
        /// <summary>
        /// draws a preview of color temperatures as they are applied with a fanning operator
        /// </summary>
        /// <param name="v">colorfanned presenting colors with temperature</param>
        /// <param name="source">the graph to paint on</param>
        /// <param name="bounds">bounds on the source graph</param>
        public static void DrawColorTempFannedValue(LumosLIB.Kernel.Scene.Fanning.ColorTempNumericFannedValue v, System.Drawing.Graphics source, System.Drawing.Rectangle bounds)
        {
            // Values and Operator are forwarded untouched, so the reversing operators also reverse
            // v.Values in place.
            DrawColorTempValues(v.Values, v.Operator, source, bounds);
        }
        public static void DrawColorTempValues(Kelvin[] values, string op, System.Drawing.Graphics source, System.Drawing.Rectangle bounds)
        {
            // Nothing is drawn for an empty array.
            if (LumosTools.Empty(values))
                return;

            // A single temperature forces a solid fill, which avoids the division by values.Length
            // - 1 below.
            if (values.Length == 1) op = "";

            switch (op)
            {
                case "":
                    // Every Kelvin value is turned into a drawable color by ColorTempCalculator
                    // before use; there is no hue path here.
                    using (var b = new SolidBrush(ColorTempCalculator.GetColorTemprature(values[0])))
                    {
                        source.FillRectangle(b, bounds);
                    }
                    return;

                case "|":
                case "#":
                case "?":
                    // Equal stripes, one per temperature, in order.
                    float locW = bounds.Width / (float)values.Length;
                    for (int i = 0; i < values.Length; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        using (var b = new SolidBrush(ColorTempCalculator.GetColorTemprature(values[i])))
                        {
                            source.FillRectangle(b, locBounds);
                        }
                    }
                    return;

                case "||":
                case "##":
                case "??":
                    // Forward then mirrored stripes, using the same index formula as
                    // DrawColorValues.
                    locW = bounds.Width / (float)(values.Length * 2);
                    for (int i = 0; i < values.Length * 2; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        using (var b = new SolidBrush(ColorTempCalculator.GetColorTemprature(values[i >= values.Length ? values.Length - i % values.Length - 1 : i])))
                        {
                            source.FillRectangle(b, locBounds);
                        }
                    }
                    return;

                case "<":
                    // The caller's array is reversed in place.
                    Array.Reverse(values);
                    goto case ">";

                case ">":
                    // n temperatures give n - 1 gradient segments.
                    locW = bounds.Width / (float)(values.Length - 1);
                    for (int i = 0; i < values.Length - 1; i++)
                    {
                        var locBounds = new RectangleF(bounds.X + i * locW, bounds.Y, locW, bounds.Height);
                        using (var b = new LinearGradientBrush(locBounds, ColorTempCalculator.GetColorTemprature(values[i]), ColorTempCalculator.GetColorTemprature(values[i + 1]), LinearGradientMode.Horizontal))
                        {
                            source.FillRectangle(b, locBounds);
                        }
                    }
                    return;

                case "><":
                    // The caller's array is reversed in place before the "<>" layout.
                    Array.Reverse(values);
                    goto case "<>";
                case "<>":
                    // locW is half a segment; each segment fades from one temperature to the next
                    // and back.
                    locW = bounds.Width / (float)(values.Length - 1) / 2;
                    for (int i = 0; i < values.Length - 1; i++)
                    {
                        var locBoundsA = new RectangleF(bounds.X + i * locW * 2, bounds.Y, locW, bounds.Height);
                        using (var b = new LinearGradientBrush(locBoundsA, ColorTempCalculator.GetColorTemprature(values[i]), ColorTempCalculator.GetColorTemprature(values[i + 1]), LinearGradientMode.Horizontal))
                        {
                            source.FillRectangle(b, locBoundsA);
                        }
                        locBoundsA.X += locW;
                        using (var b = new LinearGradientBrush(locBoundsA, ColorTempCalculator.GetColorTemprature(values[i + 1]), ColorTempCalculator.GetColorTemprature(values[i]), LinearGradientMode.Horizontal))
                        {
                            source.FillRectangle(b, locBoundsA);
                        }
                    }
                    return;
            }

            // An unknown operator paints the first temperature as a solid fill.
            using (var brush = new SolidBrush(ColorTempCalculator.GetColorTemprature(values[0])))
            {
                source.FillRectangle(brush, bounds);
            }
        }
        #endregion

        #region Color conversion from array
        public static System.Drawing.Color FromXnaColor(this Microsoft.Xna.Framework.Color xnacolor)
        {
            // All four channels, alpha included, are copied.
            Color c = Color.FromArgb(xnacolor.A, xnacolor.R, xnacolor.G, xnacolor.B);
            return c;
        }

        public static Microsoft.Xna.Framework.Color ToXnaColor(this System.Drawing.Color color)
        {
            // The XNA constructor takes red, green, blue, then alpha, which is why alpha moves
            // from first to last position.
            Microsoft.Xna.Framework.Color c = new Microsoft.Xna.Framework.Color(color.R, color.G, color.B, color.A);
            return c;
        }

        public static System.Drawing.Color ConvertToColor(this object color)
        {
            // This is the throwing form of TryConvertToColor with the ColorTranslator fallback
            // enabled; the exception message is just "color".
            if (TryConvertToColor(color, out Color c, true))
                return c;
            else throw new ArgumentException("color");
        }


        /// <summary>
        /// tries to convert a number array to a color
        /// </summary>
        /// <param name="input">In color[3] or evenmore a color[4] the alpha parameter is lost</param>
        /// <param name="useColorTranslator">See <see cref="ColorTranslator.FromHtml(string)"/></param>
        public static Color? TryConvertToColor(object input, bool useColorTranslator = true)
        {
            // Failure yields null rather than Color.Empty, so callers can tell it apart from a
            // real result.
            if (TryConvertToColor(input, out Color c, useColorTranslator))
                return c;

            return null;
        }


        public static bool TryConvertToColor(object input, out Color color, bool useColorTranslator = true)
        {
            // Color.Empty is the output whenever false is returned.
            color = Color.Empty;

            if (input == null) return false;
            else if (input is Color)
            {
                color = (Color)input;
                return true;
            }
            else if (input is EnumColor)
            {
                color = ((EnumColor)input).ColorColor;
                return true;
            }
            else if (input is Microsoft.Xna.Framework.Color)
            {
                color = ((Microsoft.Xna.Framework.Color)input).FromXnaColor();
                return true;
            }
            else if (input is Microsoft.Xna.Framework.Vector3)
            {
                // XNA builds the color from the vector's floats on a 0..1 scale before it is
                // converted to System.Drawing.
                color = (new Microsoft.Xna.Framework.Color((Microsoft.Xna.Framework.Vector3)input)).FromXnaColor();
                return true;
            }
            else if (input is Microsoft.Xna.Framework.Vector4)
            {
                color = (new Microsoft.Xna.Framework.Color((Microsoft.Xna.Framework.Vector4)input)).FromXnaColor();
                return true;
            }
            else if (input is LumosColor)
            {
                color = ((LumosColor)input).ColorValue;
                return true;
            }
            else if (input is LumosLIB.Kernel.Scene.Fanning.ColorFannedValue)
            {
                // Only the first fanned value is used; an empty Values list makes First throw
                // InvalidOperationException.
                color = ((LumosLIB.Kernel.Scene.Fanning.ColorFannedValue)input).Values.First().ColorValue;
                return true;
            }
            else if (input is string)
            {
                // Strings are parsed in normal R;G;B order, never the swapped order.
                return TryString2Color((string)input, out color, false, useColorTranslator);
            }
            else return false;
        }



        /// <summary>
        /// tries to convert any object into a lumos color.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="useColorTranslator"></param>
        /// <returns></returns>
        public static LumosColor TryConvertToLumosColor(object input, bool useColorTranslator = true, IFormatProvider provider = null)
        {
            if (TryConvertToLumosColor(input, out LumosColor color, useColorTranslator, provider))
                return color;
            return null;
        }


        /// <summary>
        /// tries to convert any object into a lumosColor
        /// </summary>
        /// <param name="color">the output color</param>
        /// <param name="useColorTranslator"></param>
        /// <param name="provider"></param>
        public static bool TryConvertToLumosColor(object input, out LumosColor color, bool useColorTranslator = true, IFormatProvider provider = null)
        {
            // Null is the output whenever false is returned.
            color = null;

            // Unlike TryConvertToColor, only Color, EnumColor, LumosColor and string are accepted;
            // XNA types fail here.
            if (input == null) return false;
            else if (input is Color)
            {
                color = (LumosColor)(Color)input;
                return true;
            }
            else if (input is EnumColor)
            {
                color = (LumosColor)(EnumColor)input;
                return true;
            }
            else if (input is LumosColor)
            {
                color = (LumosColor)input;
                return true;
            }
            else
            {
                if (input is string)
                {
                    // acutely the lumos color obj (formatted string style)
                    try
                    {
                        // The LumosColor string format is tried first, and any exception it throws
                        // is swallowed so the plain color parsers still get a chance.
                        color = LumosColor.FromString((string)input, provider);
                        if (color != null) return true;
                    }
                    catch { }

                    // The fallback accepts "R;G;B", six-digit hex and, if enabled, anything
                    // ColorTranslator understands.
                    if (TryString2Color((string)input, out Color c, false, useColorTranslator))
                    {
                        color = (LumosColor)c;
                        return true;
                    }
                }
                return false;
            }

        }
        #endregion

        #region Color Convert

        public static bool TryString2Color(string color, out Color c, bool vb6ColorOrder = false, bool useColorTranslator = true)
        {
            // Null and empty strings fail without touching the parsers.
            if (string.IsNullOrEmpty(color))
            {
                c = Color.Empty;
                return false;
            }

            // Outer whitespace is trimmed so " #ff8000 " still matches the anchored patterns
            // below.
            color = color.Trim();

            // Is it a 3 parameter string?
            if (Regex.IsMatch(color, @"^([0-2]?[0-9]{1,2}\s*;\s*){2}[0-2]?[0-9]{1,2}$"))
            {
                // The pattern accepts three one- to three-digit numbers separated by semicolons
                // with optional spaces, such as "255; 128 ;0". It also lets through values from
                // 256 to 299, which the range check below rejects.
                string[] split = color.Split(';').Select(z => z.Trim()).ToArray();
                int a = Convert.ToInt32(split[0]);
                int b = Convert.ToInt32(split[1]);
                int c2 = Convert.ToInt32(split[2]);
                if (a.Between(0, 255) && b.Between(0, 255) && c2.Between(0, 255))
                {
                    // vb6ColorOrder swaps the first and third numbers, so "10;20;30" becomes R =
                    // 30, G = 20, B = 10.
                    c = vb6ColorOrder ?
                        Color.FromArgb(c2, b, a) :
                        Color.FromArgb(a, b, c2);

                    return true;
                }
            }
            // Only six hex digits with an optional leading '#' match, so an eight-digit form with
            // alpha is left to ColorTranslator.
            if (Regex.IsMatch(color, @"^#?[0-9A-Fa-f]{6}$"))
            {
                // its hexa decimal coded RGB
                int offset = color.StartsWith("#") ? 1 : 0;
                // Each pair of hex digits is read after skipping the optional '#', so "#FF8000"
                // gives 255, 128 and 0.
                int a = Convert.ToInt32(color.Substring(offset + 0, 2), 16);
                int b = Convert.ToInt32(color.Substring(offset + 2, 2), 16);
                int c2 = Convert.ToInt32(color.Substring(offset + 4, 2), 16);

                c = vb6ColorOrder ?
                        Color.FromArgb(c2, b, a) :
                        Color.FromArgb(a, b, c2);
                return true;
            }
            // The last resort is ColorTranslator.FromHtml, which covers forms like named colors;
            // its exceptions are swallowed so failure is reported as false. The VB6 order is not
            // applied on this path.
            if (useColorTranslator)
            {
                try
                {
                    c = ColorTranslator.FromHtml(color);
                    return true;
                }
                catch { }
            }

            c = Color.Empty;
            return false;
        }

        /// <summary>
        /// converts string to a Color.<br />
        /// Valid values are like the ones from the Color.FromName method or
        /// 3Value Colors like "255;255;0"<br />
        /// Exception: if it does not recognixe the color, it will throw a WrongValueExeption!
        /// </summary>
        /// <param name="color">Color as String</param>
        /// <returns>Corresponding Color to the String</returns>
        public static Color String2Color(string color, bool vb6ColorOrder = false)
        {
            // The ColorTranslator fallback stays enabled, and any failure is raised as
            // WrongValueException quoting the input.
            if (TryString2Color(color, out Color c, vb6ColorOrder)) return c;
            else throw new WrongValueException("The String \"" + color + "\" is not a valid colorstring!");
        }

        /// <summary>
        /// Gives back a String Repesentation of a Color [#F4E63C]
        /// </summary>
        /// <param name="color">Color2Convert</param>
        /// <returns>colorcode</returns>
        public static string Color2String(Color color)
        {
            // The "x" format gives lowercase hex and PadLeft keeps two digits per channel, so
            // (244, 230, 5) becomes "#f4e605". Alpha is dropped, and the result parses back
            // through the hex branch of TryString2Color.
            string output = "#";
            output += color.R.ToString("x").PadLeft(2, '0');
            output += color.G.ToString("x").PadLeft(2, '0');
            output += color.B.ToString("x").PadLeft(2, '0');
            return output;
        }

        /// <summary>
        /// Convert a named color into a System.Drawing.Color
        /// </summary>
        /// <param name="named"> A valid name of a named Color </param>
        /// <returns>A Valid System.Drawing.Color Value</returns>
        public static Color NamedColor2Color(string named)
        {
            // Null and empty names return Color.Empty without calling FromName.
            if (string.IsNullOrEmpty(named)) return Color.Empty;
            return Color.FromName(named);
        }
        #endregion

        #region nullable number methods
        /// <summary>
        /// Converts rgb (0-1 or 0-255 floats) to a color.
        /// R-Value has to be between 0 and 1 or 0 and 255!
        /// </summary>
        /// <param name="r">R Value - from 0 to 255 or 0 to 1</param>
        /// <param name="g">G Value - from 0 to 255 or 0 to 1</param>
        /// <param name="b">B Value - from 0 to 255 or 0 to 1</param>
        /// <returns>if R, G or B values are not valid: returns null. If valid: returns a color.</returns>
        public static Color? ToColor(double r, double g, double b)
        {
            // If all three inputs lie in 0..1 they are treated as fractions and scaled to 0..255,
            // so (1, 1, 1) becomes white, not a near-black (1, 1, 1). A mix such as (0.5, 0.5, 2)
            // is not all within 0..1, so it is read as bytes and truncated to (0, 0, 2).
            if (r >= 0 && r <= 1 && g >= 0 && g <= 1 && b >= 0 && b <= 1)
            {
                r = LumosTools.RuleOfThree(r, 1, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                g = LumosTools.RuleOfThree(g, 1, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                b = LumosTools.RuleOfThree(b, 1, 0, 255, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
            }
            // Any channel still outside 0..255 gives null; in-range values are truncated by the
            // int cast and the result is opaque.
            if (r >= 0 && r <= 255 && g >= 0 && g <= 255 && b >= 0 && b <= 255)
            {
                return Color.FromArgb((int)r, (int)g, (int)b);
            }
            return null;
        }

        /// <summary>
        /// Gets a Color from HSV Representation
        /// Hue can be:
        /// 0-1 (base==1)
        /// 0-255 (base==255)
        /// 0-360 (base==360)
        /// saturation and value can be:
        /// 0-1 (base==1)
        /// 0-255 (base==255)
        /// 0-1 (base==360)
        /// </summary>
        /// <param name="_base">Can be 1 / 255 or 360 (see above)</param>
        /// <param name="returnNullOnError">If this is true: no error will be thrown. Errors will be refered by a returning null</param>
        public static Color? FromHSV(double h, double s, double v, int _base, bool returnNullOnError = true)
        {
            // Every branch leaves h on a 0..360 scale and s and v on 0..1 before HSVtoRGB is
            // called.
            switch (_base)
            {
                case 1:
                    // Within the Given Range?
                    if (!h.Between(0, 1)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("h", h, "Range 0-1 expected"); }
                    if (!s.Between(0, 1)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("s", s, "Range 0-1 expected"); }
                    if (!v.Between(0, 1)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("v", v, "Range 0-1 expected"); }
                    // With base 1, only hue needs scaling because s and v are already on 0..1.
                    h = LumosTools.RuleOfThree(h, 1, 0, 360, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    break;
                case 255:
                    if (!h.Between(0, 255)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("h", h, "Range 0-255 expected"); }
                    if (!s.Between(0, 255)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("s", s, "Range 0-255 expected"); }
                    if (!v.Between(0, 255)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("v", v, "Range 0-255 expected"); }
                    // With base 255, all three channels are rescaled: hue to 0..360, saturation
                    // and value to 0..1.
                    h = LumosTools.RuleOfThree(h, 255, 0, 360, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    s = LumosTools.RuleOfThree(s, 255, 0, 1, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    v = LumosTools.RuleOfThree(v, 255, 0, 1, 0, LumosTools.ERuleOfThreeBehavior.EXCEPTION);
                    break;
                case 360:
                    if (!s.Between(0, 1)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("s", s, "Range 0-1 expected"); }
                    if (!v.Between(0, 1)) { if (returnNullOnError) return null; throw new ArgumentOutOfRangeException("v", v, "Range 0-1 expected"); }
                    // With base 360, hue is not range-checked but wrapped by TrimHue, so -30 is
                    // accepted as 330.
                    h = TrimHue(h);
                    break;
                default:
                    // An unsupported base gives null by default, or ArgumentException when
                    // returnNullOnError is false.
                    if (returnNullOnError) return null;
                    throw new ArgumentException("base must be 1, 255 or 360");
            }

            return HSVConverter.HSVtoRGB(h, s, v).ToColor();
        }


        /// <summary> Trims a Hue value to the range 0 - 360 </summary>
        public static double TrimHue(double p)
        {
            // The C# remainder keeps the sign of the dividend, so -390 gives -30 and then 330. The
            // result range is 0..360 inclusive: 720 becomes 0, 360 stays 360, and -360 gives 360.
            if (p > 360) p %= 360;
            else if (p < 0) p = 360 + p % 360;
            return p;
        }
        #endregion

        #region fade & blend
        /// <summary> Scales a color with a value (&lt;1 == darker, &gt;1 == brighter) </summary>
        public static Color Fade(this Color c1, double val)
        {
            // Each channel is multiplied, clamped and truncated, and alpha is reset to opaque. For
            // example, (200, 100, 50) faded by 1.5 gives (255, 150, 75).
            int newR = (int)LumosTools.Limit(c1.R * val, 0, 255);
            int newG = (int)LumosTools.Limit(c1.G * val, 0, 255);
            int newB = (int)LumosTools.Limit(c1.B * val, 0, 255);
            return Color.FromArgb(newR, newG, newB);
        }

        /// <summary>
        /// mixes two colors. First-color * xxx + second-color * abs(1-xxx)
        /// </summary>
        /// <param name="c1val">value of the first color (from 0..1)</param>
        /// <returns>c1 * value + c2 * abs(1-value)</returns>
        public static Color Blend(this Color c1, Color c2, double c1val)
        {
            // Weights at or beyond the ends return the matching input unchanged, alpha included.
            // Inside the range the mix is opaque: 0.25 with red (255,0,0) and blue (0,0,255) gives
            // (63, 0, 191) after truncation.
            if (c1val >= 1) return c1;
            if (c1val <= 0) return c2;
            return c1.Blend(c2, c1val, 1 - c1val);
        }

        /// <summary>
        /// mixes two colors
        /// </summary>
        /// <param name="c1">first color</param>
        /// <param name="c2">second color</param>
        /// <param name="startVal">factor for first color</param>
        /// <param name="endVal">factor for second color</param>
        /// <returns></returns>
        public static Color Blend(this Color c1, Color c2, double startVal, double endVal)
        {
            // The two factors need not sum to 1. Clamping to 0..255 handles overshoot, so factors
            // 1 and 1 act like additive mixing, and the int cast truncates each channel.
            int newR = (int)LumosTools.Limit(c1.R * startVal + c2.R * endVal, 0, 255);
            int newG = (int)LumosTools.Limit(c1.G * startVal + c2.G * endVal, 0, 255);
            int newB = (int)LumosTools.Limit(c1.B * startVal + c2.B * endVal, 0, 255);
            return Color.FromArgb(newR, newG, newB);
        }
        #endregion
    }
}
