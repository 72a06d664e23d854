using System;
using System.Collections.Generic;
using Pritatia.HullAssistant.Wizard.Commands;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// A parametric hull generator: named input values, a description for the library and the
    /// geometry it builds from them.
    /// </summary>
    public interface IHullAssistant : ICloneable
    {
        /// <summary>Identifies the assistant in the library.</summary>
        Guid Guid { get; }

        /// <summary>Text shown in the library.</summary>
        string Description { get; set; }

        /// <summary>The input values by name; setting merges the given values in.</summary>
        IDictionary<string, object> Parameters { get; set; }

        /// <summary>Adds the geometry the option asks for; false when it could not be built.</summary>
        bool CalcGeometry(IList<IOnGeometry> geometry, GeometryCreationOption option);
    }
}
