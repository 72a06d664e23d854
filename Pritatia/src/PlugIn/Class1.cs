using System;
using System.ComponentModel;
using RMA.UI;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time hydrostatics dock bar: shows the hydrostatics of the hull as it is edited.
    /// </summary>
    internal class Class1 : Rhino.UI.OnRealTimeHydroStatic
    {
        public Class1(Guid id, string name)
            : base(id, name)
        {
        }

        /// <summary>Fixed id of the bar.</summary>
        public static Guid smethod_0()
        {
            return new Guid("{8D3F0C27-5A1E-4B69-A2C4-71E9D05B3F18}");
        }

        /// <summary>Shows the bar with the given result.</summary>
        public void ShowResult(object result)
        {
            SetResult(result);
            MRhinoDockBarManager.ShowDockBar(smethod_0(), true, false);
        }

        /// <summary>Puts the result in the bar without showing it.</summary>
        public void SetResult(object result)
        {
            SetObject(result);
        }

        public void ShowResults(object results)
        {
            ShowResult(results);
        }

        public void SetResults(object results)
        {
            SetResult(results);
        }

        /// <summary>The properties the bar lists.</summary>
        /// <summary>Puts the first results into the bar before it is shown.</summary>
        public void method_1(object result)
        {
            SetResult(result);
        }

        /// <summary>Updates the results shown.</summary>
        public void method_0(object result)
        {
            SetResult(result);
        }

        public PropertyDescriptor[] method_3()
        {
            return GetProperties();
        }

        /// <summary>Sets the properties the bar lists.</summary>
        public void method_2(PropertyDescriptor[] properties)
        {
            SetProperties(properties);
        }
    }
}
