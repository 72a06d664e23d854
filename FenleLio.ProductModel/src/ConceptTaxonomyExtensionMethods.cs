using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Static extension methods adding functionality that applies to the CosceptTaxonomyBase type and all derived types.
    /// </summary>
    public static class ConceptTaxonomyExtensionMethods
    {

        /// <summary>
        /// Extension method that takes a component taxonomy, and computes the placements of all components that are
        /// components declared in the taxonmony.  The placements are computed in the root coordinate system of the taxonomy.
        ///
        /// The resultant structure is a dictionary indexed by type T, containing placements of all components of type T within the model structure.
        /// </summary>
        /// <typeparam name="T">The type of components of interest.</typeparam>
        /// <param name="ct">The component taxonomy.</param>
        /// <returns>A IDictionary(T, IAxis2Placement), which can be indexed by components of type T, containing placements of all components of type T within the model structure.</returns>
        public static IDictionary<T, IAxis2Placement> GetPlacedComponents<T>(this IComponentTaxonomy ct) where T : class, IComponent
        {
            // Keyed by component instance: if the same component sits in two leaves, Add throws on
            // the duplicate key.
            var retNodes = new Dictionary<T, IAxis2Placement>();

            foreach (ILeafTaxon node in ct.GetLeafDescendents())
            {
                // Leaves whose data is not of type T, or which are not component taxons, are left
                // out.
                if (node.Data is T && node is IComponentTaxon)
                {
                    retNodes.Add(node.Data as T, ct.ComputeComponentToRootPlacement(node as IComponentTaxon));
                }
            }
            return retNodes;
        }
    }
}
