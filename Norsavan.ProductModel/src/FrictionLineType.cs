namespace Norsavan.ProductModel
{
    /// <summary>
    /// Different types of friction line definitions that are recognized by the resistance prediction
    /// calculators.
    /// </summary>
    public enum FrictionLineType : int
    {
        /// <summary>
        /// G.P. Hughes friction line.
        /// </summary>
        Hughes,
        /// <summary>
        /// Schoenerr friction line.
        /// </summary>
        Schoenherr,
        /// <summary>
        /// ITTC57 friction line.
        /// </summary>
        ITTC1957,
        /// <summary>
        /// ITTC78 friction line.
        /// </summary>
        ITTC1978
    }
}
