using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a load case which may in turn describe a class of load cases defined over a range, mission, or other condition analysis.
    /// </summary>
    public interface ILoadCase : IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>Gets the name of the load case.</summary>
        /// <remarks>May be left blank on load cases that are to be members of a load condition.</remarks>
        string Name { get; }

        /// <summary>Gets the initial sinkage value.</summary>
        /// <remarks>Pass through to hydrostatics.</remarks>
        double InitialSinkage { get; }

        /// <summary>Gets the initial trim angle.</summary>
        double InitialTrim { get; }

        /// <summary>Gets the initial list angle.</summary>
        double InitialHeel { get; }

        /// <summary>Gets a value indicating whether the heel is fixed.</summary>
        bool HeelIsFixed { get; }

        /// <summary>Gets a value indicating whether the trim is fixed.</summary>
        bool TrimIsFixed { get; }

        /// <summary>Gets a value indicating whether the sinkage is fixed.</summary>
        bool SinkageIsFixed { get; }

        /// <summary>Gets a value indicating whether the mass of the vehicle is specified.</summary>
        bool TotalMassIsSpecified { get; }

        /// <summary>Gets a value indicating whether the center of mass of the vehicle is specified.</summary>
        bool TotalCenterOfMassIsSpecified { get; }

        /// <summary>Gets a value indicating whether the vehicle has a VCG specified.</summary>
        bool HasVCG { get; }

        /// <summary>Gets or sets the initial mass of the vehicle.</summary>
        double InitialMass { get; set; }

        /// <summary>Gets or sets the initial center of mass of the vehicle.</summary>
        Point3DVal InitialCenterOfMass { get; set; }

        /// <summary>Gets the current initial state vector for this load case with unit sinkage, trim and heel.</summary>
        IList<double> GetInitialStateVector();

        /// <summary>Gets the modified initial state vector for this load case with unit sinkage, trim and heel.</summary>
        /// <param name="centerOfMass">The geometric offset of the center of mass that may adjust trim and list.</param>
        IList<double> GetInitialStateVector(Vector3DVal centerOfMass);

        /// <summary>Gets the four-element weighted degree of freedom flags.</summary>
        IList<bool> GetDegreesOfFreedom();

        /// <summary>Ensures that all computed values are up to date to the extent possible.</summary>
        void Initialize();

        /// <summary>Computes the total body mass based on the fixed loads.</summary>
        /// <param name="bodyToWorld">The transform from the body to the world coordinates.</param>
        /// <remarks>The current orientation matrix must be set to meaningful values prior to this call.</remarks>
        /// <returns>The total body mass.</returns>
        double GetMass(IAxis2Placement bodyToWorld);

        /// <summary>
        /// Computes the center of mass.
        /// </summary>
        /// <param name="bodyToWorld">The transform from the body to world coordinates.</param>
        /// <remarks>The current orientation matrix must be set to meaningful values prior to this call.</remarks>
        /// <returns>The total body mass center in global coordinates.</returns>
        Point3DVal GetCenterOfMass(IAxis2Placement bodyToWorld);

        /// <summary>
        /// Adds a load to the vehicle if allowed by the load case type.
        /// </summary>
        /// <param name="load">The load to be added to the vehicle.</param>
        bool AddLoad(ILoad load);

        /// <summary>
        /// Removes a load from the load case.
        /// </summary>
        bool RemoveLoad(ILoad load);

        /// <summary>Gets the fixed loads in this load case.</summary>
        IEnumerable<ILoad> FixedLoads { get; }

        /// <summary>Gets the fluid loads in this load case.</summary>
        /// <remarks>These loads are applicable to other external simulations such as CFD.</remarks>
        IEnumerable<IFluidLoad> FluidLoads { get; }

        /// <summary>
        /// Gets the free surface moment.
        /// </summary>
        /// <param name="bodyToWorld">The transform from body to world coordinates at the current orientation. </param>
        /// <returns>The free surface moment.</returns>
        Vector2DVal GetFreeSurfaceMoment(IAxis2Placement bodyToWorld);

        /// <summary>
        /// Gets the type of free surface.
        /// </summary>
        /// <returns>The type of free surface.</returns>
        LoadCaseFreeSurfaceType GetFreeSurfaceType();

        /// <summary>
        /// Gets the traditional "virtual" free surface moment.
        /// </summary>
        /// <returns>A 2D vector representing the free surface moment M = [M_yy, -M_xy].</returns>
        Vector2DVal GetVirtualFreeSurfaceMoment();
    }
}
