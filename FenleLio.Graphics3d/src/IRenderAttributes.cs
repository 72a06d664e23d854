/*
 * Groups the typed render attributes that control drawing. These cover visibility, primitive
 * flags, face and custom materials, and the colours for each kind of primitive. They also cover
 * line width, point size and level of detail. Any further attributes go into a string-keyed
 * dictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Runtime.CompilerServices;
using FenleLio.Graphics3d;

namespace FenleLio.Graphics3d
{
  #region IRenderAttributes interfaces

  public interface IRenderAttributes
  {
    IRenderAttribute<bool> Visible { get; set; }
    IRenderAttribute<PrimitiveType> Primitive { get; set; }
    IRenderAttribute<IMaterial> FaceMaterial { get; set; }
    /// <summary>
    /// Despite the name, this holds a PrimitiveType flag set, not a colour.
    /// </summary>
    IRenderAttribute<PrimitiveType> PerVertexColor { get; set; }
    IRenderAttribute<Color> DefaultColor { get; set; }
    IRenderAttribute<Color> TriangleEdgeColor { get; set; }
    IRenderAttribute<Color> EdgeColor { get; set; }
    IRenderAttribute<Color> BoundingEdgeColor { get; set; }
    IRenderAttribute<Color> FeatureColor { get; set; }
    IRenderAttribute<Color> HighlightColor { get; set; }
    IRenderAttribute<Color> NormalColor { get; set; }
    IRenderAttribute<Color> PointColor { get; set; }
    IRenderAttribute<IMaterial> CustomMaterial { get; set; }
    IRenderAttribute<float> LineWidth { get; set; }
    IRenderAttribute<LevelOfDetailType> LevelOfDetail { get; set; }
    IRenderAttribute<float> PointSize { get; set; }
    /// <summary>
    /// The dictionary has only a getter, so custom attributes are added to it rather than replacing
    /// it.
    /// </summary>
    IDictionary<string, IRenderAttribute> CustomAttributes { get; }
  }
  #endregion
}
