/*
 * Names the sea spectrum models, and each Description attribute gives a display label; Custom is
 * zero, so a default-initialized value selects it.
 */
using System.ComponentModel;

namespace Norsavan.ProductModel
{
    public enum SeaSpectrumType
    {
        [Description("Custom Sea Spectrum")]
        Custom = 0,

        [Description("Bretschneider Spectrum")]
        Bretschneider = 1,
        
        [Description("Pierson-Moskowitz Spectrum")]
        PiersonMoskowitz = 2,

        [Description("JONSWAP Spectrum")]
        JONSWAP = 3,

        [Description("Hurricane Camille Spectrum")]
        HurricaneCamille = 4,

        [Description("Ochi-Hubble Spectrum")]
        OchiHubble = 5
    }
}
