using System;
using System.Collections.Generic;
using FenleLio.Graphics3d;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Math;
using System.Collections.Concurrent;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace FenleLio.Graphics3d
{
  // Although in some sense the members of a composite are its children,
  // to be considered a Composite in this library it needs to have directly-settable
  // Rendering attributes (etc) to the children.
  public interface IRenderComposite : IRenderBase
  {
    /// <summary>
    /// Each child carries its own optional matrix and attribute set next to the object it renders.
    /// </summary>
    IEnumerable<PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>> Children { get; }
    /// <summary>
    /// PreRenderChildren and PostRenderChildren bracket the drawing of the children, so every Pre
    /// call must be matched by a Post call.
    /// </summary>
    void PreRenderChildren (IRenderAttributes ras);
    void PostRenderChildren ();
  }

  // A node doesn't render anything by itself, but "causes" its children to render.
  public interface IRenderNode : IRenderBase, IDisposable
  {
    IList<IRenderBase> Children { get; }
    IRenderAttributes Attributes { get; set; }
  }

  public interface IRenderDraw : IRenderBase, IDisposable
  {
    bool OkToDraw { get; }
    /// <summary>
    /// Runs before Draw; the bool it returns is the geometry's answer on whether drawing may go
    /// ahead.
    /// </summary>
    bool PreDrawGeometry (IRenderContext rc);
    void Draw (IRenderContext rc, PrimitiveType drawType);
    void BoundingBox (out Vector3 boxMin, out Vector3 boxMax);
  }

  // Interface for geometry elements (Shapes and viewparts) to implement.
  // To create new geometry type, override this class and add a constructor that takes the
  // new type as an argument.
  public interface IRenderGeometry : IRenderDraw
  {
    void UpdateGeometry ();
  }
}
