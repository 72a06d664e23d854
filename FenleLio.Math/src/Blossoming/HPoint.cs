/*
 * Models a point or vector in homogeneous coordinates: element 0 of one array is the flavor
 * (weight) and the rest are the coordinates already multiplied by that weight. The arithmetic
 * operators combine the weighted coordinates and the flavors together, so sums give weighted
 * averages and differences of points give vectors of flavor 0. The X/Y/Z properties and
 * GetRangeValues divide the flavor back out, and SetRangeValues with a flavor multiplies it back
 * in. The static factories build frames and simplices, and dot and cross products accept only
 * flavor-0 vectors. Every operation returns a new HPoint, and the array is replaced only by
 * deserialization or round-trip parsing.
 */
namespace FenleLio.Math.Blossoming
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using FenleLio.Framework;

    public class HPoint :
        LightWeightPersistableBase,
        IEnumerable<double>,
        IControlPoint<HPoint>,
        ISimpleRoundTrip
    {
        #region Member Variables

        /// <summary>
        /// Layout is [flavor, w*x, w*y, ...], so the length is Dimension + 1.
        /// </summary>
        protected double[] _coordinates;

        #endregion // Member Variables

        #region Constructors

        public HPoint()
        {
            // A 1-D point with flavor 1 and coordinate 0.
            _coordinates = new double[2];
            _coordinates[0] = 1;
            _coordinates[1] = 0;
        }

        /// <summary>
        /// The values are stored as given, without being multiplied by the flavor, so callers must
        /// pass coordinates that are already weighted.
        /// </summary>
        public HPoint(IList<double> affineCoordinates, double flavor = 1.0)
        {
            _coordinates = new double[affineCoordinates.Count + 1];
            _coordinates[0] = flavor;

            int index = 1;
            for (int i = 0; i < affineCoordinates.Count; i++)
            {
                _coordinates[index++] = affineCoordinates[i];
            }
        }

        public HPoint(HPoint other)
        {
            // Copies the flavor and the weighted coordinates into a new array, so the copy shares
            // no storage with other.
            _coordinates = new double[other.Dimension + 1];
            _coordinates[0] = other.Flavor;
            int index = 1;
            for (int i = 0; i < other.Dimension; i++)
            {
                _coordinates[index++] = other[i];
            }
        }

        public static HPoint New1D(double x = 0.0, double flavor = 1.0)
        {
            // A flavor near zero marks a vector, so the coordinates are kept unscaled. Otherwise
            // they are weighted: New2D(3, 4, 2) stores (6, 8) with flavor 2, and X and Y give back
            // 3 and 4.
            var theFlavor = (MathUtil.IsZero(flavor)) ? 1.0 : flavor;
            return new HPoint(new double[] { x * theFlavor }, flavor);
        }

        public static HPoint New2D(double x = 0.0, double y = 0.0, double flavor = 1.0)
        {
            var theFlavor = (MathUtil.IsZero(flavor)) ? 1.0 : flavor;
            return new HPoint(new double[] { x * theFlavor, y * theFlavor }, flavor);
        }

        public static HPoint New3D(
            double x = 0.0, double y = 0.0, double z = 0.0, double flavor = 1.0)
        {
            var theFlavor = (MathUtil.IsZero(flavor)) ? 1.0 : flavor;
            return new HPoint(new double[] { x * theFlavor, y * theFlavor, z * theFlavor }, flavor);
        }

        #endregion // Constructors

        #region Properties

        public double Flavor
        {
            get { return _coordinates[0]; }
        }

        public int Dimension
        {
            get { return (_coordinates.Length - 1); }
        }

        /// <summary>
        /// This index starts a 0 and ends at (Dimension - 1)
        /// </summary>
        /// <returns></returns>
        public double this[int index]
        {
            get
            {
                // The public index skips the flavor slot, so index 0 reads _coordinates[1]. The
                // value returned is the weighted coordinate, not the affine one.
                if ((index < 0) || (index >= Dimension))
                {
                    throw new IndexOutOfRangeException();
                }
                return _coordinates[index + 1];
            }
        }

        public double X
        {
            get
            {
                // Divides out the weight to give the affine coordinate. When the flavor is near
                // zero the raw component is returned, as for a vector.
                return _coordinates[1] / ((MathUtil.IsZero(Flavor)) ? 1.0 : Flavor);
            }
        }
        public double Y
        {
            get
            {
                if (Dimension < 2)
                {
                    throw new InvalidOperationException("Y value is not defined when Dimension < 2");
                }
                return _coordinates[2] / ((MathUtil.IsZero(Flavor)) ? 1.0 : Flavor);
            }
        }
        public double Z
        {
            get
            {
                if (Dimension < 3)
                {
                    throw new InvalidOperationException("Z value is not defined when Dimension < 3");
                }
                return _coordinates[3] / ((MathUtil.IsZero(Flavor)) ? 1.0 : Flavor);
            }
        }

        #endregion // Properties

        #region Operators

        /// <summary>
        /// Add two points - this is a vector addition which results in a new point
        /// whose coordinates are the sum of the two points.  
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static HPoint operator +(HPoint p1, HPoint p2)
        {
            if (p1.Dimension != p2.Dimension)
            {
                throw new ArgumentException("Points are not compatable for addition");
            }
            // Both the weighted coordinates and the flavors are summed. For example, (1,2) +
            // (3,4), each with flavor 1, stores (4,6) with flavor 2, so X and Y read as (2,3), the
            // midpoint.
            var flavor = p1.Flavor + p2.Flavor;
            var newCoordinates = new double[p1.Dimension];
            for (int i = 0; i < p1.Dimension; i++)
            {
                newCoordinates[i] = p1[i] + p2[i];
            }
            return new HPoint(newCoordinates, flavor);
        }

        public static HPoint operator -(HPoint p1, HPoint p2)
        {
            if (p1.Dimension != p2.Dimension)
            {
                throw new ArgumentException("Points are not compatable for subtraction");
            }
            var newCoordinates = new double[p1.Dimension];
            for (int i = 0; i < p1.Dimension; i++)
            {
                newCoordinates[i] = p1[i] - p2[i];
            }
            // Point minus point with equal flavors gives flavor 0, which is a vector under this
            // representation.
            return new HPoint(newCoordinates, p1.Flavor - p2.Flavor);
        }

        public static HPoint operator *(HPoint p1, double scalar)
        {
            var newCoordinates = new double[p1.Dimension];
            for (int i = 0; i < p1.Dimension; i++)
            {
                newCoordinates[i] = p1[i] * scalar;
            }
            // The flavor is scaled along with the coordinates, so a point with nonzero flavor
            // keeps its affine position. Only the weight changes.
            return new HPoint(newCoordinates, scalar * p1.Flavor);
        }

        public static HPoint operator *(double scalar, HPoint p1)
        {
            return p1 * scalar;
        }

        public static bool operator ==(HPoint p1, HPoint p2)
        {
            // object.Equals handles null on either side before it defers to the Equals override.
            return object.Equals(p1, p2);
        }

        public static bool operator !=(HPoint p1, HPoint p2)
        {
            return !object.Equals(p1, p2);
        }

        #endregion // Operators

        #region Other Common Methods

        /// <summary>
        /// A simplex is a multidimensional generalization of a triangle.  For example
        /// the 2-simplex of dimension 2 is a triangle.  
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public static HPoint[] CreateSimplex(int dimension)
        {
            // Returns dimension + 1 points: the origin followed by each unit point, all with
            // flavor 1.
            var points = new HPoint[dimension + 1];
            var coordinates = new double[dimension];
            coordinates.Initialize();
            points[0] = new HPoint(coordinates);
            for (int i = 1; i <= dimension; i++)
            {
                // One scratch array is reused for every point. This works because each constructor
                // call copies the values into its own array, and the entry is reset to 0 after
                // use.
                coordinates[i - 1] = 1.0;
                points[i] = new HPoint(coordinates);
                coordinates[i - 1] = 0.0;
            }
            return points;
        }

        public static HPoint[] CreateStandardFrame(int dimension)
        {
            var points = new HPoint[dimension + 1];
            var coordinates = new double[dimension];
            coordinates.Initialize();
            points[0] = new HPoint(coordinates);
            for (int i = 1; i <= dimension; ++i)
            {
                coordinates[i - 1] = 1.0;
                // Axis directions get flavor 0, so the frame is one origin point plus dimension
                // unit vectors.
                points[i] = new HPoint(coordinates, 0);
                coordinates[i - 1] = 0.0;
            }
            return points;
        }

        public static HPoint[] CreateStandardFrameAt(int dimension, HPoint origin)
        {
            if (origin.Dimension != dimension)
            {
                throw new ArgumentException(
                    "The origin point's dimension is different than the specified frame dimension");
            }
            var points = new HPoint[dimension + 1];
            var coordinates = new double[dimension];
            coordinates.Initialize();
            // The origin is copied with its own flavor, and the axes are the same flavor-0 unit
            // vectors as in CreateStandardFrame.
            points[0] = new HPoint(origin);
            for (int i = 1; i <= dimension; ++i)
            {
                coordinates[i - 1] = 1.0;
                points[i] = new HPoint(coordinates, 0);
                coordinates[i - 1] = 0.0;
            }
            return points;
        }

        public static Double DotProduct(HPoint p1, HPoint p2)
        {
            if (p1.Dimension != p2.Dimension)
            {
                throw new ArgumentException("Dimensions of p1 and p2 are different");
            }
            // Uses exact comparison, so a flavor that is only near zero is rejected here, even
            // though X/Y/Z would treat it as a vector.
            if (p1.Flavor != 0.0 || p2.Flavor != 0.0)
            {
                throw new InvalidOperationException(
                    "Cross product is only defined for vectors, i.e. when flavor = 0");
            }
            double dot = 0.0;

            for (int i = 0; i < p1.Dimension; i++)
            {
                dot = dot + p1[i] * p2[i];
            }
            return dot;
        }

        public static HPoint CrossProduct(HPoint p1, HPoint p2)
        {
            if (p1.Dimension != p2.Dimension)
            {
                throw new ArgumentException("Dimensions of p1 and p2 are different");
            }
            if (p1.Flavor != 0.0 || p2.Flavor != 0.0)
            {
                throw new InvalidOperationException(
                    "Cross product is only defined for vectors, i.e. when flavor = 0");
            }
            if (p1.Dimension != 2 && p1.Dimension != 3)
            {
                throw new InvalidOperationException(
                    "Cross product is only defined for 2- and 3-D vectors");
            }
            if (p1.Dimension == 2)
            {
                // In 2-D the result is the scalar z-component, lifted into a 3-D vector.
                return New3D(0, 0, p1[0] * p2[1] - p2[0] * p1[1], 0.0);
            }
            else
            {
                // Works on the stored components, which for flavor 0 are the plain vector
                // components. For example, (1,0,0) x (0,1,0) gives (0, 0, 1*1 - 0*0) = (0,0,1).
                return New3D(p1[1] * p2[2] - p2[1] * p1[2],
                                           -p1[0] * p2[2] + p2[0] * p1[2],
                                           p1[0] * p2[1] - p2[0] * p1[1],
                                           0.0);
            }
        }

        #region Overrides

        public override bool Equals(Object obj)
        {
            if (obj is HPoint)
            {
                HPoint hPoint = obj as HPoint;
                // Compares the flavor and the weighted coordinates exactly, with no tolerance.
                // New2D(1,2,2) stores (2,4) with flavor 2 and New2D(1,2,1) stores (1,2) with
                // flavor 1, so they are not equal even though X and Y match.
                if (Dimension != hPoint.Dimension || Flavor != hPoint.Flavor)
                {
                    return false;
                }
                for (int iDimension = 0; iDimension < Dimension; ++iDimension)
                {
                    if (this[iDimension] != hPoint[iDimension])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Implmenting this so that we don't get a non-overriden GetHashCode() compiler warning
        /// when we override Equals().
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 0;
            for (int i = 0; i < Dimension; ++i)
            {
                // XOR of the element hashes, read straight from the stored array.
                hash = hash ^ _coordinates[i].GetHashCode();
            }
            return hash;
        }

        #endregion // Overrides

        #endregion // Other Common Methods

        #region IControlPoint Methods

        /// <summary>
        /// The range values of this point, as a vector.
        /// </summary>
        /// <returns></returns>
        public HPoint AsVector()
        {
            // Takes the affine coordinates, with the flavor divided out, and drops the weight to
            // 0.
            return new HPoint(GetRangeValues(), 0);
        }

        public double Length
        {
            get
            {
                // Should be 0.
                if (Flavor != 0)
                {
                    // Points with a nonzero flavor report length 0. Only vectors get a Euclidean
                    // norm.
                    return 0;
                }
                double length = 0.0;
                foreach (var range in GetRangeValues())
                {
                    length += range * range;
                }
                // For flavor 0 the range values are the raw components, so (3,4) gives sqrt(9 +
                // 16) = 5.
                return System.Math.Sqrt(length);
            }
        }

        /// <summary>
        /// Returns this point + scale * other
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public HPoint ScaleAndAdd(double scale, HPoint other)
        {
            // The flavors combine as well: a flavor-1 point plus 0.5 times a flavor-1 point has
            // flavor 1.5.
            return this + (other * scale);
        }

        public IList<double> GetRangeValues()
        {
            List<double> rangeValues = new List<double>(Dimension);
            for (int i = 0; i < Dimension; i++)
            {
                // Divides each weighted coordinate by the flavor, or by 1 when the flavor is near
                // zero. This is the inverse of SetRangeValues(range, flavor).
                rangeValues.Add(this[i] / ((MathUtil.IsZero(Flavor)) ? 1.0 : Flavor));
            }
            return rangeValues;
        }

        public IList<double> GetRangeValues(out double flavor)
        {
            flavor = Flavor;
            List<double> rangeValues = new List<double>(Dimension);
            for (int i = 0; i < Dimension; i++)
            {
                // Unlike the overload without the out parameter, this returns the weighted values
                // undivided, with the weight given separately.
                rangeValues.Add(this[i]);
            }
            return rangeValues;
        }

        public HPoint SetRangeValues(IList<double> range)
        {
            // Builds a new flavor-1 point and leaves this instance unchanged. The value of this is
            // ignored.
            return new HPoint(range);
        }

        public HPoint SetRangeValues(IList<double> range, double flavor)
        {
            List<double> rangeValues = new List<double>(range.Count);
            for (int i = 0; i < range.Count; i++)
            {
                // Weights each affine value by the flavor, leaving it unscaled for a near-zero
                // flavor, just as the New2D/New3D factories do.
                rangeValues.Add(range[i] * ((MathUtil.IsZero(flavor)) ? 1.0 : flavor));
            }
            return new HPoint(rangeValues, flavor);
        }

        public virtual HPoint ExtractType()
        {
            return Clone() as HPoint;
        }

        #endregion // Methods

        #region ICloneable Methods

        public override Object Clone()
        {
            return new HPoint(this);
        }

        #endregion // ICloneable

        #region IEnumerator Methods

        public IEnumerator<double> GetEnumerator()
        {
            // Starts at 1 to skip the flavor, so enumeration yields only the weighted coordinates.
            for (int i = 1; i < _coordinates.Length; i++)
            {
                yield return _coordinates[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion // IEnumerator Methods

        #region IPersistable Methods

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double[] values;
            if (SerializationHelper.ReadValueArray(reader, "coordinates", out values))
            {
                // On a failed read the existing coordinates are kept.
                _coordinates = values;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // The whole array is written, including the flavor at element 0.
            writer.WriteValueCollection("coordinates", _coordinates);
        }

        /// <summary>
        /// Returns this point scaled by the <paramref name="scale"/>.
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public HPoint ScalarMultiply(double scale)
        {
            return this * scale;
        }

        /// <summary>
        /// Returns this point plus <paramref name="other"/>.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public HPoint Add(HPoint other)
        {
            return this + other;
        }

        public override Mutability Mutability
        {
            // Reported as immutable because the operations build new points. Only deserialization
            // and round-trip parsing replace the array.
            get { return new Mutability(MutabilityState.Immutable); }
        }

        #endregion

        #region ISimpleRoundTrip Methods

        public string ToSimpleRoundTripString()
        {
            // Encodes the full array, flavor first.
            return RoundTrip.ToRoundTripString(_coordinates);
        }

        public bool TryParseSimpleRoundTripString(string toParse)
        {
            // The out argument writes straight into _coordinates, so the field is replaced
            // whatever the parse result is.
            return RoundTrip.TryParseRoundTripString(toParse, out _coordinates);
        }

        #endregion // ISimpleRoundTrip
    }
}
