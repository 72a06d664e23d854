/*
 * Joins a root render node and a camera and routes their changes into the viewport's own
 * UpdateScene event. A single subscriber therefore hears about scene, camera and position changes.
 */
using System;
using System.Drawing;
using OpenTK;

namespace FenleLio.Graphics3d
{
  // Class to encapsulte the 
  // Projection (maps 'eye' to screen),
  // View (maps world to eye), 
  // and Viewport(maps screen to monitor device).

  public class Viewport : IViewport
  {
    private RenderNode _root = new RenderNode();
    private Camera _camera;

    private object _tag;
    public object Tag { get { return _tag; } set { _tag = value; } }
    private Point _position;
    public Point Position
    {
      get { return _position; }
      set
      {
        // Assigning the same point raises nothing.
        if (value != _position)
        {
          _position = value;
          RaiseUpdateScene(this);
        }
      }
    }
    public IRenderNode RootNode { get { return _root; } }

    public Viewport ()
    {
      // Root node notifications pass through with the sender the root supplies, while camera
      // changes and Position changes report the viewport as the sender.
      _root.UpdateScene += new UpdateSceneDelegate (RaiseUpdateScene);

      _camera = new Camera ();
      _camera.CameraChanged += new Camera.CameraChangedDelegate (_camera_CameraChanged);
    }

    void _camera_CameraChanged ()
    {
      RaiseUpdateScene (this);
    }

    public virtual Camera CameraTransform { get { return _camera; } }

    protected void RaiseUpdateScene (object sender)
    {
      // With no subscribers the event is null, so it is checked before raising.
      if (UpdateScene != null)
        UpdateScene (sender);
    }

    #region IRenderBase Members

    public event UpdateSceneDelegate UpdateScene;

    /// <summary>
    /// Both accessors throw NotSupportedException, so code that walks IRenderBase objects must not
    /// read or set Transformation on a viewport.
    /// </summary>
    public Matrix4? Transformation
    {
      get { throw new NotSupportedException (); }
      set { throw new NotSupportedException (); }
    }

    #endregion
  }
}
