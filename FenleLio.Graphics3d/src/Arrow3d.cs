/*
 * Builds an arrow from a cylinder shaft and a cone head, which are added as two composite children
 * with no transform or attributes of their own. Length and Radius read their values back from the
 * children. Their setters, and the constructors, all go through SetLengthRadius, which splits the
 * total length between shaft and head. It also sizes the cone relative to the shaft radius and
 * places the cone using the shaft length. Each group of child changes is wrapped in DeferUpdates
 * set to true and then false.
 */
using System;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  public class Arrow3d : RenderCompositeBase
  {
    private const float _defaultConeDiamToCylDiamRatio = 1.4f;
    private const float _defaultConeLenToCylDiamRatio = 3.0f;
    private const float _maxHeadPercentage = 0.3f;

    Cylinder3d _cyl = new Cylinder3d();
    Cone3d _cone = new Cone3d();

    public Arrow3d ()
    {
      _compositeChildren.Add (new FenleLio.Math.PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase> (null, null, _cyl));
      _compositeChildren.Add (new FenleLio.Math.PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase> (null, null, _cone));
    }

    public Arrow3d (float length, float radius, int numberDivisions) : this()
    {
      SetLengthRadius (length, radius);
      NumberDivisions = numberDivisions;
    }

    /// <summary>
    /// The arrow length is taken from the direction vector's magnitude. The arrow is built along Z,
    /// and a transformation derived from the Z axis, endPoint and direction is then applied.
    /// </summary>
    public Arrow3d (Vector3 endPoint, Vector3 direction, float radius, int numberDivisions) : this (direction.Length, radius, numberDivisions)
    {
      Transformation = RenderGeometryBase.TransformationFromPointAndRotation (Vector3.UnitZ, endPoint, direction);
    }

    public double Length
    {
      // The setter gives the shaft length minus head and the cone the head, so reading Length
      // returns the value that was set.
      get { return _cyl.Length + _cone.Length; }
      set { SetLengthRadius (value, Radius); }
    }

    public double Radius
    {
      get { return _cyl.Radius; }
      set { SetLengthRadius (Length, value); }
    }

    private void SetLengthRadius (double length, double radius)
    {
      DeferUpdates = true;

      // The head is the smaller of six radii and 30% of the length. For radius 1 and length 10,
      // min(6, 3) gives a head of 3 and a shaft of 7. For length 100 it is min(6, 30), so the head
      // is 6 and the shaft 94.
      double headLength = System.Math.Min(2.0 * radius * _defaultConeLenToCylDiamRatio, _maxHeadPercentage * length);
      _cyl.Length = length - headLength;
      _cyl.Radius = radius;

      Vector3 orientationDir = new Vector3 (0f, 0f, (float)_cyl.Length);
      Vector3 translation = new Vector3 (0f, 0f, (float)(headLength));
      // The cone base is 1.4 times the shaft radius, so the head overhangs the shaft.
      _cone.Radius = radius * _defaultConeDiamToCylDiamRatio;
      _cone.Length = headLength;
      _cone.SetOrientation (orientationDir, translation);

      DeferUpdates = false;
    }

    public int NumberDivisions
    {
      get { return _cyl.NumberDivisions; }
      set
      {
        DeferUpdates = true;
        _cyl.NumberDivisions = value;
        _cone.NumberDivisions = value;
        DeferUpdates = false;
      }
    }
  }
}
