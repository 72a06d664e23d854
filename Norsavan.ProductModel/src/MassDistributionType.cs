namespace Norsavan.ProductModel
{
    /// <summary>
    /// Indicates whether the mass distribution should be represented as a 
	/// spatial density, or as a set of discrete point masses.
    /// </summary>
    public enum MassDistributionType
    {
        /// <summary>
        /// Choose between a density spread along the vessel and a set of point weights.
        /// </summary>
        ContinuousMassDistribution,
        DiscreteWeights
    }
}
