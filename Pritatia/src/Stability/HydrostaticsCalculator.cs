using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using Norsavan.ProductModel;
using Pritatia.Utilities;
using RMA.OpenNURBS;

namespace Pritatia.Stability
{
    /// <summary>
    /// Hydrostatics of hull meshes at a placement in calm water, computed by the product model's
    /// plane hydrostatics, plus the floating position for a displaced volume and centre of
    /// gravity. Lengths are metres, angles degrees, the results' weights in the display unit;
    /// body x is forward, y to port, z up, and the free surface is world z = 0. When Mirror is
    /// set the meshes are half a symmetric hull and the results are for the whole hull.
    /// </summary>
    public class HydrostaticsCalculator
    {
        private readonly IList<AnalysisMesh> meshes;
        private readonly IList<IList<IOnCurve>> sectionCurves;
        private readonly List<AppendageDefinition> appendages;
        private readonly IWaveEnvironment environment;
        private Axis2Placement placement;
        private Hydrostatics result;

        public HydrostaticsCalculator(IList<AnalysisMesh> meshes, IList<IList<IOnCurve>> sectionCurves, bool mirror,
            List<AppendageDefinition> appendages, IWaveEnvironment environment, Axis2Placement placement)
        {
            this.meshes = meshes ?? new List<AnalysisMesh>();
            this.sectionCurves = sectionCurves;
            Mirror = mirror;
            this.appendages = appendages ?? new List<AppendageDefinition>();
            this.environment = environment ?? new CalmWaterEnvironment();
            this.placement = placement ?? new Axis2Placement();
            FluidDensity = 1025.0;
            Gravity = 9.80665;
        }

        public bool Mirror { get; set; }

        /// <summary>Fluid mass density, kg/m^3.</summary>
        public double FluidDensity { get; set; }

        /// <summary>Gravitational acceleration, m/s^2.</summary>
        public double Gravity { get; set; }

        /// <summary>Body to world placement the hydrostatics are computed at.</summary>
        public Axis2Placement Placement
        {
            get { return placement; }
            set { placement = value ?? new Axis2Placement(); }
        }

        /// <summary>Section curves (stations) handed in by the caller.</summary>
        public IList<IList<IOnCurve>> SectionCurves
        {
            get { return sectionCurves; }
        }

        /// <summary>Error of the last failed computation.</summary>
        public string LastError { get; private set; }

        /// <summary>The body placement for a sinkage (m, positive down), heel and trim (degrees).</summary>
        public static Axis2Placement PlacementFor(double sinkage, double heel, double trim)
        {
            Axis2Placement p = new Axis2Placement();
            p.RotateAboutAxis(heel * Math.PI / 180.0, Vector3DVal.UnitX);
            p.RotateAboutAxis(trim * Math.PI / 180.0, Vector3DVal.UnitY);
            p.Translate(0.0, 0.0, -sinkage);
            return p;
        }

