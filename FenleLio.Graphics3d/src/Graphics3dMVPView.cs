/*
 * Defines the model-view-presenter contracts for a 3D display, along with the interaction modes.
 * The view schedules scene updates, makes its GL context current, creates new contexts and draws
 * the rubber band. The presenter holds the scene root, camera, clear colour, gnomon length and
 * current operation, and brackets scene graph access with LockSceneGraph and UnlockSceneGraph. The
 * generic view narrows Presenter to a specific presenter interface.
 */
using System;
using FenleLio.Graphics3d;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using OpenTK.Platform;
using System.Drawing;
using FenleLio.Math;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
  #region Enums

  public enum OperationType
  {
    None,
    Orbit,
    Select,
    ZoomWindow,
    // The names the presenter and the graphic operation command give these operations.
    Rotate = Orbit,
    Pick = Select,
    Area = ZoomWindow,
  }

  #endregion

  #region Interfaces

  public interface IGraphic3dMVPView
  {
    void UpdateScene(bool immediate);
    bool MakeCurrent();
    event EventHandler EndRendering;
    IGraphic3dMVPPresenter Presenter { get; }
    void SafeInvokeAsync (Delegate threadDelegate, object[] theArguments);
    PersistableTuple<IGraphicsContext, IWindowInfo> NewContext();
    bool DeferGeometryUpdates { get; set; }
    void RubberbandDraw (Rectangle rect);
  }

  public interface IGraphic3dMVPView <TPresenterInterface> : IGraphic3dMVPView
            where TPresenterInterface : IGraphic3dMVPPresenter
  {
    /// <summary>
    /// The new keyword hides the base Presenter with the narrower presenter type.
    /// </summary>
    new TPresenterInterface Presenter { get; }
  }

  public interface IGraphic3dMVPPresenter
  {
    IRenderNode RootNode { get; }
    Camera CameraTransform { get; }
    double GnomonLength { get; set; }
    bool LockSceneGraph();
    void UnlockSceneGraph();
    void FitScene ();
    Color ClearColor { get; set; }
    OperationType CurrentOp { get; set; }
  }

  public interface ITaxonGeometryPresenter : IGraphic3dMVPPresenter
  {
    object ViewPart { get; set; }
    Type SelectionFilter { get; set; }
  }

  #endregion
}
