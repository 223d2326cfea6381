/*
 * Converts, draws and fills the LED pattern types Matrix and Radix. ToMatrix copies any IMatrix
 * into a Matrix. CreateBitmapFromMatrix and CreateBitmapFromRadix draw a pattern into a new 32-bit
 * ARGB Bitmap through FastBitmap, separating cells with white lines. FillMatrix, FillRadix and
 * FillRadixFromMatrix overwrite a pattern's colours in place, either with a two-colour gradient or
 * pattern chosen by a direction value, or by copying colours from a Matrix. Each mirrored gradient
 * direction swaps the two colours and jumps with goto case into its counterpart, so each gradient
 * shape is coded once.
 */
using System;
using System.Drawing;
using System.Linq;

namespace LumosLIB.Tools
{
    using org.symefen.lumos.Kernel.PropertyType;

    public static class MatrixTools
    {
        /// <summary>
        /// A Matrix input yields the result of its Clone rather than input itself. Any other
        /// IMatrix is read cell by cell into a Color[Rows, Columns] array, which is handed to
        /// Matrix.FromColors.
        /// </summary>
        public static Matrix ToMatrix(this IMatrix input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (input is Matrix)
            { 
                return (input as Matrix).Clone();
            }
            else
            {
                Color[,] colors = new Color[input.Rows, input.Columns];

                // The loops count down from the last row and column, but each cell is copied on
                // its own, so the order has no effect on the result.
                for (int row = input.Rows - 1; row >= 0; row--)
                {
                    for (int col = input.Columns - 1; col >= 0; col--)
                    {
                        colors[row, col] = input[row, col];
                    }
                }

                return Matrix.FromColors(colors);
            }
        }

