/*
 * Holds the seakeeping response data for one vessel: nondimensional parameters, 6×6 mass and
 * restoring matrices, a static equilibrium state, the speed, heading, frequency and amplitude
 * ranges, and a dictionary of RAO data sets keyed by type. Both public constructors set default
 * ranges and then call Initialize. Initialize derives the expanded encounter-frequency range and
 * empties the RAO dictionary, and SetEvaluationRanges, SetEvaluationRangesNondim and
 * deserialization call it again. Add builds each RAO set over whatever ranges are current at that
 * moment. ComputeLinearMotionRAO then combines the Froude–Krylov, diffraction and radiation sets
 * with the matrices to fill the Exciting and Motion sets. Serialization writes the parameters,
 * matrices, ranges and every RAO set under its type name, and the Merge methods combine several
 * databases along speed or along amplitude.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System;
using FenleLio.Framework;
using FenleLio.ProductModel;
using FenleLio.Geometry.Plot;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A database created by the private constructor has every field null, including the RAO
    /// dictionary, until DeserializeCompoundTypeMembers runs; the public constructors fill all
    /// ranges before calling Initialize.
    /// </summary>
    [NoAutoRoundTripTest]
    public class RAODatabase : LightWeightPersistableBase, ISeakeepingData
    {
        /// <summary>
        /// Below are the free surface variable ranges. Amplitudes are in
        /// units of [m], headings are in radians measured from bow sea.
        /// </summary>
        private FrequencyRangeVariants _omegas;
        /// <summary>
        /// Encounter-frequency range derived from _omegas and _speeds by
        /// InitExpandedEncounterFrequencies. It is rebuilt by every Initialize call and whenever a
        /// Radiation set is added, so a value read during deserialization is replaced.
        /// </summary>
        private FrequencyRangeVariants _omegasEnc;
        /// <summary>
        /// Headings in radians; SetEvaluationRanges stores the caller's values unchanged.
        /// </summary>
        private HeadingRangeVariants _betas;
        /// <summary>
        /// Built from Froude numbers: SetEvaluationRanges divides speeds by sqrt(L·g) before
        /// storing them here, and serialization writes and reads the FroudeNumbers of this range.
        /// </summary>
        private SpeedRangeVariants _speeds;
		/// <summary>
		/// Wave amplitudes, defaulting to the single value 1; each range object is also given the
		/// draft from _ndParams. Changing it does not call Initialize.
		/// </summary>
		private AmplitudeRangeVariants _amps;

        /// <summary>
        /// The concept constructor fills this through ComputeMeshState. SetState stores a new
        /// EulerStaticState built from its argument, while the State setter stores the given
        /// instance itself.
        /// </summary>
        private IStaticState _state;

        // Restoring and mass matrices. For special cases, only mass is nonzero.
        private Matrix _Mij;
		/// <summary>
		/// Both matrices are indexed 0–5. In the concept constructor, indices 0–2 take the mass and
		/// 3–5 take Ixx, Iyy and Izz, so the first three are translations and the last three are
		/// rotations about x, y and z.
		/// </summary>
		private Matrix _Cij;

        // RAO components
        private SortedDictionary<SeakeepingRAOType, IRAOData> _raos;
		/// <summary>
		/// Null until SetSimpleRollDamping succeeds; when set, its damping is added to the
		/// roll-roll term in ComputeLinearMotionRAO.
		/// </summary>
		private IRollDamping _rollDamping;
        private IList<BilgeKeel> _bilgeKeelsTemp;

        // Ship geometry data for reference
        private NondimParameters _ndParams;
        /// <summary>
        /// Wetted extent of the mesh in the ship frame; it is null when the matrix constructor is
        /// used.
        /// </summary>
        private IExtent3d _wetExtents;
		private IShipHull _hull;
		/// <summary>
		/// Null when the concept has no hull leaf or when the matrix constructor is used;
		/// GetGeometry2D then returns null.
		/// </summary>
		private AnalysisMesh _mesh;
        private IShipConcept _concept;
        private IHydrostatics _hydrostatics;

        /// <summary>
        /// Temporary-directory path named after the vessel and loading condition; WriteXML writes
        /// its file here.
        /// </summary>
        private string _workDir;

		#region Construction

        /// <summary>
        /// Used only for testing and for deserialization.
        /// </summary>
        private RAODatabase()
        {
        }

        /// <summary>
        /// Used for special cases such as singleton tests
        /// </summary>
        /// <param name="ndParams"></param>
        /// <param name="mass"></param>
        /// <param name="restoring"></param>
        public RAODatabase(NondimParameters ndParams, IMatrix mass, IMatrix restoring)
        {
            // This constructor has no hull, mesh or hydrostatics. The concept carries only the
            // title, and the given matrices and parameters are used as they stand.
            _concept = new ShipConcept() { Title = ndParams.Name };
            _hull = null;
            _mesh = null;
            _state = new EulerStaticState();
            _ndParams = ndParams;
            _wetExtents = null;

            _Mij = new Matrix(mass);
            _Cij = new Matrix(restoring);
            _rollDamping = null;
            _bilgeKeelsTemp = null;

            // Example: vessel "A" with loading condition "Full" gives a folder "A_Full" under the
            // system temp path, and an empty condition gives just "A". Directory.CreateDirectory
            // does not fail when the folder already exists.
            string name = ndParams.VesselName;
            if (!string.IsNullOrEmpty(ndParams.LoadingCondition))
                name += "_" + ndParams.LoadingCondition;
            _workDir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(_workDir);

            // Defaults: one amplitude of 1, 11 nondimensional frequencies from 1 to 6, 13 headings
            // from 0 to 2π, and 3 Froude numbers from 0 to 0.4.
            this._amps = new AmplitudeRangeVariants(new double[] { 1 }, _ndParams.Draft);
            this._omegas = new FrequencyRangeVariants(MathUtil.LinearSpace(1, 6, 11), _ndParams.Length, _ndParams.G);
            this._betas = new HeadingRangeVariants(MathUtil.LinearSpace(0, 2 * Math.PI, 13));
            this._speeds = new SpeedRangeVariants(MathUtil.LinearSpace(0, 0.4, 3), _ndParams.Length, _ndParams.G);

            // This call has to follow the range setup, because Initialize reads _omegas, _speeds
            // and _ndParams.
            Initialize();
        }

		/// <summary>
		/// Builds the database from a ship concept and its hydrostatics: the mesh and equilibrium
		/// state come from ComputeMeshState, the parameters from the waterline dimensions, and the
		/// matrices from mass properties and hydrostatic values.
		/// </summary>
		public RAODatabase(IShipConcept ship, IHydrostatics hs)
		{
			_concept = ship;
			_hydrostatics = hs;
            // Fills _state, _hull and _mesh through out parameters; _mesh stays null when no hull
            // leaf is found.
            ComputeMeshState(ship, hs, out _state, out _hull, out _mesh);
            _wetExtents = _mesh.GetWetExtent(CoordinateFrame.Ship);

            // The nondimensional scales use waterline length, waterline beam, draft, concept mass,
            // fluid density and standard gravity.
            _ndParams = new NondimParameters(hs.Lwl, hs.Bwl, hs.Draft, ship.Mass, hs.FluidDensity, Gravity.StandardG);
            _ndParams.VesselName = ship.Title;
            _ndParams.LoadingCondition = ship.LoadCondition;
            // The mass matrix is diagonal: mass on the three translations and the principal
            // inertias on the three rotations, with every off-diagonal term left at zero.
            _Mij = new Matrix(6, 6);
            _Mij[0, 0] = ship.Mass;
            _Mij[1, 1] = ship.Mass;
            _Mij[2, 2] = ship.Mass;
            _Mij[3, 3] = ship.Ixx;
            _Mij[4, 4] = ship.Iyy;
            _Mij[5, 5] = ship.Izz;
            // Restoring terms are first filled as geometric quantities: waterplane area for heave,
            // volume times GM for roll and pitch, and a symmetric heave-pitch coupling. The next
            // statements then scale them by ρg.
            _Cij = new Matrix(6, 6);
            _Cij[2, 2] = hs.WaterplaneArea;
            _Cij[3, 3] = hs.Volume * hs.TransverseGM;
            _Cij[4, 4] = hs.Volume * hs.LongitudinalGM;
            // The coupling is zero when LCB equals LCF, and its sign follows LCB − LCF.
            _Cij[2, 4] = _Cij[4, 2] = (hs.LCB - hs.LCF) * hs.WaterplaneArea;
            // Worked example: a waterplane area of 100 m² with ρ = 1025 and g = 9.81 gives C[2,2]
            // ≈ 1,005,525 N/m.
            _Cij *= _ndParams.Rho * _ndParams.G;
            _rollDamping = null;
            _bilgeKeelsTemp = null;

            string name = _ndParams.VesselName;
            if (!string.IsNullOrEmpty(_ndParams.LoadingCondition))
                name += "_" + _ndParams.LoadingCondition;
            _workDir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(_workDir);

            this._amps = new AmplitudeRangeVariants(new double[] { 1 }, _ndParams.Draft);
            this._omegas = new FrequencyRangeVariants(MathUtil.LinearSpace(1, 6, 11), _ndParams.Length, _ndParams.G);
            this._betas = new HeadingRangeVariants(MathUtil.LinearSpace(0, 2 * Math.PI, 13));
            this._speeds = new SpeedRangeVariants(MathUtil.LinearSpace(0, 0.4, 3), _ndParams.Length, _ndParams.G);

            Initialize();
		}

        /// <summary>
        /// Sets up the hydrostatic state across the mesh. Brep and hydrostatics trusted, everything else computed.
        /// Could bring more variables back out, but morphology isn't well integrated.
        /// </summary>
        /// <param name="ship"></param>
        /// <param name="hs"></param>
        private static void ComputeMeshState(IShipConcept ship, IHydrostatics hs, out IStaticState state, out IShipHull hull, out AnalysisMesh mesh)
        {
            // Scans the concept's components for a leaf whose data is a hull; components of other
            // kinds are ignored.
            hull = null;
            // Hackathon API
            foreach (var child in ship.Components)
            {
                // The last leaf component whose data is a hull decides the result.
                if ((child as ComponentLeafTaxon)?.Data is IShipHull childHull)
                {
                    hull = childHull;
                }
            }

            // When a hull is found, its Brep is meshed and moved to world coordinates with the
            // hydrostatic placement. The mesh analysis data is then computed against a calm-water
            // environment evaluated at time 0.
            if (hull != null)
            {
                AnalysisMesh totalMesh = new AnalysisMesh(ship.Brep);
                IWaveEnvironment soup = new CalmWaterEnvironment(new FluidProperties(hs.FluidDensity, 1e-6));
                mesh = new AnalysisMesh(hull.Brep);
                Axis2Placement placement = new Axis2Placement(hs.Placement.Value);
                mesh.TransformToWorldCoordinates(placement.Value);
                mesh.ComputeAnalysisData(soup.GetStateful(0.0), false, true);
            }
            else
            {
                mesh = null;
            }

            // The state is built from scratch. Its centre of mass is copied from the concept, and
            // its pose is set from the hydrostatic placement below.
            state = new EulerStaticState();
            state.CenterOfMass = new Vector3DVal(ship.CenterOfMass);

            // Since static state is so annoying to get right, just create the body placement
            // from heave and pitch and yaw only. Then apply any roll or yaw to the body as seperate RAO component.
            Axis2Placement bodyPlacement = new(hs.Placement);
            // The CoG frame is the translation to the concept's centre of mass composed with the
            // body placement, which puts the CoG in world coordinates.
            Axis2Placement cog = new(new AffineMatrix3DVal(Vector3DVal.UnitX, Vector3DVal.UnitY,
                new Point3DVal(ship.CenterOfMass)) * bodyPlacement.Value);
            // The body Y axis has to match world Y within 1e-3. The placement is then a pitch-only
            // rotation, so one Euler angle describes it; any roll or yaw throws.
            if (!Vector3DVal.AreEqual(bodyPlacement.YAxis, Vector3DVal.UnitY, 1e-3))
            {
                throw new Exception("Concept has some roll or yaw and the Euler angles are non-unique for this placement.");
            }
            // Example: an X axis of (0.995, 0, −0.0998) gives atan2(−0.0998, 0.995) = −0.1, so the
            // pitch is 0.1 rad.
            double pitchAngle = -Math.Atan2(bodyPlacement.XAxis.Z, bodyPlacement.XAxis.X);
            // The state vector is ordered as CoG x, y, z, then roll, pitch and yaw; roll and yaw
            // are fixed at zero here.
            state.Update(new double[] { cog.Origin.X, cog.Origin.Y, cog.Origin.Z, 0, pitchAngle, 0 });
            // Round-trip check: the body-to-world and CoG-to-world transforms produced by the
            // state have to match the hydrostatic ones within 1e-3, otherwise construction throws.
            if (!AffineMatrix3DVal.AreEqual(bodyPlacement.Value, state.BodyToWorld, 1e-3, 1e-3))
            {
                throw new Exception("Equilibrium body2world placement in static state doesn't match the hydrostatic value.");
            }
            if (!AffineMatrix3DVal.AreEqual(cog.Value, state.CenterOfMassToWorld, 1e-3, 1e-3))
            {
                throw new Exception("Equilibrium cg2world placement in static state doesn't match the hydrostatic value.");
            }
        }

		#endregion // Construction

		#region Resonator

        /// <summary>
        /// Resets the derived state after a range change. The encounter range is recomputed and a
        /// fresh dictionary discards every RAO set made with the old ranges, so RAO data has to be
        /// added after the ranges are final.
        /// </summary>
        private void Initialize()
        {
            _omegasEnc = InitExpandedEncounterFrequencies();

			// From now on, make sure this gets called in setters
			_raos = new SortedDictionary<SeakeepingRAOType, IRAOData>();
        }

        /// <summary>
        /// Worked example: with 11 points from 1 to 6, Range 5 gives spacing = 3·5/10 = 1.5. If the
        /// extent is 2, lowOmega = −1 is clamped to 0.01 and nEnc = ceil(0.99/1.5)+1 = 2, giving
        /// [0.01, 1]. On the high side, highOmega = 8 and nHigh = ceil(2/1.5)+1 = 3, giving [6, 7,
        /// 8].
        /// </summary>
        private FrequencyRangeVariants InitExpandedEncounterFrequencies()
        {
            PlotVariableRange omegas = _omegas.NDFrequencies;
            // With a single zero speed there is no Doppler shift, so the encounter range is simply
            // a copy of the nominal frequencies.
            if (_speeds.Speeds.Count == 1 && _speeds.Speeds[0] == 0)
            {
                return new FrequencyRangeVariants(omegas.Data, _ndParams.Length, _ndParams.G);
            }

            // The encounter frequencies don't offer the resonator much in the way of signal - extend to either side
            double spacing = 3 * omegas.Range / (omegas.Count - 1);
            // Largest nondimensional frequency shift: the maximum wave number times the maximum
            // speed times sqrt(L/g). When that shift is 0, nEnc and nHigh both come out as 1, and
            // the range is the nominal points alone.
            double totalExtentNd = _omegas.WaveNumbers.Max * _speeds.Speeds.Max * Math.Sqrt(_ndParams.Length / _ndParams.G);
            double lowOmega = omegas.Min - totalExtentNd;
            if (lowOmega < 0)
            {
                lowOmega = 0.01;
            }
            // Counts points including both ends. When lowOmega equals omegas.Min, nEnc is 1 and
            // the Take below adds nothing.
            int nEnc = (int)Math.Ceiling((omegas.Min - lowOmega) / spacing) + 1;
            // good from here if we want to take slice 
            double[] lowOmegas = MathUtil.LinearSpace(lowOmega, omegas.Min, nEnc);

            double highOmega = omegas.Max + totalExtentNd;
            int nHigh = (int)Math.Ceiling((highOmega - omegas.Max) / spacing) + 1;
            double[] highOmegas = MathUtil.LinearSpace(omegas.Max, highOmega, nHigh);

            var encOmegas = new List<double>();
            // Only the first Count-1 nominal points are kept here, because Slice(0, Count-2)
            // yields Count-1 items in this framework's convention. The next point is the first
            // entry of highOmegas, and that entry starts at omegas.Max. The low-side points in
            // lowOmegas come first, without their last entry, which equals omegas.Min.
            encOmegas.AddRange(lowOmegas.Take(nEnc - 1));
            encOmegas.AddRange(omegas.Data.Slice(0, omegas.Count - 2));
            encOmegas.AddRange(highOmegas);
            return new FrequencyRangeVariants(encOmegas.ToArray(), _ndParams.Length, _ndParams.G);
        }

        #endregion // Resonator


        #region Evaluation

        /// <summary>
        /// Stores a copy of the given state; the ranges and RAO sets stay as they are.
        /// </summary>
        public void SetState(IStaticState state)
        {
            _state = new EulerStaticState(state);
        }

        /// <summary>
        /// Initiates the freq domain set we will run higher-order diffraction over. Velocities in [m/s], omegas [rad/s].
        /// </summary>
        /// <param name="speeds"></param>
        /// <param name="betasRad"></param>
        /// <param name="omegas"></param>
        public void SetEvaluationRanges(IList<double> speeds, IList<double> betasRad, IList<double> omegas)
        {
			// Nondimensionalize the speeds and frequencies with the ship length
            double c = Math.Sqrt(_ndParams.Length / _ndParams.G);
            // Example: with L = 100 m and g = 9.81, c ≈ 3.193 s and uc ≈ 31.32 m/s. A speed of 10
            // m/s becomes Fn ≈ 0.319, and ω = 1 rad/s becomes ≈ 3.193.
            double uc = c * _ndParams.G;
            double[] froudes = new double[speeds.Count];
            for (int i = 0; i < froudes.Length; i++)
            {
                froudes[i] = speeds[i] / uc;
            }

            _speeds = new SpeedRangeVariants(froudes, _ndParams.Length, _ndParams.G);

            _betas = new HeadingRangeVariants(betasRad.ToArray());

            double[] oomegas = new double[omegas.Count];
            for (int i = 0; i < oomegas.Length; i++)
            {
                oomegas[i] = omegas[i] * c;
            }
            // Frequencies are stored nondimensional. The range object also receives L and g, so it
            // can supply the dimensional values and wave numbers.
            _omegas = new FrequencyRangeVariants(oomegas, _ndParams.Length, _ndParams.G);

			// From now on, make sure this gets called in setters
            Initialize();
        }

        /// <summary>
        /// Same as SetEvaluationRanges, except that the values are taken as already nondimensional;
        /// a null omegasND keeps the current frequencies. All existing RAO sets are dropped by
        /// Initialize.
        /// </summary>
        public void SetEvaluationRangesNondim(IList<double> froudeNums, IList<double> betasRad, IList<double> omegasND = null)
        {
            // omegasND defaults to null, in which case the existing frequencies are kept.
            if (omegasND != null)
                _omegas = new FrequencyRangeVariants(omegasND.ToArray(), _ndParams.Length, _ndParams.G);
            _betas = new HeadingRangeVariants(betasRad.ToArray());
            _speeds = new SpeedRangeVariants(froudeNums.ToArray(), _ndParams.Length, _ndParams.G);

            Initialize();
        }

        /// <summary>
        /// Does not call Initialize, so RAO sets already added keep the amplitude range they were
        /// built with; only later Add calls see the new one.
        /// </summary>
        public void SetAmplitudeRange(IList<double> amps)
        {
            this._amps = new AmplitudeRangeVariants(amps.ToArray(), _ndParams.Draft);
        }

        /// <summary>
        /// Creates (or replaces) the RAO data of the given type over the current variable ranges.
        /// </summary>
        /// <param name="raoType"></param>
        /// <returns></returns>
        public IRAOData Add(SeakeepingRAOType raoType)
        {
            // Add replaces any set of the same type, so calling it twice discards the data filled
            // the first time.
            if (_raos.ContainsKey(raoType))
            {
                _raos.Remove(raoType);
            }

            IRAOData rval = null;
            switch (raoType)
            {
                // Motion is the only set built with the amplitude range; the others pass null and
                // so have a single amplitude slot, index 0, the way ComputeLinearMotionRAO uses
                // them.
                case SeakeepingRAOType.Motion:
                    var moDat = new RAOData(_speeds, _betas, _omegas, _amps);
                    moDat.SetNondimMotion(_ndParams);
                    rval = moDat;
                    break;
                case SeakeepingRAOType.Exciting:
                    // Mind the amplitudes
                    var exDat = new RAOData(_speeds, _betas, _omegas, null);
                    exDat.SetNondimExciting(_ndParams);
                    rval = exDat;
                    break;
                case SeakeepingRAOType.FroudeKrylov:
                    var fkDat = new RAOData(_speeds, _betas, _omegas, null);
                    fkDat.SetNondimFroudeKrylov(_ndParams);
                    rval = fkDat;
                    break;
                case SeakeepingRAOType.Diffraction:
                    // Mind that the amplitudes are not used
                    var diffDat = new RAOData(_speeds, _betas, _omegas, null);
                    diffDat.SetNondimDiffraction(_ndParams);
                    rval = diffDat;
                    break;
                // Radiation data depends on speed and encounter frequency only. The encounter
                // range is rebuilt first, so it matches the current speeds and frequencies.
                case SeakeepingRAOType.Radiation:
                    _omegasEnc = InitExpandedEncounterFrequencies();
                    RadiationData radDat = new RadiationData(_speeds, _omegasEnc);
                    radDat.SetNondim(_ndParams);
                    rval = radDat;
                    break;
                case SeakeepingRAOType.SecondOrder:
                    // Mean drift data gets no nondimensional setup here.
                    rval = new MeanDriftData(_speeds, _betas, _omegas);
                    break;
                case SeakeepingRAOType.GlobalLoads:
                    RAOData loadDat = new RAOData(_speeds, _betas, _omegas, null);
                    loadDat.SetNondimLoads(_ndParams);
                    rval = loadDat;
                    break;
                // An unrecognised type returns null and adds nothing to the dictionary.
                default:
                    return null;
            }

            _raos.Add(raoType, rval);
            return rval;
        }

        /// <summary>
        /// Returns the RAO of the type requested to be able to query and set the data.
        /// </summary>
        /// <param name="raoType"></param>
        /// <returns></returns>
        public IRAOData GetRao(SeakeepingRAOType raoType)
        {
            // Returns null for an absent type, so callers have to check before casting or
            // indexing.
            if (_raos.ContainsKey(raoType))
            {
                return _raos[raoType];
            }
            return null;
        }

        /// <summary>
        /// A new list of the keys in the dictionary's sorted order, so changing it does not affect
        /// the database.
        /// </summary>
        public List<SeakeepingRAOType> RaoTypes { get { return _raos.Keys.ToList(); } }

        #endregion // Evaluation

        #region Roll damping

        /// <summary>
        /// Represents the direct application of a damping ratio on the total equivalent roll damping. A more accurate
        /// model would have to account for pure-roll added mass at the roll natural frequencies.
        /// </summary>
        /// <param name="criticalDampingRatio"></param>
        public void SetSimpleRollDamping(double criticalDampingRatio = 0.08)
        {
            // Needs a Radiation set; without one the method returns and leaves any earlier damping
            // model in place.
            var rd = GetRao(SeakeepingRAOType.Radiation) as RadiationData;
            if (rd == null)
            {
                return;
            }

            // The two returned arrays form a continuous distribution. It is evaluated at the wet
            // natural frequency, which comes from the roll mass and restoring terms, to get the
            // frequency-dependent term added to the roll inertia.
            double[][] data = rd.GetAddedMassDamping(0, 3, 3);
            var dist = new ContinuousDistribution(data[0], data[1]);
            double wd = FrequencyDomainUtility.WetNaturalFrequency(_Mij[3, 3], _Cij[3, 3], dist);
            // 2 c_crit sqrt(k/Mee)
            double Mee = _Mij[3, 3] + dist.Evaluate(wd);
            // The model is given the critical damping ratio, the effective roll inertia Mee and
            // the wet frequency; ComputeLinearMotionRAO asks it for damping at each speed and
            // encounter frequency.
            _rollDamping = new CriticalRollDampingRatio(_ndParams, criticalDampingRatio, Mee, wd);
        }

        public void SetRollDampingIkeda()
        {
            throw new NotImplementedException("TODO: Not yet implemented");            
        }

        public IRollDamping RollDampingModel { get { return _rollDamping; } }

        /// <summary>
        /// Just for temporary reference, to get these into the calculation.
        /// </summary>
        public IList<BilgeKeel> BilgeKeels
        {
            get { return _bilgeKeelsTemp; }
            set { _bilgeKeelsTemp = value; }
        }

        #endregion

        /// <summary>
        /// This needs ND values for the motion and the radiation in the form 
        /// assumed by the coefficient evaluation methods.
        /// </summary>
        public void ComputeLinearMotionRAO()
        {
            // The Froude–Krylov, Diffraction and Radiation sets all have to exist; if any is
            // missing the method returns without adding Exciting or Motion.
            var excRAO = GetRao(SeakeepingRAOType.FroudeKrylov) as RAOData;
            var difRAO = GetRao(SeakeepingRAOType.Diffraction) as RAOData;
            var radRAO = GetRao(SeakeepingRAOType.Radiation) as RadiationData;
            if (excRAO == null || difRAO == null || radRAO == null)
                return; 
            // Both sets are created fresh through Add, which replaces any earlier Exciting and
            // Motion data.
            var totExc = Add(SeakeepingRAOType.Exciting) as RAOData;
            var motion = Add(SeakeepingRAOType.Motion) as RAOData;

            double minRadFreq = radRAO.Frequencies.Frequencies.Min, maxRadFreq = radRAO.Frequencies.Frequencies.Max;

            for (int iSp = 0; iSp < _speeds.Count; iSp++)
            {
                for (int iH = 0; iH < _betas.Count; iH++)
                {
                    for (int iW = 0; iW < _omegas.Count; iW++)
                    {
                        double speed = Speeds[iSp], heading = Headings[iH];
                        double omega = Frequencies[iW], kw = WaveNumbers[iW];
                        // Encounter frequency |ω − kU cos β|. For example, ω = 1, k = 0.102, U = 5
                        // and β = 0 give 1 − 0.51 = 0.49; the absolute value folds negative
                        // results back.
                        double waveOmega = Math.Abs(omega - kw * speed * Math.Cos(heading));

                        ComplexVal[] excitation = new ComplexVal[6];
                        for (int iD = 0; iD < 6; iD++)
                        {
                            // Total excitation for each of the six DOFs is Froude–Krylov plus
                            // diffraction, both read at amplitude slot 0.
                            excitation[iD] = excRAO[iSp, iH, iW, 0][iD] + 
                                difRAO[iSp, iH, iW, 0][iD];
                        }
                        totExc[iSp, iH, iW, 0] = excitation;

                        // Added mass and damping are interpolated at this speed and encounter
                        // frequency, so the radiation set has to cover the encounter range.
                        Matrix mRad = radRAO.InterpolateAddedMass(speed, waveOmega);                        
                        Matrix kRad = radRAO.InterpolateDamping(speed, waveOmega);
                        // Use radiation damping for baseline, and build in roll damping from the roll damping model
                        if (_rollDamping != null)
                        {
                            kRad[3, 3] += _rollDamping.GetDamping(speed, waveOmega);
                        }

                        // The inertia term becomes added mass plus body mass; the restoring matrix
                        // is copied so that the change below does not alter _Cij.
                        mRad = mRad + _Mij;
                        Matrix kMat = new Matrix(_Cij);
                        // Below an encounter frequency of 0.2, each diagonal restoring term is
                        // reduced by 0.001 times its mass term. For example, a mass term of 1000
                        // lowers C[0,0] by 1.
                        if (waveOmega < 0.2)
                        {
                            // Stiffen the whole menagerie
                            for (int iK = 0; iK < 6; iK++)
                            {
                                kMat[iK, iK] = kMat[iK, iK] - 0.001 * _Mij[iK, iK];
                            }
                        }
                        // Solves the frequency-domain equation with inertia, damping and restoring
                        // at the encounter frequency; the first column of the complex result is
                        // stored as the motion at amplitude slot 0.
                        var drivenHarmonicSolver = new DrivenHarmonicSystem(mRad, kRad, kMat, excitation, waveOmega);

						// Have to check elsewhere for singularity at 0 encounter frequency and pitch/heave/yaw natural frequency.						
                        CMatrix motions = drivenHarmonicSolver.Coefficients;
                        motion[iSp, iH, iW, 0] = motions.Column(0);
                    }
                }
            }
        }

        #region 3D Geometry

        /// <summary>
        /// Returns null without a mesh; otherwise returns three plots: 25 stations along x, then 10
        /// buttocks along y and 10 waterlines along z.
        /// </summary>
        public virtual IList<IPlotConvert> GetGeometry2D()
        {
            if (_mesh == null)
            {
                return null;
            }

            var rval = new List<IPlotConvert>();

            rval.Add(new SeriesPlotDecorator(GetGeometryContours(Vector3DVal.UnitX, 25)));
            rval.Add(new SeriesPlotDecorator(GetGeometryContours(Vector3DVal.UnitY, 10)));
            rval.Add(new SeriesPlotDecorator(GetGeometryContours(Vector3DVal.UnitZ, 10)));

            return rval;
        }

        /// <summary>
        /// The cut direction picks the plot: parallel to Y gives buttocks, parallel to Z gives
        /// waterlines, and any other vector gives stations. The cuts are spaced evenly over the
        /// ship-frame maximum extent, sections with no vertices are skipped, and each series is
        /// labelled with its cut coordinate in G6 format.
        /// </summary>
        private SeriesPlot GetGeometryContours(Vector3DVal v, int nCuts)
        {
            if (_mesh == null)
            {
                return null;
            }
            IExtent3d bounds = _mesh.GetMaxExtent(CoordinateFrame.Ship);
            SeriesPlot rval = new SeriesPlot() { CoordinateSystem = CoordinateType.ShipCoincidentGlobal };
            SeriesPlot spx = rval;
            IPlane plane;
            IPolyline curve;

            if (Vector3DVal.AreParallel(v, Vector3DVal.UnitY))
            {
                rval.Title = "Buttocks";
                foreach (double y in MathUtil.LinearSpace(bounds.Min.Y, bounds.Max.Y, nCuts))
                {
                    plane = new Plane(new Point3DVal(0, y, 0), Vector3DVal.UnitY);
                    curve = _mesh.Section(CoordinateFrame.Ship, plane);
                    if (curve.VertexCount <= 0)
                    {
                        continue;
                    }
                    PlotVariableRange setx = new PlotVariableRange(curve.Vertices.Select(a => a.X).ToArray(), PlotVariable.X);
                    PlotVariableRange setz = new PlotVariableRange(curve.Vertices.Select(a => a.Z).ToArray(), PlotVariable.Z);
                    spx.AddSeries(new PointSeries(setx, setz, "y=" + y.ToString("G6")));
                }
            }
            else if (Vector3DVal.AreParallel(v, Vector3DVal.UnitZ))
            {

                rval.Title = "Waterlines";
                foreach (double z in MathUtil.LinearSpace(bounds.Min.Z, bounds.Max.Z, nCuts))
                {
                    plane = new Plane(new Point3DVal(0, 0, z), Vector3DVal.UnitZ);
                    curve = _mesh.Section(CoordinateFrame.Ship, plane);
                    if (curve.VertexCount <= 0)
                    {
                        continue;
                    }
                    PlotVariableRange setx = new PlotVariableRange(curve.Vertices.Select(a => a.X).ToArray(), PlotVariable.X);
                    PlotVariableRange sety = new PlotVariableRange(curve.Vertices.Select(a => a.Y).ToArray(), PlotVariable.Y);
                    spx.AddSeries(new PointSeries(setx, sety, "z=" + z.ToString("G6")));
                }

            }
            else
            {

                rval.Title = "Stations";

                foreach (double x in MathUtil.LinearSpace(bounds.Min.X, bounds.Max.X, nCuts))
                {
                    plane = new Plane(new Point3DVal(x, 0, 0), Vector3DVal.UnitX);
                    curve = _mesh.Section(CoordinateFrame.Ship, plane);
                    if (curve.VertexCount <= 0)
                    {
                        continue;
                    }
                    PlotVariableRange sety = new PlotVariableRange(curve.Vertices.Select(a => a.Y).ToArray(), PlotVariable.Y);
                    PlotVariableRange setz = new PlotVariableRange(curve.Vertices.Select(a => a.Z).ToArray(), PlotVariable.Z);
                    spx.AddSeries(new PointSeries(sety, setz, "x=" + x.ToString("G6")));
                }
            }

            return rval;
        }

        #endregion


        #region Data access properties

        /// <summary>
        /// Informational property to serve reports and potentially provenance analysis and the like.
        /// </summary>
        public string FullDescription
        {
            get 
            {
                return "TODO: this will have all particulars, mass and restoring matrices, etc.";
            }
        }

        /// <summary>
        /// The setter only changes the stored path; it does not create the folder that WriteXML
        /// writes into.
        /// </summary>
        public string WorkingDirectory { 
            get { return _workDir; }
            set { _workDir = value; }
        }

        public IStaticState State
        {
            get { return _state; }
            // Stores the given instance without copying, unlike SetState.
            set { _state = value; }
        }

        /// <summary>
        /// Rough-appx geometric description
        /// </summary>
        public IShipConcept Concept { get { return _concept; } }
        public IHydrostatics Hydrostatics { get { return _hydrostatics; } }

        /// <summary>
        /// 3D mesh data
        /// </summary>
        public AnalysisMesh Mesh { get { return _mesh; } }

        /// <summary>
        /// 3D mesh data for hull surface specifically (can be null if there aren't any).
        /// </summary>
        public IShipHull Hull { get { return _hull; } }

        /// <summary>
        /// Convenience access to known wetted extent.
        /// </summary>
        public IExtent3d WetExtent { get { return _wetExtents; } }

        #region Mass and restoring

        public IMatrix MassMatrix { get { return _Mij; } }

        public IMatrix RestoringMatrix { get { return _Cij; } }

        #endregion

        #region Variables Ranges

        /// <summary>
        /// We can run all RAOs we have, later we'll do a bunch of different eval set methods and
        /// a configuration solver.
        /// </summary>
        public SpeedRangeVariants SpeedVars { get { return _speeds; } }
        public HeadingRangeVariants HeadingVars { get { return _betas; } }
        public FrequencyRangeVariants FrequencyAbsVars { get { return _omegas; } }
        public FrequencyRangeVariants FrequencyEncVars { get { return _omegasEnc; } }

        /// <summary>
        /// The free surface variable ranges in dimensional and in nondimensional representation.
        /// </summary>
        public PlotVariableRange Speeds { get { return _speeds.Speeds; } }
        public PlotVariableRange Headings { get { return _betas.Headings; } }
        public PlotVariableRange Frequencies { get { return _omegas.Frequencies; } }
        public PlotVariableRange WaveNumbers { get { return _omegas.WaveNumbers; } }

        public PlotVariableRange WaveAmplitudes { get { return _amps.Amplitudes; } }

        #endregion // Variable Ranges

        #region Functions

        /// <summary>
        /// Indexes the dictionary directly, so it throws KeyNotFoundException when no Motion set
        /// exists, and it returns null when the stored set is not an RAOData.
        /// </summary>
        public RAOData Motions { get { return _raos[SeakeepingRAOType.Motion] as RAOData; } }

        public NondimParameters Parameters { get { return _ndParams; } }

        /// <summary>
        /// Gets a plot of a rao curve given the RAO type, speed key, heading key, and RAO degree of freedom. Typical use
        /// is to make renderings from GUI menu actions and such.
        /// </summary>
        /// <param name="raoType"></param>
        /// <param name="speedKey"></param>
        /// <param name="jKey"></param>
        /// <param name="iDof"></param>
        /// <returns></returns>
        public RAODataSetPlot GetRAOPlot(SeakeepingRAOType raoType, string speedKey, int jKey, int iDof)
        {
            // Returns null if the type is absent. The speed is found by its string key. The
            // heading is the index whose degree value lies within 0.1 of jKey, and the last match
            // wins.
            IRAOData rd = GetRao(raoType);
            if (rd == null)
            {
                return null;
            }
            int iSpd = _speeds.FindStringIndex(speedKey);
            int iH = -1;
            for (int i = 0; i < _betas.Count; i++)
            {
                if (Math.Abs(_betas.DegreeHeadings[i] - jKey) <= 0.1)
                {
                    iH = i;
                }
            }

            // For radiation, jKey and iDof are read as 1-based DOF indices of the coupling term
            // and the heading is ignored; they are shifted to 0-based before the call.
            if (raoType == SeakeepingRAOType.Radiation)
            {
                if (iSpd < 0 || jKey < 1 || iDof < 1)
                {
                    return null;
                }
                return (rd as RadiationData).GetIJPlot(iSpd, iDof - 1, jKey - 1);
            }

            // Other types need a matched speed and heading; iDof is 1-based, and amplitude slot 0
            // is plotted.
            if (iSpd < 0 || iH < 0 || iDof < 1)
            {
                return null;
            }
            return rd.GetPlot(iDof - 1, iSpd, iH, 0);
        }

        #endregion // Functions

        #endregion // Access properties

        #region Serialization

        /// <summary>
        /// ShipParameters is required and its absence throws. The other members are optional, and
        /// an absent one leaves its field unchanged. The ranges are read as nondimensional values
        /// and need _ndParams for their scales.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable instance;
            if (reader.ReadAndCreateInstance("ShipParameters", out instance))
            {
                _ndParams = instance as NondimParameters;
            }
            else
            {
                throw new MissingMemberException("Missing ship parameters in RAO deserialize");
            }

            if (reader.ReadAndCreateInstance("ShipConcept", out instance))
            {
                _concept = instance as IShipConcept;
            }

            if (reader.ReadAndCreateInstance("State", out instance))
            {
                _state = instance as IStaticState;
            }            
            if (reader.ReadAndCreateInstance("MassMatrix", out instance))
            {
                _Mij = instance as Matrix;
            }
            if (reader.ReadAndCreateInstance("RestoringMatrix", out instance))
            {
                _Cij = instance as Matrix;
            }

            ICollection<double> ranges = new List<double>();
            if (SerializationHelper.ReadGenericSimpleTypeCollection<double>(reader, "WaveAmps", ranges))
            {
                _amps = new AmplitudeRangeVariants(ranges.ToArray(), _ndParams.Draft);
            }
            else
            {
                // Without stored amplitudes the default single amplitude of 1 is used.
                _amps = new AmplitudeRangeVariants(new double[] { 1 }, _ndParams.Draft);
            }
            if (SerializationHelper.ReadGenericSimpleTypeCollection<double>(reader, "FroudeNumbers", ranges))
            {
                _speeds = new SpeedRangeVariants(ranges.ToArray(), _ndParams.Length, _ndParams.G);
            }
            if (SerializationHelper.ReadGenericSimpleTypeCollection<double>(reader, "HeadingRadians", ranges))
            {
                _betas = new HeadingRangeVariants(ranges.ToArray());
            }
            if (SerializationHelper.ReadGenericSimpleTypeCollection<double>(reader, "OmegasAbsND", ranges))
            {
                _omegas = new FrequencyRangeVariants(ranges.ToArray(), _ndParams.Length, _ndParams.G);
            }
            if (SerializationHelper.ReadGenericSimpleTypeCollection<double>(reader, "OmegasEncND", ranges))
            {
                _omegasEnc = new FrequencyRangeVariants(ranges.ToArray(), _ndParams.Length, _ndParams.G);
            }

            // Initialize recomputes _omegasEnc from the frequencies and speeds just read,
            // overwriting the OmegasEncND values.
            Initialize();

			// From now on, make sure this gets called when vars change - this can be set up/cleared out without any resonance
			// evaluation though, I think.
			_raos = new SortedDictionary<SeakeepingRAOType, IRAOData>();

            // When a RaoTypes list is stored, each set is created through Add and read under its
            // enum name. Otherwise six types are read under the fixed names below; Add(Radiation)
            // rebuilds the encounter range before the radiation data is read.
            var types = new List<SeakeepingRAOType>();
            if (SerializationHelper.ReadGenericSimpleTypeCollection<SeakeepingRAOType>(reader, "RaoTypes", types))
            {
                foreach (var raoType in types)
                {
                    var rdb = Add(raoType);
                    rdb.Deserialize(raoType.ToString(), reader);
                }
            }
            else
            {
                Add(SeakeepingRAOType.Motion).Deserialize("Motions", reader);
				Add(SeakeepingRAOType.Exciting).Deserialize("Exciting", reader);
                Add(SeakeepingRAOType.FroudeKrylov).Deserialize("FroudeKrylov", reader);
                Add(SeakeepingRAOType.Diffraction).Deserialize("Diffraction", reader);
                Add(SeakeepingRAOType.Radiation).Deserialize("Radiation", reader);
                Add(SeakeepingRAOType.SecondOrder).Deserialize("MeanDrift", reader);
            }
        }

        /// <summary>
        /// Writes the members in the order DeserializeCompoundTypeMembers reads them. The ranges go
        /// out in their nondimensional form, and each RAO set is written under its type's enum
        /// name, which matches the RaoTypes branch of the reader.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("ShipParameters", _ndParams);
            writer.WriteSerializableInstance("ShipConcept", _concept);
            writer.WriteSerializableInstance("State", _state);

            // Mass and stiffness
            writer.WriteSerializableInstance("MassMatrix", _Mij);
            writer.WriteSerializableInstance("RestoringMatrix", _Cij);

            // Free surface
            SerializationHelper.WriteGenericSimpleTypeCollection<double>(writer, "WaveAmps", _amps.Amplitudes.Data);
            SerializationHelper.WriteGenericSimpleTypeCollection<double>(writer, "FroudeNumbers", _speeds.FroudeNumbers.Data);
            SerializationHelper.WriteGenericSimpleTypeCollection<double>(writer, "HeadingRadians", _betas.Headings.Data);
            SerializationHelper.WriteGenericSimpleTypeCollection<double>(writer, "OmegasAbsND", _omegas.NDFrequencies.Data);
            SerializationHelper.WriteGenericSimpleTypeCollection<double>(writer, "OmegasEncND", _omegasEnc.NDFrequencies.Data);
            SerializationHelper.WriteGenericSimpleTypeCollection<SeakeepingRAOType>(writer, "RaoTypes", _raos.Keys);

            foreach (var rao in _raos)
            {
                rao.Value.Serialize(rao.Key.ToString(), writer);
            }
        }

        #region XML

        public void WriteData()
        {
            WriteXML(this);
        }
	
        /// <summary>
        /// Any existing file at the target path is deleted before the new one is written. The path
        /// is the working directory joined with the parameter name and a fixed suffix, and it is
        /// returned.
        /// </summary>
        public static string WriteXML(RAODatabase rdb)
        {
            string filepath;
            filepath = Path.Combine(rdb.WorkingDirectory, rdb.Parameters.Name + ".orcawave.xml");
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            FenleLioXmlSerializer serializer = new FenleLioXmlSerializer(typeof(RAODatabase));
            XmlTextWriter writer = FenleLioXmlSerializer.GetStandardXmlFileTextWriter(filepath);
            serializer.Serialize(writer, rdb);
            writer.Close();
            return filepath;
        }

        /// <summary>
        /// Returns null when the file does not exist or when the deserialized object is not an
        /// RAODatabase.
        /// </summary>
        public static RAODatabase ReadXML(string filename)
        {
            if (!File.Exists(filename))
            {
                return null;
            }

            var serializer = new FenleLioXmlSerializer(typeof(RAODatabase));
            using (TextReader reader = new StreamReader(filename))
            {
                return serializer.Deserialize(reader) as RAODatabase;
            }
        }

        #region Accumulation

        public enum MergeType
        {
            Amplitudes,
            Speeds
        }

        /// <summary>
        /// Fewer than two databases gives null, and so does a failed consistency check when
        /// checkConsistency is true; otherwise the merge kind selects the combiner.
        /// </summary>
        public static RAODatabase Merge(IList<RAODatabase> dbs, MergeType mergeBy, bool checkConsistency = true)
        {
            if (dbs.Count < 2)
            {
                return null;
            }
            
            if (checkConsistency)
            {
                if (!ConsistencyCheck(dbs))
                {
                    return null;
                }
            }

            switch (mergeBy)
            {
                case MergeType.Amplitudes:
                    return MergeAmplitudes(dbs);

                case MergeType.Speeds:
                    return MergeSpeeds(dbs);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Compares every database's parameters with the first one's through Equals; the list has
        /// to contain at least one entry.
        /// </summary>
        public static bool ConsistencyCheck(IList<RAODatabase> dbs)
        {
            RAODatabase db0 = dbs[0];
            bool consistent = true;
            for (int i = 1; i < dbs.Count; i++)
            {
                var dbi = dbs[i];
                // This is good enough for government work
                consistent &= db0.Parameters.Equals(dbi.Parameters);
            }

            return consistent;
        }

		/// <summary>
		/// Take databases that have the same parameters, headings and frequencies, but have varied free surface speeds,
		/// and amalgamates them into a single database - useful for reducing mesh file size for a large spectrum of 
        /// free surface speeds. All design scenarios will be put together in one RAO file set.
		/// </summary>
		public static RAODatabase MergeSpeeds(IList<RAODatabase> dbs)
        {
            // The inputs must share headings, frequencies and amplitudes, otherwise the result is
            // null. The result is built with the matrix constructor, so it has no concept geometry
            // or mesh, and it gets a copied state.
            RAODatabase db0 = dbs[0];
            bool consistent = true;
            for (int i = 1; i < dbs.Count; i++)
            {
                var dbi = dbs[i];
                consistent &= db0.Headings.Equals(dbi.Headings);
                consistent &= db0.Frequencies.Equals(dbi.Frequencies);
                consistent &= db0.WaveAmplitudes.Equals(dbi.WaveAmplitudes);
            }

            if (!consistent)
            {
                return null;
            }

            var rval = new RAODatabase(new NondimParameters(db0.Parameters), db0.MassMatrix, db0.RestoringMatrix);
            rval.State = new EulerStaticState(db0.State);
            // Example: speeds {0, 5} in database 0 and {2.5} in database 1 give the sorted keys 0,
            // 2.5, 5 with sources (0,0), (1,0) and (0,1).
            var amalgamatedSpeeds = CombineRange(dbs.Select(x => x.Speeds));

            // The merged speed values are passed to SetEvaluationRanges, which treats them as
            // speeds in m/s and converts them to Froude numbers.
            rval.SetEvaluationRanges(amalgamatedSpeeds.Keys.ToArray(), db0.Headings.Data, db0.Frequencies.Data);
            rval.SetAmplitudeRange(db0.WaveAmplitudes.Data);

            // Only types present in the first database are merged, and sets that are not RAOData
            // objects are skipped.
            foreach (SeakeepingRAOType rdbType in db0.RaoTypes)
            {
                RAOData rd = db0.GetRao(rdbType) as RAOData;
                if (rd != null)
                {
                    RAOData rdF = rval.Add(rdbType) as RAOData;
                    int iSpd = 0;
                    foreach (var pair in amalgamatedSpeeds.Values)
                    {
                        RAOData rdi = dbs[pair.Item1].GetRao(rdbType) as RAOData;
                        if (rdi != null)
                        {
                            for (int j = 0; j < rval.Headings.Count; j++)
                            {
                                for (int w = 0; w < rval.Frequencies.Count; w++)
                                {
                                    for (int a = 0; a < rval.WaveAmplitudes.Count; a++)
                                    {
                                        // Copies every heading, frequency and amplitude cell from
                                        // the source speed slot into the merged slot.
                                        rdF[iSpd, j, w, a] = rdi[pair.Item2, j, w, a];
                                    }
                                }                                
                            }
                        }
                        // The slot advances for every merged speed. If the source lacks this RAO
                        // type, its slots stay empty.
                        ++iSpd;
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// Creates a RAO database suitable for sanity checking the amplitude and velocity non-linear corrections. Takes
        /// RAODataBases with the same parameters, headings, frequencies, and speeds but different wave amplitude
        /// ranges and combines them into a single RAODatabase with the same combined amplitude range.
        /// </summary>
        /// <param name="dbs"></param>
        /// <returns></returns>
        public static RAODatabase MergeAmplitudes(IList<RAODatabase> dbs)
        {
            // The inputs must share speeds, headings and frequencies; the amplitude ranges are
            // merged into one sorted range in the same way MergeSpeeds merges speeds.
            RAODatabase db0 = dbs[0];
            bool consistent = true;
            for (int i = 1; i < dbs.Count; i++)
            {
                var dbi = dbs[i];
                consistent &= db0.Speeds.Equals(dbi.Speeds);
                consistent &= db0.Headings.Equals(dbi.Headings);
                consistent &= db0.Frequencies.Equals(dbi.Frequencies);
            }

            if (!consistent)
            {
                return null;
            }

            var rval = new RAODatabase(new NondimParameters(db0.Parameters), db0.MassMatrix, db0.RestoringMatrix);
            rval.State = new EulerStaticState(db0.State);
            // Example: amplitudes {1} and {2, 0.5} give the keys 0.5, 1, 2 with sources (1,1),
            // (0,0) and (1,0).
            var amalgamatedAmps = CombineRange(dbs.Select(x => x.WaveAmplitudes));

            rval.SetEvaluationRanges(db0.Speeds.Data, db0.Headings.Data, db0.Frequencies.Data);
            rval.SetAmplitudeRange(amalgamatedAmps.Keys.ToArray());

            foreach (SeakeepingRAOType rdbType in db0.RaoTypes)
            {
                RAOData rd = db0.GetRao(rdbType) as RAOData;
                if (rd != null)
                {
                    RAOData rdF = rval.Add(rdbType) as RAOData;
                    int iAmp = 0;
                    foreach (var pair in amalgamatedAmps.Values)
                    {
                        RAOData rdi = dbs[pair.Item1].GetRao(rdbType) as RAOData;
                        if (rdi != null)
                        {
                            for (int j = 0; j < rval.Headings.Count; j++)
                            {
                                for (int w = 0; w < rval.Frequencies.Count; w++)
                                {
                                    for (int i = 0; i < rval.Speeds.Count; i++)
                                    {
                                        rdF[i, j, w, iAmp] = rdi[i, j, w, pair.Item2];
                                    }
                                }
                            }
                        }
                        // The slot advances for every merged amplitude, even when the source lacks
                        // this RAO type.
                        ++iAmp;
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// Maps each value to its (database index, position) pair, sorted by value.
        /// SortedDictionary.Add throws ArgumentException when two inputs contain the same value.
        /// </summary>
        private static SortedDictionary<double, Tuple<int, int>> CombineRange(IEnumerable<PlotVariableRange> dbs)
        {
            var rval = new SortedDictionary<double, Tuple<int, int>>();
            for (int i = 0; i < dbs.Count(); i++)
            {
                var dbi = dbs.ElementAt(i);
                for (int j = 0; j < dbi.Count; j++)
                {
                    rval.Add(dbi[j], new Tuple<int, int>(i, j));
                }
            }
            return rval;
        }

        #endregion // Accumulation

        #endregion // XML

        #endregion // Serialization
    }
}
