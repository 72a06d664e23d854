using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Analysis Classifications for use in calculating <see cref="Craft"/> responses.
    /// </summary>
    [Flags]
    public enum AnalysisClassification : int
    { 
        Unknown=0,
        Wet=1,
        Dry=2,
        /// <summary>
        /// Mixed is both flags set, value 3.
        /// </summary>
        Mixed=Wet|Dry
    }
}
