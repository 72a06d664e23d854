using System.ComponentModel;
using FenleLio.Geometry;

namespace Pritatia
{
    /// <summary>
    /// A named point on the hull whose height above the waterline the stability analyses report;
    /// a downflooding point is where water gets in when it goes under.
    /// </summary>
    public interface IPointOfInterest
    {
        /// <summary>True when the analyses report this point.</summary>
        bool Calculate { get; set; }

        string Name { get; set; }

        /// <summary>Location in the ship's (body) coordinates.</summary>
        IPoint3d BodyLocation { get; set; }

        bool IsDownflood { get; set; }

        BindingList<FenleLio.ProductModel.I2dCurveSegment> DownfloodOpenings { get; }
    }
}
