using FenleLio.Framework;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a seakeeping performance criterion.
    /// </summary>
    public interface ISeakeepingCriterion : ILimitCriterion
    {
        /// <summary>Gets the type of the criterion.</summary>
        SeakeepingCriterionType Type { get; }

        /// <summary>Gets the type index of the criterion.</summary>
        int TypeIndex { get; }
    }
}
