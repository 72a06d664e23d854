using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The parameters of a CFD (Simerics) or NavCad resistance analysis of a floating body: the
    /// analysis kind, how the body is floated (by weight and centre of gravity, or at a given
    /// plane), its mass properties, main dimensions, speeds, refinement zones and where the files
    /// go. Values are in SI units, angles in radians. The Get and Set accessors are on
    /// <see cref="SimericsParameterValues"/>.
    /// </summary>
    public class SimericsParameters : SimericsParameterValues
    {
        #region Option types

        /// <summary>Hull template of the analysis. c is the submerged body.</summary>
        public enum HullTemplate
        {
            Monohull = 0,
            Sailboat = 1,
            Catamaran = 2,
            Submerged = 3,
            Selectable = 4,
            c = Submerged
        }

        /// <summary>
        /// How the body is floated: by weight and centre of gravity, at a given plane (height,
        /// trim, heel), or held fixed (d, a submerged body).
        /// </summary>
        public enum FloatType
        {
            Weight = 0,
            Plane = 1,
            d = 2,
            const_0 = Weight,
            const_1 = Plane
        }

        /// <summary>The float methods by their plain names.</summary>
        public static class FloatMethod
        {
            public const FloatType Weight = FloatType.Weight;
            public const FloatType Attitude = FloatType.Plane;
            public const FloatType Fixed = FloatType.d;
        }

        /// <summary>The hull templates by their mass-condition names.</summary>
        public static class MassCodeTemplates
        {
            public const HullTemplate Monohull = HullTemplate.Monohull;
            public const HullTemplate Sailboat = HullTemplate.Sailboat;
            public const HullTemplate Submerged = HullTemplate.Submerged;
            public const HullTemplate Selectable = HullTemplate.Selectable;
        }

        /// <summary>Whether the weight and centre of gravity or the floating plane decide the attitude.</summary>
        public enum AnalysisMassAttitude
        {
            Weight,
            Characteristic
        }

        /// <summary>The value the user entered last: the mass or the position.</summary>
        public enum DecidingLoad
        {
            Mass,
            Position
        }

        /// <summary>Templates offered in the analysis form.</summary>
        public enum AnalysisTemplateType
        {
            None = -1,
            Monohull = HullTemplate.Monohull,
            Sailboat = HullTemplate.Sailboat,
            Catamaran = HullTemplate.Catamaran,
            Submerged = HullTemplate.Submerged
        }

        /// <summary>Hull configuration of a NavCad analysis.</summary>
        public enum NumHullType
        {
            Monohull,
            Catamaran,
            Trimaran
        }

        /// <summary>Kind of analysis: calm-water resistance or nominal wake (with propulsors).</summary>
        public enum AnalysisType
        {
            Resistance,
            Nominal,
            const_0 = Resistance
        }

        /// <summary>Size of the computational domain around the body.</summary>
        public enum DomainSizeType
        {
            Small,
            Medium,
            Large
        }

        /// <summary>Role of a face of the body in the CFD model.</summary>
        public enum SimericsFaceType
        {
            eNone,
            eHull,
            eDeck,
            eAppendages
        }

        #endregion

        private readonly List<SimericsRefinementZone> modeledAreas = new List<SimericsRefinementZone>();
        private DecidingLoad decidingLoad = DecidingLoad.Mass;

        public SimericsParameters()
        {
        }

        #region Plain names

        public AnalysisType AnalyzeType
        {
            get { return analysisType; }
            set { analysisType = value; }
        }

        public AnalysisType GetAnalysisType() { return analysisType; }

        public AnalysisTemplateType GetAnalysisTemplateType()
        {
            return template == HullTemplate.Selectable ? AnalysisTemplateType.None : (AnalysisTemplateType)(int)template;
        }

        public bool UseRefinementZones
        {
            get { return useRefinementZones; }
            set { useRefinementZones = value; }
        }

        public AnalysisMassAttitude MassAttitude
        {
            get { return floatMethod == FloatType.Plane ? AnalysisMassAttitude.Characteristic : AnalysisMassAttitude.Weight; }
            set { floatMethod = value == AnalysisMassAttitude.Characteristic ? FloatType.Plane : FloatType.Weight; }
        }

        /// <summary>The hull template.</summary>
        public HullTemplate MassCondition
        {
            get { return template; }
            set { template = value; }
        }

        /// <summary>Height of the floating plane (m).</summary>
        public double PlaneHeight { get { return sinkage; } set { sinkage = value; } }

        public double PlaneTrim { get { return trim; } set { trim = value; } }

        public double PlaneHeel { get { return heel; } set { heel = value; } }

        /// <summary>Mass (kg).</summary>
        public double Weight { get { return mass; } set { mass = value; } }

        public double LCG { get { return lcg; } set { lcg = value; } }

        public double TCG { get { return tcg; } set { tcg = value; } }

        public double VCG { get { return vcg; } set { vcg = value; } }

        public bool LockKroll { get { return lockKroll; } set { lockKroll = value; } }

        public bool LockKpitch { get { return lockKpitch; } set { lockKpitch = value; } }

        public bool LockKyaw { get { return lockKyaw; } set { lockKyaw = value; } }

        public double Kroll { get { return kroll; } set { kroll = value; } }

        public double Kpitch { get { return kpitch; } set { kpitch = value; } }

        public double Kyaw { get { return kyaw; } set { kyaw = value; } }

        public double Ixx { get { return ixx; } set { ixx = value; } }

        public double Iyy { get { return iyy; } set { iyy = value; } }

        public double Izz { get { return izz; } set { izz = value; } }

        public double Loa { get { return loa; } set { loa = value; } }

        public double Boa { get { return boa; } set { boa = value; } }

        public double Depth { get { return depth; } set { depth = value; } }

        public double Lwl { get { return lwl; } set { lwl = value; } }

        public double Bwl { get { return bwl; } set { bwl = value; } }

        public double Draft { get { return draft; } set { draft = value; } }

        public IList<double> SpeedsList { get { return speeds; } }

        public string AnalysisName { get { return analysisName; } set { SetAnalysisName(value); } }

        public string OutputDirectory { get { return outputDirectory; } set { SetOutputDirectory(value); } }

        public bool SolveSymmetric { get { return solveSymmetric; } set { solveSymmetric = value; } }

        /// <summary>True when the solver is started after the files are written.</summary>
        public bool Launch { get { return launch; } }

        /// <summary>The mesh refinement zones of the analysis.</summary>
        public IList<SimericsRefinementZone> ModeledAreas { get { return modeledAreas; } }

        /// <summary>Removes a refinement zone; false when it was not in the analysis.</summary>
        public bool Delete(SimericsRefinementZone zone)
        {
            return zone != null && modeledAreas.Remove(zone);
        }

        /// <summary>Records which entry decides the attitude and switches the float method to match.</summary>
        public void SetDecidingLoad(DecidingLoad load)
        {
            decidingLoad = load;
            floatMethod = load == DecidingLoad.Position ? FloatType.Plane : FloatType.Weight;
        }

        public DecidingLoad GetDecidingLoad() { return decidingLoad; }

        public void SetMass(double value) { mass = value; }

        public void SetLCG(double value) { lcg = value; }

        public void SetTCG(double value) { tcg = value; }

        public void SetVCG(double value) { vcg = value; }

        /// <summary>Height of the floating plane (m).</summary>
        public void SetZ(double value) { sinkage = value; }

        /// <summary>Trim (radians).</summary>
        public void SetTheta(double value) { trim = value; }

        /// <summary>Heel (radians).</summary>
        public void SetPhi(double value) { heel = value; }

        #endregion

        #region Face types

        /// <summary>Colour of a face without a face type.</summary>
        public static readonly Color DefaultFaceRgb = Color.FromArgb(255, 192, 192, 192);

        private static readonly List<Tuple<string, Color, SimericsFaceType>> faceTypes = new List<Tuple<string, Color, SimericsFaceType>>
        {
            Tuple.Create("None", DefaultFaceRgb, SimericsFaceType.eNone),
            Tuple.Create("Hull", Color.FromArgb(255, 70, 130, 180), SimericsFaceType.eHull),
            Tuple.Create("Deck", Color.FromArgb(255, 205, 133, 63), SimericsFaceType.eDeck),
            Tuple.Create("Appendages", Color.FromArgb(255, 60, 179, 113), SimericsFaceType.eAppendages)
        };

        /// <summary>The face types: name, colour and role.</summary>
        public static IEnumerable<Tuple<string, Color, SimericsFaceType>> GetFaceTypes() { return faceTypes.AsReadOnly(); }

        private static int IndexOf(string name)
        {
            return faceTypes.FindIndex(t => string.Equals(t.Item1, name, StringComparison.OrdinalIgnoreCase));
        }

        public static bool Contains(string name) { return IndexOf(name) >= 0; }

        /// <summary>Adds a face type; false when the name is taken.</summary>
        public static bool Add(string name, Color color, SimericsFaceType type)
        {
            if (string.IsNullOrEmpty(name) || Contains(name))
                return false;
            faceTypes.Add(Tuple.Create(name, color, type));
            return true;
        }

        /// <summary>Removes a face type; false when it does not exist or is the "None" type.</summary>
        public static bool Remove(string name)
        {
            int index = IndexOf(name);
            if (index <= 0)
                return false;
            faceTypes.RemoveAt(index);
            return true;
        }

        /// <summary>Changes the colour and role of a face type; false when it does not exist.</summary>
        public static bool UpdateType(string name, Color color, SimericsFaceType type)
        {
            int index = IndexOf(name);
            if (index < 0)
                return false;
            faceTypes[index] = Tuple.Create(faceTypes[index].Item1, color, type);
            return true;
        }

        /// <summary>Colour and role of a face type (the default colour and no role when unknown).</summary>
        public static Tuple<Color, SimericsFaceType> GetFaceType(string name)
        {
            int index = IndexOf(name);
            return index < 0 ? Tuple.Create(DefaultFaceRgb, SimericsFaceType.eNone) : Tuple.Create(faceTypes[index].Item2, faceTypes[index].Item3);
        }

        public bool ContainsFaceType(string name) { return Contains(name); }

        /// <summary>Colour of a face type with its code (its index in the list).</summary>
        public Tuple<Color, int> GetRgbAndCodeFromFaceType(string name)
        {
            int index = IndexOf(name);
            return index < 0 ? Tuple.Create(DefaultFaceRgb, 0) : Tuple.Create(faceTypes[index].Item2, index);
        }

        #endregion
    }
}