        /// <summary>
        /// Each matrix cell becomes a pixelWidth by pixelHeight block. Neighbouring blocks are
        /// separated by white lines boarderWidth pixels thick, and none follow the last row or
        /// column. Example: 3 columns with pixelWidth 4 and boarderWidth 1 give a width of 3·4 +
        /// 2·1 = 14, with blocks starting at x 0, 5 and 10.
        /// </summary>
        public static Bitmap CreateBitmapFromMatrix(Matrix m, int pixelHeight = 1, int pixelWidth = 1, int boarderWidth = 0)
        {
            if (pixelHeight <= 0 || pixelWidth <= 0)
                throw new System.ArgumentOutOfRangeException();

            Bitmap bm = new Bitmap(m.Columns * pixelWidth + (m.Columns - 1) * boarderWidth, m.Rows * pixelHeight + (m.Rows - 1) * boarderWidth, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Every pixel write goes through this FastBitmap wrapper, which is disposed before bm
            // is returned.
            using (FastBitmap b = new FastBitmap(bm))
            {
                for (int col = 0; col < m.Columns; col++)
                {
                    for (int row = 0; row < m.Rows; row++)
                    {
                        for (int x = 0; x < pixelWidth; x++)
                        {
                            for (int y = 0; y < pixelHeight; y++)
                            {
                                // The block for cell (row, col) starts at
                                // (col·(pixelWidth+boarderWidth), row·(pixelHeight+boarderWidth));
                                // x and y step across the inside of the block.
                                b.SetPixel(col * (pixelWidth + boarderWidth) + x, row * (pixelHeight + boarderWidth) + y, m[row, col]);
                            }

                            // The horizontal white strip under a block is drawn only for rows
                            // above the last one. It spans just the block's width, and the
                            // crossing corner is left to the vertical strip.
                            for (int bY = 0; bY < boarderWidth && row < m.Rows - 1; bY++)
                            {
                                b.SetPixel(col * (pixelWidth + boarderWidth) + x, row * (pixelHeight + boarderWidth) + pixelHeight + bY, Color.White);
                            }
                        }

                        // The vertical strip to the right of a block is boarderWidth taller when
                        // another row follows, so it also fills the corner where the strips cross.
                        // Example: with pixel size 4 and border 1, cell (0,0) fills x 0–3 and y
                        // 0–3, its bottom strip is y 4 for x 0–3, and its right strip is x 4 for y
                        // 0–4, which covers corner (4,4).
                        int stripHeight = row < m.Rows - 1 ? boarderWidth + pixelHeight : pixelHeight;
                        for (int bX = 0; bX < boarderWidth && col < m.Columns - 1; bX++)
                        {
                            for (int y = 0; y < stripHeight; y++)
                            {
                                b.SetPixel(col * (pixelWidth + boarderWidth) + pixelWidth + bX, row * (pixelHeight + boarderWidth) + y, Color.White);
                            }
                        }
                    }
                }
            }
            return bm;
        }

        /// <summary>
        /// 创建一个圆环的图案视图
        /// </summary>
        /// <param name="r">图案对象</param>
        /// <param name="backColor">背景颜色</param>
        /// <param name="drawHeight">绘制的Bitmap的高</param>
        /// <param name="drawWidth">绘制的Bitmap的宽</param>
        /// <param name="boarder">每个LED之间的边界宽度</param>
        /// <param name="autoAdjustSize">如果绘制的Bitmap的高或宽小于16个像素时，是否自动调整尺寸</param>
        /// <returns></returns>
        public static Bitmap CreateBitmapFromRadix(Radix r, Color backColor, int drawHeight = 512, int drawWidth = 512, int boarder = 0, bool autoAdjustSize = true)
        {
            // boarder must be non-negative and smaller than both drawing sizes before the 16-pixel
            // minimum is checked.
            if (boarder < 0
                || boarder >= drawHeight
                || boarder >= drawWidth)
                throw new ArgumentOutOfRangeException("boarder");

            // Each size must leave at least 16 pixels beyond the border. With autoAdjustSize the
            // size is raised to 16 + boarder; otherwise the call throws. Example: drawHeight 10
            // with boarder 2 leaves 8, so drawHeight becomes 18.
            if (drawHeight - boarder < 16)
            {
                if (autoAdjustSize)
                    drawHeight = 16 + boarder;
                else
                    throw new ArgumentOutOfRangeException("drawHeight");
            }

            if (drawWidth - boarder < 16)
            {
                if (autoAdjustSize)
                    drawWidth = 16 + boarder;
                else
                    throw new ArgumentOutOfRangeException("drawWidth");
            }

            var bm = new Bitmap(drawWidth, drawHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (FastBitmap f = new FastBitmap(bm))
            {
                var center = new Point(drawWidth / 2, drawHeight / 2);
                // The disc radius is half of the smaller size after the border is taken off, using
                // integer division. Example: 512×512 with boarder 0 gives centre (256,256) and
                // maxPixels 256.
                var maxPixels = Math.Min((drawWidth - boarder) / 2, (drawHeight - boarder) / 2);

                // Rings are bands of equal width. Example: maxPixels 256 with 4 rings gives bands
                // 64 pixels wide.
                var ringRadixWidth = (double)maxPixels / r.Rings;

                // This is 1.5 degrees in radians, the fixed angular width of segment separators.
                // It does not depend on boarder, so separators widen toward the rim.
                const double indentAngle = Math.PI * 1.5d / 180d;

                for (int drawCol = 0; drawCol < drawWidth; drawCol++)
                {
                    for (int drawRow = 0; drawRow < drawHeight; drawRow++)
                    {
                        // drawRow acts as a y coordinate that grows upward. Writing to
                        // drawHeight-1-drawRow flips it, so larger drawRow values appear higher in
                        // the image.
                        var drawRowBmp = drawHeight - 1 - drawRow;

                        var currentRadiusInPixels = Math.Sqrt(Math.Pow(drawCol - center.X, 2) + Math.Pow(drawRow - center.Y, 2));
                        if (currentRadiusInPixels > maxPixels)
                        {
                            f.SetPixel(drawCol, drawRowBmp, backColor);	// 在这个设备以外，背景颜色	
                        }
                        else
                        {
                            // The ring index is the radius divided by the ring width, rounded
                            // down. It is clamped so a radius equal to maxPixels stays in the
                            // outermost ring. Example: with width 64, radius 130 gives ring 2, and
                            // radius 256 gives 4, which is clamped to 3 when there are 4 rings.
                            var ringZeroIndex = Math.Min((int)Math.Floor(currentRadiusInPixels / ringRadixWidth), r.Rings - 1);
                            //边界
                            if (boarder > 0 && ringZeroIndex > 0 && r.Rings > 1)
                            {
                                // This is the distance from the inner edge of the ring. Only the
                                // inner edges of ring 1 and above are drawn, so there is no line
                                // at the centre or at the outer rim. Example: ring 2 has its inner
                                // edge at 128, so radius 130 with boarder 2 gives indent 2 and the
                                // pixel turns white.
                                var indent = Math.Abs(ringZeroIndex * ringRadixWidth - currentRadiusInPixels);
                                if (indent <= boarder)
                                {
                                    f.SetPixel(drawCol, drawRowBmp, Color.White);	// 边界
                                    continue;
                                }
                            }

                            // 基于本环段数，计算每段角度偏移
                            var ringSegments = r[ringZeroIndex];
                            // ringSegments is the ring's segment count, and ringAngleFactor is the
                            // angle each segment covers. Example: 8 segments give π/4.
                            var ringAngleFactor = Math.PI * 2d / ringSegments;

                            // Passing the x offset first to Atan2 measures the angle from straight
                            // up on screen, turning clockwise. The right half gets values in (0,
                            // π), and the mirrored call plus π gives [π, 2π] for the rest.
                            // Example: directly right of the centre gives π/2, directly left gives
                            // 3π/2, straight below gives π, and straight above (x offset 0) gives
                            // 2π.
                            double angle;
                            if (drawCol - center.X > 0)
                            {
                                angle = Math.Atan2(drawCol - center.X, drawRow - center.Y);
                            }
                            else
                            {
                                angle = Math.Atan2(-(drawCol - center.X), -(drawRow - center.Y)) + Math.PI;
                            }
                            // 本环的角度偏移 [< 2PI]
                            var ringOffsetRadians = r.AngleOffsets[ringZeroIndex] * Math.PI / 180d;
                            // Subtracting the ring's offset rotates where segment 0 starts, and
                            // one added 2π brings a negative result back into range. Example: an
                            // offset of 90° turns the pixel right of the centre into angle 0,
                            // which is segment 0.
                            angle -= ringOffsetRadians;
                            if (angle < 0)
                                angle += Math.PI * 2;

                            // The segment index is the angle divided by the segment width, rounded
                            // down. It is clamped so an angle of exactly 2π, such as the pixel
                            // straight above the centre, lands in the last segment. Example: 8
                            // segments and angle π/2 give segment 2.
                            var ringPointIndex = Math.Min((int)Math.Floor(angle / ringAngleFactor), ringSegments - 1);

                            // 边界
                            if (boarder > 0 && ringSegments > 1)
                            {
                                // Pixels within indentAngle after a segment's starting edge become
                                // white separators. This happens only when boarder is positive and
                                // the ring has more than one segment.
                                var indent = Math.Abs(ringPointIndex * ringAngleFactor - angle);
                                if (indent <= indentAngle)
                                {
                                    f.SetPixel(drawCol, drawRowBmp, Color.White);	// 边界
                                    continue;
                                }
                            }

                            var color = r.TryGetColor(ringZeroIndex, ringPointIndex);

                            f.SetPixel(drawCol, drawRowBmp, color ?? Color.Black);	// 有些地方没有灯，可以用黑色标记
                        }
                    }
                }
            }

            return bm;
        }

        /// <summary>
        /// 用指定的色表和风格，填充一个方阵
        /// </summary>
        /// <param name="m">要填充的方阵</param>
        /// <param name="color_1">渐变色表色1</param>
        /// <param name="color_2">渐变色表色2</param>
        /// <param name="direction">填充方式</param>
        public static void FillMatrix(Matrix m, Color color_1, Color color_2, EMatrixScrollDirection direction)
        {
            if (m == null)
                throw new ArgumentNullException("m");

            // Any direction other than None clears Empty, including values no case handles; those
            // reach default and paint nothing.
            if (direction != EMatrixScrollDirection.None)
                m.Empty = false;

            // The mirrored cases swap these working copies. Fill and Chessboard read color_1 and
            // color_2 directly.
            var clr_1 = color_1;
            var clr_2 = color_2;

            switch (direction)
            {
                case EMatrixScrollDirection.None:
                    break;

                case EMatrixScrollDirection.Fill:

                    for (int row = m.Rows - 1; row >= 0; row--)
                    {
                        m.SetRowColor(row, color_1);
                    }

                    break;

                case EMatrixScrollDirection.Chessboard:

                    for (int row = m.Rows - 1; row >= 0; row--)
                    {
                        for (int col = m.Columns - 1; col >= 0; col--)
                        {
                            // Cells whose row + col is even take color_1, so cell (0,0) is color_1
                            // and every neighbour alternates.
                            m[row, col] = (col + row) % 2 == 0 ? color_1 : color_2;
                        }
                    }

                    break;

                case EMatrixScrollDirection.Top:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }

                    goto case EMatrixScrollDirection.Bottom;

                case EMatrixScrollDirection.Bottom:
                    {
                        // The ratio row/rowMax runs from 0 at row 0 to 1 at the last row. A
                        // single-row matrix takes clr_2 throughout. Example: with 5 rows, row 2
                        // gets ratio 0.5.
                        var rowMax = m.Rows - 1;
                        for (int row = m.Rows - 1; row >= 0; row--)
                        {
                            Color color;
                            if (rowMax > 0)
                            {
                                color = ColorTools.Blend(clr_1, clr_2, (double)row / rowMax);
                            }
                            else
                                color = clr_2;

                            m.SetRowColor(row, color);
                        }
                    }

                    break;

                case EMatrixScrollDirection.LeftTop:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }

                    goto case EMatrixScrollDirection.RightBottom;

                case EMatrixScrollDirection.RightBottom:
                    {
                        // maxLength is the largest row + col, the diagonal distance between
                        // opposite corners. The ratio sum/maxLength is 0 at the last row and
                        // column and 1 at (0,0), and the colours are passed to Blend as clr_2,
                        // clr_1. Example: 3 rows × 4 columns give maxLength 5, and cell (1,2) gets
                        // sum 2 and ratio 0.4. A single cell takes clr_2.
                        var maxLength = m.Columns + m.Rows - 2;

                        int sum = 0;

                        for (int row = m.Rows - 1; row >= 0; row--)
                        {
                            for (int col = m.Columns - 1; col >= 0; col--)
                            {
                                Color color;
                                if (maxLength > 0)
                                {
                                    sum = maxLength - col - row;
                                    color = ColorTools.Blend(clr_2, clr_1, (double)sum / maxLength);
                                }
                                else
                                    color = clr_2;

                                m[row, col] = color;
                            }
                        }
                    }

                    break;

                case EMatrixScrollDirection.Left:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }

                    goto case EMatrixScrollDirection.Right;

                case EMatrixScrollDirection.Right:
                    {
                        // The ratio col/colMax runs from 0 at column 0 to 1 at the last column,
                        // and whole columns are painted. A single column takes clr_2.
                        var colMax = m.Columns - 1;
                        for (int col = m.Columns - 1; col >= 0; col--)
                        {
                            Color color;
                            if (colMax > 0)
                            {
                                color = ColorTools.Blend(clr_1, clr_2, (double)col / colMax);
                            }
                            else
                                color = clr_2;

                            m.SetColumnColor(col, color);
                        }
                    }

                    break;

                case EMatrixScrollDirection.LeftBottom:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }

