/*
 * Normal distribution with mean mu and standard deviation sigma. It gives the density, cumulative
 * probability, raw moments and inverse-CDF critical values through the error function and its
 * inverse, and persists both parameters by name.
 */
using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class NormalDistribution : LightWeightPersistableBase, IContinuousProbabilityDistribution
    {
        // default constructor is the standard normal distribution
        public NormalDistribution()
            : base()
        {
            _mu = 0.0;
            _sigma = 1.0;
        }

        public NormalDistribution(double sigma)
            : base()
        {
            _mu = 0.0;
            _sigma = sigma;
        }

        /// <summary>
        /// Note the argument order: sigma first, then mu.
        /// </summary>
        public NormalDistribution(double sigma, double mu)
            : base()
        {
            _mu = mu;
            _sigma = sigma;
        }


        #region Data Members

        // standard deviation
        private double _sigma;
        // mean
        private double _mu;

        #endregion // Data Members


        #region Properties

        public double Sigma
        {
            get { return _sigma; }
            set { _sigma = value; }
        }
        public double Mu
        {
            get { return _mu; }
            set { _mu = value; }
        }
        #endregion // Properties


        #region IStatistics Members

        public double Mean
        {
            get { return _mu; }
        }

        public double Variance
        {
            get { return (_sigma * _sigma); }
        }

        #endregion


        #region IContinuousDistribution Members

        public double EvaluateCumulative(double x)
        {
            // CDF through erf. At x = mu the erf argument is 0 and the result is 0.5; at mu +
            // sigma the result is about 0.841.
            return 0.5 * (1 + SpecialFunctions.Erf((x - _mu) / _sigma / System.Math.Sqrt(2))); // measured from mean
        }

        public virtual double GetProbabilityOfRange(double loValue, double hiValue)
        {
            // Probability of falling between the two values; passing them in reverse order gives
            // the negative.
            return this.EvaluateCumulative(hiValue) - this.EvaluateCumulative(loValue);
        }

        #endregion


        #region IContinuousProbabilityDistribution Members

        public double M0
        {
            get { return 1.0; }
        }

        public double M1
        {
            get { return _mu; }
        }

        public double M2
        {
            // Second raw moment E[X²] = mu² + sigma²; mu 1 and sigma 2 give 5.
            get { return _mu * _mu + _sigma * _sigma; }
        }

        public double Evaluate(double x)
        {
            // The density peaks at x = mu with 1/(sigma·√(2π)), about 0.399 when sigma is 1.
            return (1.0 / this._sigma / System.Math.Sqrt(2.0 * System.Math.PI) * System.Math.Exp(-System.Math.Pow(x - this._mu, 2) / (this._sigma * this._sigma * 2.0)));
        }

        public double LowerBound
        {
            get { return Double.NegativeInfinity; }
        }

        public double UpperBound
        {
            get { return Double.PositiveInfinity; }
        }

        #endregion // IContinuousProbabilityDistribution Members


        #region ICDFInverse Members

        private double CDFInv(double p)
        {
            // Inverse CDF: p 0.5 gives mu, and p 0.975 gives about mu + 1.96·sigma.
            return this._mu + this._sigma * System.Math.Sqrt(2) * SpecialFunctions.ErfInv(2.0 * p - 1.0);
        }

        public double CriticalValueLeftOneSided(double P)
        {
            return this.CDFInv(P);
        }

        public double CriticalValueRightOneSided(double P)
        {
            // Value exceeded with probability P; P 0.05 gives about 1.645 for the standard normal.
            return this.CDFInv(1.0 - P);
        }

        public double CriticalValueLeftTwoSided(double P)
        {
            // P is split between both tails, so P 0.05 gives about -1.96 here and about +1.96 from
            // the right-sided version.
            return this.CriticalValueLeftOneSided(P * 0.5);
        }

        public double CriticalValueRightTwoSided(double P)
        {
            return this.CriticalValueRightOneSided(P * 0.5);
        }

        #endregion // ICDFInverse

        #region ILightWeightPersistable Members

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("mu", this._mu);
            writer.WriteValue("sigma", this._sigma);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double value;
            // A missing key leaves the value set by the constructor.
            if (reader.ReadValue("mu", out value))
            {
                this._mu = value;
            }
            if (reader.ReadValue("sigma", out value))
            {
                this._sigma = value;
            }
        }

        #endregion // ILightWeightPersistable Members
    }
}
