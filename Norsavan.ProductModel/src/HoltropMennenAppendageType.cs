namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the different types of appendages that HoltropMennen can handle.
    /// </summary>
    public enum HoltropMennenAppendageType : int
    {
        None = 0,
        /// <summary>
        /// The numeric values are the appendage codes themselves, not positions in a list.
        /// </summary>
        HullBossings = 20,
        Shafts = 40,
        Skeg=19,
        RudderBehindSkeg=18,
        RudderBehindStern=15,
        /// <summary>
        /// Strut that has the same shape on the pressure and suction side
        /// </summary>
        TwinScrewBalancedRudders=28,
        /// <summary>
        /// The area associated with the shaft brackets
        /// </summary>
        ShaftBrackets=30,
        /// <summary>
        /// The area associated with the struts connecting the shaft to the hull
        /// </summary>
        StrutBossings=29,
        /// <summary>
        /// The area associated with the stabilizer fins.
        /// </summary>
        StabilizerFins=28,
        /// <summary>
        /// The area associated with a dome
        /// </summary>
        Dome=27,
        
        /// <summary>
        /// Both TwinScrewBalancedRudders and StabilizerFins are 28, so the two compare equal and
        /// parse to one value.
        /// </summary>
        Bilgekeels = 14
    }
}
