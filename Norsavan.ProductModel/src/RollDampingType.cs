namespace Norsavan.ProductModel
{
	/// <summary>
	/// The roll damping types available to the seakeeper.
	/// </summary>
	public enum RollDampingType
	{
        /// <summary>
        /// No roll damping of any type.  Horribly poor stipulation.
        /// </summary>
		None,

        /// <summary>
        /// Critical ratio of roll damping.
        /// </summary>
		CriticalRatio,

        /// <summary>
        /// Ikeda roll damping strong parameters: Lpp, Beam, block coefficient, length to beam ratio; weak parameter is transverse metacentric height.
        /// </summary>
		SimpleIkeda,

        /// <summary>
        /// Damping fitted to match a roll decay record.
        /// </summary>
        RollDecayMatch
	};
}
