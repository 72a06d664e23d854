using System;
using System.Collections.Generic;
using FenleLio.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The values of a CFD or NavCad resistance analysis (SI units, angles in radians) with the
    /// short accessors the analysis commands and forms call. <see cref="SimericsParameters"/>
    /// adds the plain names and the option types; the short accessors live here because the
    /// callers also name option types a and b, which a class cannot hold beside methods a and b.
    /// </summary>
    public abstract class SimericsParameterValues
    {
        protected string analysisName = string.Empty;
        protected string outputDirectory = string.Empty;
        protected SimericsParameters.FloatType floatMethod = SimericsParameters.FloatType.Weight;
        protected SimericsParameters.HullTemplate template = SimericsParameters.HullTemplate.Monohull;
        protected SimericsParameters.NumHullType hullType = SimericsParameters.NumHullType.Monohull;
        protected SimericsParameters.AnalysisType analysisType = SimericsParameters.AnalysisType.Resistance;
        protected List<double> speeds = new List<double>();
        protected double designSpeed;
        protected bool lockKroll = true, lockKpitch, lockKyaw = true;
        protected bool solveSymmetric = true;
        protected bool useRefinementZones;
        protected bool launch = true;
        protected bool analyzeHydrostatics;
        protected double mass, lcg, tcg, vcg;
        protected double sinkage, trim, heel;
        protected double kroll, kpitch, kyaw;
        protected double ixx, iyy, izz;
        protected double loa, boa, lwl, bwl, depth, draft;
        protected double displacement, lcb, tcb, vcb, wettedSurface, zShift;
        protected Axis2Placement orientation = new Axis2Placement();

        #region Getters

        /// <summary>Name of the analysis (project file name).</summary>
        public string b() { return analysisName; }

        /// <summary>Folder the analysis files are written to.</summary>
        public string e() { return outputDirectory; }

        /// <summary>How the body is floated: by weight and centre of gravity, or by a plane (attitude).</summary>
        public SimericsParameters.FloatType k() { return floatMethod; }

        /// <summary>Mass of the body (kg).</summary>
        public double l() { return mass; }

        /// <summary>Centre of gravity, longitudinal (m).</summary>
        public double m() { return lcg; }

        /// <summary>Centre of gravity, transverse (m).</summary>
        public double n() { return tcg; }

        /// <summary>Centre of gravity, vertical (m).</summary>
        public double o() { return vcg; }

        /// <summary>Sinkage: height of the floating plane (m).</summary>
        public double p() { return sinkage; }

        /// <summary>Trim (radians).</summary>
        public double q() { return trim; }

        /// <summary>Heel (radians).</summary>
        public double r() { return heel; }

        /// <summary>Ship speeds of the analysis (m/s).</summary>
        public IEnumerable<double> i() { return speeds; }

        /// <summary>Design speed (m/s).</summary>
        public double j() { return designSpeed; }

        /// <summary>True when roll is held (its stiffness is entered).</summary>
        public bool s() { return lockKroll; }

        /// <summary>True when pitch is held.</summary>
        public bool t() { return lockKpitch; }

        /// <summary>True when yaw is held.</summary>
        public bool u() { return lockKyaw; }

        public double ab() { return loa; }

        public double ac() { return boa; }

        public double ad() { return lwl; }

        public double ae() { return bwl; }

        public double af() { return depth; }

        public double ag() { return draft; }

        /// <summary>Displacement (N).</summary>
        public double ah() { return displacement; }

        public double ai() { return lcb; }

        public double aj() { return tcb; }

        public double ak() { return vcb; }

        /// <summary>Wetted surface area (m2).</summary>
        public double al() { return wettedSurface; }

        /// <summary>Placement of the body in the analysis frame.</summary>
        public Axis2Placement an() { return orientation; }

        /// <summary>Vertical shift of the body in the analysis frame (m).</summary>
        public double ao() { return zShift; }

        /// <summary>Hull template (monohull, sailboat, submerged, ...).</summary>
        public SimericsParameters.HullTemplate ap() { return template; }

        /// <summary>Hull configuration for NavCad.</summary>
        public SimericsParameters.NumHullType aq() { return hullType; }

        public SimericsParameters.AnalysisType ar() { return analysisType; }

        #endregion

        #region Setters

        public void a(string name) { analysisName = name ?? string.Empty; }

        public void b(string folder) { outputDirectory = folder ?? string.Empty; }

        public void a(SimericsParameters.FloatType method) { floatMethod = method; }

        public void a(SimericsParameters.HullTemplate value) { template = value; }

        public void a(SimericsParameters.NumHullType value) { hullType = value; }

        public void a(SimericsParameters.AnalysisType value) { analysisType = value; }

        public void a(IEnumerable<double> values) { speeds = values == null ? new List<double>() : new List<double>(values); }

        public void a(double speed) { designSpeed = speed; }

        public void a(Axis2Placement placement) { orientation = placement ?? new Axis2Placement(); }

        public void a(bool value) { lockKroll = value; }

        public void b(bool value) { lockKpitch = value; }

        public void c(bool value) { lockKyaw = value; }

        public void d(bool value) { solveSymmetric = value; }

        /// <summary>True when the hydrostatics of the floated body are reported too.</summary>
        public void e(bool value) { analyzeHydrostatics = value; }

        /// <summary>True to launch the solver after writing the files; false to write them only.</summary>
        public void f(bool value) { launch = value; }

        /// <summary>Mass (kg).</summary>
        public void b(double value) { mass = value; }

        public void c(double value) { lcg = value; }

        public void d(double value) { tcg = value; }

        public void e(double value) { vcg = value; }

        public void f(double value) { sinkage = value; }

        public void g(double value) { trim = value; }

        public void h(double value) { heel = value; }

        public void i(double value) { kroll = value; }

        public void j(double value) { kpitch = value; }

        public void k(double value) { kyaw = value; }

        public void l(double value) { ixx = value; }

        public void m(double value) { iyy = value; }

        public void n(double value) { izz = value; }

        public void o(double value) { loa = value; }

        public void p(double value) { boa = value; }

        public void q(double value) { lwl = value; }

        public void r(double value) { bwl = value; }

        public void s(double value) { depth = value; }

        public void t(double value) { draft = value; }

        public void u(double value) { displacement = value; }

        public void v(double value) { lcb = value; }

        public void w(double value) { tcb = value; }

        public void x(double value) { vcb = value; }

        public void y(double value) { wettedSurface = value; }

        public void aa(double value) { zShift = value; }

        #endregion
    }
}
