/*
 * Resistance method registered as the Taylor/Gertler Series; it adds only a parameterless
 * constructor to its base.
 */
using Norsavan.ProductModel;
using System.ComponentModel;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    [DisplayName("Taylor/Gertler Series")]
    [Description("")]
    public class TaylorGertlerSeries : ResistanceMethodBase, IResistanceMethod
    {
        public TaylorGertlerSeries()
        {
        }
    }
}
