/*
 * Holds one RAO data set as two point series, together with the speed, heading, depth and
 * amplitude that go with them. The constructor checks that the X and Y lists of both series have
 * the same length. Every value except the title is fixed at construction and read back through the
 * IRAODataSet properties.
 */
using System;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel;

public class RAODataSetPlot : IRAODataSet
{
    private PointSeries _a;
    private PointSeries _b;
    private string _title;
    private int _count;
    private double _speed;
    private double _heading;
    private double _depth;
    private double _amplitude;

    public RAODataSetPlot(PointSeries a, PointSeries b, string title, double speed, double heading, double depth = double.PositiveInfinity, double amplitude = 1)
    {
        // Count comes from a.X and is compared with a.Y, b.X and b.Y. Any mismatch throws before a
        // field is assigned, so no half-built object escapes.
        _count = a.X.Count;
        if (_count != a.Y.Count || _count != b.X.Count || _count != b.Y.Count)
        {
            throw new ArgumentException("RAO data pairs must have the same number of points");
        }
        _a = a;
        _b = b;
        _title = title;
        _speed = speed;
        _heading = heading;
        _depth = depth;
        _amplitude = amplitude;
    }

    #region IRAOData Members

    public double Speed
    {
        get { return _speed; }
    }

    public double Heading
    {
        get { return _heading; }
    }

    public double Depth
    {
        get { return _depth; }
    }

    public double Amplitude
    {
        get { return _amplitude; }
    }

    public int Count
    {
        get { return _count; }
    }

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public PointSeries A
    {
        get { return _a; }
    }

    public PointSeries B
    {
        get { return _b; }
    }

    #endregion

}
