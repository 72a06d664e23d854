/*
 * Ship memento whose free float placement is computed on first read and then cached. When the
 * cache is null, the getter calls ComputeFreeFloatPlacement. That method takes gravity and water
 * properties from the owning ShipSimulationView, builds a calm water environment and asks the
 * overridable EquilibriumFreeFloat for the placement. InvalidateFreeFloatPlacement clears the
 * cache so the next read recomputes it; ShipSimulationView calls it when gravity or water
 * properties change.
 */
using System;
using System.ComponentModel;

using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A specialization of SimulationViewMemento for ships.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ShipSimulationViewMemento : SimulationViewMemento<IShipConcept>
    {
        #region Constructors

        /// <summary>
        /// The default constructor
        /// </summary>
        public ShipSimulationViewMemento()
            : base()
        {
            _freeFloatPlacement = null;
        }

        public ShipSimulationViewMemento(IShipConcept shipConcept, ForceModelConfiguration forceModelConfiguration) : base(shipConcept, forceModelConfiguration) 
        {
            _freeFloatPlacement = null;
        }
        #endregion

        #region Public properties

        [Unit(BaseDimension.LengthDimension)]
        [TypeConverter(typeof(Axis2PlacementConverter))]
        [DisplayName("Free Float Placement")]
        [Category("View Info")]
        [Description("The placement required to put the ship concept in static equilibrium.")]
        [PropertyOrder(10)]
        public IAxis2Placement FreeFloatPlacement
        {
            get
            {
                // Null means the placement was never computed or was cleared by
                // InvalidateFreeFloatPlacement.
                if (_freeFloatPlacement == null)
                {
                    ComputeFreeFloatPlacement();
                }

                return _freeFloatPlacement;
            }
        }

        #endregion

        #region Protected member variables

        /// <summary>
        /// Free float placement required for static eauiilibrium in water with the given gravity
        /// </summary>
        [NoAutoInitialize]
        protected IAxis2Placement _freeFloatPlacement;

        #endregion

        #region Non-public functions

        protected void ComputeFreeFloatPlacement()
        {
            ShipSimulationView ssv = _owningView as ShipSimulationView;
            // The memento must be bound to a ShipSimulationView. An unbound memento, or one bound
            // to another view type, gets InvalidOperationException on its first read.
            if (ssv == null)
            {
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Owning view cannot be cast to a ShipSimulationView"));
            }

            IHydrostatics hydrostatics;
            CalmWaterEnvironment env = new CalmWaterEnvironment(ssv.Gravity, ssv.WaterProperties);
            // The hydrostatics result is discarded; only the placement is cached.
            _freeFloatPlacement = EquilibriumFreeFloat(env, out hydrostatics);
        }

        public void InvalidateFreeFloatPlacement()
        {
            _freeFloatPlacement = null;
        }

        /// <summary>
        /// Virtual so a subclass can supply another solver; the default applies the upright
        /// hydrostatic analysis to BodyConcept.
        /// </summary>
        protected virtual IAxis2Placement EquilibriumFreeFloat(IWaveEnvironment calmWater, out IHydrostatics hydrostatics)
        {
            return UprightHydrostaticAnalysis.EquilibriumFreeFloat(BodyConcept, calmWater, out hydrostatics);
        }

        #endregion
    }
}
