/*
 * Holds an ordered list of data values together with a spacing delta and a start value, as for
 * samples taken at regular steps. Items can be appended one at a time, or as a block from another
 * sequence that has the same delta.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class Sequence<Tdata, Tdelta> : ISequence<Tdata, Tdelta>
    {
        #region Constructors

        /// <summary>
        /// StartValue keeps the default of Tdelta when it is not given.
        /// </summary>
        public Sequence(Tdelta delta)
        {
            this._data = new List<Tdata>();
            this._delta = delta;
        }

        public Sequence(Tdelta delta, Tdelta startValue)
        {
            this._data = new List<Tdata>();
            this._delta = delta;
            this._startValue = startValue;
        }

        public Sequence(ICollection<Tdata> data, Tdelta delta)
        {
            // Copies the collection, so later changes to it are not seen by this sequence.
            this._data = new List<Tdata>(data);
            this._delta = delta;
        }

        public Sequence(ICollection<Tdata> data, Tdelta delta, Tdelta startValue)
        {
            this._data = new List<Tdata>(data);
            this._delta = delta;
            this._startValue = startValue;
        }

        public Sequence(ISequence<Tdata, Tdelta> sequence)
        {
            // Copies the items, delta and start value of another sequence.
            this._data = new List<Tdata>(sequence);
            this._delta = sequence.Delta;
            this._startValue = sequence.StartValue;
        }

        #endregion


        #region Data Members

        List<Tdata> _data;
        Tdelta _delta;
        Tdelta _startValue;

        #endregion // Data Members


        #region Properties

        public Tdata this[int index]
        {
            // Read-only; an index outside 0..Count-1 throws from the underlying list.
            get { return _data[index]; }
        }

        public Tdelta StartValue
        {
            get { return _startValue; }
        }

        public Tdelta Delta
        {
            get { return _delta; }
        }

        public int Count
        {
            get { return _data.Count; }
        }

        #endregion // Properties

        #region Methods

        public void Add(Tdata item)
        {
            _data.Add(item);
        }

        public void AddRange(ISequence<Tdata, Tdelta> sequence)
        {
            // Deltas are compared with Equals. Start values are not compared, so the added items
            // simply follow the existing ones.
            if (!this._delta.Equals(sequence.Delta))
            {
                throw new ArgumentException("The delta of the sequence to be added must be the same as the delta of this sequence");
            }

            _data.AddRange(sequence);
        }

        #endregion // Methods


        #region IEnumerable<Tdata> Members

        public IEnumerator<Tdata> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
