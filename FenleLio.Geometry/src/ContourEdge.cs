/*
 * Stores a normal vector on a persistable attributed object and round-trips it through the
 * simple-type writer and reader. The vector constructor and the Normal setter normalize their
 * input, and the setter also raises a change notification. The copy constructor and
 * deserialization keep the stored value as it is.
 */
using System;

using FenleLio.Framework;

namespace FenleLio.Geometry;

/// <summary>
/// Represents a directed relationship between contour points.
/// </summary>
public class ContourEdge : AttributedPersistableBase
{
    private Vector3DVal _normal;

    public ContourEdge() 
    {
        _normal = new Vector3DVal();
    }

    public ContourEdge(Vector3DVal normal)
    {
        _normal = Vector3DVal.Normalize(normal);
    }

    // Copy constructor
    public ContourEdge(ContourEdge other) : base(other)
    {
        _normal = other._normal;
    }

    public Vector3DVal Normal
    {
        get { return _normal; }
        set 
        { 
            _normal = Vector3DVal.Normalize(value);

            RaiseNotifyPersistablePropertyChanged("Normal");
        }
    }

    #region Serialization

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValue("Normal", _normal);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        // A missing "Normal" entry leaves whatever normal the constructor set.
        if( reader.ReadValue("Normal", out Vector3DVal val) )
        {
            _normal = val;
        }
    }

    #endregion // Serialization
}
