using System;

using System.Collections.Generic;

using FenleLio.Framework;

using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
   /// <summary>
   /// A B-Representation for solid modeling.
   /// </summary>
   public interface IBrep : IGeometry, IAttributedPersistable, IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable, IGeometryID
   {
      /// <summary>
      /// The infinite region is the unbounded space outside every closed shell.
      /// </summary>
      IEnumerable<IRegion> Regions { get; }
      IRegion InfiniteRegion { get; }
      IEnumerable<IShell> Shells { get; }
      IEnumerable<IFace> Faces { get; }
      IEnumerable<ILoop> Loops { get; }
      IEnumerable<IEdge> Edges { get; }
      IEnumerable<IVertex> Vertices { get; }
      IEnumerable<ISurface> Surfaces { get; }
      IEnumerable<ICurve> Curves { get; }
      IEnumerable<TrimCurve> TrimCurves { get; }
      Extent3d Extents { get; }

      /// <summary>
      /// Add a copy of another Brep object to this existing Brep object.
      /// </summary>
      /// <param name="brep">Brep to be added.</param>
      void Append( IBrep brep );

      /// <summary>
      /// The Add and New methods return zero-based indices that later calls use to refer to the
      /// created item.
      /// </summary>
      int AddSurface( ISurface surface );
      int AddCurve( ICurve curve );
      int AddTrimCurve( TrimCurve curve );

      /// <summary>
      /// Only one region should be created with isInfinite set, so that InfiniteRegion is
      /// unambiguous.
      /// </summary>
      int NewRegion( bool isInfinite );

      /// <summary>
      /// Create a new shell associated with the specified region.
      /// </summary>
      /// <param name="regionIndex">Zero-based index of the region containing the shell.</param>
      /// <returns>Zero-based index of the new shell.</returns>
      int NewShell( int regionIndex );

      /// <summary>
      /// Create a new bounded face associate with the specified surface.
      /// </summary>
      /// <param name="surfaceIndex">Zero-based index of the associated surface.</param>
      /// <param name="extent">Extent of surface.</param>
      /// <returns>Zero-based index into face of the new face.</returns>
      int NewFace( int surfaceIndex, IExtent2d extent );

      /// <summary>
      /// Build order follows the index dependencies: surfaces and curves first, then regions,
      /// shells, faces, loops, edges and vertices, then the Add methods that link them.
      /// </summary>
      int NewLoop( int faceIndex );
      int NewEdge( int curveIndex, IExtent1d extent );
      int NewVertex( Point3DVal point );

      /// <summary>
      /// Add an existing face to an existing shell.
      /// </summary>
      /// <param name="shellIndex">Zero-based index of the shell that the face is to be added.</param>
      /// <param name="faceIndex">Zero-based index of the face being added.</param>
      int AddFaceToShell( int shellIndex, int faceIndex, bool normalIsReversed );
      /// <summary>
      /// faceUseIndex selects which use of the face receives the loop, so the face must already be
      /// in a shell.
      /// </summary>
      int AddLoopToFace( int faceIndex, int faceUseIndex, int loopIndex, bool normalIsReversed );
      /// <summary>
      /// trimCurveIndex refers to a curve added with AddTrimCurve, giving the edge's curve for this
      /// loop use.
      /// </summary>
      int AddEdgeToLoop( int loopIndex, int loopUseIndex, int edgeIndex, int trimCurveIndex );
      int AddVertexToEdge( int edgeIndex, int edgeUseIndex, int vertexIndex );

      /// <summary>
      /// Returns false when meshing fails, and the out value should not be relied on then.
      /// </summary>
      bool CreateMeshes( out IList<IMesh> meshes );
      bool CreateConsolidatedMesh( out IMesh mesh );

      void Destroy();

      /// <summary>
      /// Create a face from a specified surface.
      /// </summary>
      /// <param name="surface">Surface to be employed to create the face.</param>
      /// <returns>Face created, a null face if failure.</returns>
      IFace CreateFaceFromSurface( ISurface surface );

      /// <summary>
      /// Create an edge from a specified curve.
      /// </summary>
      /// <param name="curve">Curve to be used in the creation of the edge.</param>
      /// <returns>Edge created, null if unsuccessful.</returns>
      IEdge CreateEdgeFromCurve( ICurve curve );

      /// <summary>
      /// Closed intersection curves are joined into contours within joinTol, and open curves are
      /// returned through nonClosedCurves.
      /// </summary>
      IList<IContour> ComputePlanarContours( IPlane sectionPlane, double? joinTol, out IList<ICurve> nonClosedCurves );
   }
}
