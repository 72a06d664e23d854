namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines which format the wave scatter diagram is stored in.
    /// </summary>
    /// <remarks>
    ///     The default storage format for a scatter diagram is as percentages, that is, the value stored in each (Hs,Te) location
    ///     reflects the percentage chance that these two parameters will be experienced.  Additionally, in the wind-wave case or
    ///     the swell-wave case, the values represent the same percentages *given* a certain wind (or swell) speed direction.  The
    ///     values are stored as percentages from 0 to 100%.
    /// 
    ///     For a scatter diagram with a direction setting additionally set, the storage is slightly different.  For the storage
    ///     as percentages, then each direction consumes 100% of the occurrences, and the percentages available are shared among
    ///     the Hs and Te.
    /// 
    ///     For fraction, the percentages are divided by 100, so the values are stored as 0-1, instead. For occurrences - a raw
    ///     count - the values are stored as their raw value, and the sum of all should equal the input "Number of Occurrences"
    ///     value from the GUI.
    /// </remarks>
    public enum WaveScatterDiagramType
    {
        /// <summary>
        /// Percentages is 0, the default. For example, a cell holding 12.5 as Percentages holds
        /// 0.125 as Fractions. As Occurences a cell holds a raw count, and all cells sum to the
        /// total number of occurrences.
        /// </summary>
        Percentages,
        Fractions,
        Occurences,
        /// <summary>
        /// The name the callers use for Percentages.
        /// </summary>
        Percent = Percentages
    }
}
