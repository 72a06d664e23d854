/*
 * A mutable 3D point with coordinate access, conversion to cylindrical and spherical form, point
 * and vector arithmetic, distance, and in-place placement or transformation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// The component model converts this point through Point3dConverter.
    /// </summary>
    [TypeConverter(typeof(Point3dConverter))]
    public interface IPoint3d : IGeometry, IEquatable<IPoint3d>
    {
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double X { get; set; }
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double Y { get; set; }
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        double Z { get; set; }
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        Point3DVal Value { get; set; }

        void SetCanonical(double x, double y, double z);
        /// <summary>
        /// Takes its coordinates from another point, as the three-double overload does from
        /// explicit values.
        /// </summary>
        void SetCanonical(IPoint3d other);

        IPointCylindrical ToCylindrical();
        IPointSpherical ToSpherical();

        // x.Subtract(y) = (x-y)
        IVector3d Subtract(IPoint3d other);
		/// <summary>
		/// Adding a vector to a point gives a point. Together with Subtract, q equals
		/// p.Add(q.Subtract(p)).
		/// </summary>
		IPoint3d Add(IVector3d other);

        // (0,0,0)+x=x
        IVector3d ToVectorFromOrigin();

        double DistanceTo(IPoint3d other);
		/// <summary>
		/// These have the same signatures as IGeometry's Place and Transform, so a single public
		/// method in an implementing class satisfies both interfaces.
		/// </summary>
		void Place(IAxis2Placement axis2Placement);
		void Transform(ITransformation transformation);

	}
}
