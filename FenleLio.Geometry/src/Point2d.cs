/*
 * A mutable two-dimensional point wrapping a Point2DVal. It also serves as a B-spline control
 * point through IControlPoint and is stored as separate X and Y values when serialized. Every
 * change replaces the whole wrapped value.
 */
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
   [System.ComponentModel.TypeConverter( typeof( Point2dConverter ) )]
   public class Point2d : GeometryImpl, IPoint2d, IControlPoint<Point2d>
   {
      private Point2DVal _value;

      public Point2d()
      {
      }

      public Point2d( double x, double y )
      {
         _value = new Point2DVal( x, y );
      }

      public Point2d( IPoint2d point )
      {
         if( point == null )
            throw new System.ArgumentNullException( "point" );

         _value = new Point2DVal( point );
      }

      public Point2d( IVector2d vector )
      {
         if( vector == null )
            throw new System.ArgumentNullException( "vector" );

         _value = new Point2DVal( vector.X, vector.Y );
      }

      public Point2d( Vector2DVal vector )
      {
         _value = new Point2DVal( vector.X, vector.Y );
      }

      public Point2d( Point2DVal pointVal )
      {
         _value = pointVal;
      }

      #region IPoint2d Members

      public double X
      {
         get { return _value.X; }
         // Setting the coordinate it already holds leaves _value untouched.
         set
         {
            if( value != _value.X )
            {
               _value = new Point2DVal( value, _value.Y );
            }
         }
      }

      public double Y
      {
         get { return _value.Y; }
         set
         {
            if( value != _value.Y )
            {
               _value = new Point2DVal( _value.X, value );
            }
         }
      }

      /// <summary>
      /// Gives the vector from other to this point.
      /// </summary>
      public IVector2d Subtract( IPoint2d other )
      {
         if( other == null )
            throw new System.ArgumentNullException( "other" );

         return new Vector2d( _value.X - other.Value.X, _value.Y - other.Value.Y );
      }

      public IVector2d ToVectorFromOrigin()
      {
         return new Vector2d( this );
      }

      #endregion

      #region IStructurallyEquatable Members

      [System.ComponentModel.Browsable( false )]
      public Point2DVal Value
      {
         get { return _value; }
         set
         {
            _value = value;
         }
      }

      /// <summary>
      /// Euclidean length of the difference; (0,0) to (3,4) gives 5.
      /// </summary>
      public double DistanceTo( IPoint2d other )
      {
         if( other == null )
            throw new System.ArgumentNullException( "other" );

         return ( _value - other.Value ).Length;
      }

      #endregion

      #region IPlaceable Members

      public override void Place( IAxis2Placement axis2Placement )
      {
         throw new System.NotImplementedException( "The method or operation is not implemented." );
      }

      #endregion

      #region ITransformable Members

      public override void Transform( ITransformation transformation )
      {
         throw new System.NotImplementedException( "The method or operation is not implemented." );
      }

      #endregion

      #region IPlaceableGeometry Members

      public override IGeometry GetPlacedGeometry( IAxis2Placement axis2Placement )
      {
         throw new System.NotImplementedException( "The method or operation is not implemented." );
      }

      #endregion

      #region ITransformableGeometry Members

      public override IGeometry GetTransformedGeometry( ITransformation transformation )
      {
         throw new System.NotImplementedException( "The method or operation is not implemented." );
      }

      #endregion

      #region IControlPoint<Point2d> members

      /// <summary>
      /// Scales about the origin into a new point; this point is not changed.
      /// </summary>
      Point2d IControlPoint<Point2d>.ScalarMultiply( double scale )
      {
         return new Point2d( _value.X * scale, _value.Y * scale );
      }

      /// <summary>
      /// Adds coordinates component-wise into a new point, as spline evaluation needs for weighted
      /// sums.
      /// </summary>
      Point2d IControlPoint<Point2d>.Add( Point2d other )
      {
         return new Point2d( X + other.X, Y + other.Y );
      }

      IList<double> IControlPoint<Point2d>.GetRangeValues()
      {
         return _value.GetRangeValues();
      }

      /// <summary>
      /// Builds a new point from the range values; this instance stays as it was.
      /// </summary>
      Point2d IControlPoint<Point2d>.SetRangeValues( IList<double> range )
      {
         return new Point2d( _value.SetRangeValues( range ) );
      }

      #endregion

      /// <summary>
      /// Both X and Y must be read; if either is missing, _value keeps its prior value. Because of
      /// the short-circuit, Y is not read when X fails.
      /// </summary>
      public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
      {
         base.DeserializeSimpleTypeMembers( reader );
         double x, y;
         if( reader.ReadValue( "X", out x ) &&
            reader.ReadValue( "Y", out y ) )
         {
            _value = new Point2DVal( x, y );
         }
      }

      /// <summary>
      /// Writes the same keys the reader expects, so a written point reads back unchanged.
      /// </summary>
      public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
      {
         base.SerializeSimpleTypeMembers( writer );
         writer.WriteValue( "X", _value.X );
         writer.WriteValue( "Y", _value.Y );
      }
   }
}
