/*
 * Tests the matrix, ring and gobo helpers. Each test fills a small grid with two colours, renders
 * it to a bitmap and checks chosen cells and pixels. Every test builds its own Matrix or Radix, so
 * no state is shared between tests.
 */
using System.Drawing;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class MatrixAndGoboToolsTests
    {
        /// <summary>
        /// Two opaque, distinct colours, so a cell with the start colour can always be told apart
        /// from a cell with the end colour.
        /// </summary>
        private static readonly Color A = Color.FromArgb(255, 0, 0), B = Color.FromArgb(0, 0, 255);

        [Fact]
        public void MatrixEffectsFillTheCells()
        {
            var m = new Matrix(3, 3);
            MatrixTools.FillMatrix(m, A, B, EMatrixScrollDirection.Chessboard);
            Assert.False(m.Empty);
            Assert.Equal(A, m[0, 0]);
            Assert.Equal(B, m[0, 1]);

            // Refilling the same matrix overwrites the chessboard. On a 3x3 grid Outside puts the
            // start colour in the corner and the end colour in the centre.
            MatrixTools.FillMatrix(m, A, B, EMatrixScrollDirection.Outside);
            Assert.Equal(A, m[0, 0]);
            Assert.Equal(B, m[1, 1]);

            using (Bitmap bm = MatrixTools.CreateBitmapFromMatrix(m, 2, 2, 1))
            {
                // The asserted pixels fit 2-pixel cells separated by 1-pixel white gaps. That
                // gives 3*2+2*1=8 pixels, x=2 falls in the first gap, and (3, 3) lies in the
                // centre cell.
                Assert.Equal(new Size(8, 8), bm.Size);
                Assert.Equal(B.ToArgb(), bm.GetPixel(3, 3).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bm.GetPixel(2, 0).ToArgb());
            }
        }

        [Fact]
        public void DegenerateFillsTakeTheStartColour()
        {
            var m = new Matrix(2, 5);
            MatrixTools.FillMatrix(m, A, B, EMatrixScrollDirection.Outside);
            // For this 2x5 grid, Outside leaves every cell at the start colour.
            Assert.All(m.Colors.SelectMany(c => c), c => Assert.Equal(A, c));

            // A single ring holding a single LED, the smallest radix possible.
            var r = Radix.FromColors(new[] { new Color[1] });
            MatrixTools.FillRadix(r, A, B, ERadixScrollDirection.SpiralOut);
            Assert.Equal(A, r[0, 0]);

            // the centre LED of a segment gradient takes the colour of each ring's first segment
            r = Radix.FromColors(new[] { new Color[1], new Color[4] });
            MatrixTools.FillRadix(r, A, B, ERadixScrollDirection.SegmentsCCW);
            Assert.Equal(B, r[1, 0]);
            Assert.Equal(B, r[0, 0]);
        }

        [Fact]
        public void RingEffectsFillTheSegments()
        {
            // Rings of 1, 4 and 8 LEDs. Outside colours each ring as a whole, so the centre
            // differs from the outer ring while the outer ring's first and last LEDs match.
            var r = Radix.FromColors(new[] { new Color[1], new Color[4], new Color[8] });
            MatrixTools.FillRadix(r, A, B, ERadixScrollDirection.Outside);
            Assert.NotEqual(r[0, 0], r[2, 3]);
            Assert.Equal(r[2, 0], r[2, 7]);
            using (Bitmap bm = MatrixTools.CreateBitmapFromRadix(r, Color.Black, 64, 64))
                Assert.Equal(r[0, 0].ToArgb(), bm.GetPixel(32, 32).ToArgb());
        }

        [Fact]
        public void GoboPlaceholdersAreDrawn()
        {
            using (var img = (Bitmap)GoboTools.Number2Gobo(3, 64, 64))
            {
                Assert.Equal(new Size(64, 64), img.Size);
                // The placeholder drawing must change pixel (32, 10) away from the corner pixel.
                Assert.NotEqual(img.GetPixel(0, 0).ToArgb(), img.GetPixel(32, 10).ToArgb());
            }
            Assert.True(GoboTools.TryToGobo(Gobo.Open, out Gobo g));
            Assert.True(g.IsOpen);
        }
    }
}
