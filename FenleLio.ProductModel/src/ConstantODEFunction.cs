using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A persistable class implementing IODEFunction for a constant function.
    /// </summary>
    public class ConstantODEFunction : PersistableBase, IODEFunction
    {
        private double _constant;
        /// <summary>
        /// The default constructor.
        /// </summary>
        public ConstantODEFunction()
        {
            _constant = 0.0;
        }
        /// <summary>
        /// Create with a known value.
        /// </summary>
        public ConstantODEFunction(double constant)
            : this()
        {
            _constant = constant;
        }

        #region IFunction implementation
        /// <summary>
        /// The actual function implementation.
        /// </summary>
        public double Evaluate(double arg)
        {
            return _constant;
        }
        #endregion

        #region IMathematicalODEFunction implementation
        /// <summary>
        /// Evaluate the function's value and its derivatives.
        /// </summary>
        public double Evaluate(double time, out double firstDerivative, out double integralFrom0)
        {
            firstDerivative = 0;
            // Exact integral of a constant from 0 to time; for example, a constant of 2 at time 3
            // gives 6.
            integralFrom0 = _constant*time;
            return Evaluate(time);
        }
        /// <summary>
        /// Fetch the constant value.
        /// </summary>
        public double Constant
        {
            get { return _constant; }
        }

        /// <summary>
        /// The lower bound of the domain for which the function is defined.
        /// </summary>
        public double LowerBound
        {
            get { return Double.NegativeInfinity; }
        }
        /// <summary>
        /// The upper bound of the domain for which the function is defined.
        /// </summary>
        public double UpperBound
        {
            get { return Double.PositiveInfinity; }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Deserializes any local simple type members.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // The starting value is overwritten by the out parameter; only a successful read
            // changes the constant.
            double d = Double.NaN;
            if (reader.ReadValue("constant", out d))
                _constant = d;
        }
        /// <summary>
        /// Overrides SerializeSimpleTypeMembers to write local simple types.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("constant", _constant);
        }
        #endregion
    }
}
