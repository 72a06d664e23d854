/*
 * Base for ODE functions that wrap another function: evaluation and both bounds are forwarded to
 * the inner function. The inner function's persistable-state-changed event is re-raised as this
 * object's own, so changes inside it reach this object's listeners. The inner function is saved as
 * a compound member, and on reading it is recreated and subscribed to again.
 */
using System;
using FenleLio.Framework;
using THMath = FenleLio.Math;

namespace FenleLio.ProductModel
{
    public abstract class ODEFunctionWrapper : PersistableBase, IODEFunction
    {
        private IODEFunction _innerFunction;

        /// <summary>
        /// Evaluations and bounds throw NullReferenceException until DeserializeCompoundTypeMembers
        /// supplies an inner function.
        /// </summary>
        public ODEFunctionWrapper()
        {
            _innerFunction = null;
        }

        public ODEFunctionWrapper(IODEFunction innerFunction)
        {
            _innerFunction = innerFunction;
            // A null innerFunction throws NullReferenceException here.
            _innerFunction.PersistableStateChanged += new EventHandler(_innerFunction_PersistableStateChanged);
        }

        private void _innerFunction_PersistableStateChanged(object sender, EventArgs e)
        {
            this.RaiseNotifyPersistableStateChanged();
        }

        public IODEFunction InnerFunction
        {
            get { return _innerFunction; }
        }

        public virtual double Evaluate(double time, out double firstDerivative, out double integralFrom0)
        {
            return _innerFunction.Evaluate(time, out firstDerivative, out integralFrom0);
        }

        public virtual double Evaluate(double arg)
        {
            return _innerFunction.Evaluate(arg);
        }

        public virtual double LowerBound
        {
            get { return _innerFunction.LowerBound; }
        }

        public virtual double UpperBound
        {
            get { return _innerFunction.UpperBound; }
        }

        #region IFenleLioSimpleAndCompoundTypeSerialization Members

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("InnerFunction", _innerFunction);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable innerFunction = null;
            if (reader.ReadAndCreateInstance("InnerFunction", out innerFunction))
            {
                // The created instance must implement IODEFunction; otherwise the cast gives null
                // and the subscription throws. If nothing is read, the earlier inner function
                // stays.
                _innerFunction = innerFunction as IODEFunction;
                _innerFunction.PersistableStateChanged += new EventHandler(_innerFunction_PersistableStateChanged);
            }
        }

        #endregion
    }
}
