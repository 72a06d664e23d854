/*
 * Vertex array contract: it receives position, normal, colour, index and texture coordinate
 * arrays. It can then be bound, report its index count and be cloned. It is disposable.
 */
using System;

namespace FenleLio.Graphics3d
{
  public interface IVertexArrayObject : IDisposable
  {
    void Bind ();

	  /// <summary>
	  /// Positions and normals are double arrays, while colours and texture coordinates are float
	  /// arrays.
	  /// </summary>
	  void SetVertices (double[] vertices);
	  void SetNormals (double[] normals);
	  void SetColors (float[] colors);
	  void SetIndices (uint[] indices);
	  void SetTexCoords (float[] texCoords);

	  int IndexCount { get; }

	  IVertexArrayObject Clone ();
  }                                                        
}
