using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.Math;
using FenleLio.ProductModel;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Strip theory seakeeping code
    /// </summary>
    [NoAutoRoundTripTest]
    public class StripTheory : RAODatabase
    {
        #region Fields
        /// <summary>
        /// Xmin
        /// </summary>
        private double _xMin;

        /// <summary>
        /// Xmax
        /// </summary>
        private double _xMax;

        /// <summary>
        /// Parent sections
        /// </summary>
        private ISection[] _parentSections;

        /// <summary>
        /// Storage for sections
        /// </summary>
        private StripTheorySection2[] _stSections;

        /// <summary>
        /// Resplne sections?
        /// </summary>
        private bool _resplineSections;

        /// <summary>
        /// The lambda distance factor
        /// </summary>
        private double _lambdaMinFactor;

        /// <summary>
        /// The maximum panel size
        /// </summary>
        private double _maxPanelSize;

        /// <summary>
        /// The break angle
        /// </summary>
        private double _breakAngle;

        /// <summary>
        /// The Minimum number of lid panels
        /// </summary>
        private int _nMinLids;

        /// <summary>
        /// The Niirid BVP solver to use
        /// </summary>
        private ComplexMatrixSolverType _solver;

        #endregion

        #region Constructors
        /// <summary>
        /// Construcs a Strip Theory object from NondimParameters
        /// </summary>
        /// <param name="ndParams">NonDim Params</param>
        /// <param name="mass">Abs Mass Matrix</param>
        /// <param name="restoring">Abs Restoring Matrix</param>
        public StripTheory(NondimParameters ndParams, IMatrix mass, IMatrix restoring)
            : base(ndParams, mass, restoring)
        {
            // Defaults used unless the public setters change them; each setter ignores values
            // outside its own range.
            _resplineSections = true;
            _lambdaMinFactor = 5;
            _maxPanelSize = 1;
            _nMinLids = 10;
            _breakAngle = 130.0;
            _solver = ComplexMatrixSolverType.QRinPlace;

            // Sections stay null until SetSections or the ship constructor supplies them, so
            // Compute() does nothing until then.
            _parentSections = null;

            Parameters.CodeName = "OrcaWave2D";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StripTheory"/> class.
        /// Constructs a Strip Theory Model
        /// </summary>
        /// <param name="ship">The ship</param>
        /// <param name="hs">The hydrostatics</param>
        public StripTheory(IShipConcept ship, IHydrostatics hs)
            : base(ship, hs)
        {
            _resplineSections = true;
            _lambdaMinFactor = 5;
            _maxPanelSize = 1;
            _nMinLids = 10;
            _breakAngle = 130.0;
            _solver = ComplexMatrixSolverType.QRinPlace;

            // Without a hull there are no sections, and Compute() returns without doing anything.
            if (Hull != null)
            {
                _parentSections = Hull.Sections.Values.ToArray();
            }

            Parameters.CodeName = "OrcaWave2D";
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the sections
        /// </summary>
        /// <param name="sections">The sections</param>
        public void SetSections(IEnumerable<ISection> sections)
        {
            // The sequence is copied into a new array, so later changes to the caller's collection
            // do not reach this model.
            _parentSections = sections.ToArray();
        }

        /// <summary>
        /// Performs the strip theory computations
        /// </summary>
        public void Compute()
        {
            // Null or empty sections are a silent no-op, and no RAO types are added.
            if (_parentSections == null)
            {
                return;
            }

            if (_parentSections.Length == 0)
            {
                return;
            }

            Compute(State, _parentSections);
        }

        /// <summary>
        /// Computes the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="sections">The sections.</param>
        public void Compute(IStaticState state, IList<ISection> sections)
        {
            // The sections are rebuilt from the argument, so this overload does not depend on
            // SetSections having been called.
            State = state;
            // Trasnlate the section coordinates to be about the center of mass
            var body2cg = new Axis2Placement(new Point3DVal(-1 * state.CenterOfMass),
                Vector3DVal.UnitX,
                Vector3DVal.UnitY);

            // Transform the waterplane to the Body frame.
            IPlane wpBody = new Plane(new Point3DVal(), Vector3DVal.UnitZ)
                .GetTransformedGeometry(new Transformation(new Axis2Placement(state.BodyToWorld).Inverse))
                as IPlane;

            // create sections for later sectional Niirid calculations
            _parentSections = new ISection[sections.Count];

            // find the max wave number in the frequency array that is the max speed and heading
            double maxk = FrequencyEncVars.WaveNumbers.Max;

            // find the minimum distance between section points (lambda / Factor)
            double dmin = ((2.0 * System.Math.PI) / maxk) / _lambdaMinFactor;

            // The panel size only ever shrinks here, and the smaller value stays in the field for
            // later runs. Example: max wave number 2 with factor 5 gives dmin = (2π/2)/5 ≈ 0.63,
            // replacing the default of 1.
            if (dmin < _maxPanelSize)
            {
                _maxPanelSize = dmin;
            }

            // try and compute the AddedMassAndDamping for each section in parallel
            var omegas = FrequencyAbsVars.Frequencies.Data;
            // Each wave number is multiplied by the beam to make it non-dimensional for the Niirid
            // solver; sectDD.Dimensionalization is set to the same beam.
            double[] omegasE = FrequencyEncVars.Frequencies.Data;
            double[] ndWaveNums = new double[omegasE.Length];
            double beam = Parameters.Beam;
            for (int f = 0; f < FrequencyEncVars.Count; f++)
            {
                ndWaveNums[f] = FrequencyEncVars.WaveNumbers[f] * beam;
            }

            // We have the potential issue that theoretically all sections shuold respline to the same number of panels,
            // but numerical inaccuracies mean that this cannot be guaranteed.  Thus create a sorted dictionary of sections keyed by position.
            SortedDictionary<double, ISection> wsDict = new SortedDictionary<double, ISection>();

            // loop over all sections, and create a section object for this strip theory code
            for (int iSec = 0; iSec < _parentSections.Length; iSec++)
            {
                // The unmodified copy kept in _parentSections is what GetHydroSections plots; only
                // workSection is resplined and trimmed.
                ISection section = sections[iSec];
                _parentSections[iSec] = new Section(section);

                // Respline or make a copy depending on user object preference
                ISection workSection = new Section(section);
                // BreakAtAngle runs before Respline, so breaks at corners sharper than the break
                // angle survive the respacing.
                if (_resplineSections == true)
                {
                    workSection.BreakAtAngle(_breakAngle);
                    workSection.Respline(_maxPanelSize);
                }

                // discard panels above the configuration waterline
                ISection zSection = workSection.TrimToPlane(wpBody);
                // Sections with two or fewer segments under the waterline are dropped.
                // Dictionary.Add throws if two kept sections share a plane constant.
                if (zSection.SegmentCount > 2)
                {
                    wsDict.Add(zSection.PlaneConstant, zSection);
                }
            }

            // The list of working sections is a temporary object created in Compute() that
            // can include degenerate sections (zero length etc.) removed.
            List<ISection> ws = wsDict.Values.ToList();

            // This preallocates our sectional array.
            _stSections = new StripTheorySection2[wsDict.Count];
            // Each iteration writes only its own slot and creates its own solver objects. The
            // sorted-dictionary order keeps _stSections in ascending X.
            Parallel.For(0, _stSections.Length,
                iSec =>
                {
                    ISection section = ws[iSec];

                    Point3DVal intContour = new Point3DVal();
                    // The waterline point on the centre plane becomes the local origin, so each
                    // section is solved about its own waterline.
                    wpBody.FindIntersection(section.Plane).FindIntersection(new Plane(new Point3DVal(), Vector3DVal.UnitY), out intContour);

                    IAxis2Placement translate = new Axis2Placement(intContour.ScalarMultiply(-1.0),
                        Vector3DVal.UnitX, Vector3DVal.UnitY);

                    // create a strip theory section
                    StripTheorySection2 stSection = new StripTheorySection2(section, body2cg, translate, omegasE);

                    // Create a Niirid section object
                    ISection localSection = (section.GetTransformedGeometry(new Transformation(translate))) as ISection;

                    Point3DVal localctr = translate.TransformPoint(new Point3DVal(state.CenterOfMass));
                    NiiridSection sectDD = new NiiridSection(localSection, localctr);
                    sectDD.Dimensionalization = beam;
                    sectDD.AddWaveNumberRange(ndWaveNums);
                    sectDD.CreateLids(_nMinLids);

                    // Evaluate the potentials for the Niirid method in parallel
                    try
                    {
                        // On a solver failure the section's data is written to a file and the
                        // error is rethrown.
                        Niirid.EvaluateSection(sectDD, _solver);
                    }
                    catch (Exception)
                    {
                        var filename = System.IO.Path.Combine(WorkingDirectory, "NiiridErrorX" + section.PlaneConstant.ToString());
                        sectDD.WriteData(filename);
                        throw;
                    }

                    // Copy the potentials
                    stSection.SetPotentials(sectDD.Potentials);

                    // Add this result to the section array
                    _stSections[iSec] = stSection;

                    // Ensure that the frequency arrays are the same, otherwise we'll be copying a section of all zeros
                    var olocal = sectDD.Frequencies.ToArray();
                    // Every section must share the encounter-frequency grid. A mismatch throws out
                    // of Parallel.For, wrapped in an AggregateException.
                    if (olocal.Length != omegasE.Length)
                    {
                        throw new InvalidOperationException("Sectional omegas must match in Strip Theory.");
                    }

                    for (int i = 0; i < omegasE.Length; i++)
                    {
                        if (System.Math.Abs(omegasE[i] - olocal[i]) > 1E-12)
                        {
                            throw new InvalidOperationException("Sectional omegas must match in Strip Theory.");
                        }
                    }
                });

            // With no wet extent, the integration limits are the first and last section X, widened
            // by EffZero so the end points do not land on a section.
            if (WetExtent == null) //not computed yet
            {
                _xMin = _stSections[0].X - MathUtil.EffZero;
                _xMax = _stSections[_stSections.Length - 1].X + MathUtil.EffZero; //stSections are guaranteed to be sorted, so this is okay
            }
            else
            {
                // The wet extent is in the body frame, so it is shifted to be relative to the
                // centre of mass like the section X values.
                _xMin = WetExtent.Min.X - state.CenterOfMass.X;
                _xMax = WetExtent.Max.X - state.CenterOfMass.X;
            }

            // Compute the Froude Krylov loads for all headings, wavenumbers, perform spatial integration
            ComputeFroudeKrylov();

            // Compute diffraction loads for all headings and wavenumbers, perform spatial integration
            ComputeDiffraction();

            // Compute the radiation coefficients and perform integration
            ComputeRadiation();
        }

        /// <summary>
        /// Computes the FK at x always = 0
        /// </summary>
        private void ComputeFroudeKrylov()
        {
            // We must create the RAO type
            RAOData fkRao = Add(SeakeepingRAOType.FroudeKrylov) as RAOData;

            // Zero loads at _xMin and _xMax close the integral at both hull ends.
            ComplexVector hEmpty = new ComplexVector(4);

            // This should work in parallel on omega
            Parallel.For(0, Frequencies.Count,
             iOmega =>
             {
                 double w = Frequencies[iOmega];
                 double k = WaveNumbers[iOmega];

                // Froude–Krylov does not depend on speed, so one integral per heading is copied
                // into every speed slot.
                for (int iHead = 0; iHead < Headings.Count; iHead++)
                 {
                     double beta = Headings[iHead];

                    // Create our integrator - needs to be thread safe!
                    var integrator = new DiffractionFilonIntegrator(k, beta);
                     // Each iteration creates its own integrator, so no state is shared between
                     // frequencies.
                     integrator.Reset(_xMin, hEmpty);

                     foreach (var section in _stSections)
                     {
                         ComplexVector fi = section.ComputeFi(k, beta);

                         integrator.Step(section.X, fi);
                     }

                     integrator.Step(_xMax, hEmpty);

                     var fk = integrator.Fd.ScalarMultiply(Parameters.Rho);

                     for (int iSpeed = 0; iSpeed < Speeds.Count; iSpeed++)
                     {
                         fkRao[iSpeed, iHead, iOmega, 0] = fk.Column(0);
                     }
                 }
             });
        }

        /// <summary>
        /// Computes the Diffraction in xzy at x always = 0
        /// </summary>
        private void ComputeDiffraction()
        {
            // Computes the diffraction for all frequencies, wavelengths, speeds, headings

            // We must create the RAO type
            RAOData diffRao = Add(SeakeepingRAOType.Diffraction) as RAOData;

            ComplexVector hEmpty = new ComplexVector(4);

            // This should work in parallel on omega
            Parallel.For(0, Frequencies.Count,
             iOmega =>
             {
                 double w = Frequencies[iOmega];
                 double k = WaveNumbers[iOmega];

                 for (int iHead = 0; iHead < Headings.Count; iHead++)
                 {
                     double beta = Headings[iHead];

                     for (int iSpeed = 0; iSpeed < Speeds.Count; iSpeed++)
                     {
                         double speed = Speeds[iSpeed];
                         // Diffraction is integrated per speed because the sectional load depends
                         // on the encounter frequency.
                         double omegaE = GravityWaveHelper.EncounterFrequency(w, speed, beta);

                // Create our integrator - needs to be thread safe!
                DiffractionFilonIntegrator integrator = new DiffractionFilonIntegrator(k, beta);
                         integrator.Reset(_xMin, hEmpty);

                         foreach (var section in _stSections)
                         {
                             ComplexVector hi = section.ComputeHi(w, omegaE, beta);

                             integrator.Step(section.X, hi);
                         }

                         integrator.Step(_xMax, hEmpty);

                         var diff = integrator.Fd.ScalarMultiply(Parameters.Rho);

                         diffRao[iSpeed, iHead, iOmega, 0] = StripTheoryUtility.ForwardSpeedCorrectionDiffraction(speed, omegaE, diff).Column(0);
                     }
                 }
             });
        }

        /// <summary>
        /// Computes the Radiation in xzy at x always = 0
        /// </summary>
        private void ComputeRadiation()
        {
            // Computes the Radiation for all frequencies without worrying about heading

            Matrix aEmpty = new Matrix(4, 4);

            // We must create the RAO type
            RadiationData radiation = Add(SeakeepingRAOType.Radiation) as RadiationData;

            // The radiation coefficients are indexed by the radiation data's own frequency array.
            // The same index goes into ComputeTij, so that array must line up with the sections'
            // frequency grid.
            double[] omegas = radiation.Frequencies.Frequencies.Data;

            Parallel.For(0, omegas.Length,
             iOmega =>
             {
                 double w = omegas[iOmega]; // AddedMassAndDamping and Niirid use absolute frequency

                // Both dictionaries are keyed by X. They need distinct section X values that
                // differ from _xMin and _xMax, or Add throws.
                SortedDictionary<double, Matrix> us = new SortedDictionary<double, Matrix>();
                 SortedDictionary<double, Matrix> vs = new SortedDictionary<double, Matrix>();

                 //first set includes 0 station
                 us.Add(_xMin, aEmpty);
                 // Zero matrices at both ends make the integrated added mass and damping go to
                 // zero at the hull extremities.
                 vs.Add(_xMin, aEmpty);

                //this is the integration loop
                foreach (var section in _stSections)
                 {
                    //Tmn 2x2 Tij for Niirid = the frequency dependent 6x6 damping and added mass terms
                    //We only need the 4x4 in the middle
                    CMatrix tMatrix = section.ComputeTij(iOmega, true);

                     Matrix Amn = null;
                     Matrix Bmn = null;
                     Niirid.GetAijBijFromTij(tMatrix, w, out Amn, out Bmn);

                     us.Add(section.X, Amn);
                     vs.Add(section.X, Bmn);
                 }

                //Fixed last dimension -- only at one heading at a time
                us.Add(_xMax, aEmpty);
                 vs.Add(_xMax, aEmpty);

                //2d closed form integration
                Matrix U0 = StripTheoryUtility.Integrate4A0(us) * Parameters.Rho;
                 Matrix V0 = StripTheoryUtility.Integrate4A0(vs) * Parameters.Rho;

                for (int iSpeed = 0; iSpeed < Speeds.Count; iSpeed++)
                 {
                     double speed = Speeds[iSpeed];

                     // The speed corrections are added to the zero-speed U0 and V0 that are stored
                     // with them.
                     Matrix U = StripTheoryUtility.ForwardSpeedCorrectionAU(speed, w, U0, V0);
                     Matrix V = StripTheoryUtility.ForwardSpeedCorrectionBU(speed, w, U0, V0);

                     radiation.SetValue(iSpeed, iOmega, U0 + U, V0 + V);
                 }
             });
        }

        /// <summary>
        /// Computes the added resistance.
        /// </summary>
        public void ComputeAddedResistance()
        {
            // Ask for the motion RAO and return if not found
            if (!(GetRao(SeakeepingRAOType.Motion) is RAOData motionRao))
            {
                // Added resistance needs the motion RAO. Without it, no SecondOrder data is added.
                return;
            }

            // We must create the RAO type
            MeanDriftData driftRao = Add(SeakeepingRAOType.SecondOrder) as MeanDriftData;

            // Saved the sectional locations so they can be named properly
            double[] xLocs = _stSections.Select(s => s.X).ToArray();

            Parallel.For(0, Frequencies.Count,
             iOmega =>
             {
                 double w = Frequencies[iOmega];
                 double k = WaveNumbers[iOmega];

                 for (int iHead = 0; iHead < Headings.Count; iHead++)
                 {
                     double beta = Headings[iHead];
                     // The cosine of the heading goes to the added-resistance routine as b.
                     double b = System.Math.Cos(beta);

                     for (int iSpeed = 0; iSpeed < Speeds.Count; iSpeed++)
                     {
                         double speed = Speeds[iSpeed];
                         // The absolute encounter frequency is used because the sectional
                         // coefficients need a non-negative frequency.
                         double omegaa = GravityWaveHelper.EncounterFrequencyAbs(w, speed, beta);

                        //Gerritsma - can't use w, must use omegaa as pert cannot be neg
                        double[] a22 = new double[_stSections.Length];
                         double[] b22 = new double[_stSections.Length];
                         int ic = 0;
                         foreach (var section in _stSections)
                         {
                            //These are 6x6 matrix = used in motion calculation
                            //fine for fininte speed
                            CMatrix tMatrix = section.ComputeTij(omegaa, true);

                             Matrix Amn = null;
                             Matrix Bmn = null;
                             Niirid.GetAijBijFromTij(tMatrix, omegaa, out Amn, out Bmn);

                            //Regular: For finite speed omegaa != w, might have to
                            //recompute this
                            a22[ic] = Amn[2, 2] * Parameters.Rho; // This is dimensional in the N version
                            // Only the heave (index 2) added mass and damping are kept, scaled by
                            // the fluid density.
                            b22[ic] = Bmn[2, 2] * Parameters.Rho; // This is dimensional in the N version

                            ic += 1;
                         }

                        // Heave (2) and pitch (4) motion amplitudes drive the added resistance.
                        ComplexVal[] Z = motionRao[iSpeed, iHead, iOmega, 0];

                        //negative because subroutine outputs added resistance negative, so we put it back
                        driftRao[iSpeed, iHead, iOmega, 0] =
                            -StripTheoryUtility.AddedResistanceGerritsmaBeukelman(k, speed, b, omegaa, xLocs, a22, b22, Z[2], Z[4]);
                     }
                 }
             });
        }

        /// <summary>
        /// Computes the drift if a motion RAO has been created.
        /// </summary>
        private void ComputeDrift()
        {
            // Ask for the motion RAO and return if not found
            if (!(GetRao(SeakeepingRAOType.Motion) is RAOData motionRao))
            {
                return;
            }

            // Create our storage for the drift coefficients
            var driftCoeffs = new double[Speeds.Count, Headings.Count, Frequencies.Count][,];

            // The 30 entries at each end hold the 6×5 drift result, matching the unpacking below.
            // This zero array is shared by all threads and is only read.
            double[] integratedQuantity = new double[30];

            // This should work in parallel on omega
            Parallel.For(0, Frequencies.Count,
             iOmega =>
             {
                 double w = Frequencies[iOmega];
                 double k = WaveNumbers[iOmega];

                for (int iHead = 0; iHead < Headings.Count; iHead++)
                 {
                     double beta = Headings[iHead];

                     for (int iSpeed = 0; iSpeed < Speeds.Count; iSpeed++)
                     {
                         double speed = Speeds[iSpeed];
                         double omegaE = GravityWaveHelper.EncounterFrequency(w, speed, beta);

                        // Get the motion RAO
                        ComplexVal[] motion = motionRao[iSpeed, iHead, iOmega, 0];

                        // Create our integrator - needs to be thread safe!
                        var integrator = new MultivariateTrapezoidalIntegrator();
                         integrator.Reset(_xMin, integratedQuantity);

                         foreach (var section in _stSections)
                         {
                             double[] integrandUnits = section.ComputeMeanDrift(omegaE, motion);

                             integrator.Step(section.X, integrandUnits);
                         }

                         integrator.Step(_xMax, integratedQuantity);

                         double[,] result = new double[6, 5];

                         for (int i = 0; i < 6; i++)
                         {
                             for (int j = 0; j < 5; j++)
                             {
                                 // The integrated area is stored column by column: entry i + 6j
                                 // becomes result[i, j].
                                 result[i, j] = integrator.Area[i + j * 6];
                             }
                         }

                         driftCoeffs[iSpeed, iHead, iOmega] = result;
                     }
                 }
             });
        }

        /// <summary>
        /// Appends plottable geometry to an existing set.
        /// </summary>
        /// <returns></returns>
        public override IList<IPlotConvert> GetGeometry2D()
        {
            IList<IPlotConvert> geometry = base.GetGeometry2D();

            geometry.Add(new SeriesPlotDecorator(GetHydroSections()));

            return geometry;
        }
        #endregion

        #region Plotting
        /// <summary>
        /// Gets the hydrodynamic sections as supplied to the model
        /// </summary>
        /// <returns></returns>
        private SeriesPlot GetHydroSections()
        {
            SeriesPlot spMain = new SeriesPlot
            {
                Title = "Hydrodynamic Sections",
                CoordinateSystem = CoordinateType.YZ
            };

            // This throws if no sections were ever set, because _parentSections is then null.
            foreach (ISection section in _parentSections)
            {
                foreach (IContour contour in section.Contours)
                {
                    double[] y = new double[contour.Count];
                    double[] z = new double[contour.Count];
                    for (int i = 0; i < contour.Count; i++)
                    {
                        var cp = contour.GetVertex(i);
                        y[i] = cp.Value.Y;
                        z[i] = cp.Value.Z;
                    }

                    PointSeries ps = new PointSeries(new PlotVariableRange(y, PlotVariable.X),
                       new PlotVariableRange(z, PlotVariable.Y), "Section x=" + section.PlaneConstant.ToString("G6"));

                    spMain.AddSeries(ps);
                }
            }

            return spMain;
        }

        /// <summary>
        /// Gets the strip theory sections which are used for computations
        /// </summary>
        /// <returns></returns>
        private SeriesPlot GetStripTheorySections()
        {
            SeriesPlot spMain = new SeriesPlot
            {
                Title = "Strip Theory Sections",
                CoordinateSystem = CoordinateType.YZ
            };

            foreach (StripTheorySection2 startSection in StripTheorySections)
            {
                foreach (var section in startSection.PotentialContours)
                {
                    PlotVariableRange pvry = new PlotVariableRange(section.BvpVertices.Select(p => p.Y).ToArray(), PlotVariable.X);
                    PlotVariableRange pvrz = new PlotVariableRange(section.BvpVertices.Select(p => p.Z).ToArray(), PlotVariable.Y);

                    PointSeries ps = new PointSeries(pvry, pvrz,
                       "Section x=" + startSection.X.ToString("G6"));

                    spMain.AddSeries(ps);
                }
            }

            return spMain;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether to respline sections.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [respline sections]; otherwise, <c>false</c>.
        /// </value>
        public bool ResplineSections
        {
            get { return _resplineSections; }
            set { _resplineSections = value; }
        }

        /// <summary>
        /// Gets or sets the minimum panels per wavelength.
        /// </summary>
        /// <value>
        /// The minimum panels per wavelength.
        /// </value>
        public double MinimumPanelsPerWavelength
        {
            get { return _lambdaMinFactor; }
            set
            {
                // Values outside the open range 2 to 100 are ignored without an error.
                if (value > 2.0 && value < 100)
                {
                    _lambdaMinFactor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum panel length.
        /// </summary>
        /// <value>
        /// The maximum panel length.
        /// </value>
        public double MaximumPanelLength
        {
            get { return _maxPanelSize; }
            set
            {
                // Out-of-range lengths are ignored. Compute may still lower the value later to a
                // fraction of the shortest wavelength.
                if (value > 0.01 && value < 5.0)
                {
                    _maxPanelSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum lid count.
        /// </summary>
        /// <value>
        /// The minimum lid count.
        /// </value>
        public int MinimumLidCount
        {
            get { return _nMinLids; }
            set
            {
                if (value > 2 && value < 100)
                {
                    _nMinLids = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the break angle.
        /// </summary>
        /// <value>
        /// The break angle.
        /// </value>
        public double BreakAngle
        {
            get { return _breakAngle; }
            set
            {
                // The break angle is in degrees, and only the range 45 to 181 (exclusive) is
                // accepted.
                if (value > 45.0 && value < 181)
                {
                    _breakAngle = value;
                }
            }
        }

        /// <summary>
        /// Gets the parent sections
        /// </summary>
        public ISection[] ParentSections
        {
            get { return _parentSections; }
        }

        /// <summary>
        /// Gets the strip theory sections
        /// </summary>
        public StripTheorySection2[] StripTheorySections
        {
            get { return _stSections; }
        }

        #endregion
    }
}
