/*
 * Holds display settings: render mode flags, line and vertex weights, and mesh, surface and
 * highlight colours. It is plain get/set storage with no validation or change notification.
 */
using System.Drawing;
using FenleLio.Graphics3d;

namespace FenleLio.Graphics3d
{
  public class ViewProperties
  {
    public ViewProperties ()
    {
      // Mesh | Solid is 6, the same value the enum names Edge | Face, so both edges and faces are
      // drawn by default.
      _renderOptions = RenderingType.Mesh | RenderingType.Solid;
    
      // Line and vertex weights both start at 3.
      _lineWeight = 3.0f;
      _vertexWeight = 3.0f;
    }

    private RenderingType _renderOptions;
    public RenderingType RenderOptions
    {
      get { return _renderOptions; }
      set { _renderOptions = value;}
    }
    private float _lineWeight;
    public float LineWeight
    {
      get { return _lineWeight; }
      set { _lineWeight = value; }
    }
    private float _vertexWeight;
    public float VertexWeight
    {
      get { return _vertexWeight; }
      set { _vertexWeight = value; }
    }
    /// <summary>
    /// Default colours are black for the mesh, red for surfaces and gold for highlights.
    /// </summary>
    private Color _meshColor = Color.Black;
    public Color MeshColor
    {
      get { return _meshColor; }
      set { _meshColor = value; }
    }
    private Color _surfaceColor = Color.Red;
    public Color SurfaceColor
    {
      get { return _surfaceColor; }
      set { _surfaceColor = value; }
    }
    private Color _highlightColor = Color.Gold;
    public Color HightlightColor
    {
      get { return _highlightColor; }
      set { _highlightColor = value; }
    }
  }
}
