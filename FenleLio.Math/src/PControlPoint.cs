/*
 * Stores a control point as two lists of doubles, a range and a domain, and makes the range usable
 * as a T value. Range values are kept as raw numbers and turned into a new T on each request
 * through T's SetRangeValues, so Add and ScalarMultiply act on that rebuilt T and return its
 * result. Every constructor copies the lists it is given, so callers keep no shared reference.
 */
using FenleLio.Framework;

namespace FenleLio.Math;

public class PControlPoint<T> : PersistableBase, IControlPoint<T> where T : IPersistable, IControlPoint<T>, new()
{
    public PControlPoint()
    {
        _range = new List<double>();
        _domain = new List<double>();
    }

    public PControlPoint(IList<double> range, IList<double> domain)
    {
        _range = new List<double>(range);
        _domain = new List<double>(domain);
    }

    public PControlPoint(IControlPoint<T> controlPoint, IList<double> domain)
    {
        _range = new List<double>(controlPoint.GetRangeValues());
        _domain = new List<double>(domain);
    }

    public PControlPoint(PControlPoint<T> other)
    {
        _range = new List<double>(other._range);
        _domain = new List<double>(other._domain);
    }

    /// <summary>
    /// Each read builds a fresh T from a default instance, so changes to the returned object never
    /// reach _range.
    /// </summary>
    public IControlPoint<T> Range => ((IControlPoint<T>)new T()).SetRangeValues(_range);

    public IList<double> Domain => new List<double>(_domain);

    T IControlPoint<T>.Add(T other) => Range.Add(other);

    T IControlPoint<T>.ScalarMultiply(double scale) => Range.ScalarMultiply(scale);

    IList<double> IControlPoint<T>.GetRangeValues() => new List<double>(_range);

    T IControlPoint<T>.SetRangeValues(IList<double> range) => ((IControlPoint<T>)new T()).SetRangeValues(range);

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        // The keys "Range" and "Domain" must match those read back in
        // DeserializeSimpleTypeMembers.
        writer.WriteValueCollection("Range", _range);
        writer.WriteValueCollection("Domain", _domain);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        reader.ReadValueCollection("Range", _range);
        reader.ReadValueCollection("Domain", _domain);
    }

    protected List<double> _domain;

    protected List<double> _range;
}