                    goto case EMatrixScrollDirection.RightTop;

                case EMatrixScrollDirection.RightTop:
                    {
                        var maxLength = m.Columns + m.Rows - 2;

                        int sum = 0;

                        for (int row = m.Rows - 1; row >= 0; row--)
                        {
                            for (int col = m.Columns - 1; col >= 0; col--)
                            {
                                Color color;
                                if (maxLength > 0)
                                {
                                    // sum is 0 at row 0 in the last column and reaches maxLength
                                    // at the last row in column 0. Example: in a 3×4 matrix, cell
                                    // (2,0) gets 2 + 3 = 5 and ratio 1.
                                    sum = row + m.Columns - 1 - col;
                                    color = ColorTools.Blend(clr_2, clr_1, (double)sum / maxLength);
                                }
                                else
                                    color = clr_2;

                                m[row, col] = color;
                            }
                        }
                    }

                    break;

                #region 中心方向

                case EMatrixScrollDirection.ToCenterHorizontal:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }
                    goto case EMatrixScrollDirection.FromCenterHorizontal;

                case EMatrixScrollDirection.FromCenterHorizontal:
                    // Column col and its mirror Columns−1−col share a colour, with ratio 0 at both
                    // edges and 1 at column Columns/2. Example: 5 columns pair (0,4), (1,3) and
                    // (2,2) at ratios 0, 0.5 and 1. With 4 columns the last step (2,1) repaints
                    // both middle columns at ratio 1. A single column takes clr_2.
                    var maxLengthX = m.Columns / 2;
                    for (int col = 0; col <= maxLengthX; col++)
                    {
                        Color color;
                        if (maxLengthX > 0)
                        {
                            color = ColorTools.Blend(clr_1, clr_2, (double)col / maxLengthX);
                        }
                        else
                            color = clr_2;
                        m.SetColumnColor(col, color);
                        m.SetColumnColor(m.Columns - 1 - col, color);
                    }

