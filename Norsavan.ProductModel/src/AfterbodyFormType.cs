namespace Norsavan.ProductModel
{
    /// <summary>
    /// Classifications for the shape of the afterbody.
    /// </summary>
    public enum AfterbodyFormType : int
    {
        /// <summary>
        /// Values are signed so that V and pram forms sit below Normal and U forms above it.
        /// </summary>
        Pram = -25,
        VShaped = -10,
        Normal = 0,
        UShaped = 10,
        Unknown = -1
    }
}
