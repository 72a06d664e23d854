/*
 * Interfaces for the elements of a boundary representation, from regions down to vertices, each
 * with a settable back-reference to its owning IBrep. Shared elements (face, loop, edge, vertex)
 * are linked to their parents through "use" objects, so one element can appear in several places:
 * shell, face use, loop use, edge use, vertex use. All ten element types declare
 * ResolveReferences.
 */
using System;

using System.Collections.Generic;

using FenleLio.Framework;

using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
   public interface ITopology : IAttributedPersistable, IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
   {
      int Index { get; }
      IBrep Brep { get; set; }
   }

   public interface IRegion : ITopology, IAreaProperties, IVolumeProperties
   {
      void ResolveReferences();
      IList<IShell> Shells { get; }
      bool IsInfiniteRegion { get; }
      IMesh CreateMesh();
      Extent3d Extents { get; }
   }

   public interface IShell : ITopology
   {
      IList<IFaceUse> FaceUses { get; }
      IRegion Region { get; set; }
      void ResolveReferences();
   }

   public interface IFace : ITopology
   {
      void ResolveReferences();
      ISurface Surface { get; set; }
      IList<IFaceUse> FaceUses { get; }
      IExtent2d Extent { get; set; }
      IMesh CreateMesh();
   }

   /// <summary>
   /// Places a shared face in one shell; NormalIsReversed matches the flag passed to
   /// IBrep.AddFaceToShell.
   /// </summary>
   public interface IFaceUse : ITopology
   {
      void ResolveReferences();
      IList<ILoopUse> LoopUses { get; }
      IFace Face { get; set; }
      IShell Shell { get; set; }
      bool NormalIsReversed { get; }
   }

   public interface ILoop : ITopology
   {
      IFace Face { get; }
      void ResolveReferences();
      IList<ILoopUse> LoopUses { get; }
   }

   /// <summary>
   /// Shell has no setter here, unlike Loop and FaceUse.
   /// </summary>
   public interface ILoopUse : ITopology
   {
      void ResolveReferences();
      IList<IEdgeUse> EdgeUses { get; }
      ILoop Loop { get; set; }
      IFaceUse FaceUse { get; set; }
      bool NormalIsReversed { get; }
      IShell Shell { get; }
   }

   public interface IEdge : ITopology
   {
      void ResolveReferences();
      IList<IEdgeUse> EdgeUses { get; }
      ICurve Curve { get; set; }
      IExtent1d Extent { get; set; }
      IPolyline CreateMesh();
   }

   /// <summary>
   /// Curve is a TrimCurve, matching the trimCurveIndex given to IBrep.AddEdgeToLoop, while the
   /// shared edge holds an ICurve.
   /// </summary>
   public interface IEdgeUse : ITopology
   {
      IList<IVertexUse> VertexUses { get; }
      TrimCurve Curve { get; set; }
      IEdge Edge { get; set; }
      ILoopUse LoopUse { get; set; }
      IShell Shell { get; }
      void ResolveReferences();
   }

   public interface IVertex : ITopology
   {
      void ResolveReferences();
      IList<IVertexUse> VertexUses { get; }
      Point3DVal Point { get; set; }
   }

   /// <summary>
   /// Attaches a shared vertex to one edge use, as IBrep.AddVertexToEdge does by index.
   /// </summary>
   public interface IVertexUse : ITopology
   {
      IVertex Vertex { get; set; }
      IEdgeUse EdgeUse { get; set; }
      IShell Shell { get; }
      void ResolveReferences();
   }
}
