/*
 * Single-row matrix that adds one-index access to its columns and a Count equal to its column
 * count.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class RowVector : Matrix
    {
        #region Constructors

        public RowVector() : base() { }

        public RowVector(int columns)
            : base(1, columns)
        {

        }

        public RowVector(IList<double> data)
            : base(1, data.Count)
        {
            // Copies each value into row 0, keeping its position as the column index.
            for (var i = 0; i < data.Count; i++)
            {
                this[0, i] = data[i];
            }
        }

        #endregion // Constructors


        #region Properties

        public double this[int j]
        {
            get { return this[0, j]; }
            // Writes through the two-index indexer, then raises the persistable state-change
            // notification.
            set
            {
                this[0, j] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        public int Count
        {
            get { return Columns; }
        }

        #endregion // Properties
    }
}
