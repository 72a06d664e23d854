#region Using Statements

using System;

using FenleLio.Framework;

#endregion

namespace FenleLio.Geometry
{
  /// <summary>
  /// A 5 dimensional point (x, y, z, u, v).  Note that x, y, and z are always 3D cartesian.
  /// </summary>
  public class Point5d : GeometryImpl
  {
    #region Construction

    /// <summary>
    /// Construct a un-initialized point (0, 0, 0, 0, 0).
    /// </summary>
    public Point5d()
      : base(true)
    {
      // Both parts start at their default values, so a new point is the origin with zero UV.
      _point3d = new Point3DVal();
      _uvPoint = new Point2DVal();
    }

    /// <summary>
    /// Construct a point.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <param name="z">Z coordinate.</param>
    /// <param name="u">U parameter.</param>
    /// <param name="v">V parameter.</param>
    public Point5d(double x, double y, double z, double u, double v)
      : this()
    {
      _point3d = new Point3DVal(x, y, z);
      _uvPoint = new Point2DVal(u, v);
    }

    /// <summary>
    /// Construct a point 
    /// </summary>
    /// <param name="p3d">The 3d point.</param>
    /// <param name="p2d">The UV parameter.</param>
    public Point5d(Point3DVal p3d, Point2DVal p2d)
      : this()
    {
      _point3d = p3d;
      _uvPoint = p2d;
    }

    /// <summary>
    /// Construct a copy of an existing point
    /// </summary>
    /// <param name="copy">The source.</param>
    public Point5d(Point5d copy)
      : this()
    {
      // Copies the values held in the source; later setter calls on either point replace fields
      // and do not affect the other.
      _point3d = copy._point3d;
      _uvPoint = copy._uvPoint;
    }

    #endregion

    /// <summary>
    /// Sets this instance geometry from another object.
    /// </summary>
    public void SetCanonical(Point5d other)
    {
      // Unlike the constructors, this raises change notifications, since an existing instance is
      // being modified.
      _point3d = other._point3d;
      _uvPoint = other._uvPoint;

      this.OnGeometryChanged();
      this.RaiseNotifyPersistableStateChanged();
    }

    #region Properties

    /// <summary>
    /// Gets/sets the 3d point
    /// </summary>
    public Point3DVal Point3d
    {
      get { return _point3d; }
      set
      {
        _point3d = value;
        this.OnGeometryChanged();
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Gets/sets the UV Parameter
    /// </summary>
    public Point2DVal PointUV
    {
      get { return _uvPoint; }
      set { _uvPoint = value; this.RaiseNotifyPersistableStateChanged(); }
    }

    #endregion

    #region Frame Of Reference

    /// <summary>
    /// See <see cref="IGeometry.Place"/>.
    /// </summary>
    public override void Place(IAxis2Placement axis2Placement)
    {
      // Only the 3D position is placed; the UV parameter is carried over unchanged.
      if (axis2Placement == null)
      {
        throw new ArgumentNullException("The placement parameter cannot be null");
      }

      _point3d = axis2Placement.TransformPoint(_point3d);
      this.OnGeometryChanged();
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// See <see cref="IGeometry.CanTransform"/>.
    /// </summary>
    public override bool CanTransform(ITransformation transformation)
    {
      // Every transformation is accepted, as only the 3D point is transformed.
      return true;
    }

    /// <summary>
    /// See <see cref="IGeometry.Transform"/>.
    /// </summary>
    public override void Transform(ITransformation transformation)
    {
      if (transformation == null)
      {
        throw new ArgumentNullException("The transformation parameter cannot be null");
      }

      _point3d = transformation.TransformPoint(_point3d);
      this.OnGeometryChanged();
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// See <see cref="IGeometry.GetPlacedGeometry"/>.
    /// </summary>
    public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
    {
      if (axis2Placement == null)
      {
        throw new ArgumentNullException("The placement parameter cannot be null");
      }

      // Returns a new point and leaves this instance unmodified; UV stays the same.
      return new Point5d(axis2Placement.TransformPoint(_point3d), _uvPoint);
    }

    /// <summary>
    /// See <see cref="IGeometry.GetTransformedGeometry"/>.
    /// </summary>
    public override IGeometry GetTransformedGeometry(ITransformation transformation)
    {
      if (transformation == null)
      {
        throw new ArgumentNullException("The transformation parameter cannot be null");
      }

      return new Point5d(transformation.TransformPoint(_point3d), _uvPoint);
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Deserializes from name - values asserting and reading.
    /// </summary>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      // Base members are read first, then each field only if its named value is present, so a
      // missing value keeps the current one.
      base.DeserializeSimpleTypeMembers(reader);

      Point3DVal point3d;
      if (reader.ReadValue<Point3DVal>("Point3d", out point3d))
      {
        _point3d = point3d;
      }

      Point2DVal uvPoint;
      if (reader.ReadValue<Point2DVal>("UVPoint", out uvPoint))
      {
        _uvPoint = uvPoint;
      }
    }

    /// <summary>
    /// Serializes to name - value pairs asserting and writing.
    /// </summary>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      // The names "Point3d" and "UVPoint" must match those read in DeserializeSimpleTypeMembers.
      writer.WriteValue<Point3DVal>("Point3d", _point3d);
      writer.WriteValue<Point2DVal>("UVPoint", _uvPoint);
    }

    #endregion

    private Point3DVal _point3d;
    private Point2DVal _uvPoint;
  }
}
