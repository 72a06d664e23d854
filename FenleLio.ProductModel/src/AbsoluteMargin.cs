/*
 * Implements a fixed additive margin. The stored amount is returned unchanged as the margin and is
 * added to any base value: with a margin of 2.5, EvaluateMargin(10) gives 2.5 and Evaluate(10)
 * gives 12.5. The amount starts at zero unless a constructor supplies it, and it is persisted as
 * the simple value "margin".
 */
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class AbsoluteMargin : PersistableBase, IMargin
    {
        #region Protected members

        protected double _margin;

        #endregion // Protected Members

        #region Constructors

        public AbsoluteMargin()
        {
            _margin = 0.0;
        }

        public AbsoluteMargin(double margin)
        {
            _margin = margin;
        }

        #endregion // Constructors

        #region IMargin Members

        /// <summary>
        /// Unlike the constructors, this replaces the amount and then raises the
        /// persistable-state-changed notification, so listeners learn of the new value.
        /// </summary>
        public virtual void SetCanonical(double margin)
        {
            _margin = margin;
            this.RaiseNotifyPersistableStateChanged();
        }

        public virtual double Margin
        {
            get { return _margin; }
        }

        /// <summary>
        /// The base value is ignored, so the margin does not scale with it.
        /// </summary>
        public virtual double EvaluateMargin(double baseValue)
        {
            return _margin;
        }

        #endregion

        #region IMargin Members


        public virtual double Evaluate(double baseValue)
        {
            return baseValue + _margin;
        }

        #endregion

        #region IPersistable Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The field is read only after the base members, which mirrors the order used when
            // writing.
            reader.ReadValue("margin", out _margin);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("margin", _margin);
        }

        #endregion
    }
}
