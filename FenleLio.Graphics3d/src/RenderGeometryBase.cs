using System;
using System.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using FenleLio.Framework;


namespace FenleLio.Graphics3d {
  /// <summary>
  /// Base for drawable shapes: subclasses supply the vertex drawing and bounds, and this class
  /// picks the polygon mode for each draw style and raises redraw notices.
  /// </summary>
  public abstract class RenderGeometryBase : IRenderGeometry {
    /// <summary>
    /// Starts dirty so the first PreDrawGeometry call in a subclass sees geometry that still needs
    /// building.
    /// </summary>
    protected bool _isDirty = true;
    private Object _tag;
    private Matrix4? _transformation;
    private bool _disposed;

    #region Constructors
    public RenderGeometryBase() {
    }

    public RenderGeometryBase(Object tag) {
      _tag = tag;
    }
    #endregion

    #region IRenderGeometry
    public abstract bool PreDrawGeometry(IRenderContext rc);

    /// <summary>
    /// Draws the same arrays three times as fill, outline and points; each pass sets its own
    /// polygon mode, so the GL mode is left as Point afterwards.
    /// </summary>
    protected virtual void DrawDefault(IRenderContext rc) {
      DrawTriangles(rc);
      DrawTriangleEdges(rc);
      DrawEdges(rc);
      DrawPoints(rc);
    }

    protected abstract void DrawArrays(IRenderContext rc);

    protected virtual void DrawTriangles(IRenderContext rc) {
      GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill); // Fill triangles with material.
      DrawArrays(rc);
    }

