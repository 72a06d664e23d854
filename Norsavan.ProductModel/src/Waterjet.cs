/*
 * Models a waterjet propulsor from its inlet, impeller and nozzle positions, a thrust direction,
 * the cross-section area and height at each duct station, four interpolation tables and a
 * rate-limited steering angle control. Both constructors call Initialize first, so the tables and
 * control exist before anything else runs. The diameter constructor then derives station areas
 * from the diameters and station heights from the Z coordinates of the centres. The newer Thrust
 * overload chains the tables: advance speed gives a flow rate, flow rate gives coefficients, and
 * the jet momentum change is returned along the thrust direction. Serialization writes simple and
 * compound members under matching keys, and PostDeserialize rebuilds the surfaces once all of them
 * are read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A waterjet propulsor for a marine vessel.
    /// </summary>
    public class Waterjet : PropulsorBase, IWaterjetPropulsor
    {
        #region Variables
        // the data fields
        WaterjetCFDData _data;
        /// <summary>
        /// Interpolated by advance speed in Thrust; its three returned values are used as cvi, wake
        /// and eta0j.
        /// </summary>
        SpeedDependantWaterjetParameters _parmData;
        /// <summary>
        /// Interpolated by the flow coefficient lambda2 in Thrust; its two returned values are used
        /// as bladeRotor and nozzleEfficiency.
        /// </summary>
        QHPStar _coeffData;
        /// <summary>
        /// Interpolated by the velocity ratio beta in Thrust.
        /// </summary>
        WaterJetInletLosses _inletLosses;
        bool _isSteerable;
        /// <summary>
        /// Created with fixed limits in Initialize and replaced only when deserialization supplies
        /// an IControl.
        /// </summary>
        IControl _steeringAngleControl;

        /// <summary>
        /// After the diameter constructor, stations 0 and 1a hold NaN until a Thrust call
        /// overwrites them from the flow rate; the other stations come from the duct, impeller and
        /// nozzle diameters.
        /// </summary>
        double _section0Area;
        double _section1aArea;
        double _section3Area;
        double _section4aArea;
        double _section4bArea;
        double _section5Area;
        double _section6Area;

        /// <summary>
        /// Heights are measured from the inlet centre Z, so stations 0 and 1a are always zero when
        /// set by the constructor.
        /// </summary>
        double _section0ZHeight;
        double _section1aZHeight;
        double _section3ZHeight;
        double _section4aZHeight;
        double _section4bZHeight;
        double _section5ZHeight;
        double _section6ZHeight;

        // the basic location parameters
        Point3DVal _inletCenter;
        Point3DVal _impellerCenter;
        Point3DVal _nozzleCenter;
        /// <summary>
        /// Thrust negates the X component of this direction but keeps Y and Z as they are.
        /// </summary>
        Vector3DVal _thrustDirection;
        #endregion

        #region Construction & Initialization

        /// <summary>
        /// The default constructor for de-serialization and instantiation using reflection.
        /// </summary>
        public Waterjet()
        {
            // Only Initialize runs here, so the areas, heights and centres keep their default
            // values until DeserializeSimpleTypeMembers supplies them.
            Initialize();
        }

        /// <summary>
        /// Construct an empty waterjet.
        /// </summary>
        /// <param name="ductDiameter"></param>
        /// <param name="impellerDiameter"></param>
        /// <param name="nozzleDiameter"></param>
        /// <param name="inletCenter"></param>
        /// <param name="impellerCenter"></param>
        /// <param name="nozzleCenter"></param>
        /// <param name="nozzleDirection"></param>
        /// <param name="isSteerable"></param>
        /// <param name="rotation"></param>
        public Waterjet(double ductDiameter, double impellerDiameter, double nozzleDiameter,
            Point3DVal inletCenter,
            Point3DVal impellerCenter, Point3DVal nozzleCenter, Vector3DVal nozzleDirection, 
            bool isSteerable,
            PropulsorRotation rotation)
            : base(impellerDiameter, rotation)
        {
            // Runs before the geometry assignments so that the tables and the steering control
            // exist; the impeller diameter also goes to the base constructor.
            Initialize();

            _inletCenter = new Point3DVal(inletCenter);
            _impellerCenter = new Point3DVal(impellerCenter);
            _nozzleCenter = new Point3DVal(nozzleCenter);
            // The direction is rebuilt from its three components rather than assigned directly.
            _thrustDirection = new Vector3DVal(nozzleDirection.X, nozzleDirection.Y, nozzleDirection.Z);
            _isSteerable = isSteerable;

            // Each area is pi times the squared radius; a duct diameter of 0.8 gives pi * 0.16,
            // about 0.503 square metres.
            double section3Area = Math.PI * Math.Pow(0.5 * ductDiameter, 2.0);
            double section4aArea = Math.PI * Math.Pow(0.5 * impellerDiameter, 2.0);
            double section6Area = Math.PI * Math.Pow(0.5 * nozzleDiameter, 2.0);

            // NaN marks the inlet stations as not yet known; they depend on the flow rate and are
            // filled in by Thrust.
            _section0Area = double.NaN;
            _section1aArea = double.NaN;
            _section3Area = section3Area;
            _section4aArea = section4aArea;
            // Station 4b reuses the impeller area and station 5 reuses the duct area, so only
            // three diameters are needed.
            _section4bArea = section4aArea;
            _section5Area = section3Area;
            _section6Area = section6Area;

            // Example with inlet Z -1.0, impeller Z -0.6 and nozzle Z -0.4: stations 0 and 1a get
            // 0, station 3 gets 0.2, stations 4a and 4b get 0.4, station 5 gets 0.1 + 0.4 = 0.5,
            // and station 6 gets 0.6.
            _section0ZHeight = _inletCenter.Z - _inletCenter.Z;
            _section1aZHeight = _inletCenter.Z - _inletCenter.Z;
            _section3ZHeight = (_impellerCenter.Z - _inletCenter.Z) / 2;
            _section4aZHeight = (_impellerCenter.Z - _inletCenter.Z);
            _section4bZHeight = (_impellerCenter.Z - _inletCenter.Z);
            _section5ZHeight = (_nozzleCenter.Z - _impellerCenter.Z) / 2 + _section4bZHeight;
            _section6ZHeight = _nozzleCenter.Z - _inletCenter.Z;
        }

        /// <summary>
        /// Sets the propulsor type, creates empty tables and builds the steering control; both
        /// constructors call it, and DeserializeCompoundTypeMembers may later replace each object
        /// it creates.
        /// </summary>
        void Initialize()
        {
            _propulsorType = PropulsorType.Waterjet;

            _data = new WaterjetCFDData();
            _parmData = new SpeedDependantWaterjetParameters();
            _coeffData = new QHPStar();
            _inletLosses = new WaterJetInletLosses();

            // A limit of 35 degrees becomes about 0.611 radians, so the steering range is
            // symmetric about zero.
            double steeringAngleMax = MathUtil.DegreesToRadians(35);

            // A new Guid is generated for every instance, and the extent limits the steering angle
            // to plus or minus the maximum.
            StateVariableDescriptor svd = new StateVariableDescriptor(
                Guid.NewGuid(),
                "SteeringAngle",
                new Extent1d(-steeringAngleMax, steeringAngleMax),
                new UnitAttribute(DerivedDimension.Angle),
                null // No substance for mech control rotation rate
                );
            // The actuator rate is 6.5 degrees, about 0.113 radians, and the actuator also
            // receives the descriptor's lower and upper extent limits.
            IActuator actuator = new FixedRateActuator(MathUtil.DegreesToRadians(6.5), 
                1.0,
                svd.Extent.Min, svd.Extent.Max);
            _steeringAngleControl = new Control(svd, actuator);
        }
        #endregion

        // see thesis page 313 for these derivatives
        public Matrix GetDamping(double rho, double wjVolumeFlowRate)
        {
            // Converts volume flow to mass flow; 1025 kg/m^3 times 2 m^3/s gives 2050 kg/s, which
            // scales every matrix entry.
            double massFlowRate = rho * wjVolumeFlowRate;

            // The nozzle centre is the lever arm, and rr is its squared distance from the origin.
            double x = _nozzleCenter.X;
            double y = _nozzleCenter.Y;
            double z = _nozzleCenter.Z;
            double rr = x*x + y*y + z*z;

            // The upper-left block is the identity, the off-diagonal blocks are the cross-product
            // matrix of the nozzle position and its transpose, and the lower-right block is rr
            // times identity minus the outer product of the position with itself. With the nozzle
            // at (2, 0, 0), rr is 4 and the lower-right diagonal becomes 0, 4, 4.
            return new Matrix(new double[,]
            { 
                {     1,    0,     0,           0,     z, -y}, 
                {     0,    1,     0,          -z,     0,  x}, 
                {     0,    0,     1,           y,    -x,  0}, 
                {     0,   -z,     y,  rr - x*x, -x*y, -x*z}, 
                {     z,    0,    -x,        -x*y,  rr - y*y, -y*z},
                {    -y,    x,     0,        -x*z, -y*z, rr - z*z}
            }) * massFlowRate;
        }

        #region Propulsor Members
        /// <summary>
        /// Compute the steady state value of the thrust force.
        /// </summary>
        /// <param name="shaftSpeed">the propulsor shaft speed in radians/s</param>
        /// <param name="u0">the advance speed in m/s</param>
        /// <param name="distance">the distance from the propulsor to the nearest stagnation point inducer (for resistance)</param>
        /// <param name="fluidProperties">the fluid properties.</param>
        /// <param name="hullResistance">the bare-hull resistance in Newtons</param>
        public Vector3DVal Thrust(double shaftSpeed, double u0, double distance, FluidProperties fluidProperties, double hullResistance,
            out double kt, out double advance)
        {
            // Looks up the speed-dependant parameters at the advance speed u0.
            PersistableTuple<double, double, double> parms = _parmData.Interpolate(1, u0);
            double cvi = parms.Item1;
            double wake = parms.Item2;
            double eta0j = parms.Item3;
            // Inlet speed reduced by cvi; u0 = 10 m/s and cvi = 0.1 give ui = 9 m/s.
            double ui = u0 * (1.0 - cvi);

            double kappa = Math.Pow(fluidProperties.KinematicViscosity / (u0 * distance), 1 / 6.0);
            // Recovers the duct diameter by inverting the area formula; an area of 0.503 gives
            // back 0.8.
            double diameter = Math.Sqrt(4.0 * _section3Area / Math.PI);

            // Example: ui = 9, diameter 0.8 and eta0j = 0.9 give 9 * 1.3 * 0.8 * 0.9, about 8.42
            // m^3/s.
            double volumeFlowRate = ui * 1.3 * diameter * eta0j;

            // Converts radians per second to revolutions per second; 100 rad/s gives about 15.92
            // rev/s. At zero shaft speed the next line divides by zero, which in double arithmetic
            // gives infinity or NaN.
            double inputRevolution = shaftSpeed / 2 / Math.PI;
            // Flow coefficient Q / (n D^3); 8.42 / (15.92 * 0.512) is about 1.03, and this value
            // selects the row read from the coefficient table.
            double lambda2 = volumeFlowRate / (inputRevolution * Math.Pow(diameter, 3));

            PersistableTuple<double, double> coeffs = _coeffData.Interpolate(1, lambda2);

            double bladeRotor = coeffs.Item1;
            double nozzleEfficiency = coeffs.Item2;
            // Jet head from the first coefficient times (n D)^2 divided by standard gravity.
            double jetHeadH = bladeRotor * Math.Pow(inputRevolution * diameter, 2.0) / Gravity.StandardG;

            double rho = fluidProperties.MassDensity;

            double Q = Math.Pow(inputRevolution, 3.0) * Math.Pow(diameter, 5.0);

            double specificSpeed = inputRevolution * Math.Sqrt(volumeFlowRate) / Math.Pow(Gravity.StandardG * jetHeadH, 0.75);

            double efficiency = lambda2 * bladeRotor / nozzleEfficiency;

            // These writes are side effects that persist on the instance: the inlet areas become
            // flow / u0 and flow / ui, and they are serialized with the other areas.
            _section0Area = volumeFlowRate / u0;
            _section1aArea = volumeFlowRate / ui;
            // Each station's velocity is the common flow rate divided by that station's area,
            // which follows from continuity.
            double section3Velocity = volumeFlowRate / _section3Area;
            double section4aVelocity = volumeFlowRate / _section4aArea;
            double section4bVelocity = volumeFlowRate / _section4bArea;
            double section5Velocity = volumeFlowRate / _section5Area;
            double section6Velocity = volumeFlowRate / _section6Area;

            // Both ratios divide the inlet speed by a station velocity; beta also selects the row
            // read from the inlet-loss table.
            double uj = ui / section6Velocity;
            double beta = ui / section3Velocity; // Under the total energy law this is somewhat arbitrary

            // The out values are derived from lambda2, beta and the first coefficient instead of
            // from a Kt/Kq table.
            advance = lambda2 * (8.0 * beta);
            kt = bladeRotor * Math.Pow(Math.PI, 3);

            double suctionCoefficient = (1 - wake) / (1 - cvi);

            double hydroMechanicalEfficiency = _inletLosses.Interpolate(1, beta);
            double pumpsEfficiency = 0.02;
            
            double propulsiveEfficiency = suctionCoefficient * efficiency * (2 * uj * (1 - uj)) / 
                (1 + pumpsEfficiency - Math.Pow(uj, 2) * (1 - hydroMechanicalEfficiency));

            double slip = hullResistance / propulsiveEfficiency;

            // Momentum flux is rho * Q * (v6 - ui); with rho 1025, Q 8.42, v6 15 and ui 9 this is
            // about 51,800 N.
            double outputMomentum = fluidProperties.MassDensity * volumeFlowRate * (section6Velocity - ui);

            // The X component is negated and Y and Z are not, so a direction of (1, 0, 0) yields
            // thrust along negative X.
            return new Vector3DVal(
                -outputMomentum * _thrustDirection.X, 
                outputMomentum * _thrustDirection.Y, 
                outputMomentum * _thrustDirection.Z);
        }

        /// <summary>
        /// Compute the thrust vector given the conditions.  All of the
        /// parameters are non-dimensional entities.
        /// </summary>
        /// <param name="shaftSpeed">the propulsor shaft speed in radians/s</param>
        /// <param name="advance">the advance speed in m/s</param>
        /// <param name="phi">the yaw speed in m/s</param>
        /// <param name="fluidProperties">the fluid properties.</param>
        [Obsolete]
        public override Vector3DVal Thrust(double shaftSpeed, double advance, double phi, FluidProperties fluidProperties,
            out double kt)
        {
            // This overload always reports kt as zero.
            kt = 0;

            // Just do the flow rate.
            double vv = advance;
            // The three components of the interpolated vector are read as the flow rate, jet
            // momentum and work values.
            Vector3DVal values = _data.Interpolate(3, vv);
            double volumeFlowRate = values.X;
            double jetMomentum = values.Y;
            double workDone = values.Z;

            // Compute the flow speeds
            double vi = vv * (1.0 - _wakeFraction);
            // Like the other overload, this overwrites the stored inlet areas, here using the work
            // value instead of the flow rate.
            _section0Area = workDone / vv;
            _section1aArea = workDone / vi;
            // Because each area is the work value divided by a speed, the station 0 velocity comes
            // back as vv and the station 1a velocity as vi, provided the work value is nonzero.
            double section0Velocity = workDone / _section0Area;
            double section1aVelocity = workDone / _section1aArea;
            double section3Velocity = workDone / _section3Area;
            double section4aVelocity = workDone / _section4aArea;
            double section4bVelocity = workDone / _section4bArea;
            double section5Velocity = workDone / _section5Area;
            double section6Velocity = workDone / _section6Area;

            
            // The station 0 velocity squared is the reference kinetic term in every pressure
            // below.
            double echo = Math.Pow(section0Velocity, 2);

            // Compute the constant piezometric head.
            double head = 0.0;

            // Compute the pressures at each station
            double p0 = head +
                0.5 * fluidProperties.MassDensity * (echo - section1aVelocity * section1aVelocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section1aZHeight);
            // Each pressure is relative to station 0: 0.5 rho (v0^2 - v^2) plus rho g (z0 - z),
            // with the head term added.
            double p1 = head +
                0.5 * fluidProperties.MassDensity * (echo - section3Velocity * section3Velocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section3ZHeight);
            double p2 = head +
                0.5 * fluidProperties.MassDensity * (echo - section4aVelocity * section4aVelocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section4aZHeight);
            double p3 = head +
                0.5 * fluidProperties.MassDensity * (echo - section4bVelocity * section4bVelocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section4bZHeight);
            double p4 = head +
                0.5 * fluidProperties.MassDensity * (echo - section5Velocity * section5Velocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section5ZHeight);
            double p5 = head +
                0.5 * fluidProperties.MassDensity * (echo - section6Velocity * section6Velocity) +
                fluidProperties.MassDensity * Gravity.StandardG * (_section0ZHeight - _section6ZHeight);

            // The flow divided by the impeller area is added only to the pressures after the
            // impeller.
            double p 
                = volumeFlowRate / _section4aArea;
            p3 += p;
            p4 += p;



            // compute the piezometric heights 
            double piezometricHead0
                = 0.5 * fluidProperties.MassDensity * section0Velocity * section0Velocity +
                head / fluidProperties.MassDensity + Gravity.StandardG * _section0ZHeight;
            // Each head adds the station's kinetic term, the previous pressure divided by density,
            // and g times the station height.
            double piezometricHead1
                = 0.5 * fluidProperties.MassDensity * section1aVelocity * section1aVelocity +
                p0 / fluidProperties.MassDensity + Gravity.StandardG * _section1aZHeight;
            double piezometricHead2
                = 0.5 * fluidProperties.MassDensity * section3Velocity * section3Velocity +
                p1 / fluidProperties.MassDensity + Gravity.StandardG * _section3ZHeight;
            double piezometricHead3
                = 0.5 * fluidProperties.MassDensity * section4aVelocity * section4aVelocity +
                p2 / fluidProperties.MassDensity + Gravity.StandardG * _section4aZHeight;
            double piezometricHead4
                = 0.5 * fluidProperties.MassDensity * section4bVelocity * section4bVelocity +
                p3 / fluidProperties.MassDensity + Gravity.StandardG * _section4bZHeight;
            double piezometricHead5
                = 0.5 * fluidProperties.MassDensity * section5Velocity * section5Velocity +
                p4 / fluidProperties.MassDensity + Gravity.StandardG * _section5ZHeight;
            double piezometricHead6
                = 0.5 * fluidProperties.MassDensity * section6Velocity * section6Velocity +
                p4 / fluidProperties.MassDensity + Gravity.StandardG * _section6ZHeight;

            // The returned X is the interpolated flow value minus the interpolated jet momentum; Y
            // and Z are zero.
            return new Vector3DVal(
                (volumeFlowRate - jetMomentum), 0.0, 0.0);
        }

        /// <summary>
        /// Compute the torque vector given the conditions.  All of the
        /// parameters are non-dimensional entities.
        /// </summary>
        /// <param name="shaftSpeed">the propulsor shaft speed in radians/s</param>
        /// <param name="advance">the advance speed in m/s</param>
        /// <param name="phi">the yaw speed in m/s</param>
        /// <param name="fluidProperties">the fluid properties.</param>
        public override Vector3DVal Torque(double shaftSpeed, double advance, double phi, FluidProperties fluidProperties, 
            out double kq)
        {
            throw new Exception("The method or operation is not implemented.");
        }
       #endregion

        /// <summary>
        /// Compute the area of the sea-water inlet of the waterjet, subject to the wave environment immersed.
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="propulsorToWorld"></param>
        /// <returns></returns>
        public override double AreaSubmergedRatio(IWaveSystem environment, IAxis2Placement propulsorToWorld)
        {
            // Returns zero when there is no analysis mesh.
            double areaSubmergedRatio = 0;
            if (_analysisMesh != null)
            {
                // Refreshes the mesh data against the wave system before the wet surface is
                // integrated.
                _analysisMesh.ComputeAnalysisData(environment, false, true);
                double area;
                Vector3DVal center;

                // center is in the propulsors coordinate frame.
                _analysisMesh.IntegrateWetSurface(CoordinateFrame.Propulsor, out area, out areaSubmergedRatio, out center);
                
                // Now divide by the clear area.

                const double radius = 1.0;
                // The number of faces sets how many sides the reference polygon has.
                double count = (double)_analysisMesh.AnalysisFaces.Count;

                // Get the clear area method from Geometry
                double area0 = Math.Pow(radius, 2) * Math.Sin(Math.PI / count) * Math.Cos(Math.PI / count) * count;

                // Replaces the ratio returned by the integration with the wetted area divided by
                // the reference area.
                areaSubmergedRatio = area / area0;
            }
            return areaSubmergedRatio;
        }

        #region IPropulsor Members

        /// <summary>
        /// In the setter the field is updated first, then the surfaces are rebuilt from it, and
        /// only then are the property change and the geometry change raised.
        /// </summary>
        public override double Diameter
        {
            get
            {
                return _diameter;
            }
            set
            {
                _diameter = value;
                UpdateWaterjetSurfaces();
                RaiseNotifyPersistablePropertyChanged("Diameter");
                OnGeometryChanged();
            }
        }

        #endregion

        #region IWaterjetPropulsor Members

        /// <summary>
        /// These getters return the stored geometry fields without any conversion.
        /// </summary>
        public Point3DVal InletCenter
        {
            get { return _inletCenter; }
        }

        public Point3DVal ImpellerCenter
        {
            get { return _impellerCenter; }
        }

        public Point3DVal NozzleCenter
        {
            get { return _nozzleCenter; }
        }

        public Vector3DVal ThrustDirection
        {
            get { return _thrustDirection; }
        }

        /// <summary>
        /// Destroys the existing boundary representation before anything new is built.
        /// </summary>
        void UpdateWaterjetSurfaces()
        {
            // Need to destroy the old stuff.
            _brep.Destroy();

            Mesh waterjetSurface = null;

            if (waterjetSurface == null) return;

            // Create a BREP.
            _brep.CreateFaceFromSurface(waterjetSurface);

            _analysisMesh = new AnalysisMesh(waterjetSurface, null);
        }

        /// <summary>
        /// This propulsor has no Kt/Kq table and returns null.
        /// </summary>
        public override KtKqInterpolation KtKq => null;


        /// <summary>
        /// The performance data.
        /// </summary>
        public WaterjetCFDData Data
        {
            // Returns the table instance itself, a reference type, so changes made through it
            // alter later Thrust results.
            get { return _data; }
        }
        
        /// <summary>
        /// The speed dependant waterjet parameters
        /// </summary>
        public SpeedDependantWaterjetParameters ParmData
        {
            get { return _parmData; }
        }

        /// <summary>
        /// The non-dimensional efficiency coefficients.
        /// </summary>
        public QHPStar CoeffData
        {
            get { return _coeffData; }
        }

        /// <summary>
        /// The non-dimensional hydromechanical efficiency data.
        /// </summary>
        public WaterJetInletLosses InletLosses
        {
            get { return _inletLosses; }
        }
        #endregion

        #region IWaterjetPropulsor Members

        /// <summary>
        /// The steering angle control of the waterjet.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [FenleLio.Framework.DisplayName("Steering Angle Control")]
        [Category("Propulsor Parameters")]
        [Description("The steering angle control for the waterjet.")]
        [PropertyOrder(100)]
        public IControl SteeringAngleControl
        {
            // Returns the control from Initialize, or the one read by
            // DeserializeCompoundTypeMembers.
            get { return _steeringAngleControl; }
        }

        /// <summary>
        /// Is the waterjet steerable?
        /// </summary>
        [FenleLio.Framework.DisplayName("Is Waterjet Steerable")]
        [Category("Propulsor Parameters")]
        [Description("Is this waterjet used for steering the vessel.")]
        [PropertyOrder(100)]
        public bool IsSteerable
        {
            get { return _isSteerable; }
            set
            {
                // Equal values return early, so no change notification is raised when nothing
                // changes.
                if (_isSteerable == value) return;
                _isSteerable = value;

                RaiseNotifyPersistablePropertyChanged(nameof(IsSteerable));
            }
        }

        #endregion

        #region IPersistable Members

        /// <summary>
        /// Deserialize content elements of this IPersistable object.
        /// </summary>
        /// <param name="reader">The serialized elements.
        /// </param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Base members are read first, and each field below changes only when its key is
            // present, so a missing key keeps the current value.
            base.DeserializeSimpleTypeMembers(reader);

            bool boolVal;
            if (reader.ReadValue("isSteerable", out boolVal))
            {
                _isSteerable = boolVal;
            }

            // numbers
            double value = 0;
            // The same variable is reused for every numeric key; it is only copied into a field
            // when ReadValue returns true.
            if (reader.ReadValue("section0Area", out value))
            {
                _section0Area = value;
            }
            if (reader.ReadValue("section1aArea", out value))
            {
                _section1aArea = value;
            }
            if (reader.ReadValue("section3Area", out value))
            {
                _section3Area = value;
            }
            if (reader.ReadValue("section4aArea", out value))
            {
                _section4aArea = value;
            }
            if (reader.ReadValue("section4bArea", out value))
            {
                _section4bArea = value;
            }
            if (reader.ReadValue("section5Area", out value))
            {
                _section5Area = value;
            }
            if (reader.ReadValue("section6Area", out value))
            {
                _section6Area = value;
            }

            // heights
            if (reader.ReadValue("section0ZHeight", out value))
            {
                _section0ZHeight = value;
            }
            if (reader.ReadValue("section1aZHeight", out value))
            {
                _section1aZHeight = value;
            }
            if (reader.ReadValue("section3ZHeight", out value))
            {
                _section3ZHeight = value;
            }
            if (reader.ReadValue("section4aZHeight", out value))
            {
                _section4aZHeight = value;
            }
            if (reader.ReadValue("section4bZHeight", out value))
            {
                _section4bZHeight = value;
            }
            if (reader.ReadValue("section5ZHeight", out value))
            {
                _section5ZHeight = value;
            }
            if (reader.ReadValue("section6ZHeight", out value))
            {
                _section6ZHeight = value;
            }

            // simple points
            Point3DVal val;
            // Points and the direction are assigned directly; the heights are not recomputed from
            // the points.
            if (reader.ReadValue("inletCenter", out val))
            {
                _inletCenter = val;
            }
            if (reader.ReadValue("impellerCenter", out val))
            {
                _impellerCenter = val;
            }
            if (reader.ReadValue("nozzleCenter", out val))
            {
                _nozzleCenter = val;
            }

            // vectors
            Vector3DVal vVal;
            if (reader.ReadValue("thrustDirection", out vVal))
            {
                _thrustDirection = vVal;
            }
        }

        /// <summary>
        /// Serialize 'simple' datatypes of this IPersistable to the AttributeValueTable.  
        /// All object ID's are taken to be valid at this time.
        /// </summary>
        /// <param name="writer">The table into which serialized persistable components are to be placed.
        /// </param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // Keys must match those read in DeserializeSimpleTypeMembers exactly; a renamed key is
            // silently skipped when reading.
            writer.WriteValue("isSteerable", _isSteerable);

            // numbers
            writer.WriteValue("section0Area", _section0Area);
            // The inlet areas are written as they stand, so they can be NaN when Thrust has not
            // run since construction.
            writer.WriteValue("section1aArea", _section1aArea);
            writer.WriteValue("section3Area", _section3Area);
            writer.WriteValue("section4aArea", _section4aArea);
            writer.WriteValue("section4bArea", _section4bArea);
            writer.WriteValue("section5Area", _section5Area);
            writer.WriteValue("section6Area", _section6Area);

            // heights
            writer.WriteValue("section0ZHeight", _section0ZHeight);
            writer.WriteValue("section1aZHeight", _section1aZHeight);
            writer.WriteValue("section3ZHeight", _section3ZHeight);
            writer.WriteValue("section4aZHeight", _section4aZHeight);
            writer.WriteValue("section4bZHeight", _section4bZHeight);
            writer.WriteValue("section5ZHeight", _section5ZHeight);
            writer.WriteValue("section6ZHeight", _section6ZHeight);

            // simple points
            writer.WriteValue("inletCenter", _inletCenter);
            writer.WriteValue("impellerCenter", _impellerCenter);
            writer.WriteValue("nozzleCenter", _nozzleCenter);

            // vectors
            writer.WriteValue("thrustDirection", _thrustDirection);
        }

        /// <summary>
        /// Deserialize compound type content of this IPersistable object.
        /// </summary>
        /// <param name="reader">The serialized elements.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable child;
            // Each table is read under its class name and kept only when the created object has
            // the expected concrete type; otherwise the instance from Initialize remains, and
            // renaming a class changes its key.
            if (reader.ReadAndCreateInstance<KtKqInterpolation>(nameof(WaterjetCFDData), out child) && child is WaterjetCFDData)
            {
                _data = child as WaterjetCFDData;
            }
            if (reader.ReadAndCreateInstance<KtKqInterpolation>(nameof(SpeedDependantWaterjetParameters), out child) 
                && child is SpeedDependantWaterjetParameters)
            {
                _parmData = child as SpeedDependantWaterjetParameters;
            }
            if (reader.ReadAndCreateInstance<KtKqInterpolation>(nameof(QHPStar), out child) && child is QHPStar)
            {
                _coeffData = child as QHPStar;
            }
            if (reader.ReadAndCreateInstance<KtKqInterpolation>(nameof(WaterJetInletLosses), out child) && child is WaterJetInletLosses)
            {
                _inletLosses = child as WaterJetInletLosses;
            }
            // The control is read without a type argument and kept only when it implements
            // IControl.
            if (reader.ReadAndCreateInstance(nameof(SteeringAngleControl), out child) && child is IControl)
            {
                _steeringAngleControl = child as IControl;
            }
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            // Base post-processing runs before the surfaces are rebuilt from the loaded diameter.
            base.PostDeserialize();

            UpdateWaterjetSurfaces();
        }

        /// <summary>
        /// Serialize content elements of this IPersistable to ad IFenleLioTypeWriter.
        /// </summary>
        /// <param name="writer">The table into which serialized persistable components are to be placed.
        /// </param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Keys are the same nameof values that DeserializeCompoundTypeMembers reads.
            writer.WriteSerializableInstance(nameof(WaterjetCFDData), _data);
            writer.WriteSerializableInstance(nameof(SpeedDependantWaterjetParameters), _parmData);
            writer.WriteSerializableInstance(nameof(QHPStar), _coeffData);
            writer.WriteSerializableInstance(nameof(WaterJetInletLosses), _inletLosses);
            // The as cast yields null when the control does not implement IFenleLioSerializable.
            writer.WriteSerializableInstance(nameof(SteeringAngleControl), _steeringAngleControl as IFenleLioSerializable);
        }

        #endregion
    }
}
