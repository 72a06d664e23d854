using FenleLio.Framework;

namespace FenleLio.Math;
/// <summary>
/// A class to support finding an element in a collection of Record objects.
/// Selection is based on matching the value of a specified channel (element)
/// of the records to a specified value.
/// </summary>
public class RecordPredicate
{
    //*************************************************************************
    /// <summary>
    /// Constructs a RecordPredicate object using the supplied channel index and value.
    /// </summary>
    /// <param name="channelIndex">The channel (element) of a Record to match against.</param>
    /// <param name="val">The value to match.</param>
    public RecordPredicate(int channelIndex, double val)
    {
        _channelIndex = channelIndex;
        _value = val;
    }
    //*************************************************************************

    //*************************************************************************
    /// <summary>
    /// Compares the value of the designated channel (element) of a Record
    /// to the value specified in the constructor.
    /// </summary>
    /// <param name="rec">The Record to compare.</param>
    /// <returns>True if the value of the records channel is the same
    /// as set in the constructor, false otherwise.</returns>
    public bool MatchByValue(IRecord<double> rec)
    {
        // Matches within MathUtil.IsZero's tolerance rather than exact equality. An index outside
        // the record throws from the record's indexer.
        return (MathUtil.IsZero(rec[_channelIndex] - _value));
    }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public int ChannelIndex { get => _channelIndex; set => _channelIndex = value; }
    //*************************************************************************

    //*************************************************************************
    //*************************************************************************
    public double ChannelValue { get => _value; set => _value = value; }
    //*************************************************************************

    //*************************************************************************
    /// <summary>
    /// the Record channel (element) to test.
    /// </summary>
    private int _channelIndex;
    /// <summary>
    /// The value to match with the Record channel.
    /// </summary>
    private double _value;
    //*************************************************************************
}
