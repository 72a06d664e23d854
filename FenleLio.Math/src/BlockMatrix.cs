/*
 * Stores a matrix as a jagged grid of LightMatrix blocks and keeps cumulative row and column
 * offsets for locating global positions. DefineMap derives those offsets from block heights down
 * the first block column and block widths along the first block row, then checks the remaining
 * blocks against them. Rows, Columns and Row(i) all depend on the offsets, so DefineMap must run
 * after the blocks are filled. PartitionMatrix cuts a matrix at cumulative break positions into
 * such a grid and defines the map itself.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
namespace FenleLio.Math
{
    public class BlockMatrix
    {
        LightMatrix[][] _data;
        int _iBlocks;
        int _jBlocks;
        int[] _iMap;
        int[] _jMap;
        bool _mapDefined;
        /// <summary>
        /// Blocks start null and the map is undefined, so Rows and Columns cannot be read until
        /// every block is assigned and DefineMap is called.
        /// </summary>
        public BlockMatrix(int blockRows, int blockColumns)
        {
            _iBlocks = blockRows;
            _jBlocks = blockColumns;
            _mapDefined = false;
            _data = new LightMatrix[blockRows][];
            for (int i = 0; i < this._iBlocks; i++)
            {
                _data[i] = new LightMatrix[blockColumns];
            }
        }
        public BlockMatrix(LightMatrix[][] blockMatrix)
        {
            // Keeps the caller's array without copying it, so later changes to it alter this
            // matrix.
            _data = blockMatrix;
            DefineMap();
        }
        public bool DefineMap()
        {
            _iBlocks = _data.Length;
            _jBlocks = _data[0].Length;

            // Kind of a SAT table (summed area table)
            // Map 1 = cumulative rows, Map 2 = cumulative columns
            _iMap = new int[this._iBlocks];
            _jMap = new int[this._jBlocks];
            int rTotal = 0;
            int cTotal = 0;
            for (int i = 0; i < _iBlocks; i++)
            {
                // For example, block heights 3, 3 and 4 give _iMap = [3, 6, 10], so each entry is
                // the exclusive end row of its block row.
                rTotal += _data[i][0].Rows;
                this._iMap[i] = rTotal;
            }
            cTotal = 0;
            for (int j = 0; j < this._jBlocks; ++j)
            {
                cTotal += _data[0][j].Columns;
                _jMap[j] = cTotal;
            }
            // Only blocks outside the first block row and first block column are compared, since
            // those first ones define the map.
            for (int i = 1; i < this._iBlocks; ++i)
            {
                for (int j = 1; j < this._jBlocks; ++j)
                {
                    if (this._iMap[i] - this._iMap[i - 1] != this._data[i][j].Rows)
                    {
                        throw new DataMisalignedException("Inconsistent number of internal rows in BlockMatrix");
                    }
                    if (this._jMap[j] - this._jMap[j - 1] != this._data[i][j].Columns)
                    {
                        throw new DataMisalignedException("Inconsistent number of internal columns in BlockMatrix");
                    }
                }
            }
            this._mapDefined = true;
            return this._mapDefined;
        }
        public double[] Row(int iRow)
        {
            int iInner = -1;
            int jInner = -1;

            // Search for the block row containing the requested row
            int iPrev = 0;
            // Subtracts block heights until the row fits. For example, with heights 3, 3 and 4,
            // iRow 7 becomes 4, then 1, and lands in block row 2 at inner row 1. An out-of-range
            // row leaves iInner at -1, and the indexing below then throws.
            for (int i = 0; i < _iBlocks; ++i)
            {
                int nbRows = _data[i][0].Rows;
                if (iRow < nbRows)
                {
                    iInner = i;
                    jInner = iRow;
                    break;
                }
                iRow -= nbRows;

            }
            double[] res = new double[this.Columns];

            int curIdx = 0;
            for (int i = 0; i < _jBlocks; i++)
            {
                LightMatrix matTemp = _data[iInner][i];
                // Concatenates the same inner row from each block in the block row, left to right.
                matTemp.Row(jInner).CopyTo(res, curIdx);
                curIdx += matTemp.Columns;
            }
            return res;
        }
        // This defines a particular block partitioning of the given square matrix
        // In particular, it will be partitioned into nParts partitions in each
        // direction ( nParts**2 blocks ).
        public static BlockMatrix PartitionMatrix(IMatrix a, int nParts)
        {
            if (!a.IsSquare)
            {
                throw new ArgumentException("This block partitioning assumes a square matrix");
            }
            // The integer stride leaves the remainder to the last strip. For example, 10 rows in 3
            // parts gives breaks [3, 6, 9], which are then changed to [3, 6, 10], yielding blocks
            // of size 3, 3 and 4. The same breaks are used for columns.
            int stride = a.Rows / nParts;
            int[] rowBreaks = new int[nParts];   // Cumulative break positions, used for rows and columns
            for (int i = 0; i < nParts; i++)
            {
                rowBreaks[i] = (i + 1) * stride;
            }
            rowBreaks[nParts - 1] = a.Rows;
            return BlockMatrix.PartitionMatrix(a, rowBreaks, rowBreaks);
        }
        public static BlockMatrix PartitionMatrix(IMatrix a, int[] rowBreaks, int[] colBreaks)
        {
            if (a.Rows != rowBreaks[rowBreaks.Length - 1])
            {
                throw new ArgumentException("Last row break must equal matrix row count to partition entire matrix.");
            }
            if (a.Columns != colBreaks[colBreaks.Length - 1])
            {
                throw new ArgumentException("Last column break must equal matrix column count to partition entire matrix.");
            }
            BlockMatrix res = new BlockMatrix(rowBreaks.Length, colBreaks.Length);
            int rowFrom = 0;
            for(int i = 0; i < rowBreaks.Length; i++)
            {
                // Breaks are exclusive cumulative ends, turned here into inclusive index ranges;
                // each next block starts one past the previous end.
                int rowTo = rowBreaks[i] - 1;
                int colFrom = 0;
                for (int j = 0; j < colBreaks.Length; j++)
                {
                    int colTo = colBreaks[j] - 1;
                    res[i, j] = new LightMatrix(a.Submatrix(rowFrom, rowTo, colFrom, colTo));
                    colFrom = colTo + 1;
                }
                rowFrom = rowTo + 1;
            }
            res.DefineMap();
            return res;
        }
        /// <summary>
        /// The last cumulative offset is the total size.
        /// </summary>
        public int Rows => _iMap[this._iBlocks - 1];

        public int Columns => _jMap[this._jBlocks - 1];

        public int RowBlockCount => this._iBlocks;

        public int ColumnBlockCount => this._jBlocks;

        public LightMatrix this[int iBlock, int jBlock]
        {
            get { return _data[iBlock][jBlock]; }
            set { _data[iBlock][jBlock] = value; }
        }
    }
}
