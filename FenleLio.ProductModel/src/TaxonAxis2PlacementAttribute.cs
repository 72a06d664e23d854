using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// An attribute for use with taxons that need to implement a 3D ToParentPlacement (e.g. Product Structure Taxonomy elements).
    /// </summary>
    /// <remarks>
    /// This attribute is used to store a tranformation from the current part to a given assembly level reference frame.
    /// </remarks>
    public class TaxonAxis2PlacementAttribute : TaxonAttributeBase<Axis2Placement>
    {
        public TaxonAxis2PlacementAttribute()
            : base(new Axis2Placement())
        {
        }

        public TaxonAxis2PlacementAttribute(Axis2Placement toParentPlacement)
            : base(toParentPlacement)
        {
        }

        public override string PropertyName
        {
            // This name is how the attribute is matched to a property; changing it breaks that
            // link.
            get { return "ToParentPlacement"; }
        }
    }
}