        /// <summary>Computes the hydrostatics at the current placement.</summary>
        public bool Compute()
        {
            try
            {
                PlaneHydrostatics plane = new PlaneHydrostatics(meshes, null, Mirror, environment, placement, null, new Point3DVal());
                if (!plane.Solve())
                {
                    LastError = "The hydrostatics of the hull meshes could not be computed.";
                    return false;
                }
                result = ToResult(plane.GetResult());
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>The last computed result.</summary>
        public IHydrostatics GetResult()
        {
            return result;
        }

        /// <summary>The last computed result with its setters.</summary>
        public Hydrostatics Result
        {
            get { return result; }
        }

        /// <summary>
        /// Floats the hull at the heel with the given displaced volume: the sinkage is found by
        /// Newton steps on the waterplane area and, with freeTrim, the trim is found so that the
        /// centre of buoyancy lies under the centre of gravity (lcg and vcg, body x and z); with vcg
        /// NaN (no height known), so that it lies at lcg along the hull.
        /// Leaves the placement and result at the floating position.
        /// </summary>
        public bool Float(double volume, double lcg, double heel, bool freeTrim, ref double sinkage, ref double trim, double vcg = 0.0)
        {
            if (volume <= 0.0)
            {
                LastError = "The displaced volume must be positive.";
                return false;
            }
            for (int outer = 0; outer < (freeTrim ? 40 : 1); outer++)
            {
                if (!SolveSinkage(volume, heel, trim, ref sinkage))
                    return false;
                if (!freeTrim)
                    return true;
                double error = LongitudinalOffset(lcg, vcg);
                if (Math.Abs(error) < 1e-5 * Math.Max(1.0, Length()))
                    return true;
                // Trim stiffness from a small trial step.
                double step = 0.1;
                double trialSinkage = sinkage;
                if (!SolveSinkage(volume, heel, trim + step, ref trialSinkage))
                    return false;
                double slope = (LongitudinalOffset(lcg, vcg) - error) / step;
                if (Math.Abs(slope) < 1e-12)
                    return false;
                double delta = -error / slope;
                delta = Math.Max(-5.0, Math.Min(5.0, delta));
                trim += delta;
                sinkage = trialSinkage;
            }
            LastError = "The trim did not converge.";
            return false;
        }

        private bool SolveSinkage(double volume, double heel, double trim, ref double sinkage)
        {
            for (int i = 0; i < 60; i++)
            {
                placement = PlacementFor(sinkage, heel, trim);
                if (!Compute())
                    return false;
                double error = result.Volume - volume;
                if (Math.Abs(error) < 1e-6 * volume)
                    return true;
                double area = result.WaterplaneArea;
                double step;
                if (area > 1e-9)
                    step = -error / area;
                else
                    step = error > 0.0 ? -0.5 * Math.Max(0.01, Length() * 0.05) : 0.5 * Math.Max(0.01, Length() * 0.05);
                double limit = Math.Max(0.05, 0.25 * Length());
                sinkage += Math.Max(-limit, Math.Min(limit, step));
            }
            LastError = "The sinkage did not converge.";
            return false;
        }

        private double Length()
        {
            return result == null ? 1.0 : Math.Max(1e-3, result.Loa);
        }

        /// <summary>World x of the centre of buoyancy less world x of the centre of gravity's vertical (body x with vcg NaN).</summary>
        private double LongitudinalOffset(double lcg, double vcg)
        {
            if (double.IsNaN(vcg))
                return result.LCB - lcg;
            Point3DVal cb = placement.TransformPoint(new Point3DVal(result.LCB, result.TCB, result.VCB));
            Point3DVal g = placement.TransformPoint(new Point3DVal(lcg, 0.0, vcg));
            return cb.X - g.X;
        }

        /// <summary>
        /// The transverse righting arm at the current placement for a centre of gravity in body
        /// coordinates: positive when the buoyancy lies on the low side of the gravity.
        /// </summary>
        public double RightingArm(Point3DVal centerOfGravity)
        {
            Point3DVal cb = placement.TransformPoint(new Point3DVal(result.LCB, result.TCB, result.VCB));
            Point3DVal cg = placement.TransformPoint(centerOfGravity);
            return cg.Y - cb.Y;
        }

        /// <summary>
        /// Immersed area and girth of the hull's transverse section at x (body frame) for a body
        /// placement: the closed cuts of the meshes at x, clipped to the part below the free
        /// surface (world z = 0).
        /// </summary>
        public static double ImmersedSectionArea(IEnumerable<IOnMesh> meshes, double x, IAxis2Placement placement, out double girth)
        {
            return ImmersedSectionArea(SectionLoops(meshes, x), placement, out girth);
        }

        /// <summary>
        /// The cuts of the meshes by the transverse plane at x (body frame).
        /// </summary>
        public static List<OnPolyline> SectionLoops(IEnumerable<IOnMesh> meshes, double x)
        {
            // The faces' meshes are cut together so that a closed hull gives closed sections.
            List<OnMesh> onMeshes = new List<OnMesh>();
            foreach (IOnMesh mesh in meshes)
                if (mesh is OnMesh)
                    onMeshes.Add((OnMesh)mesh);
            return Pritatia.Geometry.MeshSection.Cut(onMeshes, new On3dVector(1.0, 0.0, 0.0), x, 1e-9);
        }

        /// <summary>
        /// Immersed area and girth of a section's cuts (see SectionLoops) for a body placement.
        /// </summary>
        public static double ImmersedSectionArea(IEnumerable<OnPolyline> loops, IAxis2Placement placement, out double girth)
        {
            double area = 0.0;
            girth = 0.0;
            foreach (OnPolyline loop in loops)
            {
                List<On3dPoint> points = new List<On3dPoint>();
                for (int i = 0; i < loop.Count(); i++)
                    points.Add(loop[i]);
                bool closed = points.Count > 2 && points[0].DistanceTo(points[points.Count - 1]) < 1e-9;
                if (closed)
                    points.RemoveAt(points.Count - 1);
                if (points.Count < 2)
                    continue;
                List<On3dPoint> wet = new List<On3dPoint>();
                int segments = closed ? points.Count : points.Count - 1;
                for (int i = 0; i < points.Count; i++)
                {
                    On3dPoint p = points[i];
                    On3dPoint q = points[(i + 1) % points.Count];
                    double zp = placement.TransformPoint(new Point3DVal(p.x, p.y, p.z)).Z;
                    double zq = placement.TransformPoint(new Point3DVal(q.x, q.y, q.z)).Z;
                    if (zp <= 0.0)
                        wet.Add(p);
                    On3dPoint crossing = null;
                    if ((zp < 0.0 && zq > 0.0) || (zp > 0.0 && zq < 0.0))
                    {
                        double t = zp / (zp - zq);
                        crossing = new On3dPoint(p.x + t * (q.x - p.x), p.y + t * (q.y - p.y), p.z + t * (q.z - p.z));
                        wet.Add(crossing);
                    }
                    if (i < segments)
                    {
                        if (zp <= 0.0 && zq <= 0.0)
                            girth += p.DistanceTo(q);
                        else if (crossing != null)
                            girth += zp < 0.0 ? p.DistanceTo(crossing) : crossing.DistanceTo(q);
                    }
                }
                if (!closed || wet.Count < 3)
                    continue;
                double twice = 0.0;
                for (int i = 0; i < wet.Count; i++)
                {
                    On3dPoint p = wet[i];
                    On3dPoint q = wet[(i + 1) % wet.Count];
                    twice += p.y * q.z - q.y * p.z;
                }
                area += 0.5 * Math.Abs(twice);
            }
            return area;
        }

        private Hydrostatics ToResult(Norsavan.ProductModel.IHydrostatics h)
        {
            double factor = Mirror ? 2.0 : 1.0;
            Hydrostatics r = new Hydrostatics();
            r.ResultType = StabilityResultType.AtFloatPlane;
            r.MirrorGeometry = Mirror;
            r.FluidDensity = FluidDensity;
            // The result's placement and centre of buoyancy are in the product model's frame (x aft),
            // which the callers turn into model axes (HydrostaticsCommand.TransformModel, the NavCad export).
            Vector3DVal px = placement.XAxis, py = placement.YAxis;
            r.Placement = new Axis2Placement(new Point3DVal(-placement.Origin.X, placement.Origin.Y, placement.Origin.Z),
                new Vector3DVal(px.X, -px.Y, -px.Z), new Vector3DVal(-py.X, py.Y, py.Z));

            double volume = h.Volume * factor;
            double wpArea = h.WaterplaneArea * factor;
            Point3DVal cb = h.CenterOfBuoyancy;
            Point3DVal cf = h.CenterOfFlotation;
            double it = h.It;
            double il = h.Il;
            if (Mirror)
            {
                it = 2.0 * (h.It + h.WaterplaneArea * cf.Y * cf.Y);
                il = 2.0 * h.Il;
                cb = new Point3DVal(cb.X, 0.0, cb.Z);
                cf = new Point3DVal(cf.X, 0.0, cf.Z);
            }
            foreach (AppendageDefinition appendage in appendages)
            {
                if (appendage.Volume <= 0.0 || placement.TransformPoint(appendage.Center).Z > 0.0)
                    continue;
                double total = volume + appendage.Volume;
                cb = new Point3DVal((cb.X * volume + appendage.Center.X * appendage.Volume) / total,
                                    (cb.Y * volume + appendage.Center.Y * appendage.Volume) / total,
                                    (cb.Z * volume + appendage.Center.Z * appendage.Volume) / total);
                volume = total;
            }

            r.Volume = volume;
            r.Displacement = OrcaManager.Singleton.Units.ToDisplay("weight", FluidDensity * Gravity * volume);
            r.WetArea = h.WetArea * factor;
            r.WaterplaneArea = wpArea;
            r.CenterOfBuoyancy = new Point3DVal(-cb.X, cb.Y, cb.Z);
            r.LCB = cb.X;
            r.TCB = cb.Y;
            r.VCB = cb.Z;
            r.LCF = cf.X;
            r.TCF = cf.Y;
            r.VCF = cf.Z;
            r.Sinkage = h.Sinkage;
            r.Trim = h.Trim;
            r.List = h.List;
            r.Draft = h.Draft;
            r.Loa = h.Loa;
            r.Boa = Mirror ? 2.0 * Math.Abs(h.MaxExtent.Max.Y) : h.Boa;
            r.Depth = h.Depth;
            r.Lwl = h.Lwl;
            r.Bwl = Mirror ? 2.0 * Math.Abs(h.WaterplaneExtent.Max.Y) : h.Bwl;
            r.Ax = h.Ax * factor;
            r.XAx = h.XAx;
            r.BMt = volume > 1e-12 ? it / volume : 0.0;
            r.BMl = volume > 1e-12 ? il / volume : 0.0;
            r.TransverseMetacenter = r.VCB + r.BMt;
            r.LongitudinalMetacenter = r.VCB + r.BMl;
            r.WeightToImmerse = OrcaManager.Singleton.Units.ToDisplay("weight", FluidDensity * Gravity * wpArea / 100.0);
            r.MomentToTrim = r.Lwl > 1e-9 ? r.Displacement * r.BMl / (100.0 * r.Lwl) : 0.0;
            double block = r.Lwl * r.Bwl * r.Draft;
            r.Cb = block > 1e-12 ? volume / block : 0.0;
            r.Cwp = r.Lwl * r.Bwl > 1e-12 ? wpArea / (r.Lwl * r.Bwl) : 0.0;
            r.Cx = r.Bwl * r.Draft > 1e-12 ? r.Ax / (r.Bwl * r.Draft) : 0.0;
            r.Cp = r.Ax * r.Lwl > 1e-12 ? volume / (r.Ax * r.Lwl) : 0.0;
            r.Cvp = wpArea * r.Draft > 1e-12 ? volume / (wpArea * r.Draft) : 0.0;
            r.Cws = Math.Sqrt(volume * r.Lwl) > 1e-12 ? r.WetArea / Math.Sqrt(volume * r.Lwl) : 0.0;
            r.DLRatio = r.Lwl > 1e-9 ? (FluidDensity * volume / 1016.05) / Math.Pow(0.01 * r.Lwl / 0.3048, 3.0) : 0.0;
            r.LCB_Lwl = r.Lwl > 1e-9 ? (cb.X - h.WaterplaneExtent.Min.X) / r.Lwl : 0.0;
            r.LCF_Lwl = r.Lwl > 1e-9 ? (cf.X - h.WaterplaneExtent.Min.X) / r.Lwl : 0.0;
            r.WaterplaneExtent = h.WaterplaneExtent;
            r.WetExtent = h.WetExtent;
            r.MaxExtent = h.MaxExtent;
            return r;
        }
    }
}
