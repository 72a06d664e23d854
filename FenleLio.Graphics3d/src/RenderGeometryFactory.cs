using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Render geometry factory.
    /// 
    /// Build a Graphics3d renderable object from an input geometry.
    /// </summary>
    public static class RenderGeometryFactory
    {
        /// <summary>
        /// Construct a new Graphics3d renderable object of the specified input geometry.
        /// </summary>
        /// <param name="src">The specified input geometry.</param>
        /// <returns></returns>
        public static IRenderBase FromGeometry(IGeometry src)
        {
            if ( src is IBrep )
            {
                return new Brep3d( ( IBrep )src );
            }
            else if ( src is IMesh )
            {
                return new Mesh3d( ( IMesh )src );
            }
            else if ( src is INurbsCurve )
            {
                INurbsCurve nc = ( INurbsCurve )src;
                var cp = new List<Point3d>();
                foreach(Point3d p in nc.ControlPoints)
                {
                    // The control points are copied so the render curve does not share points with
                    // the source curve.
                    cp.Add( new Point3d( p.Value ) );
                }
                // Order is passed as degree + 1.
                return new NurbsCurve3d<Geometry.Point3d>( nc.Degree + 1, nc.KnotVector.CreateKnotList().ToArray(), cp.ToArray() );
            }
            else if ( src is IContour )
            {
                return new Polyline3d( ( IContour )src );
            }
            else if (src is IPolyline)
            {
                return new Polyline3d((IPolyline)src);
            }
            return null;
        }

        /// <summary>
        /// Construct a new Graphics3d renderable object of the specified input geometry.
        /// </summary>
        /// <param name="src">The specified input geometry.</param>
        /// <returns></returns>
        public static IRenderBase FromGeometry(ICanElsaroGeorGeometry src)
        {
            return FromGeometry( src.DefaultGeometry );
        }
    }
}
