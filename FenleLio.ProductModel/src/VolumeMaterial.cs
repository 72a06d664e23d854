/*
 * Describes a named material with a single mass density, which can be read but not set after
 * construction except through deserialization. The material can always be made immutable, which
 * replaces its mutability state with Original. Name and density are saved and restored as simple
 * values.
 */
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///A list of materials.
    ///</summabstract>
    /// <remarks>
    /// A standard enumeration is not appropriate here, as the total list of materials
    /// for a product needs to be customizable and determined at runtime.
    /// </remarks>
    public class VolumeMaterial : ReferenceableBase, IModelMaterial
    {
        string _name;
        double _density;

        public VolumeMaterial()
        {
            _name = string.Empty;
            _density = 0.0;
        }

        public VolumeMaterial(string name, double density)
        {
            _name = name;
            _density = density;
        }

        #region MaterialBase Members

        /// <inheritdoc/>
        public string Name
        {
            get { return _name; }
        }

        /// <inheritdoc/>
        [Unit((DerivedDimension)DerivedDimensions.ezMassDensity)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double Density
        {
            // Property grids show this value in mass-density units through the UnitConverter;
            // subclasses change only the unit attribute.
            get { return _density; }
        }

        #endregion

        #region IMutableObject Members

        /// <inheritdoc/>
        public override bool CanMakeImmutable
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override bool MakeImmutable()
        {
            // Returns true without consulting IsImmutable, unlike
            // FlatTerrainEnvironment.MakeImmutable.
            _mutability = new Mutability(MutabilityState.Original);
            return true;
        }

        #endregion

        #region IPersistable Members

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("name", _name);
            writer.WriteValue("density", _density);
        }

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The fields are passed as out arguments, and a method must assign its out parameters,
            // so whatever ReadValue writes replaces them even when a key is absent.
            reader.ReadValue("name", out _name);
            reader.ReadValue("density", out _density);
        }

        #endregion
    }
}
