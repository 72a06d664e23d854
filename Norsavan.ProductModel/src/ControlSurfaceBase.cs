/*
 * Models a tapered, swept control surface as a product component, with root chord, tip chord,
 * span, sweep, stool height and toe angle held in fields. Geometry setters and SetCanonical
 * validate their input, raise persistence notifications, rebuild the mesh through the virtual
 * CreateMesh and then raise OnGeometryChanged, in that order. Points, areas and aspect ratios are
 * computed on each read in a frame with the root quarter-chord point at the origin and span
 * running along negative Z. The lift slope, cross-flow drag and stall angle are derived from those
 * values. A shaft angle control, whose descriptor Guid picks the record column that rotates the
 * surface about Z, and all the parameters are saved and restored by key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Base class for simple control surfaces such as rudders, stabilizers, etc.
    /// </summary>
    public class ControlSurfaceBase : ComponentBase, IControlSurface, IDynamicTransform
    {
        public ControlSurfaceBase()
        {
            // Stall angle is not set here; it stays zero so StallAngle computes it on first call.
            _sweepAngle = 0.0;
            _moveableSpan = 0.0;
            _stoolHeight = 0.0;
            _tipType = ControlSurfaceTipType.Faired;
            _crossFlowDragCoefficient = 0.0;

            _minimumDragCoefficient = 0.0065;
            _normalForceCoefficient = 1.8;

            _gammaWindward = 1.0;
            _gammaLeeward = 1.0;

            _effectiveAspectRatioMultiplier = 2.0;

            _toeAngle = 0.0;

            // The shaft angle range is plus or minus 35 degrees stored in radians, and the new
            // Guid makes each instance's descriptor distinct, which GetDynamicTransformation
            // relies on to find this control's column in a record.
            StateVariableDescriptor descriptor = new StateVariableDescriptor(Guid.NewGuid(), "ShaftAngle",
                    new Extent1d(MathUtil.DegreesToRadians(-35.0), MathUtil.DegreesToRadians(35.0)),
                    new UnitAttribute(DerivedDimension.Angle), null);

            // The actuator's limits are taken from the descriptor extent, so the actuator and the
            // descriptor share the same radian range.
            IActuator actuator = new FixedRateActuator(MathUtil.DegreesToRadians(6.5), 1.0,
                    descriptor.Extent.Min, descriptor.Extent.Max);
            _shaftAngleControl = new Control(descriptor, actuator);
        }

        public ControlSurfaceBase(IActuator actuator)
        {
            _sweepAngle = 0.0;
            _moveableSpan = 0.0;
            _stoolHeight = 0.0;
            _tipType = ControlSurfaceTipType.Faired;
            _crossFlowDragCoefficient = 0.0;

            _minimumDragCoefficient = 0.0065;
            _normalForceCoefficient = 1.8;

            _gammaWindward = 1.0;
            _gammaLeeward = 1.0;

            _effectiveAspectRatioMultiplier = 2.0;

            _toeAngle = 0.0;

            // The actuator must implement ICloneable; otherwise the as-cast yields null and the
            // Clone call throws. The clone keeps this surface from sharing state with the caller's
            // actuator.
            IActuator actuatorCopy = (actuator as ICloneable).Clone() as IActuator;
            double minVal = actuatorCopy.MinimumValue;
            double maxVal = actuatorCopy.MaximumValue;

            // Here the descriptor range is taken from the actuator's limits instead of a fixed 35
            // degrees.
            StateVariableDescriptor descriptor = new StateVariableDescriptor(Guid.NewGuid(), "ShaftAngle",
                new Extent1d(minVal, maxVal), new UnitAttribute(DerivedDimension.Angle), null);
            _shaftAngleControl = new Control(descriptor, actuatorCopy);
        }

        #region IRudder methods
        #region Properties
        [DisplayName("Effective Delta Multiplier")]
        [Category("Control Surface Parameters")]
        [Description("The ratio of the moveable area to the total movable and fixed area of the control surface.")]
        [PropertyOrder(100)]
        public double EffectiveDeltaMultiplier
        {
            // In this class FixedPlanformArea is zero, so the ratio is 1 for any nonzero planform;
            // with zero span or zero chords it becomes 0/0, which is NaN in double arithmetic.
            get { return PlanformArea / (PlanformArea + FixedPlanformArea); }
        }
        #endregion
        #endregion

        #region Control surface parameters
        #region Shaft Angle Control

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DisplayName("Shaft Angle Control")]
        [Category("Control Surface Parameters")]
        [Description("The shaft angle control for the control surface.")]
        [PropertyOrder(100)]
        public IControl ShaftAngleControl
        {
            get { return _shaftAngleControl; }
            set
            {
                // Replacing the control also replaces the descriptor Guid used by
                // GetDynamicTransformation, so records keyed to the old control no longer match
                // and the transform falls back to identity.
                _shaftAngleControl = value;
                RaiseNotifyPersistablePropertyChanged("ShaftAngleControl");
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Update stuff in response to a change in this control surface's parameters.
        /// </summary>
        /// <param name="sender">Sender of message.</param>
        /// <param name="e">Arguments.</param>
        void ControlSurfaceGeometryChanged(Object sender, EventArgs e)
        {
            // The mesh is rebuilt before the notifications so listeners see the new mesh.
            CreateMesh();
            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged();
        }

        /// <summary>
        /// Override this method to create the mesh data for this control surface. This method 
        /// should be called by property setters and have an OnGeometryChanged notification at the
        /// end if the method succeeds in creating the mesh data.
        /// </summary>
        /// <returns>true if success.</returns>
        public virtual bool CreateMesh()
        {
            // Returns false and leaves _analysisMesh untouched; AreaSubmergedRatio requires an
            // override that fills _analysisMesh.
            return false;
        }

        #region IComponent methods

        /// <summary>
        /// Browsable(false) keeps this property out of the property grid.
        /// </summary>
        [Browsable(false)]
        public override IBrep Brep
        {
            get { return base.Brep; }
        }
        [Browsable(false)]
        public AnalysisMesh AnalysisMesh
        {
            get { return _analysisMesh; }
        }
        #endregion

        #region Control surface parameters

        #region Tip Type

        [DisplayName("Tip Type")]
        [Category("Control Surface Parameters")]
        [Description("The shape of the tip of the control surface.")]
        [PropertyOrder(8)]
        public ControlSurfaceTipType TipType
        {
            get { return _tipType; }
            set
            {
                // Only notifies; no mesh rebuild or geometry event is raised here, and a
                // cross-flow drag coefficient already cached for the previous tip type is kept.
                _tipType = value;
                RaiseNotifyPersistablePropertyChanged("TipType");
            }
        }

        #endregion

        #region Root Chord

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Root Chord")]
        [Category("Control Surface Parameters")]
        [Description("The root chord of the control surface.")]
        [PropertyOrder(4)]
        public double RootChord
        {
            get { return _rootChord; }
            set
            {
                // Negative chords are rejected before anything is stored, so a failed set leaves
                // the surface unchanged.
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("Root chord must be greater than or equal to zero.");
                }
                _rootChord = value;
                RaiseNotifyPersistablePropertyChanged("RootChord");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        #endregion

        #region Span

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Span")]
        [Category("Control Surface Parameters")]
        [Description("The control surface span.")]
        [PropertyOrder(6)]
        public double Span
        {
            get { return _moveableSpan; }
            set
            {
                // The value is stored in _moveableSpan, which is serialized under the key "span".
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("Span must be greater than or equal to zero.");
                }
                _moveableSpan = value;
                RaiseNotifyPersistablePropertyChanged("Span");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        #endregion

        #region Sweep Angle

        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Sweep Angle")]
        [Category("Control Surface Parameters")]
        [Description("The control surface quarter chord sweep angle in radians. Positive sweep angle places tip " +
            "quarter chord point aft of root quarter chord point.")]
        [PropertyOrder(7)]
        public double SweepAngle
        {
            get { return _sweepAngle; }
            set
            {
                // No range check: any angle is accepted, and values near plus or minus 90 degrees
                // make the tangent in TipQuarterChordPoint grow without bound.
                _sweepAngle = value;
                RaiseNotifyPersistablePropertyChanged("SweepAngle");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        #endregion

        #region Tip Chord

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Tip Chord")]
        [Category("Control Surface Parameters")]
        [Description("The tip chord of the control surface.")]
        [PropertyOrder(5)]
        public double TipChord
        {
            get { return _tipChord; }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("Tip chord must be greater than or equal to zero.");
                }
                _tipChord = value;
                RaiseNotifyPersistablePropertyChanged("TipChord");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The mesh is filled only by a CreateMesh override, and AreaSubmergedRatio reads it
        /// through AnalysisMesh.
        /// </summary>
        [NoAutoInitialize]
        protected AnalysisMesh _analysisMesh;
        protected ControlSurfaceTipType _tipType;
        protected double _rootChord;
        protected double _tipChord;
        protected double _moveableSpan;
        protected double _sweepAngle;
        protected double _stoolHeight;
        private double _crossFlowDragCoefficient;
        private double _minimumDragCoefficient;
        private double _normalForceCoefficient;
        private double _effectiveAspectRatioMultiplier;
        /// <summary>
        /// Cache for StallAngle; zero means not yet computed, and the cached value is serialized.
        /// </summary>
        private double _stallAngle;
        private double _gammaWindward;
        private double _gammaLeeward;
        private double _toeAngle;
        /// <summary>
        /// Its descriptor Guid identifies the shaft angle column in dynamic records.
        /// </summary>
        protected IControl _shaftAngleControl;

        public void SetCanonical(double rootChord, double tipChord,
            double span, double sweepAngle)
        {
            // All arguments are checked before any field is assigned, so a bad argument leaves the
            // previous geometry intact.
            if (rootChord < 0.0 || tipChord < 0.0)
            {
                throw new ArgumentOutOfRangeException("Root and tip chord must be greater than or equal to zero.");
            }
            if (span < 0.0)
            {
                throw new ArgumentOutOfRangeException("Span must be greater than or equal to zero.");
            }
            // Fields are set directly, without the per-property events, so the four values produce
            // one state notification and one mesh rebuild instead of four.
            _rootChord = rootChord;
            _tipChord = tipChord;
            _moveableSpan = span;
            _sweepAngle = sweepAngle;
            RaiseNotifyPersistableStateChanged();
            CreateMesh();
            OnGeometryChanged();
        }

        #region Control surface parameters 2

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Root Quarter Chord Point")]
        [Category("Control Surface Parameters")]
        [Description("The natural origin of this control surface.")]
        [PropertyOrder(1)]
        public Point3DVal RootQuarterChordPoint
        {
            // The root quarter chord is always at the origin.
            get { return new Point3DVal(); }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Tip Quarter Chord Point")]
        [Category("Control Surface Parameters")]
        [Description("The location of the control surface tip quarter-chord point in the native control surface coordinate " +
            "system.")]
        [PropertyOrder(2)]
        public Point3DVal TipQuarterChordPoint
        {
            // Positive sweep moves the tip aft along negative X by tan(sweep) times span. For
            // example, sweep 0.1 rad and span 2 give X = -0.2007, Z = -2.
            get { return new Point3DVal(-Math.Tan(SweepAngle) * Span, 0.0, -Span); }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Midspan Quarter Chord Point")]
        [Category("Control Surface Parameters")]
        [Description("The location of the control surface midspan quarter-chord point of the control surface.")]
        [PropertyOrder(100)]
        public Point3DVal MidspanQuarterChordPoint
        {
            get
            {
                // The root point is the origin, so this is half the tip point: (-0.1003, 0, -1)
                // for the example above.
                return new Point3DVal((TipQuarterChordPoint.X + RootQuarterChordPoint.X) / 2.0,
                        (TipQuarterChordPoint.Y + RootQuarterChordPoint.Y) / 2.0,
                        (TipQuarterChordPoint.Z + RootQuarterChordPoint.Z) / 2.0);
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Mean Chord")]
        [Category("Control Surface Parameters")]
        [Description("The mean chord of the control surface.")]
        [PropertyOrder(100)]
        public double MeanChord
        {
            get
            {
                // For example, root 1.0 and tip 0.6 give a mean chord of 0.8.
                return 0.5 * (TipChord + RootChord);
            }
        }

        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Planform Area")]
        [Category("Control Surface Parameters")]
        [Description("The area of control surface movable planform.")]
        [PropertyOrder(100)]
        public virtual double PlanformArea
        {
            get
            {
                // Area of the trapezoid: mean chord 0.8 times span 1.5 gives 1.2.
                return MeanChord * Span;
            }
        }

        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Fixed Planform Area")]
        [Category("Control Surface Parameters")]
        [Description("The control surface fixed planform, examples of fixed area are stool or horn planform area.")]
        [PropertyOrder(100)]
        public virtual double FixedPlanformArea
        {
            // Derived classes override this to add stool or horn area; it enters
            // EffectiveDeltaMultiplier and the denominator of AreaSubmergedRatio.
            get { return 0.0; }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Stool Height")]
        [Category("Control Surface Parameters")]
        [Description("The stool height of the control surface.")]
        [PropertyOrder(3)]
        public virtual double StoolHeight
        {
            get { return _stoolHeight; }
            set
            {
                // No range check, unlike the chord and span setters.
                _stoolHeight = value;
                RaiseNotifyPersistablePropertyChanged("StoolHeight");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        [DisplayName("Aspect Ratio")]
        [Category("Control Surface Parameters")]
        [Description("The geometric aspect ratio of the control surface .")]
        [PropertyOrder(100)]
        public double AspectRatio
        {
            // Stool height adds to the span: span 1.5, stool 0.1 and mean chord 0.8 give (1.5 +
            // 0.1) / 0.8 = 2.0. A zero mean chord gives infinity or NaN.
            get { return (Span + StoolHeight) / MeanChord; }
        }

        [DisplayName("Effective Aspect Ratio")]
        [Category("Control Surface Parameters")]
        [Description("The effective aspect ratio of the control surface .")]
        [PropertyOrder(100)]
        public double EffectiveAspectRatio
        {
            // With the default multiplier of 2.0 the example aspect ratio 2.0 becomes 4.0.
            get { return AspectRatio * EffectiveAspectRatioMultiplier; }
        }

        [DisplayName("Effective Aspect Ratio Multiplier")]
        [Category("Control Surface Parameters")]
        [Description("The effective aspect ratio multiplier of the control surface .")]
        [PropertyOrder(100)]
        public double EffectiveAspectRatioMultiplier
        {
            get { return _effectiveAspectRatioMultiplier; }
            set
            {
                // Only notifies; the cached stall angle, which depends on the effective aspect
                // ratio, is kept once it has been computed.
                _effectiveAspectRatioMultiplier = value;
                RaiseNotifyPersistablePropertyChanged("EffectiveAspectRatioMultiplier");
            }
        }

        [DisplayName("Gamma Windward")]
        [Category("Control Surface Parameters")]
        [Description("The windward gamma of the control surface .")]
        [PropertyOrder(100)]
        public double GammaWindward
        {
            get { return _gammaWindward; }
            set
            {
                _gammaWindward = value;
                RaiseNotifyPersistablePropertyChanged("GammaWindward");
            }
        }

        [DisplayName("Gamma Leeward")]
        [Category("Control Surface Parameters")]
        [Description("The leeward gamma of the control surface .")]
        [PropertyOrder(100)]
        public double GammaLeeward
        {
            get { return _gammaLeeward; }
            set
            {
                _gammaLeeward = value;
                RaiseNotifyPersistablePropertyChanged("GammaLeeward");
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Center of Pressure")]
        [Category("Control Surface Parameters")]
        [Description("The location of the center of pressure of the control surface.")]
        [PropertyOrder(100)]
        public Point3DVal CenterOfPressure
        {
            get
            {
                // The center of pressure is 0.4244131815783876 * span from the root qc point to the tip qc point.
                Vector3DVal v = new Vector3DVal(TipQuarterChordPoint.X - RootQuarterChordPoint.X,
                    TipQuarterChordPoint.Y - RootQuarterChordPoint.Y,
                    TipQuarterChordPoint.Z - RootQuarterChordPoint.Z);
                v *= 0.4244131815783876;
                return RootQuarterChordPoint + v;
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Quarter Chord Midspan Point")]
        [Category("Control Surface Parameters")]
        [Description("The location of the control surface midspan quarter-chord point .")]
        [PropertyOrder(100)]
        public Point3DVal QuarterChordMidspanPoint
        {
            get
            {
                // The same value as MidspanQuarterChordPoint, reached by summing and then scaling
                // by one half.
                Point3DVal midspan = new Point3DVal(TipQuarterChordPoint.X + RootQuarterChordPoint.X,
                                                     TipQuarterChordPoint.Y + RootQuarterChordPoint.Y,
                                                     TipQuarterChordPoint.Z + RootQuarterChordPoint.Z);
                return midspan.ScalarMultiply(0.5);
            }
        }

        public virtual double LiftSlopeCoefficient(double reynoldsNumber, out double factorK)
        {
            // factorK is clamped below 3e5 and above 6e6. Between them it is a quadratic in
            // log10(Re) - 5 whose values at the two bounds, about 0.7889 and 0.9248, meet the
            // clamps. For Re = 1e6 the log term is 1 and factorK = -0.0781 + 0.2806 + 0.6728 =
            // 0.8753.
            if (reynoldsNumber < 300000.0)
                factorK = 0.7889;
            else if (reynoldsNumber > 6000000.0)
                factorK = 0.9250;
            else
            {
                double logRodd = Math.Log10(reynoldsNumber) - 5.0;
                factorK = -(0.0781) * logRodd * logRodd + 0.2806 * logRodd + 0.6728;
            }
            // cosSqLam holds cos(sweep), which enters the denominator to the first and fourth
            // powers.
            double cosSqLam = Math.Cos(SweepAngle);
            // Example with zero sweep, effective aspect ratio 3 and factorK 0.8753: numerator
            // 0.8753 * 2π * 3 ≈ 16.50, denominator sqrt(9 + 4) + 1.7506 ≈ 5.356, slope ≈ 3.08.
            return factorK * 2.0 * Math.PI * EffectiveAspectRatio /
                    (cosSqLam * Math.Sqrt(Math.Pow(EffectiveAspectRatio, 2.0) / Math.Pow(cosSqLam, 4.0) + 4.0) +
                    2.0 * factorK);
        }

        /// <summary>
        /// The submerged fraction of the control surface: the wetted area of its analysis mesh in
        /// the waves over the total planform area. The velocity point is the midspan quarter-chord
        /// point in world coordinates.
        /// </summary>
        /// <param name="environment">The wave system.</param>
        /// <param name="controlSurfaceToWorld">The transformation to world coordinates.</param>
        /// <param name="worldVelocityPoint">The pressure point in world coordinates.</param>
        public virtual double AreaSubmergedRatio(IWaveSystem environment, IAxis2Placement controlSurfaceToWorld, out Point3DVal worldVelocityPoint)
        {
            // The output point is set first, so it is defined even though the mesh work below may
            // throw.
            worldVelocityPoint = controlSurfaceToWorld.TransformPoint(MidspanQuarterChordPoint);

            // Builds the mesh on first use; this requires a CreateMesh override that assigns
            // _analysisMesh, or the next line fails on a null mesh.
            if (AnalysisMesh == null)
                CreateMesh();

            // The mesh is placed with the current transformation on every call, so the wetted area
            // follows the surface's present pose.
            AnalysisMesh.TransformToWorldCoordinates(controlSurfaceToWorld.Value);
            AnalysisMesh.ComputeAnalysisData(environment, false, true);
            // Only the wetted area is used; the other two outputs are discarded.
            AnalysisMesh.IntegrateWetSurface(CoordinateFrame.World, out double submergedArea, out _, out _);

            // The divisor includes the fixed area. For example, 0.6 wetted over a total of 1.2
            // gives 0.5.
            return submergedArea / (PlanformArea + FixedPlanformArea);
        }

        public virtual double CrossFlowDragCoefficient()
        {
            // A zero value means not computed, so the result is cached after the first call and a
            // deserialized nonzero value is used as is.
            if (MathUtil.IsZero(_crossFlowDragCoefficient))
            {
                // Taper ratio tip over root: 0.6 / 1.0 gives 0.6. A zero root chord makes it
                // infinite or NaN.
                double t_c = TipChord / RootChord;

                // With taper 0.6, a faired tip gives 0.1 + 0.42 = 0.52 and a square tip gives 0.1
                // + 0.96 = 1.06. For any other tip type the field stays zero and is recomputed on
                // each call.
                if (TipType == ControlSurfaceTipType.Faired)   // Faired Tip.
                    _crossFlowDragCoefficient = 0.1 + 0.7 * t_c;
                else if (TipType == ControlSurfaceTipType.Square)   // Squared Tip.
                    _crossFlowDragCoefficient = 0.1 + 1.6 * t_c;
            }

            return _crossFlowDragCoefficient;
        }

        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double StallAngle()
        {
            // Lazily computed and cached like the cross-flow coefficient.
            if (MathUtil.IsZero(_stallAngle))
            {
                // Below an effective aspect ratio of 3 a quadratic is used. At exactly 3 it gives
                // 1.225 - 1.335 + 0.675 = 0.565, equal to the constant above it, so the curve is
                // continuous. For 2.0 it gives 1.225 - 0.89 + 0.3 = 0.635.
                if (EffectiveAspectRatio < 3.0)
                    _stallAngle = 1.225 - 0.445 * EffectiveAspectRatio +
                                                  0.075 * Math.Pow(EffectiveAspectRatio, 2.0);
                else
                    _stallAngle = 0.565;
            }

            return _stallAngle;
        }

        [DisplayName("Minimum Drag Coefficient")]
        [Category("Control Surface Parameters")]
        [Description("The minimum section drag coefficient.")]
        [PropertyOrder(100)]
        public double MinimumDragCoefficient
        {
            get { return _minimumDragCoefficient; }
            set
            {
                _minimumDragCoefficient = value;
                RaiseNotifyPersistablePropertyChanged("MinimumDragCoefficient");
            }
        }

        [DisplayName("Normal Force Coefficient")]
        [Category("Control Surface Parameters")]
        [Description("The normal force coefficient for a wing in stalled condition as described in Hoerner (1975).")]
        [PropertyOrder(100)]
        public double NormalForceCoefficient
        {
            get { return _normalForceCoefficient; }
            set
            {
                _normalForceCoefficient = value;
                RaiseNotifyPersistablePropertyChanged("NormalForceCoefficient");
            }
        }

        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Toe Angle")]
        [Category("Control Surface Parameters")]
        [Description("The mean toe angle of the rudder and stool")]
        public double ToeAngle
        {
            get { return _toeAngle; }
            set
            {
                // The toe angle triggers a mesh rebuild and a geometry event, like the other
                // geometry setters.
                _toeAngle = value;
                RaiseNotifyPersistablePropertyChanged("ToeAngle");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        #endregion

        #region SerializableObject Methods

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Tip type is read unconditionally. Every other key overwrites its field only when
            // present, so constructor defaults survive in files that lack that key.
            reader.ReadValue("tipType", out _tipType);
            double tmp;
            if (reader.ReadValue("rootChord", out tmp))
                _rootChord = tmp;
            if (reader.ReadValue("tipChord", out tmp))
                _tipChord = tmp;
            if (reader.ReadValue("span", out tmp))
                _moveableSpan = tmp;
            if (reader.ReadValue("sweepAngle", out tmp))
                _sweepAngle = tmp;
            if (reader.ReadValue("crossFlowDragCoefficient", out tmp))
                _crossFlowDragCoefficient = tmp;
            if (reader.ReadValue("minimumDragCoefficient", out tmp))
                _minimumDragCoefficient = tmp;
            if (reader.ReadValue("normalForceCoefficient", out tmp))
                _normalForceCoefficient = tmp;
            if (reader.ReadValue("effectiveAspectRatioMultiplier", out tmp))
                _effectiveAspectRatioMultiplier = tmp;
            if (reader.ReadValue("stallAngle", out tmp))
                _stallAngle = tmp;
            if (reader.ReadValue("stoolHeight", out tmp))
                _stoolHeight = tmp;
            if (reader.ReadValue("gammaWindward", out tmp))
                _gammaWindward = tmp;
            if (reader.ReadValue("gammaLeeward", out tmp))
                _gammaLeeward = tmp;
            if (reader.ReadValue("toeAngle", out tmp))
                _toeAngle = tmp;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable tmp;
            // A created instance that is not an IControl becomes null through the as-cast,
            // replacing the constructor's control.
            if (reader.ReadAndCreateInstance("ShaftAngleControl", out tmp))
                _shaftAngleControl = tmp as IControl;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // The keys must match those in DeserializeSimpleTypeMembers. The cached cross-flow
            // drag and stall values are written too, so a reloaded surface reuses them instead of
            // recomputing.
            writer.WriteValue("tipType", _tipType);
            writer.WriteValue("rootChord", _rootChord);
            writer.WriteValue("tipChord", _tipChord);
            writer.WriteValue("span", _moveableSpan);
            writer.WriteValue("sweepAngle", _sweepAngle);
            writer.WriteValue("crossFlowDragCoefficient", _crossFlowDragCoefficient);
            writer.WriteValue("minimumDragCoefficient", _minimumDragCoefficient);
            writer.WriteValue("normalForceCoefficient", _normalForceCoefficient);
            writer.WriteValue("effectiveAspectRatioMultiplier", _effectiveAspectRatioMultiplier);
            writer.WriteValue("stallAngle", _stallAngle);
            writer.WriteValue("stoolHeight", _stoolHeight);
            writer.WriteValue("gammaWindward", _gammaWindward);
            writer.WriteValue("gammaLeeward", _gammaLeeward);
            writer.WriteValue("toeAngle", _toeAngle);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // The explicit cast throws InvalidCastException if the control does not implement
            // IFenleLioSerializable.
            writer.WriteSerializableInstance("ShaftAngleControl", (IFenleLioSerializable)_shaftAngleControl);
        }

        #endregion

        #region IDynamicTransform methods

        public AffineMatrix3DVal GetDynamicTransformation(IRecordDescriptor rd, IRecord rec)
        {
            // Finds the record column whose descriptor Guid equals this control's.
            int index = rd.FindIndex(new VariableDescriptorPredicate(
                    _shaftAngleControl.Descriptor.Guid).MatchByGuid);
            // If the record does not carry this control's shaft angle, the surface is left
            // unrotated.
            if (-1 == index)
                return AffineMatrix3DVal.Identity;
            // The record value is unboxed as a double and used as the rotation angle about Z, in
            // the radian range given by the control descriptor.
            return AffineMatrix3DVal.CreateRotationAboutZ((double)rec[index]);
        }

        #endregion
    }
}
