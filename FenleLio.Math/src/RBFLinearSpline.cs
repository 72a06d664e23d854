/*
 * Linear basis φ(r) = r, plus the static ModX distance helper that the exponential, custom
 * exponential and Gaussian bases also call. Mode 0 returns the distance, and mode k the derivative
 * of the distance along target coordinate k.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Math
{
    public class RBFLinearSpline : IRadialBasisFunction
    {
        public RBFLinearSpline()
        {

        }

        public double SphereOfInfluence
        {
            get { throw new NotImplementedException("This basis function does not have a sphere of influence."); }
        }

        public double BasisFunction(double modX)
        {
            return modX;
        }

        public double BasisFunction(IList<double> source, IList<double> target, int mode = 0)
        {
            // ModX runs before the mode check, so mismatched dimensions are reported first.
            double modX = ModX(source, target);

            if (mode < 0 || mode > source.Count)
            {
                throw new System.ArgumentException("Mode is not in range.");
            }

            if (mode == 0)
            {
                return modX;
            }

            if(modX < MathUtil.EffZero)
            {
                return 0.0;
            }

            // The gradient of r is the unit vector from source to target; e.g. source (0,0) and
            // target (3,4) give r = 5, and mode 1 gives 0.6.
            return (target[mode - 1] - source[mode - 1]) / modX;
        }

        /// <summary>
        /// Euclidean distance √Σ(t_i - s_i)²; two empty lists give 0.
        /// </summary>
        public static double ModX(IList<double> source, IList<double> target)
        {
            if (source.Count != target.Count)
            {
                throw new System.ArgumentException("Source and target have different dimensions.");
            }

            double modX = 0.0;
            for (int i = 0; i < source.Count; i++)
            {
                double x = target[i] - source[i];
                modX += x * x;
            }
            modX = System.Math.Sqrt(modX);
            return modX;
        }
    }
}