                    break;

                case EMatrixScrollDirection.ToCenterVertical:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }
                    goto case EMatrixScrollDirection.FromCenterVertical;

                case EMatrixScrollDirection.FromCenterVertical:
                    // Rows use the same mirrored scheme: row and Rows−1−row share the colour at
                    // ratio row/(Rows/2).
                    var maxLengthY = m.Rows / 2;
                    for (int row = 0; row <= maxLengthY; row++)
                    {
                        Color color;
                        if (maxLengthY > 0)
                        {
                            color = ColorTools.Blend(clr_1, clr_2, (double)row / maxLengthY);
                        }
                        else
                            color = clr_2;

                        m.SetRowColor(row, color);
                        m.SetRowColor(m.Rows - 1 - row, color);
                    }

                    break;

                #endregion//

                #region 矩形

                case EMatrixScrollDirection.Inside:
                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }
                    goto case EMatrixScrollDirection.Outside;

                case EMatrixScrollDirection.Outside:
                    // maxXY is the index of the innermost frame, taken from the smaller side n: it
                    // is n/2−1 when n is even and n/2 when n is odd. Example: 6 rows × 8 columns
                    // give 2, with the innermost frame covering rows 2–3 and columns 2–5. A 5×5
                    // matrix also gives 2, and its innermost frame is the single cell (2,2).
                    int maxXY;
                    if (m.Rows > m.Columns)
                    {
                        if (m.Columns % 2 == 0)
                            maxXY = (m.Columns / 2) - 1;
                        else
                            maxXY = m.Columns / 2;
                    }
                    else
                    {
                        if (m.Rows % 2 == 0)
                            maxXY = (m.Rows / 2) - 1;
                        else
                            maxXY = m.Rows / 2;
                    }

                    for (int row_col = 0; row_col <= maxXY; row_col++)
                    {
                        Color color;
                        if (maxXY > 0)
                        {
                            // Outer frame ratio 0 and innermost ratio 1, with arguments clr_2,
                            // clr_1. A matrix whose smaller side is 1 or 2 is all outer frame and
                            // gets clr_1 everywhere.
                            color = ColorTools.Blend(clr_2, clr_1, (double)row_col / (maxXY));
                        }
                        else
                            color = clr_1;

                        // Each pass fills the whole rectangle inside frame row_col, and later
                        // passes overwrite its interior. Only a one-cell-wide frame keeps each
                        // colour.
                        for (int row = row_col; row < m.Rows - row_col; row++)
                        {
                            for (int col = row_col; col < m.Columns - row_col; col++)
                            {
                                m[row, col] = color;
                            }
                        }
                    }

                    break;
                #endregion//

                default:
                    break;
            }

        }

        /// <summary>
        /// 用指定的色表和风格，填充一个极坐标图
        /// </summary>
        /// <param name="rad">要填充的极坐标图</param>
        /// <param name="color_1">渐变色表色1</param>
        /// <param name="color_2">渐变色表色2</param>
        /// <param name="direction">填充方式</param>
        public static void FillRadix(Radix rad, Color color_1, Color color_2, ERadixScrollDirection direction)
        {
            if (rad == null)
                throw new ArgumentNullException("rad");

            if (direction != ERadixScrollDirection.None)
                rad.Empty = false;

            var clr_1 = color_1;
            var clr_2 = color_2;

            switch (direction)
            {
                case ERadixScrollDirection.None:
                    break;

                case ERadixScrollDirection.Fill:
                    for (int ring = rad.Rings - 1; ring >= 0; ring--)
                    {
                        rad.SetRingColor(ring, color_1);
                    }

                    break;

                case ERadixScrollDirection.AlternateRing:

                    for (int ring = rad.Rings - 1; ring >= 0; ring--)
                    {
                        // Even rings, ring 0 included, take color_1; odd rings take color_2.
                        rad.SetRingColor(ring, ring % 2 == 0 ? color_1 : color_2);
                    }

                    break;
                case ERadixScrollDirection.AlternateSegment:
                    for (int ring = rad.Rings - 1; ring >= 0; ring--)
                    {
                        // rad[ring] is read as the ring's segment count, and the alternation
                        // restarts in each ring. In a ring with an odd count, segment 0 and the
                        // last segment are both color_1.
                        for (int seg = rad[ring] - 1; seg >= 0; seg--)
                        {
                            rad[ring, seg] = seg % 2 == 0 ? color_1 : color_2;
                        }
                    }

                    break;

                case ERadixScrollDirection.Inside:

                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }

                    goto case ERadixScrollDirection.Outside;

                case ERadixScrollDirection.Outside:

                    // The ratio ring/maxRing runs from 0 at ring 0 to 1 at the last ring. A single
                    // ring takes clr_2. Example: with 5 rings, ring 1 gets 0.25.
                    var maxRing = rad.Rings - 1;
                    for (int ring = 0; ring <= maxRing; ring++)
                    {
                        Color color;
                        if (maxRing > 0)
                        {
                            color = ColorTools.Blend(clr_1, clr_2, (double)ring / maxRing);
                        }
                        else
                            color = clr_2;

                        rad.SetRingColor(ring, color);
                    }

                    break;

                case ERadixScrollDirection.SegmentsCW:

                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }
                    goto case ERadixScrollDirection.SegmentsCCW;

                case ERadixScrollDirection.SegmentsCCW:

                    for (int ring = rad.Rings - 1; ring >= 0; ring--)
                    {
                        // A ring with no segments gives maxSeg −1, and neither branch below writes
                        // to it.
                        var maxSeg = rad[ring] - 1;
                        // A ring with one segment takes the start colour clr_2, like the other
                        // gradients. Example: 5 segments put segment 2 at 0.5.
                        if (maxSeg > 0)
                        {
                            for (int seg = 0; seg <= maxSeg; seg++)
                            {
                                Color color = ColorTools.Blend(clr_1, clr_2, (double)seg / maxSeg);

                                rad[ring, seg] = color;
                            }
                        }
                        else if (maxSeg == 0)
                            rad[ring, 0] = clr_2;
                    }

                    break;

                case ERadixScrollDirection.SpiralIn:

                    {
                        var tempColor = clr_1;
                        clr_1 = clr_2;
                        clr_2 = tempColor;
                    }
                    goto case ERadixScrollDirection.SpiralOut;

                case ERadixScrollDirection.SpiralOut:

                    // The points are gathered into a list first, so Count gives the ratio's
                    // denominator before any point is painted. The gradient follows the order
                    // GetPoints yields.
                    var points = rad.GetPoints().ToList();
                    var maxPoint = points.Count - 1;
                    int pointIndex = 0;
                    foreach (var point in points)
                    {
                        Color color;
                        if (maxPoint > 0)
                        {
                            // Ratio from 0 at the first point to 1 at the last, with colours
                            // passed as clr_2, clr_1; a single point takes the start colour clr_1.
                            color = ColorTools.Blend(clr_2, clr_1, (double)pointIndex / maxPoint);
                        }
                        else
                            color = clr_1;

                        rad[point] = color;
                        pointIndex++;
                    }

                    break;

                default:
                    break;
            }


        }

        /// <summary>
        /// 把一个方阵根据样式转变成一个圆环灯
        /// </summary>
        /// <param name="r">待转变的图案对象</param>
        /// <param name="m">待参考的bitmap对象，本图案每一行（一个width）作为一个圆环</param>
        /// <param name="style">对应样式</param>
        public static void FillRadixFromMatrix(Radix r, Matrix m, ERadixFillStyle style)
        {
            if (r == null)
                throw new ArgumentNullException("r");

            if (m == null)
                throw new ArgumentNullException("m");

            if (style != ERadixFillStyle.None)
                r.Empty = false;

            // The matrix height and width both cap how many rings are filled and act as the
            // modulus that wraps segment indices.
            var maxY = m.Rows;
            var maxX = m.Columns;

            // A style with no case leaves r unchanged apart from Empty.
            switch (style)
            {
                case ERadixFillStyle.None:
                    break;

                case ERadixFillStyle.ColumnToRing:
                    // Ring c copies matrix column c, and only the first min(Rings, Columns) rings
                    // change. Segment i reads row i % Rows, so a column shorter than the ring
                    // repeats. Example: with 3 rows, a ring of 8 segments takes rows 0, 1, 2, 0,
                    // 1, 2, 0, 1.
                    var maxCol = Math.Min(r.Rings, maxX);
                    for (int col = 0; col < maxCol; col++)
                    {
                        var ringPointCount = r[col];

                        for (int i = 0; i < ringPointCount; i++)
                        {
                            r[col, i] = m[i % maxY, col];
                        }
                    }
                    break;

                case ERadixFillStyle.RowToRing:
                    // Ring r copies matrix row r, and segment i reads column i % Columns. Columns
                    // beyond the ring's segment count are not read.
                    var maxRow = Math.Min(r.Rings, maxY);
                    for (int row = 0; row < maxRow; row++)
                    {
                        var ringPointCount = r[row];

                        for (int i = 0; i < ringPointCount; i++)
                        {
                            r[row, i] = m[row, i % maxX];
                        }
                    }
                    break;
            }
        }

    }
}
