/*
 * Specializes the volume material for line and surface densities. Each subclass stores its density
 * through the base class unchanged and overrides Density only to attach a different unit, so
 * property grids convert it as linear or areal mass density. Naming, persistence and immutability
 * are inherited as they are.
 */
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///Specialized material to represent one-dimensional mass density.
    ///</summabstract>
    public class LinearMaterial : VolumeMaterial
    {
        ///<inheritdoc/>
        public LinearMaterial()
        {
        }

        ///<inheritdoc/>
        public LinearMaterial(string name, double linearDensity)
            : base(name, linearDensity)
        {

        }


        /// <inheritdoc/>
        [Unit("LinearMassDensity")]
        [TypeConverter(typeof(UnitConverter))]
        public override double Density
        {
            get
            {
                // Returns the stored value with no conversion; only the Unit attribute on this
                // override differs from the base.
                return base.Density;
            }
        }
    }

    ///<summabstract>
    ///Specialized material to represent a two-dimensional mass density.
    ///</summabstract>
    public class AreaMaterial : VolumeMaterial
    {
        ///<inheritdoc/>
        public AreaMaterial()
        {
        }

        ///<inheritdoc/>
        public AreaMaterial(string name, double areaDensity)
            : base(name, areaDensity)
        {

        }


        /// <inheritdoc/>
        [Unit("AreaMassDensity")]
        [TypeConverter(typeof(UnitConverter))]
        public override double Density
        {
            get
            {
                // The same as the base value; the AreaMassDensity unit changes only how the value
                // is displayed and converted.
                return base.Density;
            }
        }
    }
}
