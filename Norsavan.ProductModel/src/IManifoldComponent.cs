using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a manifold compartment system based on a set of spaces joined by portals.
    /// </summary>
    public interface IManifoldComponent : IComponent
    {
        /// <summary>
        /// Gets the spaces composing this system.
        /// </summary>
        IEnumerable<ISpace> Spaces { get; }

        /// <summary>
        /// Gets the compartments composing this system.
        /// </summary>
        IEnumerable<ICompartment> Compartments { get; }

        /// <summary>
        /// Adds the specified space to the manifold.
        /// </summary>
        /// <param name="space">The space to be added.</param>
        bool AddSpace(ISpace space);

        /// <summary>
        /// Removes the specified space from the manifold.
        /// </summary>
        /// <param name="space">The space to be removed.</param>
        bool RemoveSpace(ISpace space);

        /// <summary>
        /// Returns a value indicating whether the specified space is contained within this manifold.
        /// </summary>
        /// <param name="space">The space.</param>
        bool ContainsSpace(ISpace space);

        /// <summary>
        /// Adds a compartment to the manifold composed of spaces already added.
        /// </summary>
        /// <returns><see langword="true" /> if the compartment is defined of spaces within the manifold, otherwise <see langword="false" />.</returns>
        bool AddCompartment(ICompartment compartment);

        /// <summary>Adds a compartment to the manifold composed of spaces already added.</summary>
        ICompartment AddCompartment(string name, IEnumerable<ISpace> spaces, double defaultPermeability = 1.0, ICorrectedProperties defaultFluid = null);

        /// <summary>
        /// Removes the specified compartment from the manifold.
        /// </summary>
        /// <param name="compartment">The compartment to be removed.</param>
        bool RemoveCompartment(ICompartment compartment);

        /// <summary>
        /// Returns a value indicating whether the specified compartment is contained within this manifold.
        /// </summary>
        /// <param name="compartment">The compartment.</param>
        bool ContainsCompartment(ICompartment compartment);

        /// <summary>Joins one or more compartments to another.</summary>
        /// <param name="baseCompt">The compartment to which the other must be joined.</param>
        /// <param name="comptToJoin">The compartment to be joined; must be exactly one compartment if baseCompt is a system compartment; if baseCompt is a tank, any number >= 1 compartments may be joined.</param>
        bool JoinCompartments(ICompartment baseCompt, ICompartment comptToJoin);

        /// <summary>Explodes the specified compartment back to individual tanks if it is associated to multiple tanks and a system partition.</summary>
        bool ExplodeCompartment(ICompartment compt);

        /// <summary>
        /// Event indicating that the topology of the spaces has changed.
        /// </summary>
        event EventHandler TopologyChanged;

        /// <summary>
        /// Event indicating that a property of a compartment has changed.
        /// </summary>
        event EventHandler CompartmentPropertyChanged;
    }
}
