using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the API from which physical-realizable and numerical-idealized representations
    /// of Bilgekeel should be created. 
    /// </summary>
    public interface IBilgeKeel : IComponent
    {
        /// <summary>
        /// Pairs of a point and its normal along the keel.
        /// </summary>
        System.Collections.Generic.IEnumerable<FenleLio.Math.PersistableTuple<FenleLio.Geometry.Point3DVal, FenleLio.Geometry.Vector3DVal>> Normals { get; }

        /// <summary>
        /// Total length of the keel.
        /// </summary>
        double Length { get;
        }

        /// <summary>
        /// The width of the bilge keel at a longitudinal location.
        /// </summary>
        /// <param name="xLoc">The <i>x</i>-location.</param>
        double WidthAtX(double xLoc);

        /// <summary>
        /// The width of the bilge keel at a fraction of its length.
        /// </summary>
        /// <param name="sFrac">The fraction of the length.</param>
        double WidthAtS(double sFrac);

        /// <summary>
        /// The average width of the bilge keel.
        /// </summary>
        double AverageWidth { get; }

        /// <summary>
        /// The angle of the bilge keel at a longitudinal location.
        /// </summary>
        /// <param name="xLoc">The <i>x</i>-location.</param>
        double AngleAtX(double xLoc);

        /// <summary>
        /// The angle of the bilge keel at a fraction of its length.
        /// </summary>
        /// <param name="sFrac">The fraction of the length.</param>
        double AngleAtS(double sFrac);

        /// <summary>
        /// The forward end of the trace.
        /// </summary>
        Point3DVal ForwardPoint { get; }

        /// <summary>
        /// The aft end of the trace.
        /// </summary>
        Point3DVal AftPoint { get; }

        /// <summary>
        /// The polygonal segments defining a trace line along the <i>x</i>-Axis.
        /// </summary>
        System.Collections.Generic.ICollection<PersistableTuple<Point3DVal, double, double>> Trace { get; }


        /// <summary>
        /// Assigns the list of trace points and widths to be used to create the bilge keel.
        /// Angles here are in degrees.
        /// </summary>
        /// <param name="points">The trace points.</param>
        /// <param name="angles">The trace angles.</param>
        /// <param name="widths">The widths at each corresponding trace point.</param>
        void SetTrace(ICollection<Point3DVal> points, ICollection<double> angles, ICollection<double> widths);
        
        /// <summary>
        /// Another way to set up the bilge keel.
        /// </summary>
        /// <param name="length">Length of the bilge keel.</param>
        /// <param name="width">Width of the bilge keel.</param>
        void SetTrace(double length, double width, IAxis2Placement bkPlacement = null);

        /// <summary>
        /// Another way to set up the bilge keel.
        /// </summary>
        /// <param name="length">Length of the bilge keel.</param>
        /// <param name="width">Width of the bilge keel.</param>
        void SetTrace(double length, double width, IHull hull, IAxis2Placement bkPlacement, IAxis2Placement bkToHull);

        /// <summary>
        /// Creates the idealized mesh for use in hydrodynamics based on user-provided specifications.
        /// </summary>
        /// <param name="hull">A hull with which the bilge keel is being placed for reference surface.</param>
        /// <param name="bkToHull">Is the placement where the bilge keel is mounted to the hull.</param>
        /// <param name="xLocations">The locations where the girth contours discretizing the bilge keel.</param>
        /// <param name="deltaGirth">The distance between adjacent girths.</param>
        /// <param name="nGirths">The number of girths to discretize the bilge keel.</param>
        /// <returns></returns>
        BilgeKeelDiscretization CreateDiscreteRepresentation(IHull hull, IAxis2Placement bkToHull, IList<double> xLocations, double deltaGirth, int nGirths, out BilgeKeelDiscretization idealizedMesh);
    }
}
