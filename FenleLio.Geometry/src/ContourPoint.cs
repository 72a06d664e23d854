using FenleLio.Framework;

namespace FenleLio.Geometry;

/// <summary>
/// A container for a node in a graph whose data are contours which represent
/// level-curves of a surface embedded in R^3.
/// </summary>
public class ContourPoint : AttributedPersistableBase, ICartesianPoint
{
    /// <summary>
    /// The abstract contour point
    /// </summary>
    private Point3DVal _value;

    /// <summary>
    /// Classification assigned to the contour point by the original contour-generating algorithm.
    /// </summary>
    protected ContourPointClassification _classification;

    #region Construction

    /// <summary>
    /// Constructs an empty ContourPoint with default classification.
    /// </summary>
    public ContourPoint()
    {
        // A new contour point starts at the default Point3DVal with classification None.
        _value = new Point3DVal();
        _classification = ContourPointClassification.None;
    }

    /// <summary>
    /// Constructs a 3D contour point with the given value and classification.
    /// </summary>
    public ContourPoint(double x, double y, double z, ContourPointClassification classification)
    {
        _value = new Point3DVal(x, y, z);
        _classification = classification;
    }

    /// <summary>
    /// Constructs a 3D contour point with the given value and default classification.
    /// </summary>
    public ContourPoint(double x, double y, double z) :
        this(x, y, z, ContourPointClassification.None)
    {
        // Do nothing
    }

    /// <summary>
    /// Constructs a 3D contour point with the given value and default classification.
    /// </summary>
    public ContourPoint(Point3DVal point) : this(point.X, point.Y, point.Z)
    {
        // Do nothing
    }

    // Copy constructor
    public ContourPoint(ContourPoint other) : base(other)
    {
        // Copies both the point and its classification; base(other) handles the attributes held by
        // the base class.
        _value = other._value;
        _classification = other._classification;
    }

    /// <summary>
    /// Constructs a 3D contour point with the given value and classification.
    /// </summary>
    public ContourPoint(Point3DVal point, ContourPointClassification classification) :
        this(point.X, point.Y, point.Z, classification)
    {
        // Do nothing
    }

    #endregion // Construction

    #region Public Operators and Properties

    /// <summary>
    /// Gets or sets value of this contour point.
    /// </summary>
    public Point3DVal Value
    {
        get { return _value; }
        set
        {
            _value = value;

            // Raised after the store, so listeners read the new value; the name passed is the
            // literal "Value".
            RaiseNotifyPersistablePropertyChanged("Value");
        }
    }

    /// <summary>
    /// Gets or sets the classification of this contour point.
    /// </summary>
    public ContourPointClassification Classification
    {
        get { return _classification; }
        set
        {
            _classification = value;

            RaiseNotifyPersistablePropertyChanged(nameof(Classification));
        }
    }

    #endregion // Public Operators and Properties

    #region Serialization

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        // Written as three separate scalars rather than one point value;
        // DeserializeSimpleTypeMembers reads the same keys back.
        writer.WriteValue("X", _value.X);
        writer.WriteValue("Y", _value.Y);
        writer.WriteValue("Z", _value.Z);

        writer.WriteValue("classification", _classification);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        // The point is replaced only when all three coordinates are present, so a partial record
        // keeps the old value.
        if( reader.ReadValue("X", out double x) &&
            reader.ReadValue("Y", out double y) &&
            reader.ReadValue("Z", out double z))
        {
            _value = new Point3DVal(x, y, z);
        }

        // A missing classification leaves the current one unchanged, so records lacking it load
        // with the prior or default classification.
        if (reader.ReadValue("classification", out ContourPointClassification classification))
        {
            _classification = classification;
        }
    }

    #endregion // Serialization

    #region ICartesianPoint Implementation

    /// <summary>
    /// Always reports three dimensions; Z is meaningful even for points built from flat data.
    /// </summary>
    int ICartesianPoint.Dimensions => 3;

    double ICartesianPoint.X => _value.X;

    double ICartesianPoint.Y => _value.Y;

    double ICartesianPoint.Z => _value.Z;

    #endregion // ICartesianPoint Implementation
}
