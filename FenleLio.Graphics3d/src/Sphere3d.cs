using System;
using OpenTK;
using System.Drawing;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d {
  /// <summary>
  /// A UV sphere centred on its local origin, with its poles on the Z axis; rows run from pole to
  /// pole and columns go round the equator.
  /// </summary>
  public class Sphere3d : RectangularMesh3d {
    #region Constructors
    public Sphere3d() {
      _radius = 0;
      _numberDivisions = 0;
    }

    /// <summary>
    /// The radius and division count are taken as given; the grid is (divisions+1) by
    /// (divisions+1).
    /// </summary>
    public Sphere3d(float radius, int numberDivisions) {
      _numberDivisions = numberDivisions;
      _radius = radius;
    }

    public Sphere3d(Vector3 endPoint, Vector3 direction, float radius, int numberDivisions)
      : this(radius, numberDivisions) {
      // The poles lie along Z, so UnitZ is the axis that gets turned to face the given direction.
      Transformation = TransformationFromPointAndRotation(Vector3.UnitZ, endPoint, direction);
    }
    #endregion

    #region Private members
    double _radius;
    int _numberDivisions; 
    #endregion

    #region RenderRectangularMesh3d
    /// <summary>
    /// The extra row and column repeat the first seam so the mesh closes; with 4 divisions there
    /// are 5 rows at 0, 45, 90, 135 and 180 degrees.
    /// </summary>
    protected override int RowCount {
      get {
        return _numberDivisions + 1;
      }
    }

    protected override int ColCount {
      get {
        return _numberDivisions + 1;
      }
    }
    #endregion

    #region IRenderGeometry
    public override bool OkToDraw {
      get {
        // Blocks drawing when the division count is zero, which would divide by zero in
        // GetPointInfo, or when the radius is zero, which gives a point.
        return (_numberDivisions != 0) && (!MathUtil.IsZero(_radius));
      }
    }
    #endregion

    #region RenderGeometryBase
    protected override void GetPointInfo(int iRow, int iCol, out Point3DVal position, out Vector3DVal normal, out Color? color) {
      // create the sphere along the XY axis.
      double rho = ((double)iRow * System.Math.PI / (double)_numberDivisions);
      double xyZValue = System.Math.Sin(rho) * _radius; // We'll need the original value for both X and Y 
      double zValue = System.Math.Cos(rho) * _radius; // only on the axis.

      // theta runs from 0 to 2 pi, so the last column lands on the same points as the first.
      double theta = ((double)iCol * 2 * System.Math.PI / (double)_numberDivisions);
      double xValue = System.Math.Cos(theta) * xyZValue;
      double yValue = System.Math.Sin(theta) * xyZValue;

      position = new Point3DVal(xValue, yValue, zValue);
      // At the poles x and y are near zero but z equals plus or minus the radius, so the
      // normalised vector stays well defined while the radius is not zero.
      normal = Vector3DVal.Normalize(xValue, yValue, zValue); // Normal of a sphere at origin is just the position normalized.
      color = null; // This geometry doesn't support false coloring.
    }
    #endregion

    #region Public interface.
    // Radius.
    public double Radius {
      get {
        return _radius;
      }
      set {
        // Changing the division count has no setter, so only the radius can change after
        // construction.
        _radius = value;
        UpdateGeometry(); // Callback to UpdateScene() to let the framework know to redraw.        
      }
    } 
    #endregion
  }
}
