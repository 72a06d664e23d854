using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// A moniker is an "anchor" that can be used to bind to an object.
    /// </summary>
    public interface IFenleLioMoniker : IDataObjectHolder
    {
        /// <summary>
        /// Returns false when the target cannot be resolved.
        /// </summary>
        bool BindToObject(out object instance);

        /// <summary>
        /// Obsolete; use the round-trip forms instead.
        /// </summary>
        [Obsolete]
        string MonikerAsString { get; }

        /// <summary>
        /// Indicates whether the references object is currently available or not.
        /// </summary>
        bool IsBound { get; }

        /// <summary>
        /// True when binding is possible.
        /// </summary>
        bool IsBindable { get; }

        /// <summary>
        /// False for an unusable moniker.
        /// </summary>
        bool IsValid { get; }

        // Returns the guid of the database associated with this moniker, or Guid.Empty
        Guid DatabaseGuid { get; }

        // Returns the guid of the instance databind associated with this moniker, or Guid.Empty
        Guid InstanceGuid { get; }

        // Returns the concrete type of the instance data associated with this moniker.
        Type InstanceType { get; }

        /// <summary>
        /// Extra name and value pairs used by IExtendedMonikerTarget during binding.
        /// </summary>
        IDictionary<string, string> ExtendedBindingInformation { get; }
    }
}
