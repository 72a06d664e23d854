/*
 * Wraps a value of type T produced on demand by an optional evaluator delegate. It also carries
 * flags for whether the value varies with time or position, and an optional set of state variable
 * descriptors. Reading Value calls the evaluator every time, so nothing is cached. GetDescriptor
 * hands out new descriptors renamed with a caller prefix.
 */
using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class Element<T> : IElement<T>
    {
        #region Member Variables
        private bool _isTimeDependent;
        private bool _isPositionDependent;
        private ElementEvaluator<T> _evaluator;
        private IStateVariableDescriptor[] _descriptors;
        #endregion
        #region Constructors
        public Element()
        {
            _isTimeDependent = false;
            _isPositionDependent = false;
            _evaluator = null;
            _descriptors = null;
        }

        public Element(bool isTimeDependent, bool isPositionDependent, ElementEvaluator<T> evaluator)
        {
            _isTimeDependent = isTimeDependent;
            _isPositionDependent = isPositionDependent;
            _evaluator = evaluator;
            _descriptors = null;
        }

        public Element(bool isTimeDependent, bool isPositionDependent, ElementEvaluator<T> evaluator, IStateVariableDescriptor[] descriptors)
        {
            _isTimeDependent = isTimeDependent;
            _isPositionDependent = isPositionDependent;
            _evaluator = evaluator;
            // Each supplied descriptor is cloned through ICloneable, so later changes to the
            // caller's descriptors do not reach this element.
            this._descriptors = new StateVariableDescriptor[descriptors.Length];
            for (int i = 0; i < descriptors.Length; i++)
                this._descriptors[i] = ((ICloneable)descriptors[i]).Clone() as IStateVariableDescriptor;
        }

        public Element(Element<T> other)
        {
            _isTimeDependent = other.IsTimeDependent;
            _isPositionDependent = other.IsPositionDependent;
            _evaluator = other._evaluator;
            // Array.Clone copies only the array, so both elements share the same descriptor
            // objects; the evaluator delegate is shared as well.
            _descriptors = other._descriptors == null ? null : (IStateVariableDescriptor[]) other._descriptors.Clone();
        }
        #endregion

        #region Implementation of IElement<T>
        public bool IsTimeDependent
        {
            get { return _isTimeDependent; }
        }

        public bool IsPositionDependent
        {
            get { return _isPositionDependent; }
        }

        public bool IsConstant
        {
            // True only when both flags are false; whether an evaluator is set plays no part.
            get { return (!_isPositionDependent && !_isTimeDependent); }
        }

        public T Value
        {
            get
            {
                // Without an evaluator the result is default(T), for example 0.0 for double or
                // null for a reference type.
                if (_evaluator != null)
                    return _evaluator();
                return default(T);
            }
        }
        /// <summary>
        /// Non-generic access boxes the same result, so it also calls the evaluator.
        /// </summary>
        object IElement.Value { get { return Value; } }

        public IStateVariableDescriptor[] GetDescriptor(string prefix)
        {
            if (_descriptors == null) return null;

            IStateVariableDescriptor[] retval = new StateVariableDescriptor[_descriptors.Length];
            for (int i = 0; i < _descriptors.Length; i++)
            {
                // Each name becomes the prefix followed by the stored name; prefix "Hull." and
                // name "Heave" give "Hull.Heave". Extent and units are carried over, and the last
                // argument is passed as null.
                retval[i] = new StateVariableDescriptor(prefix
                    + ((IVariableDescriptor)_descriptors[i]).Name,
                    _descriptors[i].Extent,
                    _descriptors[i].UnitsAttribute,
                    null);
            }
            return retval;
        }
        #endregion
    }
}
