/*
 * Produces every cell coordinate of a grid with given columns and rows, each as a Point with X as
 * column and Y as row, in one of four orders. The abstract base checks and stores the size, and
 * each subclass supplies its order as an iterator, so every call to GetEnumerator starts a fresh
 * walk. The factory maps an integer order code to one of these classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;



namespace LumosLIB.Kernel.HAL.Matrix
{
    public abstract class AbstractPointEnumerable : IEnumerable<Point>
    {
        private readonly int _colums;
        private readonly int _rows;

        public abstract IEnumerator<Point> GetEnumerator();

        /// <summary>
        /// Both sizes must be at least 1, and zero or negative values throw
        /// ArgumentOutOfRangeException, so a grid always yields at least one point.
        /// </summary>
        protected AbstractPointEnumerable(int col, int rows)
        {
            if (col <= 0) throw new ArgumentOutOfRangeException(nameof(col));
            if (rows <= 0) throw new ArgumentOutOfRangeException(nameof(rows));


            _colums = col;
            _rows = rows;
        }

        public int Columns { get { return _colums; } }
        public int Rows { get { return _rows; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NormalPointEnumerable : AbstractPointEnumerable
    {
        public NormalPointEnumerable(int col, int rows) : base(col, rows)
        {
        }

        public override IEnumerator<Point> GetEnumerator()
        {
            // Goes row by row, left to right: a 3x2 grid gives (0,0) (1,0) (2,0) (0,1) (1,1)
            // (2,1).
            for (var y = 0; y < Rows; y++)
                for (var x = 0; x < Columns; x++)
                    yield return new Point(x, y);
        }
    }

    public class ColumnWiseEnumerable : AbstractPointEnumerable
    {
        public ColumnWiseEnumerable(int col, int rows) : base(col, rows)
        {
        }

        public override IEnumerator<Point> GetEnumerator()
        {
            for (var x = 0; x < Columns; x++)
                for (var y = 0; y < Rows; y++)
                    yield return new Point(x, y);
        }
    }

    public class SnakePointEnumerable : AbstractPointEnumerable
    {
        public SnakePointEnumerable(int col, int rows) : base(col, rows)
        {
        }

        public override IEnumerator<Point> GetEnumerator()
        {
            // Even rows run left to right and odd rows right to left, so consecutive points stay
            // adjacent: a 3x2 grid gives (0,0) (1,0) (2,0) (2,1) (1,1) (0,1).
            for (var y = 0; y < Rows; y++)
                if (y % 2 == 0)
                    for (var x = 0; x < Columns; x++)
                        yield return new Point(x, y);
                else
                    for (var x = Columns - 1; x >= 0; x--)
                        yield return new Point(x, y);
        }
    }

    public class ColumnWiseSnakeEnumerable : AbstractPointEnumerable
    {
        public ColumnWiseSnakeEnumerable(int col, int rows) : base(col, rows)
        {
        }

        public override IEnumerator<Point> GetEnumerator()
        {
            // This is the same zigzag turned on its side: even columns run top to bottom and odd
            // columns bottom to top.
            for (var x = 0; x < Columns; x++)
                if (x % 2 == 0)
                    for (var y = 0; y < Rows; y++)
                        yield return new Point(x, y);
                else
                    for (var y = Rows - 1; y >= 0; y--)
                        yield return new Point(x, y);
        }
    }

    public static class MatrixPointEnumerableFactory
    {
        public static IEnumerable<Point> CreateEnumerable(int ordertype, int columns, int rows)
        {
            // Codes 2, 3 and 4 pick snake, column-wise and column-wise snake order. Every other
            // code, including 0, 1 and negatives, falls back to row-major order.
            switch (ordertype)
            {
                case 2: return new SnakePointEnumerable(columns, rows);
                case 3: return new ColumnWiseEnumerable(columns, rows);
                case 4: return new ColumnWiseSnakeEnumerable(columns, rows);
                default: return new NormalPointEnumerable(columns, rows);
            }
        }
    }
}
