/*
 * Stores a polynomial blossom as a triangular array of range-point coefficients over a simplex
 * domain and a knot net, and evaluates it by repeated reduction. Evaluate, DiagonalEvaluate and
 * PartialEvaluate first copy the blossom. They then call CombineCoefficients once per argument,
 * building a new Blossom one degree lower each time while keeping the original domain and knot
 * net, so CombineCoefficients is only ever called on copies, never on this instance.
 * GetPartialCoordinates and GetDiagonalCoordinates work the other way, building up scalar weights
 * one degree at a time with WeightCoordinates, which takes barycentric coordinates from a Domain
 * built on the knot net. Coefficients are cloned on the way in and out through SetCoefficient,
 * GetCoefficient and the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    [NoAutoRoundTripTest]
    public partial class Blossom<TDomainPt, TRangePt> : LightWeightPersistableBase, IEnumerable<TRangePt>
        where TDomainPt : IControlPoint<TDomainPt>, new()
        where TRangePt : IControlPoint<TRangePt>, new()
    {
        /// <summary>
        /// Sets up a degree-0 blossom with no domain, knot net or coefficients; the dimension comes
        /// from a default-constructed domain point. The other constructors chain here and then
        /// overwrite these fields.
        /// </summary>
        public Blossom()
        {
            _domainPrototype = new TDomainPt();
            _rangeProtype = new TRangePt();
            _dimension = _domainPrototype.Dimension;
            _degree = 0;
            _domain = null;
            _knotNet = null;
            _coefficients = null;
            _multiIndex = MultiIndex.FirstIndex(_dimension, _degree);
        }

        /// <summary>
        /// Builds an empty blossom over the simplex spanned by basisPts, which must hold dimension
        /// + 1 points (see GetStandardBasis). The coefficient array is sized for the dimension and
        /// degree and is filled later through SetCoefficient.
        /// </summary>
        public Blossom(IList<TDomainPt> basisPts, int degree)
            : this()
        {
            _degree = degree;
            _domain = new Domain<TDomainPt>(basisPts);
            _dimension = _domain.Dimension;
            // degree of knot net is same as Bezier curve - we always need to track derivatives
            _knotNet = new KnotNet<TDomainPt>(degree);
            _coefficients = new TriArray<TRangePt>(_dimension, _degree);
            _multiIndex = MultiIndex.FirstIndex(_dimension, _degree);
        }

        /// <summary>
        /// Wraps a flat coefficient list in a TriArray of the domain's dimension and the given
        /// degree, then defers to the TriArray overload, which does the checks.
        /// </summary>
        public Blossom(IDomain<TDomainPt> domain, int degree, KnotNet<TDomainPt> knotNet, IList<TRangePt> coefficients)
            : this(domain, degree, knotNet, new TriArray<TRangePt>(domain.Dimension, degree, coefficients))
        {
        }

        public Blossom(IDomain<TDomainPt> domain, int degree, KnotNet<TDomainPt> knotNet, TriArray<TRangePt> coefficients)
            : this()
        {
            _degree = degree;
            _dimension = domain.Dimension;
            // A knot net of higher degree than the blossom is accepted; the reduced blossoms built
            // by PartialEvaluate and DiagonalEvaluate rely on this, since their degree drops while
            // they keep the original knot net.
            if (knotNet.Degree < degree)
            {
                throw new ArgumentException("The provided knot net is of lower degree than specified for the blossom");
            }
            // The count must equal MathUtil.Combinations(degree + dimension, degree); read as a
            // binomial count, dimension 1 with degree 3 needs 4 coefficients, and dimension 2 with
            // degree 2 needs 6.
            if (coefficients.Count != MathUtil.Combinations(_degree+_dimension,_degree))
            {
                throw new ArgumentException("List of coefficients must be degree + 1 in length", "coefficients");
            }
            // Domain, knot net and coefficients are each passed to a constructor of their own type
            // rather than stored as the caller's objects.
            _domain = new Domain<TDomainPt>(domain);
            _knotNet = new KnotNet<TDomainPt>(knotNet);
            _coefficients = new TriArray<TRangePt>(coefficients);
        }

        /// <summary>
        /// Copy constructor, used by every evaluation method before it starts reducing.
        /// </summary>
        public Blossom(Blossom<TDomainPt, TRangePt> other)
            : this()
        {
            _degree = other._degree;
            _dimension = other._dimension;
            _domain = new Domain<TDomainPt>((IDomain<TDomainPt>)other._domain);
            _knotNet = new KnotNet<TDomainPt>(other._knotNet);
            _coefficients = new TriArray<TRangePt>(other._coefficients);
        }

        /// <summary>
        /// Returns dimension + 1 points: the origin followed by one unit point per axis, so for
        /// dimension 2 it gives (0,0), (1,0) and (0,1), a set the basisPts constructor accepts.
        /// </summary>
        public static IList<TDomainPt> GetStandardBasis()
        {
            TDomainPt prototype = new TDomainPt();
            TDomainPt[] basis = new TDomainPt[prototype.Dimension+1];
            double[] rangeValues = new double[prototype.Dimension];
            rangeValues.Initialize();

            // The origin goes first; the loop then fills the unit point for each axis.
            basis[0] = prototype.SetRangeValues(rangeValues);
            for (int i = 0; i < prototype.Dimension; ++i)
            {
                // One scratch array is reused: entry i is set to 1 for this point and put back to
                // 0 before the next axis.
                rangeValues[i] = 1.0;
                basis[i+1] = prototype.SetRangeValues(rangeValues);
                rangeValues[i] = 0.0;
            }
            return basis;
        }

        public int Degree { get { return _degree; } }
        public int Count { get { return _coefficients.Count; } }

        /// <summary>
        /// Stores a clone of the given point rather than the caller's instance.
        /// </summary>
        public void SetCoefficient(MultiIndex multiIndex, TRangePt coefficient)
        {
            _coefficients[multiIndex] = (TRangePt)coefficient.Clone();
        }

        /// <summary>
        /// Returns a clone, so the caller cannot alter the stored coefficient through the result.
        /// </summary>
        public TRangePt GetCoefficient(MultiIndex multiIndex)
        {
            return (TRangePt)_coefficients[multiIndex].Clone();
        }

        public void SetKnot(int k, int l, TDomainPt knotValue)
        {
            _knotNet.SetKnot(k, l, knotValue);
        }

        /// <summary>
        /// Sets knot (k, l) to knotValue for each l from 0 to the knot net's degree minus 1.
        /// </summary>
        public void SetDomainElement(int k, TDomainPt knotValue)
        {
            for (int i = 0; i <_knotNet.Degree; ++i)
            {
                _knotNet.SetKnot(k,i, knotValue);
            }
        }

        /// <summary>
        /// Needs exactly degree arguments: each one lowers the degree by one in PartialEvaluate, so
        /// the result is a degree-0 blossom whose single coefficient, at index 0, is the value.
        /// </summary>
        public TRangePt Evaluate(IList<TDomainPt> args)
        {
            if (args.Count != _degree)
            {
                throw new System.ArgumentException("Number of domain points is not equal to the degree.", "args");
            }
            return PartialEvaluate(args)._coefficients[0];
        }

        /// <summary>
        /// Reduces a copy degree times with the same point, which gives the blossom's value with
        /// every argument equal to knotValue.
        /// </summary>
        public TRangePt DiagonalEvaluate(TDomainPt knotValue)
        {
            Blossom<TDomainPt, TRangePt> diagonalBlossom = new Blossom<TDomainPt, TRangePt>(this);
            for (int i = 0; i < _degree; ++i)
            {
                TriArray<TRangePt> coefficients = diagonalBlossom.CombineCoefficients(knotValue);
                // The next degree is read from the array CombineCoefficients returns rather than
                // counted down here.
                int degree = coefficients.Degree;
                diagonalBlossom = new Blossom<TDomainPt, TRangePt>(_domain, degree, _knotNet, coefficients);
            }

            return diagonalBlossom._coefficients[0];
        }

        /// <summary>
        /// Applies the knot values in order, each lowering the degree by one. With fewer values
        /// than the degree the result is a blossom of the remaining degree, and with none it is a
        /// copy of this one.
        /// </summary>
        public Blossom<TDomainPt, TRangePt> PartialEvaluate(IEnumerable<TDomainPt> knotValues)
        {
            Blossom<TDomainPt, TRangePt> other = new Blossom<TDomainPt, TRangePt>(this);
            foreach (TDomainPt knotValue in knotValues)
            {
                int degree = other._degree-1;
                // Each step builds a fresh Blossom from this blossom's domain and knot net, so the
                // constructor checks run again and the combined array must hold the coefficient
                // count for the lower degree.
                other = new Blossom<TDomainPt, TRangePt>(_domain, degree, _knotNet, other.CombineCoefficients(knotValue));
            }
            return other;
        }

        public TriArray<double> GetPartialCoordinates(IList<TDomainPt> args)
        {
            // WeightCoordinates looks up a knot-net evaluation basis for every index of the
            // current degree, so at most knot-net-degree weightings are allowed.
            if (args.Count > _knotNet.Degree)
            {
                throw new ArgumentException("Number of knot values in args cannot exceed the degree of the blossom's knot net.");
            }
            // Starts from a degree-0 array holding the single weight 1; each argument raises its
            // degree by one, so k arguments yield a degree-k array of weights.
            TriArray<double> coordinates = new TriArray<double>(_dimension,0);
            coordinates[0] = 1.0;
            for (int i = 1; i <= args.Count; ++i)
            {
                coordinates = WeightCoordinates(args[i - 1], coordinates);
            }
            return coordinates;
        }

        /// <summary>
        /// Same as GetPartialCoordinates with knotValue repeated once per degree of the knot net.
        /// </summary>
        public TriArray<double> GetDiagonalCoordinates(TDomainPt knotValue)
        {
            TriArray<double> coordinates = new TriArray<double>(_dimension, 0);
            coordinates[0] = 1.0;
            // Applies knotNet.Degree weightings.
            for (int i = 1; i <= _knotNet.Degree; ++i)
            {
                coordinates = WeightCoordinates(knotValue, coordinates);
            }
            return coordinates;
        }

        /// <summary>
        /// Walks the multi-indices of this blossom's dimension and degree from FirstIndex until
        /// IsLastIndex.
        /// </summary>
        public IEnumerable<MultiIndex> GetMultiIndexEnumerator()
        {
            MultiIndex index = MultiIndex.FirstIndex(_dimension, _degree);
            while (true)
            {
                // Yields a copy because index itself is advanced in place by NextIndex.
                yield return new MultiIndex(index);
                if (index.IsLastIndex)
                {
                    yield break;
                }
                else
                {
                    index.NextIndex();
                }
            }
        }

        /// <summary>
        /// Raises a weight array by one degree. For each index of the current degree it builds a
        /// Domain on the knot-net points chosen by that index and takes the barycentric coordinates
        /// of x in it. It then adds each coordinate times the current weight to the entry at
        /// index.PlusE(i).
        /// </summary>
        private TriArray<double> WeightCoordinates(TDomainPt x, TriArray<double> coordinates)
        {
            MultiIndex index = MultiIndex.FirstIndex(_dimension, coordinates.Degree);
            TriArray<double> newCoords = new TriArray<double>(_dimension, coordinates.Degree+1);
            while (true)
            {
                Domain<TDomainPt> domain = new Domain<TDomainPt>(_knotNet.EvaluationBasis(index));
                double[] barycentric = domain.GetBarycentricCoordinates(x);
                for (int i = 0; i <= _dimension; ++i)
                {
                    MultiIndex incIndex = index.PlusE(i);
                    // Entries are accumulated rather than assigned because several lower indices
                    // can lead to the same higher one. When each set of barycentric coordinates
                    // sums to 1, the array total is kept: from [1] in dimension 1 with coordinates
                    // 0.75 and 0.25, the new entries still sum to 1.
                    newCoords[incIndex] = newCoords[incIndex] + barycentric[i]*coordinates[index];
                }
                if (index.IsLastIndex)
                {
                    break;
                }
                index.NextIndex();
            }

            return newCoords;
        }

 #region IEnumerable<TRangePt> Members

        /// <summary>
        /// Yields clones of the coefficients in the TriArray's enumeration order.
        /// </summary>
        public IEnumerator<TRangePt> GetEnumerator()
        {
            foreach (TRangePt val in _coefficients)
            {
                yield return (TRangePt) val.Clone();
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IFenleLioSerializable Members


        /// <summary>
        /// Dimension and degree are set only when their keys are present; a missing key leaves the
        /// value set by the constructor.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int ival;
            if (reader.ReadValue("dimension", out ival))
            {
                _dimension = ival;
            }
            if (reader.ReadValue("degree", out ival))
            {
                _degree = ival;
            }
        }

        /// <summary>
        /// Each compound member is created by the reader and cast with as, so a stored object of
        /// another type leaves the field null.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serValue;
            if (reader.ReadAndCreateInstance("Domain", out serValue))
            {
                _domain = serValue as Domain<TDomainPt>;
            }
            if (reader.ReadAndCreateInstance("KnotNet", out serValue))
            {
                _knotNet = serValue as KnotNet<TDomainPt>;
            }
            if (reader.ReadAndCreateInstance("Coefficients", out serValue))
            {
                _coefficients = serValue as TriArray<TRangePt>;
            }
        }

        /// <summary>
        /// The key names written here must match those read back in the Deserialize methods.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("dimension", _dimension);
            writer.WriteValue("degree", _degree);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Domain", _domain);
            writer.WriteSerializableInstance("KnotNet", _knotNet);
            writer.WriteSerializableInstance("Coefficients", _coefficients);
        }

        #endregion

        private int _degree;
        private int _dimension;
        private Domain<TDomainPt> _domain;
        private KnotNet<TDomainPt> _knotNet;
        private TriArray<TRangePt> _coefficients;
        private MultiIndex _multiIndex;

        private TDomainPt _domainPrototype;
        private TRangePt _rangeProtype;
    }
}
