/*
 * Spans a plane with three metapoles and maps other poles into that plane's two-dimensional
 * coordinates. SetupFrameAndDomain builds a frame from the first point and the two edges leaving
 * it, then expresses all three points in frame coordinates to form a triangular domain.
 * ProjectPoleOntoDomain drops a pole onto the plane, returning its in-plane coordinates and its
 * height as a world offset.
 */
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
   public class PlanarMetapoleString : MetapoleCollectionBase
   {
      public PlanarMetapoleString()
         : base()
      {
      }

      public PlanarMetapoleString( HPoint ptA, HPoint ptB, HPoint ptC )
         : base( new HPoint[] { ptA, ptB, ptC } )
      {
      }

      protected override void SetupFrameAndDomain()
      {
         Point3DVal ptA = HPointConverter.ToPoint3DVal( _metapoles[0] );
         Vector3DVal vecSpan1 = HPointConverter.ToVector3DVal( _metapoles[1] - _metapoles[0] );
         Vector3DVal vecSpan2 = HPointConverter.ToVector3DVal( _metapoles[2] - _metapoles[0] );
         // Zero-length or parallel edges span no plane, so the frame is cleared and the domain is
         // not rebuilt.
         if( vecSpan1.Length < MathUtil.EffZero ||
             vecSpan2.Length < MathUtil.EffZero ||
             Vector3DVal.AreParallel( vecSpan1, vecSpan2 ) )
         {
            _frame = null;
            return;
         }
         _frame = new Axis2Placement( ptA, vecSpan1, vecSpan2 );

         // The frame's inverse takes world points into frame coordinates, where z is the height
         // off the plane.
         AffineMatrix3DVal frameToWorld = _frame.Value.Inverse;
         List<HPoint> domainPts = new List<HPoint>( 3 );
         for( int i = 0; i < 3; i++ )
         {
            Point3DVal point = HPointConverter.ToPoint3DVal( _metapoles[i] ) * frameToWorld;
            domainPts.Add( HPoint.New2D( point.X, point.Y, 1.0 ) );
         }
         _domain = new Domain<HPoint>( domainPts );
      }

      protected override HPoint ProjectPoleOntoDomain( HPoint polePt, out HPoint offset )
      {
         AffineMatrix3DVal frameToWorld = _frame.Value.Inverse;
         Point3DVal point = HPointConverter.ToPoint3DVal( polePt ) * frameToWorld;
         // The z part is turned back into a world vector, so the pole equals the projected point
         // plus offset.
         offset = HPointConverter.FromVector3DVal( new Vector3DVal( 0.0, 0.0, point.Z ) * _frame.Value );
         return HPoint.New2D( point.X, point.Y, 1.0 );
      }
   }
}
