/*
 * Holds a speed-keyed table of force and coefficient pairs for one drag component, along with a
 * similitude number and type. Force and coefficient queries are handed to the table's spline
 * interpolation. Edits to the table reach this object's listeners because its state-changed event
 * is forwarded; the constructor, the DragData setter and compound deserialization each move that
 * subscription onto whichever table is current. Add checks a pair before inserting or replacing it
 * by speed. The similitude settings persist as simple members and the table as one nested
 * instance, and each override calls the base first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class DragComponentImpl : PersistableBase
    {
        /// <summary>
        /// Speed-keyed table behind every query; derived classes in this assembly also call its
        /// interpolation and extrapolation methods directly.
        /// </summary>
        internal DragInterpolation _dragData;
        /// <summary>
        /// Derived constructors and DeserializeSimpleTypeMembers write this field directly, so the
        /// setter's positive-value check applies only to assignments made through the property.
        /// </summary>
        protected double _similitudeNumber;
        protected SimilitudeType _similitudeType;

        /// <summary>
        /// Starts with an empty table that is already subscribed, so the very first edit raises
        /// this object's state-changed event.
        /// </summary>
        public DragComponentImpl()
        {
            _dragData = new DragInterpolation();
            _dragData.PersistableStateChanged += DragComponentImplPersistableStateChanged;
        }

        /// <summary>
        /// Re-raises the table's state change as this object's own, so edits made through Add,
        /// Remove or Clear show up on this component.
        /// </summary>
        private void DragComponentImplPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// The similitude number - i.e. Froude Number - that defines the similitude model used
        /// when exec'ing a simulation with this drag method.
        /// </summary>
        public double SimilitudeNumber
        {
            get => _similitudeNumber;
            set
            {
                // Zero and negative values throw before the field changes, so a failed set keeps
                // the old number and raises no notification.
                if (value <= 0.0) throw new ArgumentOutOfRangeException("SimilitudeNumber", "SimilitudeNumber must be greater than zero.");
                _similitudeNumber = value;
                RaiseNotifyPersistablePropertyChanged("SimilitudeNumber");
            }
        }

        /// <summary>
        /// Defines the similitude type to use on this external resistance model when exec'ing
        /// a simulation.
        /// </summary>
        public SimilitudeType SimilitudeType
        {
            get => _similitudeType;
            set
            {
                _similitudeType = value;
                RaiseNotifyPersistablePropertyChanged("SimilitudeType");
            }
        }

        public DragInterpolation DragData
        {
            get => _dragData;
            set
            {
                // The subscription moves from the old table to the new one, so later edits keep
                // raising this object's state-changed event.
                if (_dragData != null) _dragData.PersistableStateChanged -= DragComponentImplPersistableStateChanged;
                _dragData = value;
                if (_dragData != null) _dragData.PersistableStateChanged += DragComponentImplPersistableStateChanged;
                RaiseNotifyPersistablePropertyChanged("DragData");
            }
        }

        /// <summary>
        /// Inserts or replaces the pair for a speed; a speed already present is overwritten instead
        /// of throwing as the table's own Add would.
        /// </summary>
        public void Add(double speed, ForceCoefficientPair dragData)
        {
            // A pair made with the parameterless constructor has NaN in both fields, so it is
            // rejected here.
            if (double.IsNaN(dragData.Force)) throw new System.NotFiniteNumberException("The parameter dragData must have both the Force and Coefficient parameters defined by the user");
            if (double.IsNaN(dragData.Coefficient)) throw new System.NotFiniteNumberException("The parameter dragData must have both the Force and Coefficient parameters defined by the user");

            // Both fields zero or both non-zero, as judged by MathUtil.IsZero, are accepted: (0,
            // 0) passes, while (0, 0.3) or (12, 0) throws.
            if ((FenleLio.Framework.MathUtil.IsZero(dragData.Force) && !FenleLio.Framework.MathUtil.IsZero(dragData.Coefficient)) 
                || (FenleLio.Framework.MathUtil.IsZero(dragData.Coefficient) && !FenleLio.Framework.MathUtil.IsZero(dragData.Force)))
            {

                throw new System.ArgumentException("The parameter dragData cannot have only one of its Force and Coefficient properties set to zero");
            }

            // Both branches make the table raise its state-changed event, which this object then
            // forwards.
            if (_dragData.ContainsKey(speed))
            {
                _dragData[speed] = dragData;
            }
            else
            {
                _dragData.Add(speed, dragData);
            }
        }

        public bool Remove(double speed)
        {
            // Returns false for an absent speed; the table raises its state change only when an
            // entry is actually removed.
            return _dragData.ContainsKey(speed) && _dragData.Remove(speed);
        }

        public void Clear()
        {
            // The table also drops its built splines and raises its state-changed event.
            _dragData.Clear();
        }

        /// <summary>
        /// Scans every key for the smallest and largest speed and reports whether the velocity lies
        /// between them, ends included. With keys 2, 5 and 9, a velocity of 9 gives true and 9.5
        /// gives false. An empty table leaves min at +infinity and max at -infinity, so every
        /// velocity gives false.
        /// </summary>
        public bool DataRange(double velocity, bool allowExtrapolation = true)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            foreach (double v in _dragData.Keys)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }

            double tol = 0.0; // This seems odd, but we match seakeeping's implementation
            if (velocity >= min - tol && velocity <= max + tol)
                return true;

            return false;
        }

        /// <summary>
        /// Reports the key range widened by a tenth of its span on each side: with keys 2 and 12
        /// the span is 10, so the message shows 1 and 13. An empty table makes both printed bounds
        /// infinite.
        /// </summary>
        public string DataRangeErrorMessage(double velocity)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            foreach (double v in _dragData.Keys)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }

            double range = max - min;
            double tol = 0.1 * range;

            return string.Format("Min Velocity = {0}, Max Velocity = {1}, Requested Velocity = {2}", min - tol, max + tol, velocity);
        }
        
        /// <summary>
        /// The drag force at the speed, interpolated in the table with splines of the given
        /// degree; the sign of the velocity is dropped.
        /// </summary>
        public virtual double ComputeDragForce(uint interpDegree, double velocity)
        {
            // The table multiplies by the sign of the speed it receives, which is never negative
            // here, so the result is never mirrored and a velocity of zero gives zero. A degree
            // above int.MaxValue makes Convert.ToInt32 throw OverflowException.
            return _dragData.InterpolateDrag(Convert.ToInt32(interpDegree), Math.Abs(velocity));
        }

        /// <summary>
        /// The drag coefficient at the speed, interpolated in the table with splines of the given
        /// degree; the sign of the velocity is dropped.
        /// </summary>
        public virtual double ComputeDragCoefficient(uint interpDegree, double velocity)
        {
            // Same path as ComputeDragForce, but evaluated on the coefficient spline, which is
            // built without the end conditions the force spline uses for degree 2 and up.
            return _dragData.InterpolateDragCoefficient(Convert.ToInt32(interpDegree), Math.Abs(velocity));
        }

        public virtual int Count => _dragData.Count;

        /// <summary>
        /// Walks the sorted keys, so index 0 is the lowest speed. Each call costs time in
        /// proportion to the index, and an index at or past Count makes First throw.
        /// </summary>
        public virtual Tuple<double, ForceCoefficientPair> this[int index]
        {
            get
            {
                double k = this._dragData.Keys.Skip(index).First<double>();
                return new Tuple<double, ForceCoefficientPair>( k, _dragData[k]);
            }
        }

        #region Persistence
        /// <summary>
        /// Each value is taken only when the reader finds it, so a missing entry keeps the
        /// constructor's value; no property-changed notification is raised here.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double parseddouble = 0.0;
            if (reader.ReadValue("similitudeNumber", out parseddouble))
                _similitudeNumber = parseddouble;
            SimilitudeType st = SimilitudeType.Froude;
            if (reader.ReadValue("similitudeType", out st))
                _similitudeType = st;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable piecewiseinst;
            // The loaded table takes over the state-changed subscription made in the
            // constructor.
            if (reader.ReadAndCreateInstance("DragInterpolation", out piecewiseinst))
            {
                if (_dragData != null) _dragData.PersistableStateChanged -= DragComponentImplPersistableStateChanged;
                // A created instance of any other type makes this cast throw InvalidCastException.
                _dragData = (DragInterpolation)piecewiseinst;
                if (_dragData != null) _dragData.PersistableStateChanged += DragComponentImplPersistableStateChanged;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("similitudeNumber", _similitudeNumber);
            writer.WriteValue("similitudeType", _similitudeType);
        }

        /// <summary>
        /// The name written here is the one DeserializeCompoundTypeMembers reads back.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("DragInterpolation", _dragData);
        }

        #endregion
    }
}
