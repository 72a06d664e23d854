namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the typeA dutyType
    /// </summary>  
    public enum DutyType
    {
        /// <summary>
        /// HighOutput
        /// </summary>
        HighOutput = 0,
        /// <summary>
        /// Intermittent
        /// </summary>
        Intermittent = 1,
        /// <summary>
        /// MediumContinious
        /// </summary>
        MediumContinious = 2,
        /// <summary>
        /// Heavy
        /// </summary>
        Heavy = 3,
        /// <summary>
        /// Continuous
        /// </summary>
        Continuous = 4,
        /// <summary>
        /// GovernmentService
        /// </summary>
        GovernmentService = 5,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 6
    }
}
