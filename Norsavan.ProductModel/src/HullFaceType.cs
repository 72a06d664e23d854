using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Flags that indicate the type of hull face. <br/>
    /// Members:<br/>
    /// Shell - Hull wetted Exterior<br/>
    /// Deck - Hull face for exposed main deck<br/>
    /// Transom - Hull face representing transom<br/>
    /// Superstructure - Hull face representing deckhouse<br/>
    /// <seealso cref="PanelData.HullFaces"/>
    /// </summary>
    [Flags]
    public enum HullFaceType : int
    {
        /// <summary>
        /// Flags, so a face may combine types; Shell with Deck is 3.
        /// </summary>
        None = 0,
        Shell = 1,
        Deck = 2,
        Transom = 4,
        Superstructure = 8
    }
}
