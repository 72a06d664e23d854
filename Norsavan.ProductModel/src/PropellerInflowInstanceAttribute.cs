using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Instance attribute for a propeller inflow velocity spline.
    /// </summary>
    [TypeConverter(typeof(PropellerInflowInstanceAttributeConverter))]
    public class PropellerInflowInstanceAttribute : InstanceAttributeBase<PropellerInflowInstanceAttribute>, IEquatable<PropellerInflowInstanceAttribute>
    {
        /// <summary>
        /// Construct and initialize a default PropellerInflow attribute.
        /// </summary>
        public PropellerInflowInstanceAttribute()
            : base()
        {
            _inflowSpline = new NurbsNp<PropellerInflowVelocityPoint>();
        }

        /// <summary>
        /// Construct a PropellerInflow attribute with canonical spline parameters.
        /// </summary>
        public PropellerInflowInstanceAttribute(int betaDegree, int rDegree, double[] betaKnotVals, double[] rKnotVals, PropellerInflowVelocityPoint[,] controlPts)
            : base()
        {
            SetCanonical(betaDegree, rDegree, betaKnotVals, rKnotVals, controlPts);
        }

        /// <summary>
        /// Construct an PropellerInflow attribute by reading in from a raw data file.
        /// </summary>
        public PropellerInflowInstanceAttribute(StreamReader reader)
            : base()
        {
            if (reader==null)
            {
                throw new ArgumentNullException("reader", "Null reader argument passed into PropellerInflowInstanceAttribute constructor.");
            }

            // The file is read top-down as: a count line, an order line, a coefficient-count line,
            // a fourth two-integer line, then beta knots, r/R knots and the coefficient block.
            int expectedIndepVars   = 2;     // Expected number of independent variables.
            int expectedDepVars     = 6;     // Expected number of dependent variables.
            // Every header line must hold exactly two integers; one or three tokens throw rather
            // than being padded or truncated.
            int[] intParams         = ParseIntegers(TokenizeNextLine(reader, 2));

            if (intParams[0] != expectedIndepVars)
            {
                throw new System.IO.InvalidDataException("Unexpected number of independent variables when trying to read propeller inflow velocity file.");
            }

            if (intParams[1] != expectedDepVars)
            {
                throw new System.IO.InvalidDataException("Unexpected number of dependent variables when trying to read propeller inflow velocity file.");
            }

            // The file gives spline order, so degree is order minus one when handed to
            // SetCanonical below.
            intParams                          = ParseIntegers(TokenizeNextLine(reader, 2));
            int betaSp;
            int rOverRSp;
            // Order below 2 would give degree below 1, which SetCanonical rejects; checking here
            // gives a file-specific message.
            if ((betaSp=intParams[0]) < 2 || (rOverRSp=intParams[1]) < 2) 
            {
                throw new System.IO.InvalidDataException("Invalid spline order when trying to read propeller inflow velocity file.");
            }

            intParams                          = ParseIntegers(TokenizeNextLine(reader, 2));
            int betaSplines;
            int rOverRSplines;
            // A spline of order k needs at least k coefficients; for order 4 that means at least 4
            // per direction.
            if ((betaSplines=intParams[0]) < betaSp || (rOverRSplines=intParams[1]) < rOverRSp)
            {
                throw new System.IO.InvalidDataException("Invalid number of spline coefficients when trying to read propeller inflow velocity file.");
            }

            // This fourth pair of integers is consumed only to advance past its line; its values
            // are checked for count but never used.
            intParams                          = ParseIntegers(TokenizeNextLine(reader, 2));

            // A knot vector holds order plus coefficients entries, e.g. order 4 with 10
            // coefficients needs 14 knots, possibly spread over several lines.
            List<double> betaKv = new List<double>(betaSp + betaSplines);
            while(betaKv.Count < betaSp + betaSplines)
            {
                foreach (double token in ParseDoubles(TokenizeNextLine(reader)))
                {
                    // Beta knots are stored in degrees in the file but the spline works in
                    // radians, matching the range test in ComputeNormalizedVelocities.
                    double value = MathUtil.DegreesToRadians(token);    // Convert from degrees to radians.
                    betaKv.Add(value);
                }
            }
            // Lines are consumed whole, so a line carrying extra values overshoots the expected
            // count and is rejected here rather than silently trimmed.
            if (betaKv.Count != betaSp + betaSplines)
            {
                throw new System.IO.InvalidDataException("Incorrect data format when trying to read propeller inflow velocity file.");
            }

            List<double> rOverRKv = new List<double>(rOverRSp + rOverRSplines);
            while(rOverRKv.Count < rOverRSp + rOverRSplines)
            {
                foreach(double token in ParseDoubles(TokenizeNextLine(reader)))
                {
                    rOverRKv.Add(token);
                }
            }
            if (rOverRKv.Count != rOverRSp + rOverRSplines)
            {
                throw new System.IO.InvalidDataException("Incorrect data format when trying to read propeller inflow velocity file.");
            }

            // Process data from file into desired format, top nesting is the spline dimension coefficients.  
            // Lower nesting is beta and radial r over R.  Six dependent variables are Vp (V0), Vt (Vre'), alpha (Vri'), Vp'0 (V0'), Vt'0 (Vre'0), alpha'0 (Vri'0)
            int numberOfCoefficients = betaSplines * rOverRSplines * expectedDepVars;    // there are six spline dimensions, one per each dependent variable.
            // Coefficients may wrap across any number of lines; reading stops at the first line
            // that reaches or passes the total.
            List<double> coefficients = new List<double>(numberOfCoefficients);

            // Keep parsing coefficients from file until we have all of them.
            while(coefficients.Count < numberOfCoefficients)
            {
                coefficients.AddRange(ParseDoubles(TokenizeNextLine(reader)));
            }
            if (coefficients.Count != numberOfCoefficients)
            {
                throw new System.IO.InvalidDataException("Incorrect data format when trying to read propeller inflow velocity file.");
            }

            PropellerInflowVelocityPoint[,] controlPts = new PropellerInflowVelocityPoint[betaSplines,rOverRSplines];
            for (int betaIndx=0; betaIndx<betaSplines; betaIndx++)
            {
                for (int rIndx=0; rIndx<rOverRSplines; rIndx++)
                {
                    List<double> srcCtrlPtCoef = new List<double>();
                    for (int depVarItr=0; depVarItr<expectedDepVars; ++depVarItr)
                    {
                        // The file stores each dependent variable as a block with beta varying
                        // fastest, then r/R; e.g. with 5 beta and 4 r/R coefficients, variable 1
                        // at beta 2, r 3 sits at 20 + 15 + 2 = 37.
                        int coefIndx = depVarItr * betaSplines * rOverRSplines + rIndx * betaSplines + betaIndx;    // Zero based.
                        // Variables 3 and 6 (zero-based 2 and 5) are the phase angles alpha and
                        // alpha'0; only they are converted to radians.
                        if (((depVarItr+1) % 3) == 0)  // Convert alpha angle from degrees to radians.
                        {
                            srcCtrlPtCoef.Add(MathUtil.DegreesToRadians(coefficients[coefIndx]));
                        }
                        else
                        {
                            srcCtrlPtCoef.Add(coefficients[coefIndx]);
                        }
                    }
                    controlPts[betaIndx,rIndx] = new PropellerInflowVelocityPoint(srcCtrlPtCoef);
                }
            }
            SetCanonical(betaSp-1, rOverRSp-1, betaKv.ToArray(), rOverRKv.ToArray(), controlPts);
        }

        /// <summary>
        /// Tokenize the next line in the reader.
        /// </summary>
        protected string[] TokenizeNextLine(StreamReader reader)
        {
            // Blank and whitespace-only lines are skipped, so spacing in the file does not matter.
            string line;
            do
            {
                line = reader.ReadLine();
            }
            while( line != null  && String.Empty == line.Trim() );
            // A null line here means the stream ended before the expected data was read.
            if (String.IsNullOrEmpty(line))
            {
                throw new System.IO.InvalidDataException("Unexpected end of file when trying to read propeller inflow velocity file.");
            }
            return line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);    // Split on white-space.
        }

        /// <summary>
        /// Tokenize the next line in the reader using a specific number of tokens.
        /// </summary>
        protected string[] TokenizeNextLine(StreamReader reader, int numTokens)
        {
            string[] tokens = TokenizeNextLine(reader);
            if (tokens.Length != numTokens)
            {
                throw new InvalidDataException("Unexpected number of tokens when trying to read propeller inflow velocity file.");
            }
            return tokens;
        }
        
        /// <summary>
        /// Parse the provided tokens into integers.
        /// </summary>
        protected int[] ParseIntegers(string[] tokens)
        {
            List<int> values = new List<int>();
            foreach (string token in tokens)
            {
                int value;
                // Parsing uses the framework's current culture, so the decimal separator in the
                // file must match it.
                if (!Int32.TryParse(token, System.Globalization.NumberStyles.Integer, Globalization.CurrentCulture, out value))
                {
                    throw new System.IO.InvalidDataException("Failure to parse integer tokens when trying to read propeller inflow velocity file.");
                }
                values.Add(value);
            }
            return values.ToArray();
        }

        /// <summary>
        /// Parse the provided tokens into doubles.
        /// </summary>
        protected double[] ParseDoubles(string[] tokens)
        {
            List<double> values = new List<double>();
            foreach (string token in tokens)
            {
                double value;
                if (!Double.TryParse(token, System.Globalization.NumberStyles.Float, Globalization.CurrentCulture, out value))
                {
                    throw new System.IO.InvalidDataException("Failure to parse floating point tokens when trying to read propeller inflow velocity file.");
                }
                values.Add(value);
            }
            return values.ToArray();
        }

        /// <summary>
        /// Constructs an inflow spline from canonical NURBS parameters.
        /// </summary>
        public void SetCanonical(int betaDegree, int rDegree, double[] betaKnotVals, double[] rKnotVals, PropellerInflowVelocityPoint[,] controlPts)
        {
            if (betaDegree < 1 || rDegree < 1)
            {
                throw new System.InvalidOperationException("Degree must be greater than zero.");
            }
            if (betaKnotVals == null || rKnotVals == null)
            {
                throw new System.ArgumentNullException("Knot vector must be non-null");
            }
            if (controlPts == null)
            {
                throw new System.ArgumentNullException("Control point array must be non-null");
            }
            // Knot count must equal degree + 1 + control points in each direction; degree 3 with
            // 10 points needs 14 knots.
            if ((betaKnotVals.Length != betaDegree+1+controlPts.GetLength(0)) || (rKnotVals.Length!=rDegree+1+controlPts.GetLength(1)))
            {
                throw new System.InvalidOperationException("Number of knots must equal number of control points plus order.");
            }

            // The spline is rebuilt from scratch, so any earlier spline is discarded rather than
            // modified.
            _inflowSpline = new NurbsNp<PropellerInflowVelocityPoint>(2, new int[] { betaDegree, rDegree }, new int[] { controlPts.GetLength(0), controlPts.GetLength(1) });
            KnotVector betaKv = new KnotVector(betaDegree, new List<double>(betaKnotVals));
            KnotVector rKv = new KnotVector(rDegree, new List<double>(rKnotVals));
            _inflowSpline.SetKnotVector(0, betaKv);
            _inflowSpline.SetKnotVector(1, rKv);

            for (int iP = 0; iP < controlPts.GetLength(0); iP++)
            {
                for (int iQ = 0; iQ < controlPts.GetLength(1); iQ++)
                {
                    // Control points are stored in the spline's own packed order, so indexing goes
                    // through ComputePackedIndex instead of assuming a layout.
                    int index = _inflowSpline.ComputePackedIndex(new int[] { iP, iQ });
                    _inflowSpline[index] = controlPts[iP, iQ];
                }
            }
        }

        /// <summary>
        /// The range of the Beta Progress angle covered by the inflow spline.
        /// </summary>
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [ReadOnly(true)]
        [DisplayName("Beta Range")]
        [Category("")]
        [Description("The range of the Beta angle in the propeller inflow attribute data..")]
        [PropertyOrder(1)]
        public Extent1d BetaRange
        {
            get
            { 
                Extent1d range = new Extent1d();
                // The range is taken over Greville abscissae, so it can be narrower than the full
                // knot span used for evaluation.
                foreach (double value in _inflowSpline.GetKnotVector(0).GrevilleAbscissa())
                {
                    range.IncludeValue(value);
                }
                return range;
            }
        }
 
        /// <summary>
        /// The range of the non-dimensional radius covered by the inflow spline.
        /// </summary>
        [Unit]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [ReadOnly(true)]
        [DisplayName("Radial Range")]
        [Category("")]
        [Description("The range of the radial parameter in the propeller inflow attribute data..")]
        [PropertyOrder(2)]
        public Extent1d RadialRange
        {
            get
            { 
                Extent1d range = new Extent1d();
                foreach (double value in _inflowSpline.GetKnotVector(1).GrevilleAbscissa())
                {
                    range.IncludeValue(value);
                }
                return range;
            }
        }
 

        /// <summary>
        /// In a direction, the Bspline degree of the underlying inflow spline.
        /// </summary>
        [DisplayName("Beta Bspline Degree")]
        [Category("")]
        [Description("The degree of the bspline used to interpolate the inflow data in the Beta dimension.")]
        [PropertyOrder(3)]
        public int BetaDegree
        {
            get
            {
                return _inflowSpline.GetKnotVector(0).Degree;
            }
        }

        /// <summary>
        /// In a radial direction, the Bspline degree of the underlying inflow spline.
        /// </summary>
        [DisplayName("Radial Bspline Degree")]
        [Category("")]
        [Description("The degree of the bspline used to interpolate the inflow data in the radial dimension.")]
        [PropertyOrder(4)]
        public int RadialDegree
        {
            get
            {
                return _inflowSpline.GetKnotVector(1).Degree;
            }
        }

        /// <summary>
        /// Clients query the spline at a specific parametric location via Evaluate.
        /// </summary>
        protected PropellerInflowVelocityPoint Evaluate(double betaP, double rOverR)
        {
            return _inflowSpline.Evaluate(new double[]{betaP, rOverR}) ;
        }

        /// <summary>
        /// Queries the inflow spline based on the desired Beta Progress and non-diemsional radius r/R and returns an array of normalized axial and tangential velocities.
        /// theta values range from zero to 2 * pi and represent the angle of the propeller plane.  Axial velocity is aligned with propeller axis and tangential velocity
        /// is aligned as a tangent to the circle concentric with the propeller axis and at radius r/R.
        /// </summary>
        public void ComputeNormalizedVelocities(double betaP, double rOverR, double[] thetas, out double[] vAxial, out double[] vTangential)
        {
            // A null thetas throws NullReferenceException here rather than an argument exception.
            if (thetas.Length < 1)
            {
                throw new System.ArgumentOutOfRangeException("thetas", "Number of angles for velocity evaluation must be greater than zero.");
            }

            if (rOverR < 0d || rOverR > 1d)
            {
                throw new ArgumentOutOfRangeException("rOverR", "Non-dimensional radius must be in range [0,1].");
            }

            // Provide deafult initialization.
            vAxial = new double[thetas.Length];
            vTangential = new double[thetas.Length];

            const double pi = Math.PI;

            bool isOutOfBoundsBeta = false;
            // Beta is wrapped into [-pi, pi] first, so a value such as 3*pi/2 is tested as -pi/2.
            betaP = MathUtil.FitToCircularRange(betaP, -pi, pi);   // Map to -pi to pi domain.
            // The first and last knots bound the evaluable domain; beyond them beta is treated as
            // having no data.
            if (betaP < _inflowSpline.GetKnotVector(0)[0].Value || betaP > _inflowSpline.GetKnotVector(0)[_inflowSpline.GetKnotVector(0).Spans].Value)
            { 
                isOutOfBoundsBeta = true;
            }

            // Clamp.
            rOverR = Math.Max(rOverR, _inflowSpline.GetKnotVector(1)[0].Value);
            // Unlike beta, r/R is clamped to the knot range rather than reported as out of bounds.
            rOverR = Math.Min(rOverR, _inflowSpline.GetKnotVector(1)[_inflowSpline.GetKnotVector(1).Spans].Value);

            PropellerInflowVelocityPoint cp = null;

            if (isOutOfBoundsBeta)
            {
                // Outside the beta range a default point is used instead of extrapolating the
                // spline.
                cp = new PropellerInflowVelocityPoint();
            }
            else
            {
                cp = Evaluate(betaP, rOverR);
            }

            if (cp != null)
            {
                IList<double> coefs = cp.GetRangeValues();
                double v0   = coefs[0];
                double vre  = coefs[1];
                double vri  = coefs[2];
                double v0p  = coefs[3];
                double vrep = coefs[4];
                double vrip = coefs[5];

                for (int itr=0; itr<thetas.Length; ++itr)
                {
                    // Each velocity is a mean plus a first harmonic in theta: with v0 = 1, vre =
                    // 0.2, vri = 0 and theta = pi, the axial value is 0.8.
                    vAxial[itr]         = v0  + vre * Math.Cos(thetas[itr] + vri);
                    vTangential[itr]    = v0p + vrep * Math.Cos(thetas[itr] + vrip);
                }
            }
        }

        /// <summary>
        /// Serialize comound objects in the FenleLio data format.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("inflowSpline", _inflowSpline);
        }

        /// <summary>
        /// Deserialize compound objects in the FenleLio data format.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable item;
            if (reader.ReadAndCreateInstance("inflowSpline", out item))
            {
                // If the stored item is not the expected spline type the field becomes null, and
                // later queries will fail.
                _inflowSpline = item as NurbsNp<PropellerInflowVelocityPoint>;
            }
        }

        public bool Equals(PropellerInflowInstanceAttribute other)
        {
            if (other is null) return false;
            return _inflowSpline.Equals(other._inflowSpline);
        }

        public override bool Equals(object obj)
        {
            PropellerInflowInstanceAttribute other = obj as PropellerInflowInstanceAttribute;
            if (other is null) return false;
            return Equals(other);
        }

        /// <summary>
        /// The hash follows the spline alone so that it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _inflowSpline.GetHashCode();
        }

        /// <summary>
        /// NURBS for vessel inflow velocities over beta progress and non-dimensional radius r/R.
        /// </summary>
        protected NurbsNp<PropellerInflowVelocityPoint> _inflowSpline;
    }
}
