/*
 * Level-of-detail grades, where the default value 0 means Unknown and the grades are spaced at 1,
 * 5 and 9.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  #region Interface

  public enum LevelOfDetailType
  {
    Unknown = 0,
    Low = 1,
    Medium = 5,
    High = 9
  }

  #endregion
}
