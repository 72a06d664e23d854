/*
 * Describes an engine as a component with geometry, mass and attributes. Its type, make and model
 * are read-only through this interface, while rated power and rated speed can be set.
 */
using System.ComponentModel;
using FenleLio.Framework;

using FenleLio.Geometry;
using FenleLio.ProductModel;
using IComponent = FenleLio.ProductModel.IComponent;

namespace Norsavan.ProductModel
{
    public interface IEngine : IComponent, IGeometry, IMass, IAttributedPersistable, IGeometryID
    {
        #region Properties

        EngineType EngineType{ get; }

        string EngineMake { get; }

        string EngineModel { get; }

        double RatedPower { get; set; }

        double RatedSpeed { get; set; }

        #endregion
    }
}
