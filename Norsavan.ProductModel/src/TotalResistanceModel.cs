using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Total resisistance model.
    /// </summary>
    [TypeConverter(typeof(ResistanceModelConverter))]
    public class TotalResistanceModel : ResistanceModel
    {
        // Add defaults so that when constructed, parameters can be sent in
        // by the serializer.

        private double _calmWaterlwl = 0;
        private double _calmWaterSurfaceArea = 0;
        private FluidProperties _fluidProperties;
        private FrictionLineType _frictionType;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TotalResistanceModel() : base()
        {
            // must have a default constructor for persitence
            _calmWaterlwl = 0;
            _calmWaterSurfaceArea = 0;
            // The default constructor uses the ITTC-1978 line, while the two-length constructor
            // uses ITTC-1957; deserialization falls back to ITTC-1978 too.
            _frictionType = FrictionLineType.ITTC1978;
            // The default constructor builds salt water at 288.15 K directly, whereas the other
            // constructors go through TemperatureCorrectedProperties.Compute.
            _fluidProperties = new FluidProperties(FluidType.SaltWater, 288.15);
        }

        /// <summary>
        /// Constructor that assumes fluid properties are of salt water at 15°C and uses the
        /// ITTC-1957 friction line
        /// </summary>
        /// <param name="calmWaterlwl">Calm water waterline length.</param>
        /// <param name="calmWaterSurfaceArea">Calm water wetted surface area.</param>
        /// <see cref="FluidType"/>
        public TotalResistanceModel(double calmWaterlwl, double calmWaterSurfaceArea) : base()
        {
            _calmWaterlwl = calmWaterlwl;
            _calmWaterSurfaceArea = calmWaterSurfaceArea;
            _frictionType = FrictionLineType.ITTC1957;
            // 288.15 K is 15°C, matching the summary above.
            _fluidProperties = TemperatureCorrectedProperties
                                .Compute(FluidType.SaltWater, 288.15);
        }

        /// <summary>
        /// Constructor with fluid type, friction type, and temperature
        /// </summary>
        /// <param name="calmWaterlwl"></param>
        /// <param name="frictionType"></param>
        /// <param name="fluidType"></param>
        /// <param name="temperature"></param>
        public TotalResistanceModel(FrictionLineType frictionType, FluidType fluidType,
                    double temperature, double calmWaterlwl, double calmWaterSurfaceArea)
        {
            _calmWaterlwl = calmWaterlwl;
            _calmWaterSurfaceArea = calmWaterSurfaceArea;
            _frictionType = frictionType;
            _fluidProperties = TemperatureCorrectedProperties
                                .Compute(fluidType, temperature);
        }

        /// <summary>
        /// Constructor that sets up the friction line, fluid properties, and the calmwater waterline length.
        /// </summary>
        /// <param name="frictionType"></param>
        /// <param name="fluidprop"></param>
        /// <param name="calmWaterlwl"></param>
        public TotalResistanceModel(FrictionLineType frictionType, FluidProperties fluidprop,
                                    double calmWaterlwl, double calmWaterSurfaceArea) : base()
        {
            _calmWaterlwl = calmWaterlwl;
            _calmWaterSurfaceArea = calmWaterSurfaceArea;
            _frictionType = frictionType;
            // The passed fluid properties are copied, so later changes to the caller's instance do
            // not reach this model.
            _fluidProperties = new FluidProperties(fluidprop);
        }

        /// <summary>
        /// CalmWater reference length, used to compute friction line to decompose
        /// total drag into frictional and residuary drag
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Calm Water Lwl")]
        [Category("Resistence Parameters")]
        [Description("The calm water reference length, typically the waterline length of the ship in calm water.")]
        [PropertyOrder(0)]
        public double CalmWaterLwl
        {
            get { return _calmWaterlwl; }
            set
            {
                _calmWaterlwl = value;
                this.RaiseNotifyPersistablePropertyChanged("CalmWaterLwl");
            }
        }

        /// <summary>
        /// CalmWater reference Area, used to compute friction line to decompose
        /// total drag into frictional and residuary drag
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Calm Water Surface Area")]
        [Category("Resistence Parameters")]
        [Description("The calm water wetted surface area of the hull.")]
        [PropertyOrder(1)]
        public double CalmWaterSurfaceArea
        {
            get { return _calmWaterSurfaceArea; }
            set
            {
                _calmWaterSurfaceArea = value;
                this.RaiseNotifyPersistablePropertyChanged("CalmWaterSurfaceArea");
            }
        }

        /// <summary>
        /// Temperature corrected properties of the fluid 
        /// </summary>
        [TypeConverter(typeof(FluidPropertiesConverter))]
        [DisplayName("Fluid Properties")]
        [Category("Resistence Parameters")]
        [Description("Temperature corrected fluid properties, ie rho, nu, for fluid. " +
                            "These are the fluid properties needed to redimensionalize the internal drag data")]
        [PropertyOrder(20)]
        [ReadOnly(true)]
        public FluidProperties FluidProperties
        {
            // A copy is returned so callers cannot alter the fluid the stored friction and
            // residuary data were built with.
            get { return new FluidProperties(_fluidProperties); }
        }

        /// <summary>
        /// Wrapper method that includee the fluid temperature corrected viscosity value;
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public override IDictionary<string, double> ComputeResistance(double speed)
        {
            // Goes through the speed-and-fluid overload, so the area used is the calm water area
            // scaled by the similitude number squared.
            return ComputeResistance(speed, _fluidProperties);
        }

        /// <summary>
        /// Computes the frictional, residuary, and total drag for the given speed, wetted area,
        /// and fluid properties.
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="area"></param>
        /// <param name="fluidproperties"></param>
        /// <param name="extrapolateLinear"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        /// <remarks>
        /// When the fluid properties differ from those of the model, the frictional and residuary
        /// drag are recomputed from the total drag.
        /// </remarks>
        public override IDictionary<string, double> ComputeResistance(double speed, double area, FluidProperties fluidproperties, 
                                                        bool extrapolateLinear = false, IDynamicState state = null)
        {
            FrictionalDrag frictionDrag = null;
            ResiduaryDrag residuaryDrag = null;
            TotalDrag totalDrag = null;

            // If a list holds more than one component of a kind, the last one found wins.
            foreach(IDragComponent dc in DragComponents)
            {
                if (dc is FrictionalDrag)
                    frictionDrag = (dc as FrictionalDrag);
                if (dc is ResiduaryDrag)
                    residuaryDrag = (dc as ResiduaryDrag);
                if (dc is TotalDrag)
                    totalDrag = (dc as TotalDrag);
            }

            // Verify each of the drag components are in the model.
            if (frictionDrag == null || residuaryDrag == null || totalDrag == null)
                return null;

            // If the similitude number is not 1, take the square root so that speed is
            // in Froude based expectance
            if (totalDrag.SimilitudeNumber != 1)
                speed /= Math.Pow(totalDrag.SimilitudeNumber, .5);

            // Check to see if we need to recomputed the friction and residuary drag, fluidProp changed.
            if (!_fluidProperties.Equals(fluidproperties))
                ComputeFrictionResisduaryDrag(totalDrag, fluidproperties, out frictionDrag, out residuaryDrag);

            // The first argument 3 is passed unchanged to all six lookups, so all are evaluated
            // the same way.
            double RF = frictionDrag.ComputeDragForce(3, speed, extrapolateLinear, state);
            double CF = frictionDrag.ComputeDragCoefficient(3, speed, extrapolateLinear, state);
            double RR = residuaryDrag.ComputeDragForce(3, speed, extrapolateLinear, state);
            double CR = residuaryDrag.ComputeDragCoefficient(3, speed, extrapolateLinear, state);
            double RT = totalDrag.ComputeDragForce(3, speed, extrapolateLinear, state);
            double CT = totalDrag.ComputeDragCoefficient(3, speed, extrapolateLinear, state);
 
            // Reset the speed to the calm water speed.
            if (totalDrag.SimilitudeNumber != 1)
                speed *= Math.Pow(totalDrag.SimilitudeNumber, .5);

            // If the area calculated is the calm water surface area, then we can't overwrite
            // the values computed above. If a new area, then use the computed coefficient
            // data with the new area and fluid properties.
            IDictionary<string, double> results = new Dictionary<string, double>();
            // The looked-up values are used as they stand only at unit scale and when the area
            // matches the calm water area within MathUtil.IsZero's tolerance.
            if(totalDrag.SimilitudeNumber == 1 && MathUtil.IsZero(area - _calmWaterSurfaceArea))
            {
                results.Add("VS", speed);
                results.Add("RF", RF);
                results.Add("CF", CF);
                results.Add("RR", RR);
                results.Add("CR", CR);
                results.Add("RT", RT);
                results.Add("CT", CT);
            }
            else
            {
                // Friction is recomputed at the prototype length, e.g. Lwl 4 m with λ = 25 gives
                // 100 m.
                double prototypeLength = _calmWaterlwl * totalDrag.SimilitudeNumber;
                // ITTC-1957 is always used here, whatever _frictionType holds.
                CF = FrictionLines.ITTC1957(speed, prototypeLength, fluidproperties.KinematicViscosity);
                // speed * |speed| keeps the sign of the speed, so the force reverses with the flow
                // direction.
                RF = CF * .5 * fluidproperties.MassDensity * speed * 
                        Math.Abs(speed) * area;

                results.Add("VS", speed);
                results.Add("RF", RF);
                results.Add("CF", CF);

                // CR is carried over from the model lookup unchanged, since residuary coefficients
                // are taken to be equal at equal Froude number.
                RR = CR * .5 * fluidproperties.MassDensity * speed * 
                        Math.Abs(speed) * area;

                results.Add("RR", RR);
                results.Add("CR", CR);

                // CT is rebuilt as CF + CR, so it differs from the looked-up total whenever
                // friction changes with scale.
                CT = CF + CR;
                RT = CT * .5 * fluidproperties.MassDensity * speed * 
                        Math.Abs(speed) * area;

                results.Add("RT", RT);
                results.Add("CT", CT);
            }

            return results;
        }

        /// <summary>
        /// Compute using the temperature corrected viscosity
        /// </summary>
        public override IDictionary<string, double> ComputeResistance(double speed, double instantWettedSurface)
        {
            return ComputeResistance(speed, instantWettedSurface, _fluidProperties);
        }

        /// <summary>
        /// Compute using the given fluid properties and the calm water surface area
        /// scaled by the total drag similitude number
        /// </summary>
        public override IDictionary<string, double> ComputeResistance(double speed, FluidProperties fluid)
        {
            // Returns null when no TotalDrag is present, matching the overload it calls.
            if (DragComponents.Count(d => d is TotalDrag) == 0)
                return null;
 
            IDragComponent tot = DragComponents.First(d => d is TotalDrag);
            // Area scales with λ², e.g. 2 m² at λ = 25 gives 1250 m².
            double area = _calmWaterSurfaceArea * Math.Pow(tot.SimilitudeNumber, 2);
            return ComputeResistance(speed, area, fluid);
        }

        /// <summary>
        /// Override the method
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double localValue = 0;

            if (reader.ReadValue("calmWaterlwl", out localValue))
                _calmWaterlwl = localValue;

            if (reader.ReadValue("calmWaterSurfaceArea", out localValue))
                _calmWaterSurfaceArea = localValue;

             // If "frictionType" is absent, the value set by the constructor is kept.
             FrictionLineType localType = FrictionLineType.ITTC1978;
            if (reader.ReadValue<FrictionLineType>("frictionType", out localType))
                _frictionType = localType;
        }

        /// <summary>
        /// Override the method
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable t;
            // If the cast fails, _fluidProperties becomes null and the equality check in
            // ComputeResistance will throw.
            if (reader.ReadAndCreateInstance("fluidproperties", out t))
                _fluidProperties = t as FluidProperties;
        }

        /// <summary>
        /// Override the method
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("calmWaterlwl", _calmWaterlwl);
            writer.WriteValue("calmWaterSurfaceArea", _calmWaterSurfaceArea);
            writer.WriteValue<FrictionLineType>("frictionType", _frictionType);
        }

        /// <summary>
        /// Override the method
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("fluidproperties", _fluidProperties);
        }

        /// <summary>
        /// This serialized instance must at least call the base class implementation
        /// but may include other post deserialized processing as well
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }

        /// <summary>
        /// Convenience method to compute the frictional drag and residuary
        /// </summary>
        /// <param name="totalDrag"></param>
        /// <param name="fluid"></param>
        /// <param name="frictionDrag"></param>
        /// <param name="residuaryDrag"></param>
        private void ComputeFrictionResisduaryDrag(TotalDrag totalDrag,
                FluidProperties fluid, out FrictionalDrag frictionDrag, out ResiduaryDrag residuaryDrag)
        {
            // Create instance of frictional drag here since it must have
            // Similitude type to Gaging, and the ComputeFriction is checking
            // for the Similitude type as Froude
            frictionDrag = new FrictionalDrag(_frictionType, fluid, _calmWaterlwl);
            residuaryDrag = new ResiduaryDrag();

            // Instantiate the frictional and residuary drag as denstimized data bu
            // decomposing the total drag
            foreach (double u in totalDrag.DragData.Keys)
            {
                // Extract from the total drag
                double RT = totalDrag.DragData[u].Force;
                double CT = totalDrag.DragData[u].Coefficient;

                // Check that the total drag value is correct.
                if (Math.Abs(RT - CT * 0.5 * fluid.MassDensity * u * 
                                Math.Abs(u) * _calmWaterSurfaceArea) > Math.Abs(RT) * 0.1)
                    throw new ArgumentException("Total Drag is not consistant with expansion of " +
                                                                "total drag coefficient");

                // Compute the new prototype friction coefficient using calm waterwater surface area
                double CF = FrictionLines.ITTC1957(u, _calmWaterlwl, fluid.KinematicViscosity);
                // The decomposition uses the calm water length and area unscaled, so the stored
                // data are at the scale of the total drag.
                double RF = CF * .5 * fluid.MassDensity * u * Math.Abs(u) * _calmWaterSurfaceArea;

                frictionDrag.Add(u, new ForceCoefficientPair(RF, CF));


                // Compute residual drag, c1 in ITTC 8.6 sheet
                double CR = CT - CF;

                double RR = CR * .5 * fluid.MassDensity * u * Math.Abs(u) * _calmWaterSurfaceArea;

                residuaryDrag.Add(u, new ForceCoefficientPair(RR, CR));
            }

            // Both parts take the similitude settings of the total drag so the speed scaling in
            // ComputeResistance treats all three alike.
            frictionDrag.SimilitudeNumber = totalDrag.SimilitudeNumber;
            residuaryDrag.SimilitudeNumber = totalDrag.SimilitudeNumber;
            frictionDrag.SimilitudeType = totalDrag.SimilitudeType;
            residuaryDrag.SimilitudeType = totalDrag.SimilitudeType;
        }

        /// <summary>
        /// Adds the specified drag component to the existing collection.  
        /// </summary>
        /// <param name="dragComponent">The drag component to add.</param>
        /// <remarks>
        /// When a TotalDrag object is added, we need to decompose it into frictional
        /// and residuary drag so that it can apply different fluid properties, or 
        /// translate from model to ship or different similitude numbers.  Hence
        /// this method overrride is implemented.
        /// </remarks>
        public override void Add(IDragComponent dragComponent)
        {
            // Only an exact TotalDrag with Froude similitude is accepted; any other component,
            // including subclasses, is silently dropped.
            if (typeof(TotalDrag) == dragComponent.GetType() &&
                dragComponent.SimilitudeType == SimilitudeType.Froude)
            {
                // Compute frictional and resdiuary drag
                FrictionalDrag frictionalDrag = null;
                ResiduaryDrag residuaryDrag = null;
                ComputeFrictionResisduaryDrag(dragComponent as TotalDrag,
                                    _fluidProperties, out frictionalDrag, out residuaryDrag);

                // Add the required event handlers. These messages are then
                // passed up the chain to notify a delete or property changed
                // event occurred. We add one handler for the total drag and one
                // handler for the composite frictional and residuaryDrag
                dragComponent.PersistableStateChanged += DragComponentPersistableStateChanged;
                frictionalDrag.PersistableStateChanged += DragComponentPersistableStateChanged;
                residuaryDrag.PersistableStateChanged += DragComponentPersistableStateChanged;

                // Call the base method to add all three.
                base.Add(dragComponent);
                base.Add(frictionalDrag);
                base.Add(residuaryDrag);
            }
        }

        /// <summary>
        /// Handle the change by raising the property changed message.
        /// This must be done because of the composit structure of the
        /// drag that is decomposed into total, frictional, and residual
        /// drag.  This insures that any message received from any of
        /// those individual classes to participate in the property changed
        /// message service.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DragComponentPersistableStateChanged(object sender, EventArgs e)
        {
            // Because this is a composite, we just have to pass the notification 
            // up the line.
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Adds a list of drag components. This list must contain the
        /// lowest ascending drag component first ( Frictional), 
        /// next residuary, and finally Total.
        /// </summary>
        /// <param name="dragComponents"></param>
        public override void AddRange(List<IDragComponent> dragComponents)
        {
            // Must have data....
            if (dragComponents == null)
                throw new ArgumentNullException("dragComponets", "The list of drag components cannot be null.");

            // Must be exactly three components.
            if (dragComponents.Count != 3)
                throw new ArgumentException("The list of drag components must contain only " +
                                                    "the Frictional, Residuary, and Total drag components.", "dragComponets");

            // Sequence here is important, evalutation of the last one is used
            // to set internal state objects
            FrictionalDrag frictionDrag = null;
            ResiduaryDrag residuaryDrag = null;
            TotalDrag totalDrag = null;

            // Check that each is found.
            foreach (IDragComponent dc in dragComponents)
            {
                if (dc is FrictionalDrag)
                    frictionDrag = (dc as FrictionalDrag);
                if (dc is ResiduaryDrag)
                    residuaryDrag = (dc as ResiduaryDrag);
                if (dc is TotalDrag)
                    totalDrag = (dc as TotalDrag);
            }

            // Three items with a duplicated type leave one slot null and are rejected here.
            if (frictionDrag == null || residuaryDrag == null || totalDrag == null)
                throw new ArgumentException("The list of drag components must contain only " +
                                                    "the Frictional, Residuary, and Total drag components.", "dragComponets");

            // Add the required event handlers. These messages are then
            // passed up the chain to notify a delete or property changed
            // event occurred. We add one handler for the total drag and one
            // handler for the composite frictional and residuaryDrag
            frictionDrag.PersistableStateChanged += DragComponentPersistableStateChanged;
            residuaryDrag.PersistableStateChanged += DragComponentPersistableStateChanged;
            totalDrag.PersistableStateChanged += DragComponentPersistableStateChanged;

            // Handlers are attached before adding, so no change raised by the base add goes
            // unreported.
            base.AddRange(dragComponents);
        }
    }
}
