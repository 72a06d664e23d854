/*
 * Describes a generator set as a component with geometry, mass and attributes. Unlike in IEngine,
 * the engine type can be set here, and it carries both the rated engine power and the generator
 * output power.
 */
using System.ComponentModel;
using FenleLio.Framework;

using FenleLio.Geometry;
using FenleLio.ProductModel;
using IComponent = FenleLio.ProductModel.IComponent;

namespace Norsavan.ProductModel
{
    public interface IGeneratorSet : IComponent, IGeometry, IMass, IAttributedPersistable, IGeometryID
    {
        #region Properties

        EngineType EngineType { get; set; }

        double RatedEnginePower { get; set; }

        double GeneratorOutputPower { get; set; }

        #endregion
    }
}