    protected virtual void DrawTriangleEdges(IRenderContext rc) {
      GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line); // Draw edges with edge Color.
      DrawArrays(rc);
    }

    /// <summary>
    /// Outline drawing stands in for edges until a subclass overrides this.
    /// </summary>
    protected virtual void DrawEdges(IRenderContext rc) {
      DrawTriangleEdges(rc);
    }

    protected virtual void DrawCustom(IRenderContext rc) {
    }

    protected virtual void DrawBoundingEdges(IRenderContext rc) {
    }

    protected virtual void DrawFeatures(IRenderContext rc) {
    }

    protected virtual void DrawHighlights(IRenderContext rc) {
      DrawBoundingEdges(rc);
      DrawFeatures(rc);
    }

    protected virtual void DrawNormals(IRenderContext rc) {
    }

    protected virtual void DrawPoints(IRenderContext rc) {
      GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Point);
      DrawArrays(rc);
    }

    public abstract void BoundingBox(out Vector3 boxMin, out Vector3 boxMax);

    public virtual bool OkToDraw {
      get { return true; }
    }

    public Object Tag {
      get {
        return _tag;
      }
      set {
        _tag = value;
      }
    }

    public Matrix4? Transformation {
      get {
        return _transformation;
      }
      set {
        _transformation = value;
      }
    }

    #region Static helpers.
    // Find the min and max points in 3d space.
    protected void VectorMin(ref Vector3 min, double x, double y, double z) {
      min.X = System.Math.Min(min.X, (float)x);
      min.Y = System.Math.Min(min.Y, (float)y);
      min.Z = System.Math.Min(min.Z, (float)z);
    }

    protected void VectorMax(ref Vector3 max, double x, double y, double z) {
      max.X = System.Math.Max(max.X, (float)x);
      max.Y = System.Math.Max(max.Y, (float)y);
      max.Z = System.Math.Max(max.Z, (float)z);
    }

    public static Matrix4 TransformationFromPointAndRotation(Vector3 defOrientation, Vector3 endPoint, Vector3 direction) {
      // Grab an identity matrix and move it to the end-point.
      Matrix4 projTranslate = Matrix4.CreateTranslation(endPoint);
      // A zero default orientation means the shape has no axis to align, so only the translation
      // is applied.
      if (!MathUtil.IsZero(defOrientation.Length)) {
        Vector3 cross = Vector3.Cross(defOrientation, direction);
        // Opposite vectors give an empty cross product, so any axis perpendicular to defOrientation serves.
        if (MathUtil.IsZero(cross.Length) && Vector3.Dot(defOrientation, direction) < 0) {
          cross = Vector3.Cross(defOrientation, MathUtil.IsZero(Vector3.Cross(defOrientation, Vector3.UnitX).Length) ? Vector3.UnitY : Vector3.UnitX);
        }
        // If defOrientation is parallel to direction, the answer is to do nothing.
        float angle = Vector3.CalculateAngle(defOrientation, direction);
        // A zero angle or zero cross product, for parallel vectors, leaves the axis undefined,
        // so no rotation is made.
        if (!MathUtil.IsZero(angle) && !MathUtil.IsZero(cross.Length)) {
          Matrix4 projRotate = Matrix4.CreateFromAxisAngle(cross, angle);
          // OpenTK uses row vectors, so the rotation acts first and the translation second,
          // turning the shape about its own origin before moving it to endPoint.
          return projRotate * projTranslate;
        }
      }
      return projTranslate;
    }

    public void SetOrientation(Vector3 endPoint, Vector3 direction) {
      _transformation = RenderGeometryBase.TransformationFromPointAndRotation(DefaultOrientation, endPoint, direction);
    }
    #endregion
    #endregion

    protected virtual Vector3 DefaultOrientation { 
      get {
        return Vector3.Zero;
      }
    }

    /// <summary>
    /// drawType is a bit mask; every set flag draws once in this fixed order, so Default combined
    /// with Triangles draws the triangles twice.
    /// </summary>
    public void Draw(IRenderContext rc, PrimitiveType drawType) {
      // Default
      if ((drawType & PrimitiveType.Default) != 0) {
        DrawDefault(rc);
      }
      // Triangles
      if ((drawType & PrimitiveType.Triangles) != 0) {
        DrawTriangles(rc);
      }
      // TriangleEdges
      if ((drawType & PrimitiveType.TriangleEdges) != 0) {
        DrawTriangleEdges(rc);
      }
      // Edges
      if ((drawType & PrimitiveType.Edges) != 0) {
        DrawEdges(rc);
      }
      // Bounding Box
      if ((drawType & PrimitiveType.BoundingEdges) != 0) {
        DrawBoundingEdges(rc);
      }
      // Features
      if ((drawType & PrimitiveType.Features) != 0) {
        DrawFeatures(rc);
      }
      // Highlights
      if ((drawType & PrimitiveType.Highlights) != 0) {
        DrawHighlights(rc);
      }
      //Normals
      if ((drawType & PrimitiveType.Normals) != 0) {
        DrawNormals(rc);
      }
      // Points
      if ((drawType & PrimitiveType.Points) != 0) {
        DrawPoints(rc);
      }
      // Custom
      if ((drawType & PrimitiveType.Custom) != 0) {
        DrawCustom(rc);
      }
    }

    #region Event and generator
    // Could be other events, but this one is the one that's important to the frameworks.

    public event UpdateSceneDelegate UpdateScene;

    private bool _deferUpdates = false;
    protected bool DeferUpdates {
      get {
        return _deferUpdates;
      }
      set {
        // Turning deferral off marks the geometry dirty and sends one notice covering the changes
        // made meanwhile; turning it on, or setting it unchanged, sends nothing.
        if (_deferUpdates && !value) { // Turning it off
          _deferUpdates = false;
          UpdateGeometry();
        }
        else {
          _deferUpdates = value;
        }
      }
    }

    protected void RaiseUpdateScene() {
      if ((UpdateScene != null) && !_deferUpdates) {
        UpdateScene(this);
      }
    }

    public void UpdateGeometry() {
      _isDirty = true;
      RaiseUpdateScene();
    }
    #endregion
    #region IDisposable
    // Dispose(): try OnDispose() then _disposed = True
    // OnDispose(): virtual; override when you have special dispose behavior.
    // Not virtual (don't override): public.
    public void Dispose() {
      // Exceptions from OnDispose are swallowed and the object still counts as disposed, so a
      // failing cleanup never runs again.
      if (!_disposed) {
        try {
          OnDispose();
        }
        catch (Exception) { }
        _disposed = true;
      }
    }

    // Empty by default, customize as necessary.
    public virtual void OnDispose() {
    }
    #endregion
  }
}
