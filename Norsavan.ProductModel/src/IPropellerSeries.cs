namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the characteristics of propeller based on a series of propellers.
    /// </summary>
    public interface IPropellerSeries
    {
        /// <summary>Gets the thrust coefficient at the specified advance constant.</summary>
        /// <param name="J">The advance coefficient.</param>
        /// <returns>The thrust coefficient corresponding to the series at J.</returns>
        double Kt(double J);

        /// <summary>Gets the torque coefficient at the specified advance constant.</summary>
        /// <param name="J">The advance coefficient.</param>
        /// <returns>The torque coefficient corresponding to the series at J.</returns>
        double Kq(double J);

        /// <summary>Gets the propeller efficiency at the specified advance constant.</summary>
        /// <param name="J">The advance coefficient.</param>
        /// <returns>The efficiency of the propeller at the specified J.</returns>
        double Eta(double J);

        /// <summary>
        /// Gets the native open-water curves from the propeller series.
        /// </summary>
        /// <param name="deltaJ">The desired spacing between points in J.</param>
        /// <param name="includeKtZero">if set to <c>true</c> [include kt zero].</param>
        KtKqInterpolation GetOpenWaterCurves(double deltaJ = 0.1, bool includeKtZero = true);

        /// <summary>
        /// Gets or sets the scaling Reynolds number.
        /// </summary>
        double ReynoldsNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of blades.
        /// </summary>
        int NumberOfBlades { get; set; }

        /// <summary>
        /// Gets or sets the disk-area / propeller expanded area ratio.
        /// </summary>
        double ExpandedAreaRatio { get; set; }

        /// <summary>
        /// Gets or sets the propeller pitch to diameter ratio.
        /// </summary>
        double PitchDiameterRatio { get; set; }
    }
}
