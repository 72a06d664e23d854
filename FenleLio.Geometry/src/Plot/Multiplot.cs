/*
 * Holds a fixed grid of plots under one title, with each plot addressed by row and column.
 */
using System;

namespace FenleLio.Geometry.Plot
{
    public class Multiplot : IMultiplot
    {
        private int _nRows;
        private int _nCols;
        private string _title;
        private IPlot[,] _data;

        /// <summary>
        /// Rejects grids smaller than 1x1; every cell starts null until it is assigned through the
        /// indexer.
        /// </summary>
        public Multiplot(int nRows, int nColumns, string title)
        {
            if (nRows < 1 || nColumns < 1)
            {
                throw new ArgumentException("Number of rows and columns must be at least 1 in MultiplotData.");
            }

            _nRows = nRows;
            _nCols = nColumns;
            _title = title;
            _data = new IPlot[_nRows, nColumns];
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public int Rows
        {
            get { return _nRows; }
        }

        public int Columns
        {
            get { return _nCols; }
        }

        /// <summary>
        /// Indices are zero-based, row first and then column; values outside the grid make the
        /// array access throw.
        /// </summary>
        public IPlot this[int i, int j]
        {
            get { return _data[i, j]; }
            set { _data[i, j] = value; }
        }
    }
}
