using System;
using System.Collections.Generic;
using FenleLio.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The values of a CFD or NavCad resistance analysis (SI units, angles in radians) with the
    /// Get and Set accessors the analysis commands and forms call. <see cref="SimericsParameters"/>
    /// adds the plain names and the option types.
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
        public string GetAnalysisName() { return analysisName; }

        /// <summary>Folder the analysis files are written to.</summary>
        public string GetOutputDirectory() { return outputDirectory; }

        /// <summary>How the body is floated: by weight and centre of gravity, or by a plane (attitude).</summary>
        public SimericsParameters.FloatType GetFloatMethod() { return floatMethod; }

        /// <summary>Mass of the body (kg).</summary>
        public double GetMass() { return mass; }

        /// <summary>Centre of gravity, longitudinal (m).</summary>
        public double GetLCG() { return lcg; }

        /// <summary>Centre of gravity, transverse (m).</summary>
        public double GetTCG() { return tcg; }

        /// <summary>Centre of gravity, vertical (m).</summary>
        public double GetVCG() { return vcg; }

        /// <summary>Sinkage: height of the floating plane (m).</summary>
        public double GetSinkage() { return sinkage; }

        /// <summary>Trim (radians).</summary>
        public double GetTrim() { return trim; }

        /// <summary>Heel (radians).</summary>
        public double GetHeel() { return heel; }

        /// <summary>Ship speeds of the analysis (m/s).</summary>
        public IEnumerable<double> GetSpeeds() { return speeds; }

        /// <summary>Design speed (m/s).</summary>
        public double GetDesignSpeed() { return designSpeed; }

        /// <summary>True when roll is held (its stiffness is entered).</summary>
        public bool IsRollLocked() { return lockKroll; }

        /// <summary>True when pitch is held.</summary>
        public bool IsPitchLocked() { return lockKpitch; }

        /// <summary>True when yaw is held.</summary>
        public bool IsYawLocked() { return lockKyaw; }

        public double GetLoa() { return loa; }

        public double GetBoa() { return boa; }

        public double GetLwl() { return lwl; }

        public double GetBwl() { return bwl; }

        public double GetDepth() { return depth; }

        public double GetDraft() { return draft; }

        /// <summary>Displacement (N).</summary>
        public double GetDisplacement() { return displacement; }

        public double GetLCB() { return lcb; }

        public double GetTCB() { return tcb; }

        public double GetVCB() { return vcb; }

        /// <summary>Wetted surface area (m2).</summary>
        public double GetWettedSurface() { return wettedSurface; }

        /// <summary>Placement of the body in the analysis frame.</summary>
        public Axis2Placement GetOrientation() { return orientation; }

        /// <summary>Vertical shift of the body in the analysis frame (m).</summary>
        public double GetZShift() { return zShift; }

        /// <summary>Hull template (monohull, sailboat, submerged, ...).</summary>
        public SimericsParameters.HullTemplate GetHullTemplate() { return template; }

        /// <summary>Hull configuration for NavCad.</summary>
        public SimericsParameters.NumHullType GetHullType() { return hullType; }

        #endregion

        #region Setters

        public void SetAnalysisName(string name) { analysisName = name ?? string.Empty; }

        public void SetOutputDirectory(string folder) { outputDirectory = folder ?? string.Empty; }

        public void SetFloatMethod(SimericsParameters.FloatType method) { floatMethod = method; }

        public void SetHullTemplate(SimericsParameters.HullTemplate value) { template = value; }

        public void SetHullType(SimericsParameters.NumHullType value) { hullType = value; }

        public void SetAnalysisType(SimericsParameters.AnalysisType value) { analysisType = value; }

        public void SetSpeeds(IEnumerable<double> values) { speeds = values == null ? new List<double>() : new List<double>(values); }

        public void SetDesignSpeed(double speed) { designSpeed = speed; }

        public void SetOrientation(Axis2Placement placement) { orientation = placement ?? new Axis2Placement(); }

        public void SetLockKroll(bool value) { lockKroll = value; }

        public void SetLockKpitch(bool value) { lockKpitch = value; }

        public void SetLockKyaw(bool value) { lockKyaw = value; }

        public void SetSolveSymmetric(bool value) { solveSymmetric = value; }

        /// <summary>True when the hydrostatics of the floated body are reported too.</summary>
        public void SetAnalyzeHydrostatics(bool value) { analyzeHydrostatics = value; }

        /// <summary>True to launch the solver after writing the files; false to write them only.</summary>
        public void SetLaunch(bool value) { launch = value; }

        public void SetSinkage(double value) { sinkage = value; }

        public void SetTrim(double value) { trim = value; }

        public void SetHeel(double value) { heel = value; }

        public void SetKroll(double value) { kroll = value; }

        public void SetKpitch(double value) { kpitch = value; }

        public void SetKyaw(double value) { kyaw = value; }

        public void SetIxx(double value) { ixx = value; }

        public void SetIyy(double value) { iyy = value; }

        public void SetIzz(double value) { izz = value; }

        public void SetLoa(double value) { loa = value; }

        public void SetBoa(double value) { boa = value; }

        public void SetLwl(double value) { lwl = value; }

        public void SetBwl(double value) { bwl = value; }

        public void SetDepth(double value) { depth = value; }

        public void SetDraft(double value) { draft = value; }

        public void SetDisplacement(double value) { displacement = value; }

        public void SetLCB(double value) { lcb = value; }

        public void SetTCB(double value) { tcb = value; }

        public void SetVCB(double value) { vcb = value; }

        public void SetWettedSurface(double value) { wettedSurface = value; }

        public void SetZShift(double value) { zShift = value; }

        #endregion
    }
}
