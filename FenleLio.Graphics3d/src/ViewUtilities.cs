using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  public enum SceneType { Quality, Speed, Application };

  /// <summary>
  /// The sender is the object whose change needs the scene redrawn.
  /// </summary>
  public delegate void UpdateSceneDelegate (object sender);

  // This conveys no semantic information - it is just here so that all these objects
  // will have an enum to get, so I don't pass IGraphics3dAPI into the graphical objects.
  public enum OperationOrder { TranslateRotateScale, ScaleRotateTranslate, RotateTranslateScale }
}
