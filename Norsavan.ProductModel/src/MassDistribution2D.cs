using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Linq;
using System.IO;
using System.Globalization;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Container for mass/moment distribution data.
    /// </summary>
    public class MassDistribution2D : PersistableBase, IMassDistribution
    {
        #region Data and properties

        private List<Point3DVal> _pointDistribution;
        private List<PersistableTuple<double, double>> _massMomentDistribution;

        #endregion

        #region Constructors

        /// <summary>
        /// The two lists run in parallel: entry i of the mass and moment list belongs to point i.
        /// </summary>
        public MassDistribution2D()
        {
            this._pointDistribution = new List<Point3DVal>();
            this._massMomentDistribution = new List<PersistableTuple<double, double>>();
        }

        public MassDistribution2D(MassDistribution2D other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("The other Mass Distribution can not be null.");
            }
            // Copies the lists; the elements themselves are not cloned.
            _pointDistribution = new List<Point3DVal>(other._pointDistribution);
            _massMomentDistribution = new List<PersistableTuple<double, double>>(other._massMomentDistribution);
        }

        public MassDistribution2D(IEnumerable<Point3DVal> points, IEnumerable<PersistableTuple<double, double>> weightDistribution)
        {
            if (points == null || weightDistribution == null)
            {
                throw new ArgumentNullException("The Points and/or Mass Distribution can not be null.");
            }
            this._pointDistribution = new List<Point3DVal>(points);
            this._massMomentDistribution = new List<PersistableTuple<double, double>>(weightDistribution);
        }

        /// <summary>
        /// LOA is total LOA of rig; weight is total weight of rig.  Assumes total length of
        /// normal improvements of 0.3 * LOA; total length of apron is 0.4 * LOA, the
        /// BCG of the apron is 20% aft of cenetr of LOA, thickness is 0.3 * LOA, mass distribution
        /// symmetric about apron for the rest.  Actually a 10.2% mast
        /// loading on main roller furler with this distribution.
        /// </summary>
        public MassDistribution2D(double loa, double weight, double lcg, double tcg, double vcg)
        {
            // Line density of 1.25 times the average mass per unit length. Example: loa 10 and
            // weight 100 give 12.5.
            double margr = 1.25 * weight / loa;

            // The end densities are tilted by lcg. Example: lcg = 0.05*loa gives marg1 = 0 and
            // marg2 = 2*margr/3; a larger lcg makes marg1 negative.
            double marg1 = margr / 3.0 * (1.0 - 20 * lcg / loa);
            double marg2 = margr / 3.0 * (1.0 + 20 * lcg / loa);

            double normimp = 0.3 * loa;
            double apronspan = 0.4 * loa;
            double apronthick = 0.3 * loa;

            // The apron is centred on x = 0 and spans 0.4*loa; example loa 10 puts its ends at -2
            // and 2.
            double apronaftend = -apronspan / 2.0;
            double apronfwdend = apronspan / 2.0;

            double normaftend = apronaftend - normimp;
            // The forward end adds apronthick rather than normimp, so the outer points sit at -5
            // and 5 for loa 10.
            double normfwdend = apronfwdend + apronthick;

            this._pointDistribution = new List<Point3DVal>();
            this._massMomentDistribution = new List<PersistableTuple<double, double>>();

            // The points run from aft to forward along x, the order the trapezoidal Evaluate
            // relies on.
            this._pointDistribution.Add(new Point3DVal(normaftend, tcg, vcg));
            this._pointDistribution.Add(new Point3DVal(apronaftend, tcg, vcg));
            this._pointDistribution.Add(new Point3DVal(apronfwdend, tcg, vcg));
            this._pointDistribution.Add(new Point3DVal(normfwdend, tcg, vcg));

            // All moments are zero; only the mass column is used by this layout.
            this._massMomentDistribution.Add(new PersistableTuple<double, double>(marg1, 0.0));
            this._massMomentDistribution.Add(new PersistableTuple<double, double>(margr, 0.0));
            this._massMomentDistribution.Add(new PersistableTuple<double, double>(margr, 0.0));
            this._massMomentDistribution.Add(new PersistableTuple<double, double>(marg2, 0.0));
        }

        #endregion


        #region Incomplete Code ?
        private IList<Vector3DVal> ComputeInertialForces(Point3DVal point, Vector3DVal displacementAcceleration, Vector3DVal angularAcceleration)
        {
            List<Vector3DVal> rigaccel = new List<Vector3DVal>();
            foreach (Point3DVal dist in this._pointDistribution)
            {
                rigaccel.Add(displacementAcceleration + (angularAcceleration * (new Vector3DVal(dist))));
            }
            IList<Vector3DVal> result = new List<Vector3DVal>();
            for (int i = 0; i < this._pointDistribution.Count; i++)
            {
                Vector3DVal accel = rigaccel[i] * this._massMomentDistribution[i].Item1;
                result.Add(-accel);
            }
            return null;
        }
        #endregion

        #region Data Access



        public IDictionary<Point3DVal, double> SectionsMassDistribution
        {
            get
            {
                // Points become dictionary keys, so a repeated point throws.
                IDictionary<Point3DVal, double> toReturn = new Dictionary<Point3DVal, double>();

                if (this._pointDistribution != null && this._massMomentDistribution != null)
                { 
                    for( int i = 0 ; i < this._pointDistribution.Count; i++)
                        toReturn.Add(this._pointDistribution[i], this._massMomentDistribution[i].Item1);
                }
                return toReturn;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Appends to the existing lists without clearing them, so reading twice gives double data
        /// and the count check then returns false.
        /// </summary>
        public bool ReadVeres(string file)
        {
            if (File.Exists(file))
            {
                using (StreamReader input = File.OpenText(file))
                {
                    EatComments(input);
                    string[] split = GetSplitNextLine(input);
                    int count = int.Parse(split[0]);

                    EatComments(input);

                    for (int i = 0; i < count; i++)
                    {
                        string[] splstr = GetSplitNextLine(input);
                        if (splstr == null) break;
                        double[] splval = new double[splstr.Length];
                        for (int j = 0; j < splstr.Length; j++)
                        {
                            splval[j] = double.Parse(splstr[j], CultureInfo.InvariantCulture);
                        }
                        // Columns are x, z, mass, moment; y is fixed at zero.
                        _pointDistribution.Add(new Point3DVal(splval[0], 0.0, splval[1]));
                        _massMomentDistribution.Add(new PersistableTuple<double, double>(splval[2], splval[3]));
                    }
                    // A short file ends the loop early, so this check returns false.
                    if (count != _pointDistribution.Count)
                    {
                        return false;
                    }
                }
            }
            else
            {
                throw new FileNotFoundException("File not found.");
            }
            return true;
        }

        private void EatComments(StreamReader input)
        {
            if (input != null && !input.EndOfStream)
            {
                while (input.Peek() == '\xFFFD' || input.Peek() == '\x27')
                {
                    input.ReadLine();
                }
            }
        }

        private string[] GetSplitNextLine(StreamReader input)
        {
            if (input != null && !input.EndOfStream)
            {
                string nextline = input.ReadLine();
                return nextline.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }

        /// <summary>
        /// A MassDistribution2D stores weights and moments of a mast (or other 2D body) as a function of the position along
        /// the "pivot" axis in order to allow the computation of mast buckling as a function of load/bending and mast rotation
        /// angle.  This analysis is done in 2 dimensions (vertical, transverse), where the pivot axis is horizontal.  Therefore,
        /// the weights and moments measured are as though measured in Kg/m/m and Kg/m/m/m, respectively.
        /// 
        /// In the evaluation of this distribution then, we need to integrate them over the pivot axis which is generally not
        /// aligned with 0 in 3d space.  Here we give an estimate of total area, and 3 components of the first moment of area,
        /// where we do the area calc by trapSeg.
        /// 
        /// Note assumption of uniform distribution in the other in-the-plane direction
        ///</summary> 
        ///<param name="segment">The domain over which we will evaluate the mass distribution.</param> 
        public double Evaluate(IExtent1d segment, out Vector3DVal centers)
        {
            // Needs at least one point, or indexing entry 0 throws; with one point the integral is
            // zero and the centre is NaN.
            double result = 0.0;  // Vol length^3

            // Centroid

            centers = new Vector3DVal();

            TrapezoidalIntegrator areaint = new TrapezoidalIntegrator();
            TrapezoidalIntegrator xint = new TrapezoidalIntegrator();
            TrapezoidalIntegrator yint = new TrapezoidalIntegrator();
            TrapezoidalIntegrator zint = new TrapezoidalIntegrator();

            // The integrators run along x in stored order, so points must be sorted by x for the
            // areas to come out as the integrals of mass and of mass times each coordinate.
            areaint.Reset(this._pointDistribution[0].X, this._massMomentDistribution[0].Item1);
            xint.Reset(this._pointDistribution[0].X, this._massMomentDistribution[0].Item1 * this._pointDistribution[0].X);
            yint.Reset(this._pointDistribution[0].X, this._massMomentDistribution[0].Item1 * this._pointDistribution[0].Y);
            zint.Reset(this._pointDistribution[0].X, this._massMomentDistribution[0].Item1 * this._pointDistribution[0].Z);

            for (int i = 1; i < this._massMomentDistribution.Count; i++)
            {
                PersistableTuple<double, double> ints = this._massMomentDistribution[i];
                Point3DVal pt = this._pointDistribution[i];  // This point has x,y,z components, so in deployed coordinates the axis is x; this 
                // function needs to take a deployed pivot axis as x and produce a mass distribution
                // Only the part of the step from the previous point that lies inside the segment
                // counts: its ends are clamped to the segment, with each integrand interpolated there.
                Point3DVal p0 = this._pointDistribution[i - 1];
                double m0 = this._massMomentDistribution[i - 1].Item1;
                double a = segment.ClampValue(p0.X), b = segment.ClampValue(pt.X);
                if (a == b) continue;
                void Step(TrapezoidalIntegrator integrator, double y0, double y1) => integrator.IntegrateInterval(a, b,
                    Interpolators.Linear(p0.X, pt.X, a, y0, y1), Interpolators.Linear(p0.X, pt.X, b, y0, y1));
                Step(areaint, m0, ints.Item1);
                Step(xint, m0 * p0.X, ints.Item1 * pt.X);
                Step(yint, m0 * p0.Y, ints.Item1 * pt.Y);
                Step(zint, m0 * p0.Z, ints.Item1 * pt.Z);
            }

            // Example: densities 2 and 2 at x=0 and x=1 give area 2 and centre x=0.5.
            result = areaint.Area;

            double xc = xint.Area / result;
            double yc = yint.Area / result;
            double zc = zint.Area / result;
            centers = new Vector3DVal(xc, yc, zc);


            return result;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Use when slicing distributions at an angle and moving plane origin to line origin.
        /// </summary>
        /// <param name="shift"></param>
        /// modifies: _pointDistribution
        public void ShiftCenters(Vector3DVal shift)
        {
            // The loop is bounded by the mass list length, so both lists must have the same
            // length.
            for (int i = 0; i < this._massMomentDistribution.Count; i++)
            {
                Point3DVal pt = this._pointDistribution[i];
                pt += shift;
                this._pointDistribution[i] = pt;
            }
        }

        /// <summary>
        /// Use to compute dynamic mass distribustions (e.g., when hanging a mast out
        /// from under an air crane, or when swatching a mast.).
        /// </summary>
        public void ScaleWeights(double scale)
        {
            for (int i = 0; i < this._massMomentDistribution.Count; i++)
            {
                PersistableTuple<double, double> mmdt = this._massMomentDistribution[i];
                // Masses and moments are both scaled; the tuple is written back in case it is held
                // by value.
                mmdt.Item1 *= scale;
                mmdt.Item2 *= scale;
                this._massMomentDistribution[i] = mmdt;
            }
        }
        #endregion

        #region Serialization - IFenleLioSerializable Methods

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Reads into the lists created by the constructor, appending to whatever they already
            // hold.
            SerializationHelper.ReadGenericRoundTrippableTypeCollection(reader, "PointDistribution", this._pointDistribution);
            SerializationHelper.ReadGenericCollection(reader, "MassMomentDistribution", this._massMomentDistribution);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
           
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericRoundTrippableTypeCollection(writer, "PointDistribution", this._pointDistribution);
            SerializationHelper.WriteGenericCollection(writer, "MassMomentDistribution", this._massMomentDistribution);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }
        #endregion
    }
}
