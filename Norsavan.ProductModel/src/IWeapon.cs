using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A weapon is a deck or superstructure accessory external to the hull of a vessel.
	/// </summary>
	/// <remarks>
	/// Except in specific ways, a weapon is treated similar to a stand.  It has a shape file
	/// and some specific usages.
	/// </remarks>
    public interface IWeapon : IComponent
    {
        /// <summary>
        /// Free-form descriptive text, as in IStand.Kind.
        /// </summary>
        string Kind
        {
            get;
            set;
        }
    }
}
