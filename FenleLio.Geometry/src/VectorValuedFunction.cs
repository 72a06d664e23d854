using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Represents a vector valued function
    /// </summary>
    public class VectorValuedFunction : IFunction<Double, Vector3DVal>
    {
        /// <summary>
        /// Holds one scalar distribution per component: 0 for X, 1 for Y, 2 for Z. All three share
        /// the same abscissae.
        /// </summary>
        private ContinuousDistribution[] _v;

        public VectorValuedFunction()
        {
            _v = new ContinuousDistribution[3];

            for (int i = 0; i < 3; i++)
            {
                _v[i] = new ContinuousDistribution();
            }
        }

        public VectorValuedFunction(IEnumerable<double> ts, IEnumerable<Vector3DVal> vals) :
            this()
        {
            // Count() enumerates both sequences once here and again below, so lazy inputs are read
            // twice.
            if (ts.Count() != vals.Count())
            {
                throw new System.ArgumentException("Constructor must be given same number of absicsa and ordinates");
            }
            IEnumerator<Vector3DVal> vE = vals.GetEnumerator();
            foreach (double t in ts)
            {
                // The counts already match, so MoveNext always advances to a matching vector.
                vE.MoveNext();
                AddDataPoint(t, vE.Current);
            }
        }

        /// <summary>
        /// Adds a new data point to the function
        /// </summary>
        public void AddDataPoint(double t, Vector3DVal val)
        {
            // Each component gets the same t, which keeps the three distributions aligned for the
            // bounds and VectorValues.
            _v[0].AddDataPoint(t, val.X);
            _v[1].AddDataPoint(t, val.Y);
            _v[2].AddDataPoint(t, val.Z);
        }

        /// <summary>
        /// Evaluates the given function at the provided value
        /// </summary>
        /// <param name="arg">value at which to evaluate the function</param>
        /// <param name="exraptozero">match previous functionality based on Effective Zero</param>
        /// <param name="clampeff">match internal evaluation using Effective Zero</param>
        public Vector3DVal Evaluate(double arg, bool exraptozero, bool clampeff)
        {
            return new Vector3DVal(_v[0].Evaluate(arg, exraptozero, clampeff), _v[1].Evaluate(arg, exraptozero, clampeff), _v[2].Evaluate(arg, exraptozero, clampeff));
        }

        /// <summary>
        /// Evaluates the given function at the provided value
        /// </summary>
        /// <param name="arg">value at which to evaluate the function</param>
        public Vector3DVal Evaluate(double arg)
        {
            return this.Evaluate(arg, false, false);
        }

        /// <summary>
        /// Gets the lowest argument value of the function
        /// </summary>
        public Double LowerBound
        {
            get
            {
                // The bounds come from the X component alone, which relies on all three components
                // sharing the same abscissae.
                return _v[0].LowerBound;
            }
        }

        /// <summary>
        /// Highest argument value of the function
        /// </summary>
        public Double UpperBound
        {
            get
            {
                return _v[0].UpperBound;
            }
        }

        /// <summary>
        /// Gets the ordered list of argument values represented in the function
        /// </summary>
        public IEnumerable<Double> ArgmentValues
        {
            get { return _v[0].XValues; }
        }

        /// <summary>
        /// Gets a list of function values
        /// </summary>
        public IEnumerable<Vector3DVal> VectorValues
        {
            get
            {
                double[] x = _v[0].YValues;
                double[] y = _v[1].YValues;
                double[] z = _v[2].YValues;
                // The YValues arrays are indexed together, which assumes all three hold the same
                // number of points in the same order.
                for (int i = 0; i < x.Length; i++)
                {
                    yield return new Vector3DVal(x[i], y[i], z[i]);
                }
            }
        }
    }
}
