using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  /// <summary>
  /// Flags: values combine, e.g. Mesh | Solid = 6 draws the wireframe over the solid.
  /// </summary>
  [Flags]
    public enum RenderingType
    {
    	None        =  0,
			Vertex      =  1,
			Mesh        =  2,
			Solid       =  4,
			Shaded      =  8,
      /// <summary>
      /// Draws the data polygons rather than their triangles.
      /// </summary>
      PaneledData = 16,         // Display Data Polygons Rather than triangles, Brep Type for shapeworks native SRep format.
			ShadedVertex=  32,
			// The names the view properties form gives the solid and mesh drawing.
			Face        =  Solid,
			Edge        =  Mesh
}

  /// <summary>
	/// The types of primitives.
	/// Triangles are the first items,
	/// Edges are italicized items that are not triangles edges,
	/// BoundingEdges/Vertices are surrounded by red brackets.
	/// </summary>
	/// <remarks>
	/// \image html PrimitiveType.jpg
	/// \image latex PrimitiveType.eps
	/// </remarks>
  // Notes: LINE_LOOP.  I don't know of a good way of doing this with backface culling.
  // A noncoding last-triangle always has the same orientation as
  // the first one, so triangle strips and fans are out.  it would have to be drawn 
  // in GL_TRIANGLES mode, but that is slower.
  [Flags]
  public enum PrimitiveType : uint
	{
      /// <summary>
      /// Flags: several primitive kinds can be asked for at once; All sets every bit.
      /// </summary>
      None                      =          0,    //!< Default (nothing)
      /// <summary>
      /// Means solid drawing as the view properties set it, unlike None, which draws nothing.
      /// </summary>
      Default                   = 0x00000001,    //!< Default (solid as per view properties)
      Triangles                 = 0x00000002,    //!< Filled Triangles TRIANGLE_STRIP
      TriangleEdges             = 0x00000004,    //!< Edges of the triangles TRIANGLES
      Edges                     = 0x00000008,    //!< Single line along edges LINE_STRIP
      BoundingEdges             = 0x00000010,    //!< Single line along the bounding edges LINE_LOOP
      Features                  = 0x00000020,    //!< Bounding Vertices [] GL_POINTS
      Highlights                = 0x00000040,    //!< Lines that bound the highlight Bounding Vertices + the center anchorPoint GL_LINE_STRIP
      Normals                   = 0x00000080,    //!< Normals JGUtils::getNormalsForDisplay(positiondata, normaldata);
      Points                    = 0x00000100,    //!< points are stored in vertOnlyPos   GL_POINTS (Opengl seems to have issues with display lists and points).   vertOnlyPos can usually be vertPos as well.

      Custom                    = 0x00000200,    //!< Custom type given by rendershape

      // The names the draw visitor, the presenters and the tools give these flags.
      FaceMaterial              = Default,
      TriangleFace              = Triangles,
      Edge                      = Edges,
      BoundingEdge              = BoundingEdges,
      LineLoop                  = BoundingEdges,
      FeatureEdge               = Features,
      Highlight                 = Highlights,
      Normal                    = Normals,
      Point                     = Points,
      CustomMaterial            = Custom,
      /// <summary>
      /// The passes that fill faces with the face material; a billboard draws only for these.
      /// </summary>
      Faces                     = Default | Triangles,
      All                       = 0xFFFFFFFF
  };
}
