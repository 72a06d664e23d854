/*
 * Wraps a linear maneuvering coefficients object so that it can be shown as a property item. Its
 * one visible property is the list of Froude numbers, which is read-only and unitized. Its
 * conversion to a string is handled by the attribute converter declared on the class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(ILinearManeuveringCoefficientsAttributeConverter))]
    public class ILinearManeuveringCoefficientsAttribute : InstanceAttributeBase<ILinearManeuveringCoefficients>
    {
        public ILinearManeuveringCoefficientsAttribute() : base() { }
        /// <summary>
        /// The given coefficients object becomes the wrapped Data that every property getter reads.
        /// </summary>
        public ILinearManeuveringCoefficientsAttribute(ILinearManeuveringCoefficients data) : base(data){}

        /// <summary>
        /// The UnitizedCollectionConverter and Unit attributes let the list be shown as a
        /// collection of unitized values, listed fourth by PropertyOrder.
        /// </summary>
        [Unit]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [FenleLio.Framework.DisplayName("Froude Numbers")]
        [Category("")]
        [Description("The list of Froude Numbers covered in the Linear Maneuvering Coefficients.")]
        [PropertyOrder(4)]
        public IList<double> Fn
        {
            get
            {
                // Data is held as the base type, so it is cast back to the coefficients interface.
                // The list is handed back as the object returns it.
                return ((ILinearManeuveringCoefficients)Data).Fn;
            }
        }

    }
}
