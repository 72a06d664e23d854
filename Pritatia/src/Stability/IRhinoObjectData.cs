using System;

namespace Pritatia.Stability
{
    /// <summary>
    /// The model object an analysis used: its kind, name and id.
    /// </summary>
    public interface IRhinoObjectData
    {
        string ObjectType { get; }

        string Name { get; }

        Guid ID { get; }
    }
}
