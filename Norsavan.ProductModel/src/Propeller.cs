/*
 * Models a propeller-type propulsor. It holds the blade count, an open-water Kt/Kq table, side and
 * normal force factors and per-station blade geometry, and derives thrust, side and normal forces,
 * a submerged-area ratio, the shaft speed needed for a target thrust, and display and panel
 * geometry. Each geometry setter, and PostDeserialize, calls UpdatePropellerDisk, which rebuilds
 * the display body from CreateMesh and replaces the analysis mesh that AreaSubmergedRatio uses.
 * Change events from the owned Kt/Kq table and blade distributions are forwarded as this object's
 * own persistable-state change. Deserialization unhooks the old instances and hooks whichever
 * instances it keeps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Math;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Supports the Propeller, SternDrive and SurfaceDrive propulsor types, which are the ones the
    /// typed constructor accepts.
    /// </summary>
    [TypeConverter(typeof(FenleLio.Framework.SortedGlobalizedObjectConverter))]
    public class Propeller : PropulsorBase, IPropeller
    {
        #region Member Data

        protected int _numberBlades;
        /// <summary>
        /// Open-water table keyed by advance ratio J. Thrust interpolates Kt from it, and
        /// FindTargetShaftSpeed inverts it.
        /// </summary>
        protected KtKqInterpolation _ktkq;
        protected double _gamma;
        /// <summary>
        /// Side force factor. Thrust multiplies its momentum-theory side force by this value.
        /// </summary>
        protected double _ks;
        /// <summary>
        /// Normal force factor. Thrust sets the normal force to this value times the side force.
        /// </summary>
        protected double _kn;

        /// <summary>
        /// Blade stations keyed by fraction of radius. CreateMesh scales Item2 (skew) and Item4
        /// (chord) by the diameter and uses Item3 as an angle in radians.
        /// </summary>
        private PropulsorBladeRadialDistributions _radialBladeDistributions;

        #endregion //Member Data

        #region Construction

        /// <summary>
        /// Leaves _analysisMesh null. AreaSubmergedRatio needs a geometry setter or PostDeserialize
        /// to run first, because UpdatePropellerDisk is what creates that mesh.
        /// </summary>
        public Propeller()
        {
            _propulsorType = PropulsorType.Propeller;
            _gamma = 1.0;
            _analysisMesh = null;
            _ktkq = new KtKqInterpolation();
            _numberBlades = 0;
            _ks = 0.328;
            _kn = 0.2;

            _radialBladeDistributions = new PropulsorBladeRadialDistributions();

            // Subscribing here means edits inside the table or the distributions mark the
            // propeller itself as changed.
            _ktkq.PersistableStateChanged += OnPersistableStateChanged;
            _radialBladeDistributions.PersistableStateChanged += OnPersistableStateChanged;
       }

        public Propeller(PropulsorType propulsorType)
        {
            // Any type other than the three listed throws ArgumentException before any field is
            // set. The remaining defaults match the parameterless constructor.
            switch (propulsorType)
            {
                case PropulsorType.Propeller:
                case PropulsorType.SternDrive:
                case PropulsorType.SurfaceDrive: _propulsorType = propulsorType; break;
                default: throw new ArgumentException("Invalid propulsor type passed into constructor of Propeller");
            }

            _gamma = 1.0;
            _analysisMesh = null;
            _ktkq = new KtKqInterpolation();
            _numberBlades = 0;
            _ks = 0.328;
            _kn = 0.2;

            _radialBladeDistributions = new PropulsorBladeRadialDistributions();

            _ktkq.PersistableStateChanged += OnPersistableStateChanged;
            _radialBladeDistributions.PersistableStateChanged += OnPersistableStateChanged;
        }

        void OnPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #endregion //Construction

        #region IPropulsor Members

        public override Vector3DVal Thrust
            (double shaftSpeed, double advance,
            double phi, FluidProperties fluidProperties,
            out double kt)
        {
            // Thrust uses T = Kt·ρ·n²·D⁴. Dividing the shaft speed by 2π turns angular speed into
            // revolutions per unit time.
            kt = _ktkq.InterpolateKt(1, advance);
            double th = kt * fluidProperties.MassDensity
                * Math.Pow(shaftSpeed / (2 * Math.PI), 2.0)
                * Math.Pow(Diameter, 4.0);

            double s;
            double n;

            // Advance ratios near zero, or zero thrust, give no side force. This also keeps the
            // next step from dividing by J².
            if (Math.Abs(advance) < 0.01 || MathUtil.IsZero(th))
            {
                s = 0.0;
            }
            else
            {
                // 8·Kt/(π·J²) is the thrust loading coefficient. For example, Kt = 0.2 and J = 0.5
                // give 1.6/0.785 ≈ 2.037, so √(1+va) − 1 ≈ 0.743.
                double va = 8.0 * kt / (Math.PI * Math.Pow(advance, 2.0));
                // Continuing that example with phi = 0.1 rad: tan(phi) ≈ 0.1003, so s ≈
                // 0.328·T·0.1003/0.743 ≈ 0.0443·T.
                s = _ks * th * Math.Sin(phi)
                    / ((Math.Sqrt(1 + va) - 1.0) * Math.Cos(phi));
            }

            n = _kn * s;

            // Components are ordered as axial thrust, side force, normal force.
            return new Vector3DVal(th, s, n);
        }

        [DisplayName("Ks")]
        [Category("Propulsor Parameters")]
        [Description("Gets or Sets Ks, the side force factor (default value of 0.328)")]
        [PropertyOrder(26)]
        public double Ks
        {
            get { return _ks; }
            set
            {
                _ks = value;
                RaiseNotifyPersistablePropertyChanged("Ks");
            }
        }

        [DisplayName("Kn")]
        [Category("Propulsor Parameters")]
        [Description("Gets or Sets Kn, the normal force factor (default value of 0.2)")]
        [PropertyOrder(27)]
        public double Kn
        {
            get { return _kn; }
            set
            {
                _kn = value;
                RaiseNotifyPersistablePropertyChanged("Kn");
            }
        }

        public override Vector3DVal Torque
            (double shaftSpeed, double advance,
            double phi, FluidProperties fluidProperties,
            out double kq)
        {
            kq = 0.0;
            Vector3DVal vq = new Vector3DVal();

            return vq;
        }

        public override double AreaSubmergedRatio
            (IWaveSystem environment,
            IAxis2Placement propulsorToWorld)
        {
            // Transform Analysis Mesh to world coordinates, then intersect with waterplane
            _analysisMesh.TransformToWorldCoordinates(propulsorToWorld.Value);
            _analysisMesh.ComputeAnalysisData(environment, false, true);
            double propWetArea, M11;
            Vector3DVal M13;

            _analysisMesh.IntegrateWetSurface
                (CoordinateFrame.World, out propWetArea,
                out M11, out M13);

            // Uses the face count of the analysis mesh as N, the number of sides of the disk
            // polygon.
            double area = _analysisMesh.AnalysisFaces.Count;
            // (D²/4)·N·sin(π/N)·cos(π/N) is the area of the regular N-gon inscribed in the disk.
            // For N = 4 it gives D²/2, the inscribed square. The ratio therefore compares the
            // wetted area with the polygon's area, not the true circle's.
            double circularArea = Math.Pow(Diameter, 2.0)
                * Math.Sin(Math.PI / area)
                * Math.Cos(Math.PI / area) * area / 4.0;

            return propWetArea / circularArea;
        }

        #endregion //IPropulsor Members

        #region Properties

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Propeller Diameter")]
        [Category("Propulsor Parameters")]
        [Description("The diameter of the propeller.")]
        [PropertyOrder(6)]
        public override double Diameter
        {
            get => _diameter;
            set
            {
                // The field is set and the body rebuilt before either event is raised, so handlers
                // already see the new geometry.
                _diameter = value;
                UpdatePropellerDisk();
                RaiseNotifyPersistablePropertyChanged("Diameter");
                OnGeometryChanged();
            }
        }

        /// <summary>
        // Creates the discrete representation for this propeller based on the
        // input data.
        /// </summary>
        /// <param name="numRadialPanels">The number of panels to use in the radial direction.</param>
        /// <param name="numAzimuthalPanels">The number of panels in the circumferential direction.</param>
        public PropellerDiscretization CreateDiscreteRepresentation
            (int numRadialPanels, int numAzimuthalPanels)
        {
            // At least one azimuthal panel is required. Radial panel counts of zero or less select
            // the station-based spacing below instead of failing.
            if (numAzimuthalPanels < 1)
            {
                throw new ArgumentOutOfRangeException
                     ("Invalid number of azimuthal panels requested in propeller discrete representation.");
            }
            PropellerDiscretization pd = null;

            double zSkew = 0.0;
            List<double> panelRadii = new List<double>();
            List<double> azimuthAngles = new List<double>();

            // With two or more stations, the axial offset comes from the 0.7-radius section. It is
            // minus the skew plus a quarter chord projected through the pitch angle.
            if (_radialBladeDistributions != null && _radialBladeDistributions.Count > 1)
            {
                PersistableTuple<double, double, double, double, double, double> geometry
                    = _radialBladeDistributions.Evaluate(0.7);
                double pitchAngle = Math.Atan(geometry.Item1 / Math.PI);
                double locationFromLE = geometry.Item2 * Diameter;
                double chordLength = geometry.Item4;

                zSkew = -locationFromLE + 0.25 * chordLength * Diameter * Math.Sin(pitchAngle);
            }

            // Gives uniform spacing from hub to tip with at least one panel. For example, hub 0.1,
            // radius 0.5 and 4 panels give 0.1, 0.2, 0.3, 0.4, 0.5.
            if (numRadialPanels > 0 || _radialBladeDistributions == null || _radialBladeDistributions.Count < 2)
            {
                numRadialPanels = Math.Max(numRadialPanels, 1);
                for (int i = 0; i < numRadialPanels + 1; ++i)
                {
                    panelRadii.Add(HubRadius + ((Radius - HubRadius) * i / numRadialPanels));
                }
            }
            else
            {
                // Panel edges fall midway between neighbouring stations, in the order Keys yields
                // them. The hub radius is added first, and the tip radius is added last unless
                // already present. For example, keys 0.2, 0.5, 0.8, 1.0 with R = 1 and hub 0.15
                // give 0.15, 0.35, 0.65, 0.9, 1.0.
                int count = 0;
                double previousLocation = 0.0;
                foreach (double currentLocation in _radialBladeDistributions.Keys)
                {
                    if (count == 0)
                    {
                        panelRadii.Add(HubRadius);
                    }
                    else
                    {
                        double middlePanelRadii = 0.5 * Radius * (currentLocation + previousLocation);
                        // Midpoints on or outside the hub or tip radius are dropped, so no
                        // zero-width panel is produced.
                        if (middlePanelRadii > HubRadius && middlePanelRadii < Radius)
                        {
                            panelRadii.Add(middlePanelRadii);
                        }

                        if (count == _radialBladeDistributions.Keys.Count - 1
                            //add one more cutting point
                            && MathUtil.IsNotZero(panelRadii.Last() - Radius))
                        {
                            panelRadii.Add(Radius);
                        }
                    }

                    previousLocation = currentLocation;
                    count++;
                }
            }

            for (int i = 0; i < numAzimuthalPanels; ++i)
            {
                // Angles are equally spaced from zero. For example, 4 panels give 0, π/2, π, 3π/2.
                azimuthAngles.Add(2.0 * Math.PI * i / numAzimuthalPanels);
            }

            // The result is null when fewer than two radii come out, because no radial panel can
            // be formed.
            if (panelRadii.Count > 1 && azimuthAngles.Count > 0)
            {
                pd = new PropellerDiscretization
                    (zSkew, panelRadii.ToArray(), azimuthAngles.ToArray(), this);
            }

            return pd;
        }

        /// <summary>
        /// Creates mesh models for the propeller blade and hub
        /// </summary>
        protected IMesh[] CreateMesh(int nChordPanels)
        {
            // panels boundaries are determined by the radialBladeDistribution
            if (_radialBladeDistributions == null || _radialBladeDistributions.Count < 2
                || _numberBlades < 1 || nChordPanels < 1)
            {
                // Falls back to a flat disk when the blade shape or blade count cannot define a
                // blade.
                return new IMesh[] { MeshFactory.Circle(Radius, nChordPanels) };
            }

            List<Point3DVal> points = new List<Point3DVal>();
            List<IList<int>> polygonIndexCollection = new List<IList<int>>();
            int radiusIndex = 0;

            // points are ordered by spanwise first, then chord, this pattern is intentionally
            // kept to remember to output quadrilaterals
            // be right-handed, because the camera is viewing toward -x direction, which
            // usually is inside the ship toward the bow.
            double pointX_Max = Double.MinValue;
            double pointX_Min = Double.MaxValue;

            foreach (var keyValuePair in _radialBladeDistributions)
            {
                // orient axis for left handed rotation
                double radius = keyValuePair.Key * Radius;
                // The station's angular position about the shaft changes sign with the rotation
                // direction, mirroring the blade for left-handed propellers.
                double rotationAngle = (_rotation == PropulsorRotation.RightHanded ? 1.0 : -1.0)
                    * keyValuePair.Value.Item3; // in radians
                double xSkew = -keyValuePair.Value.Item2 * _diameter;
                double chord = keyValuePair.Value.Item4 * _diameter; // chord percentage of diameter
                // element pitch distribution
                double pitchAngle = Math.Atan(keyValuePair.Value.Item1 / (keyValuePair.Key * System.Math.PI));

                for (int j = 0; j < nChordPanels + 1; ++j)
                {
                    // Chord positions run from +chord/2 at j = 0 to −chord/2 at j = nChordPanels.
                    // For example, 2 panels and chord 0.1 give 0.05, 0, −0.05.
                    double currentChord = -chord * (((double)j / (double)nChordPanels) - 0.5);
                    // The in-plane part of the chord (c·cos pitch) is turned into an angle by
                    // dividing arc length by radius. Its sign is opposite to the station angle's.
                    double rotateAngle = (_rotation == PropulsorRotation.RightHanded ? -1.0 : 1.0) * currentChord / radius * Math.Cos(pitchAngle);
                    double pointX = xSkew + currentChord * Math.Sin(pitchAngle);
                    double pointY = radius * Math.Sin(rotationAngle + rotateAngle);
                    double pointZ = radius * Math.Cos(rotationAngle + rotateAngle);
                    points.Add(new Point3DVal(pointX, pointY, pointZ));

                    // The axial extent is taken from the first station only, and it later sets the
                    // hub cylinder's length and position.
                    if (radiusIndex == 0)
                    {
                        pointX_Min = Math.Min(pointX_Min, pointX);
                        pointX_Max = Math.Max(pointX_Max, pointX);
                    }
                    else if (j > 0)
                    {
                        List<int> indexCollection = new List<int>();
                        // Point index = station·(nChordPanels+1) + j. Each quad joins the previous
                        // station's j−1 and j with this station's j and j−1. For example, with 2
                        // chord panels, station 1, j = 1 gives 0, 1, 4, 3.
                        indexCollection.Add((radiusIndex - 1) * (nChordPanels + 1) + j - 1);
                        indexCollection.Add((radiusIndex - 1) * (nChordPanels + 1) + j);
                        indexCollection.Add(radiusIndex * (nChordPanels + 1) + j);
                        indexCollection.Add(radiusIndex * (nChordPanels + 1) + j - 1);
                        polygonIndexCollection.Add(indexCollection);
                    }
                }

                ++radiusIndex;
            }

            Mesh bladeMesh = new Mesh(points, polygonIndexCollection);

            List<IMesh> rmeshes = new List<IMesh>();
            // Copies of the single blade are spaced evenly about the x axis. For example, 3 blades
            // sit at 0, 2π/3 and 4π/3.
            for (int i = 0; i < _numberBlades; ++i)
            {
                Transformation transformation = new Transformation();
                transformation.RotateAboutAxis(i * 2.0 * Math.PI / _numberBlades, new Vector3DVal(1, 0, 0));

                rmeshes.Add(bladeMesh.GetTransformedGeometry(transformation) as IMesh);
            }

            if (_hubDiameter > 0)
            {
                // The hub cylinder spans the first station's x range. It gets one circumferential
                // segment per chord panel per blade.
                Mesh hubMesh = MeshFactory.Cylinder((float)(pointX_Max - pointX_Min), (float)HubRadius, nChordPanels * _numberBlades, false, true);
                Transformation transformation = new Transformation();
                transformation.RotateAboutAxis(Math.PI / 2.0, new Vector3DVal(0, 1, 0));
                // After a quarter turn about y, the cylinder is centred on the midpoint of that x
                // range.
                transformation.Translate(0.5 * (pointX_Max + pointX_Min), 0, 0);
                hubMesh.Transform(transformation);

                rmeshes.Add(hubMesh);
            }

            return rmeshes.ToArray();
        }

        [DisplayName("Number of Blades")]
        [Category("Propulsor Parameters")]
        [Description("The number of blades on this propeller.")]
        [PropertyOrder(10)]
        public int NumberBlades
        {
            get => _numberBlades;
            set
            {
                // Changing the blade count rebuilds the body, because CreateMesh replicates the
                // blade once per blade.
                _numberBlades = value;
                UpdatePropellerDisk();
                RaiseNotifyPersistablePropertyChanged("NumberBlades");
                OnGeometryChanged();
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Hub Diameter")]
        [Category("Propulsor Parameters")]
        [Description("The diameter of the propeller hub.")]
        [PropertyOrder(7)]
        public override double HubDiameter
        {
            get { return base.HubDiameter; }
            set
            {
                // Writes the base field directly, while the getter reads through the base
                // property.
                _hubDiameter = value;
                UpdatePropellerDisk();
                RaiseNotifyPersistablePropertyChanged("HubDiameter");
                OnGeometryChanged();
            }
        }

        private void UpdatePropellerDisk()
        {
            // The display body always uses ten chord panels per blade.
            const int nChordPanels = 10;
            IMesh[] meshList = CreateMesh(nChordPanels);
            // Clears the previous body so faces and curves from earlier rebuilds do not
            // accumulate.
            _brep.Destroy();

            foreach (IMesh mesh in meshList)
            {
                _brep.CreateFaceFromSurface(mesh);
            }

            // Add speed line polyline
            var points = new List<Point3DVal>();
            // The speed-line arc sits outside the disk at 1.2·R. It runs from 240° to 300° in 6°
            // steps, 11 points in the y-z plane.
            double radius = Radius * 1.2;
            double theta = 0.0;
            for (int i = 0; 11 != i; ++i)
            {
                theta = MathUtil.DegreesToRadians(240.0 + i * 6.0);
                points.Add(new Point3DVal(0.0, Math.Cos(theta) * radius, Math.Sin(theta) * radius));
            }
            _brep.AddCurve(new Polyline(points));

            Point3DVal start = points[0];
            double offset = 0.1 * Radius;
            theta = MathUtil.DegreesToRadians(300.0);
            // The arrowhead goes at the arc's 240° end for left-handed rotation. For right-handed
            // rotation it moves to the 300° end with the offset negated. For example, R = 1 gives
            // offset −0.1.
            if (PropulsorRotation.RightHanded == _rotation)
            {
                start = points[points.Count - 1];
                offset *= -1.0;
            }

            points.Clear();
            points.Add(new Point3DVal(0.0, start.Y + offset, start.Z));
            points.Add(start);
            // The three points are a tick along y, the arc end, and a tick along the 300°
            // direction. The z step uses |offset|, so it keeps the same sign for both rotation
            // directions.
            points.Add(new Point3DVal(0.0, start.Y + Math.Cos(theta) * offset,
                start.Z + Math.Sin(theta) * Math.Abs(offset)));
            _brep.AddCurve(new Polyline(points));

            // Replacing the analysis mesh here discards any world placement applied by earlier
            // AreaSubmergedRatio calls.
            IMesh analysisMesh = MeshFactory.Circle(Radius, 25);
            _analysisMesh = new AnalysisMesh(analysisMesh, null);
        }

        [DisplayName("Propeller Rotation")]
        [Category("Propulsor Parameters")]
        [Description("The rotation direction for this propeller.")]
        [PropertyOrder(15)]
        public override PropulsorRotation Rotation
        {
            get { return base.Rotation; }
            set
            {
                base.Rotation = value;
                // Rebuilds the body so the blade angles and the arrowhead end follow the new
                // direction.
                UpdatePropellerDisk();
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Propeller Radius")]
        [Category("Propulsor Parameters")]
        [Description("The radius of the propeller.")]
        [PropertyOrder(7)]
        public double Radius
        {
            // Derived from the diameter and has no setter. Change Diameter instead.
            get { return _diameter / 2; }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Hub Radius")]
        [Category("Propulsor Parameters")]
        [Description("The radius of the propeller hub.")]
        [PropertyOrder(8)]
        public double HubRadius
        {
            get { return _hubDiameter / 2; }
        }

        [TypeConverter(typeof(BladeGeometryExpandableConverter))]
        [DisplayName("Radial Blade Distributions")]
        [Category("Propulsor Parameters")]
        [Description("The radial blade distributions describing a single blades geometry.")]
        [PropertyOrder(20)]
        public PropulsorBladeRadialDistributions RadialBladeDistributions
        {
            get { return _radialBladeDistributions; }
            set
            {
                // The assigned value may be null. CreateMesh then falls back to a plain disk, and
                // serialization skips the distributions.
                _radialBladeDistributions = value;

                UpdatePropellerDisk();
                RaiseNotifyPersistablePropertyChanged("RadialBladeDistributions");
                OnGeometryChanged();
            }
        }
		
        public double FindTargetShaftSpeed(double thrust, double speed, double rho, bool useCorrections = false)
        {
            double t = thrust, u = speed;
            if (useCorrections)
            {
                // With corrections, the thrust is raised by the thrust deduction and the speed
                // reduced by the wake fraction before solving.
                t = thrust / (1.0 - ThrustDeduction);
                u = speed * (1.0 - WakeFraction);
            }

            // Requested thrusts below one unit give a shaft speed of zero.
            if (t < 1)
            {
                return 0;
            }

            // From T = Kt·ρ·n²·D⁴ and J = u/(n·D), J²/Kt = ρ·D²·u²/T. So a is the J²/Kt value the
            // operating point must reach.
            double a = rho * Diameter * Diameter * u * u / t;

            double[] f = new double[_ktkq.Count - 1];
            double[] g = new double[_ktkq.Count - 1];
            // Builds the inverse curve J(J²/Kt) from every table entry except the last.
            for (int i = 0; i < _ktkq.Count - 1; ++i)
            {
                var kvp = _ktkq.ElementAt(i);
                double J = kvp.Key;
                double Kt = kvp.Value.Kt;
                g[i] = J * J / Kt;
                f[i] = J;
            }

            double b = new ContinuousDistribution(g, f).Evaluate(a);

            // Turns J back into revolutions (u/(J·D)) and then into angular speed. For example, ρ
            // = 1025, D = 1, u = 5, T = 10000 gives a = 2.5625. If b = 0.6, the result is 5/0.6·2π
            // ≈ 52.36.
            return u / (b * Diameter) * 2 * Math.PI;
        }

        [TypeConverter(typeof(OpenWaterExpandableConverter))]
        [DisplayName("Kt Kq vrs J")]
        [Category("Propulsor Parameters")]
        [Description("The  Kt/Kq vrs J for this propeller.")]
        [PropertyOrder(25)]
        public override KtKqInterpolation KtKq
        {
            get { return _ktkq; }
        }
        #endregion

        public AffineMatrix3DVal GetDynamicTransformation(IRecordDescriptor rd, IRecord rec)
        {
            // Finds the record columns for the RPM control and simulation time by descriptor Guid.
            // A missing column gives −1.
            var rpmControlIndex = rd.FindIndex(new VariableDescriptorPredicate(_rpmControl.Descriptor.Guid).MatchByGuid);
            var timeIndex = rd.FindIndex(new VariableDescriptorPredicate(State.TimeDescriptorGuid).MatchByGuid);
            if (rpmControlIndex != -1 && timeIndex != -1)
            { return AffineMatrix3DVal.CreateRotationAboutX((double)rec[timeIndex] * (double)rec[rpmControlIndex] % (2 * Math.PI) * (Rotation == PropulsorRotation.LeftHanded ? -1.0 : 1.0)); }
            else
            { return AffineMatrix3DVal.Identity; }
        }

        #region Serialization

        public override void DeserializeSimpleTypeMembers
            (IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double value;
            // Each value is overwritten only when its key is present, so older data keeps the
            // constructor defaults.
            if (reader.ReadValue("gamma", out value))
            {
                _gamma = value;
            }

            int iValue;
            if (reader.ReadValue("numberBlades", out iValue))
            {
                _numberBlades = iValue;
            }

            if (reader.ReadValue("Kn", out value))
            {
                _kn = value;
            }

            if (reader.ReadValue("Ks", out value))
            {
                _ks = value;
            }
        }

        public override void DeserializeCompoundTypeMembers
            (IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Unhooks from the current instances first, so a kept instance is not subscribed twice
            // and a replaced one stops forwarding.
            if (_ktkq != null)
            {
                _ktkq.PersistableStateChanged -= OnPersistableStateChanged;
            }
            if (_radialBladeDistributions != null)
            { 
                _radialBladeDistributions.PersistableStateChanged -= OnPersistableStateChanged; 
            }

            IFenleLioSerializable serializableObject;
            if (reader.ReadAndCreateInstance<KtKqInterpolation>("KtKqInterpolation", out serializableObject)
                && serializableObject is KtKqInterpolation)
            {
                // A successfully read instance replaces the default one and takes over event
                // forwarding.
                _ktkq = serializableObject as KtKqInterpolation;
                _ktkq.PersistableStateChanged += OnPersistableStateChanged;
            }
            else if (_ktkq != null)
            {
                // When nothing usable was read, the existing instance is re-subscribed so its
                // changes are still forwarded.
                _ktkq.PersistableStateChanged += OnPersistableStateChanged;
            }

            if (reader.ReadAndCreateInstance<PropulsorBladeRadialDistributions>("RadialBladeDistributions", out serializableObject)
                && serializableObject is PropulsorBladeRadialDistributions)
            {
                _radialBladeDistributions = serializableObject as PropulsorBladeRadialDistributions;
                _radialBladeDistributions.PersistableStateChanged += OnPersistableStateChanged;
            }
            else if (_radialBladeDistributions != null)
            {
                _radialBladeDistributions.PersistableStateChanged += OnPersistableStateChanged;
            }
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Deserialization sets fields without going through the setters, so the body and
            // analysis mesh are rebuilt here.
            UpdatePropellerDisk();
        }

        public override void SerializeSimpleTypeMembers
            (IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Key names must match those read in DeserializeSimpleTypeMembers.
            writer.WriteValue("gamma", _gamma);
            writer.WriteValue("numberBlades", _numberBlades);
            writer.WriteValue("Kn", _kn);
            writer.WriteValue("Ks", _ks);
        }

        public override void SerializeCompoundTypeMembers
            (IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("KtKqInterpolation", _ktkq);

            // When the distributions are null nothing is written, and a later load keeps the
            // constructor's empty distributions.
            if (_radialBladeDistributions != null)
            {
                writer.WriteSerializableInstance
                ("RadialBladeDistributions", _radialBladeDistributions);
            }
        }

        #endregion //Serialization
    }
}
