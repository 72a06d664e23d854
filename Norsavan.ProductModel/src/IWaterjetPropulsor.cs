/*
 * A waterjet propulsor model that gives thrust and a damping matrix from flow conditions, along
 * with its inlet, impeller and nozzle centres, thrust direction and steering settings for display
 * in a property grid.
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public interface IWaterjetPropulsor : IPropulsor
    {
        /// <summary>
        /// Returns the thrust vector for the given shaft speed, inflow speed u0, distance, fluid
        /// properties and hull resistance, and passes back kt and advance.
        /// </summary>
        Vector3DVal Thrust(double shaftSpeed, double u0, double distance, FluidProperties fluidProperties, double hullResistance,
            out double kt, out double advance);

        /// <summary>
        /// Damping matrix built from fluid density rho and the waterjet volume flow rate.
        /// </summary>
        Matrix GetDamping(double rho, double wjVolumeFlowRate);

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [FenleLio.Framework.DisplayName("Steering Angle Control")]
        [Category("Propulsor Parameters")]
        [Description("The steering angle control for the waterjet.")]
        [PropertyOrder(100)]
        IControl SteeringAngleControl
        {
            get;
        }

        Point3DVal InletCenter
        {
            get;
        }

        Point3DVal ImpellerCenter
        {
            get;
        }

        Point3DVal NozzleCenter
        {
            get;
        }

        Vector3DVal ThrustDirection
        {
            get;
        }

        [FenleLio.Framework.DisplayName("Is Waterjet Steerable")]
        [Category("Propulsor Parameters")]
        [Description("Is this waterjet used for steering the vessel.")]
        [PropertyOrder(100)]
        bool IsSteerable
        {
            get;
        }
    }
}
