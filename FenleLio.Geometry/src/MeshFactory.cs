namespace FenleLio.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenleLio.Framework;

    /// <summary>
    /// A class responsible for creating different built in mesh structures (e.g., cylinders, spheres, etc.)
    /// </summary>
    public static class MeshFactory
    {
        /// <summary>
        /// Generates a planar mesh with X divisions in the X-direction and Y divisions in the Y-direction.
        /// </summary>
        /// <param name="length">The length of the plane in the X-direction.</param>
        /// <param name="width">The width of the plane in the Y-direction.</param>
        /// <param name="xDiv">The number of divisions in the X direction.</param>
        /// <param name="yDiv">The number of divisions in the Y direction.</param>
        /// <returns>A newly created Mesh instance with the specified parameters.</returns>
        public static Mesh BoundedPlane(double length, double width, int xDiv, int yDiv)
        {
            var mesh = new Mesh();
            // xDiv and yDiv must be non-zero; with integer zero this becomes a floating-point
            // division, giving infinities or NaN rather than an exception.
            var doubleXDivision = length / xDiv;
            var doubleYDivision = width / yDiv;

            // The plane is centred on the origin and spans from -length/2 to +length/2.
            var xOffset = length / 2;
            var yOffset = width / 2;

            // Create the points
            var points = new List<Point3DVal>();
            // Points are stored with X outer and Y inner, so point (i, j) sits at index
            // i*(yDiv+1)+j.
            for (int i = 0; i < xDiv + 1; i++)
            {
                for (int j = 0; j < yDiv + 1; j++)
                {
                    var p = new Point3DVal((-xOffset) + (i * doubleXDivision), (-yOffset) + (j * doubleYDivision), 0.0);
                    points.Add(p);
                }
            }

            // Create the faces
            var faces = new List<IList<int>>();
            int additionalOffset = 0;
            // There is one quad per cell. Because each column of points holds yDiv+1 entries, the
            // face counter must skip one index at each column change.
            for (int i = 0; i < xDiv * yDiv; i++)       // Walk along in the X direction
            {
                int index = i;
                // The first cell of each column adds the running column count. For yDiv = 2, i =
                // 0, 1, 2, 3 gives base indices 0, 1, 3, 4.
                if (index % yDiv == 0)                  // Is this an edge?
                {
                    index += additionalOffset++;        // Yes, index needs to be incremented
                }
                else
                {
                    index += additionalOffset - 1;      // No, take it back a little.
                }

                // This is the matching point in the next column (+yDiv+1); index3 is its Y
                // neighbour, and index4 is the Y neighbour in the same column.
                var index2 = index + yDiv + 1;
                var index3 = index + yDiv + 2;
                var index4 = index + 1;

                faces.Add(new List<int>(new int[] { index, index2, index3, index4 }));
            }

            return new Mesh(points, faces);
        }

        /// <summary>
        /// Generates a bounded Rectangular plane.
        /// </summary>
        /// <param name="length">The intended length.</param>
        /// <param name="width">The intended width.</param>
        /// <param name="xDiv">The number of divisions along the X axis.</param>
        /// <param name="yDiv">The number of divisions along the Y axis.</param>
        /// <returns>A newly created RectangularMesh instance.</returns>
        public static RectangularMesh RectangularBoundedPlane(double length, double width, int xDiv, int yDiv)
        {
            double doubleXDivision = length / xDiv;
            double doubleYDivision = width / yDiv;

            var xOffset = length / 2;
            var yOffset = width / 2;

            // The array is indexed [row j along Y, column i along X], the reverse of the loop
            // order.
            var vertices = new Point3DVal[yDiv + 1, xDiv + 1]; // Create the points
            for (int i = 0; i < xDiv + 1; i++)
            {
                for (int j = 0; j < yDiv + 1; j++)
                {
                    vertices[j, i] = new Point3DVal((-xOffset) + (i * doubleXDivision), (-yOffset) + (j * doubleYDivision), 0.0);
                }
            }

            return new RectangularMesh(vertices);
        }

        /// <summary>
        /// Generates a new mesh instance that appears to be a Circle with the given radius and number of faces.
        /// </summary>
        /// <param name="radius">The radius of the circle.</param>
        /// <param name="numberFaces">The number of faces in the circle.</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static Mesh Circle(double radius, int numberFaces)
        {
            var mesh = new Mesh();
            var numberVertsPlus1 = numberFaces + 1;
            // Vertex 0 must be the centre, since every face below starts from index 0.
            mesh.AddVertex(new Point3DVal());            // Center point is 0
            var divisionAngle = 360.0 / numberFaces;

            for (int i = 1; i < numberVertsPlus1; i++)
            {
                // The ring lies in the Y-Z plane, with X = 0; the first rim point sits on +Z.
                var v = new Point3DVal(0, radius * Math.Sin(MathUtil.DegreesToRadians(divisionAngle * (i - 1))), radius * Math.Cos(MathUtil.DegreesToRadians(divisionAngle * (i - 1))));
                mesh.AddVertex(v);
            }

            for (int i = 0; i < numberFaces; i++) // Each face is a triangle... if one of these faces gets broken by a different algorithm downstream, that's not very nice.
            {
                IList<int> indices = new List<int>();

                indices.Add(0);         // Add the point at the origin of the face

                // And the two points along the circumference
                indices.Add(1 + i);
                // The last face wraps back to rim vertex 1 to close the fan. For numberFaces = 4
                // that face is (0, 4, 1).
                if (2 + i > numberVertsPlus1 - 1)
                {
                    indices.Add(1);
                }
                else
                {
                    indices.Add(2 + i);
                }

                mesh.AddFaceList(indices);
            }

            return mesh;
        }

        /// <summary>
        /// Generates a new mesh instance that appears to be a Square with the given dimensions... in the X-Y plane with one vertex at (0,0,0)
        /// </summary>
        /// <param name="width">The width of the square.</param>
        /// <param name="height">The height of the square.</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static Mesh Square(double width, double height)
        {
            var mesh = new Mesh();

            // The vertices run counter-clockwise when viewed from +Z, so with positive width and
            // height the face normal points along +Z.
            mesh.AddVertex(new Point3DVal(0, 0, 0));
            mesh.AddVertex(new Point3DVal(width, 0, 0));
            mesh.AddVertex(new Point3DVal(width, height, 0));
            mesh.AddVertex(new Point3DVal(0, height, 0));

            IList<int> indices = new List<int>();
            indices.Add(0);
            indices.Add(1);
            indices.Add(2);
            indices.Add(3);

            mesh.AddFaceList(indices);

            return mesh;
        }

        /// <summary>
        /// Creates a sphere of the given radius and composed of the specified number of divisions.
        /// </summary>
        /// <param name="radius">The radius of the sphere relative to the 0 point in the sphere.</param>
        /// <param name="numberDivisions">The number of divisions for the mesh (the higher this number, the more accurate/more faces/higher polygon count).</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static Mesh Sphere(float radius, int numberDivisions)
        {
            // First we need to do a longitudinal sweep starting out a 0 and sweeping to pi.
            // Begin by defining all the points
            var pointLayers = new List<IList<Point3DVal>>();
            for (int n = 0; n < numberDivisions + 1; n++)
            { 
                // phi runs from 0 to pi in numberDivisions steps, which gives numberDivisions+1
                // rings including both ends.
                var phi = (n * Math.PI) / (numberDivisions);
                var zValue = Math.Sin(phi) * radius;
                var r = Math.Cos(phi) * radius;

                // Lift takes height first, so r (the cosine term) is used as the Z height and
                // zValue (the sine term) as the ring radius. The first and last rings therefore
                // collapse to single repeated points at ±radius.
                var layer = Lift(r, zValue, numberDivisions);   // Layer is the horizontal plane to slice through the lifted sine of the layer 
                pointLayers.Add(layer);
            }

            // Each ring contributes numberDivisions points, so ring n starts at index
            // n*numberDivisions.
            var pointCollection = new List<Point3DVal>();       // Collect all the points in 3d space where each index is the point location (we could do this in the first loop, but this is easier)
            foreach (var list in pointLayers)
            {
                foreach (var p in list)
                {
                    pointCollection.Add(p);
                }
            }

            var faceIndexCollection = new List<IList<int>>(); // Collect all the faces in the mesh shell face collection
            // There are numberDivisions faces between each pair of adjacent rings; index2 is the
            // same position on the next ring.
            for (int i = 0; i < numberDivisions * numberDivisions; i++)
            {
                var index = i;
                var index2 = index + numberDivisions;
                var index3 = index + numberDivisions + 1;
                // This wraps to the first point of the ring when the next point would cross into
                // the following ring. For 4 divisions and i = 3: index3 = 8 becomes 4, and index4
                // = 4 becomes 0.
                if (index3 % numberDivisions == 0)
                {
                    index3 = index3 - numberDivisions;
                }

                var index4 = index + 1;
                if (index4 % numberDivisions == 0)
                {
                    index4 = index4 - numberDivisions;
                }

                faceIndexCollection.Add(new List<int>(new int[] { index, index2, index3, index4 }));
            }

            return new Mesh(pointCollection, faceIndexCollection);
        }

        /// <summary>
        /// Lifts the sin wave by its given height, and given number of divisions. This is used to generate 
        /// a set of points to revolve around the z axis to create a sphere.
        /// </summary>
        /// <param name="height">height in the z axis at which we want to create a circle in the x,y plane.</param>
        /// <param name="radius">radius of the circle in the x,y plane at height.</param>
        /// <param name="numberDivisions">number of divisions to break the circle up into.</param>
        /// <returns>list of points in the x,y plane for the specified height.</returns>
        private static IList<Point3DVal> Lift(double height, double radius, int numberDivisions)
        {
            var p = new List<Point3DVal>();

            // The upper bound is exclusive, so the 2π point is not repeated; callers wrap indices
            // to close the ring.
            for (int i = 0; i < numberDivisions; i++)
            {
                var phi = (i * 2 * Math.PI) / (numberDivisions);       // We have a total of 2Pi to get from 0 to 360... allowing us to break that circle up into numberDivisions
                var x = Math.Cos(phi) * radius;
                var y = Math.Sin(phi) * radius;

                p.Add(new Point3DVal(x, y, height));
            }

            return p;
        }

        /// <summary>
        /// Generates a new mesh instance that appears to be a Cylinder with the given dimensions.
        /// </summary>
        /// <param name="length">The length of the cylinder.</param>
        /// <param name="radius">The radius of the cylinder.</param>
        /// <param name="numberDivisions">Number of divisions (splits) that should be performed around the cuylinder's circumference, the more divisions there are, the smoother the circumference of the cylinder.</param>
        /// <param name="flipNormal">When true, the face normals facet outward, when false, they facet inward.</param>
        /// <param name="includeCaps">Indicates whether or not the caps of the cylinder should be added (defaults to true).</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static Mesh Cylinder(float length, float radius, int numberDivisions, bool flipNormal = false, bool includeCaps = true)
        {
            var points = new List<Point3DVal>();

            // Points alternate bottom and top: angle i gives 2i at -length/2 and 2i+1 at
            // +length/2.
            for (int i = 0; i < numberDivisions; i++)
            {
                // This corresponds to a length in x,y of a circle's normal
                var phi = (i * 2 * Math.PI) / (numberDivisions);
                var t1_x = Math.Cos(phi) * radius;
                var t1_y = Math.Sin(phi) * radius;

                var p1 = new Point3DVal(t1_x, t1_y, -length / 2);    // Set the length such that it is "centered" about the Axis2Placement
                var p2 = new Point3DVal(t1_x, t1_y, length / 2);

                points.Add(p1);
                points.Add(p2);
            }

            // Add centroids of caps for triangle end caps for the cylinder.
            int capIndex1 = points.Count;
            if (includeCaps)
            {
                points.Add(new Point3DVal(0, 0, -length / 2));
            }

            int capIndex2 = points.Count;
            if (includeCaps)
            {
                points.Add(new Point3DVal(0, 0, length / 2));
            }

            var idxsFaces = new List<IList<int>>();
            for (int j = 0; j < numberDivisions; j++)
            {
                // This is the relative offset and really, all it says is take the points on the length ends to create a triangle to the axis, then a quadrilateral between the circumferential ends
                int relativeOffset = 0;
                var i = 2 * j;
                // The modulo wraps the last segment back to points 0 and 1. For 4 divisions and j
                // = 3: 6+2 gives 0, and 6+3 gives 1.
                var offset_bot_i_1 = (i + 2 + relativeOffset) % (2 * numberDivisions);
                var offset_bot_i_2 = (i + 3 + relativeOffset) % (2 * numberDivisions);

                var offset_top_i = i + 1;

                if (includeCaps)
                {
                    // flipNormal reverses the winding of every face, which flips its normal.
                    if (flipNormal)
                    {
                        idxsFaces.Add(new List<int> { i, offset_bot_i_1, capIndex1 });
                    }
                    else
                    {
                        idxsFaces.Add(new List<int> { capIndex1, offset_bot_i_1, i });
                    }
                }

                if (flipNormal)
                {
                    // This is the non-flipped quad in reverse order.
                    idxsFaces.Add(new List<int> { (offset_top_i), (offset_bot_i_2), (offset_bot_i_1), i });
                }
                else
                {
                    idxsFaces.Add(new List<int> { i, offset_bot_i_1, offset_bot_i_2, (offset_top_i) });
                }

                if (includeCaps)
                {
                    if (flipNormal)
                    {
                        idxsFaces.Add(new List<int> { offset_bot_i_2, (offset_top_i), capIndex2 });
                    }
                    else
                    {
                        idxsFaces.Add(new List<int> { capIndex2, (offset_top_i), offset_bot_i_2 });
                    }
                }
            }

            return new Mesh(points, idxsFaces);
        }

        /// <summary>
        /// Since the cylinder is closed from +z length/2 to -z length/2, we loft the circle -length/2 through length/2 to create the cylindrical shape.
        /// </summary>
        /// <param name="length">The length of the cylinder.</param>
        /// <param name="radius1">The radius of the cylinder on the length = -length/2 end.</param>
        /// <param name="radius2">The radius of the cylinder on the length = +length/2 end.</param>
        /// <param name="numberDivisions">Number of divisions (splits) that should be performed around the cylinder's circumference, the more divisions there are, the smoother the circumference of the cylinder.</param>
        /// <param name="flipNormal">When true, the face normals facet outward, when false, they facet inward.</param>
        /// <param name="includeCaps">Indicates whether or not the caps of the cylinder should be added (defaults to true).</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static Mesh Cylinder(float length, float radius1, float radius2, int numberDivisions, bool flipNormal = false, bool includeCaps = true)
        {
            var points = new List<Point3DVal>();

            // We could probably do this a little bit more efficiently, but there are a lot of common points here, so there are hidden inefficiencies due to the point.
            for (int i = 0; i < numberDivisions; i++)
            {
                // This corresponds to a length in x,y of a circle's normal.
                var phi = (i * 2 * Math.PI) / (numberDivisions);

                // Consider the end of the cylinder along -length where the radius is set to radius 1.
                var t1_x = Math.Cos(phi) * radius1;
                // Using separate radii for each end lets this make a truncated cone; radius 0 at
                // one end gives a cone whose apex points all coincide.
                var t1_y = Math.Sin(phi) * radius1;

                // Consider the end of the cylinder along +length where the radius is set to radius 2.
                var t2_x = Math.Cos(phi) * radius2;
                var t2_y = Math.Sin(phi) * radius2;

                var p1 = new Point3DVal(t1_x, t1_y, -length / 2);    // Set the length such that it is "centered" about the Axis2Placement
                var p2 = new Point3DVal(t2_x, t2_y, length / 2);

                points.Add(p1);
                points.Add(p2);
            }

            // Add centroids of caps for triangle end caps for the cylinder.
            int capIndex1 = points.Count;
            if (includeCaps)
            {
                points.Add(new Point3DVal(0, 0, -length / 2));
            }

            int capIndex2 = points.Count;
            if (includeCaps)
            {
                points.Add(new Point3DVal(0, 0, length / 2));
            }

            var idxsFaces = new List<IList<int>>();
            for (int j = 0; j < numberDivisions; j++)
            {
                // This is the relative offset and really, all it says is take the points on the length ends to create a triangle to the axis, then a quadrilateral between the circumferential ends
                int relativeOffset = 0;

                var i = 2 * j;
                var offset_bot_i_1 = (i + 2 + relativeOffset) % (2 * numberDivisions);
                var offset_bot_i_2 = (i + 3 + relativeOffset) % (2 * numberDivisions);

                var offset_top_i = i + 1;

                if (includeCaps)
                {
                    if (flipNormal)
                    {
                        idxsFaces.Add(new List<int> { i, offset_bot_i_1, capIndex1 });
                    }
                    else
                    {
                        idxsFaces.Add(new List<int> { capIndex1, offset_bot_i_1, i });
                    }
                }

                if (flipNormal)
                {
                    idxsFaces.Add(new List<int> { (offset_top_i), (offset_bot_i_2), (offset_bot_i_1), i });
                }
                else
                {
                    idxsFaces.Add(new List<int> { i, offset_bot_i_1, offset_bot_i_2, (offset_top_i) });
                }

                if (includeCaps)
                {
                    if (flipNormal)
                    {
                        idxsFaces.Add(new List<int> { offset_bot_i_2, (offset_top_i), capIndex2 });
                    }
                    else
                    {
                        idxsFaces.Add(new List<int> { capIndex2, (offset_top_i), offset_bot_i_2 });
                    }
                }
            }

            return new Mesh(points, idxsFaces);
        }

        /// <summary>
        /// Generates a tube mesh container shape and produces a Mesh instance.
        /// </summary>
        /// <param name="length">The length of the tube.</param>
        /// <param name="id">The inner diameter of the tube.</param>
        /// <param name="od">The outer diameter of the tube.</param>
        /// <param name="numberDivisions">The number of divisions around the circumference of the tube.</param>
        /// <returns>A newly created Mesh instance.</returns>
        public static IMesh Tube(float length, float id, float od, int numberDivisions)
        {
            // Neither cylinder has caps, and the inner one is flipped so that its surface faces
            // the bore.
            var outer = MeshFactory.Cylinder(length, od / 2, numberDivisions, false, false);
            var inner = MeshFactory.Cylinder(length, id / 2, numberDivisions, true, false);
            var result = MeshUtility.MergeMeshes(new[] { outer, inner });

            // This relies on MergeMeshes appending the second mesh's vertices after the first, so
            // inner vertex k is at 2*numberDivisions + k.
            int offsetAccessor = numberDivisions * 2;
            for (int i = 0; i < numberDivisions; i++)
            {
                var index = 2 * i;
                var offset_topRight_o = (index + 0) % (2 * numberDivisions) + offsetAccessor;
                var offset_topLeft_o = (index + 2) % (2 * numberDivisions) + offsetAccessor;

                var offset_topLeft = (index + 2) % (2 * numberDivisions);

                // Create the sidewall of the tube
                result.AddFaceList(new int[] { index, offset_topRight_o, offset_topLeft_o, offset_topLeft });
                result.AddFaceList(new int[] { offset_topLeft + 1, offset_topLeft_o + 1, offset_topRight_o + 1, index + 1 });
            }

            return result;
        }

        /// <summary>
        /// Performs a cylindrical revolve mesh instance with a given center and outer radius along with an inner radius and number of divisions.
        /// </summary>
        /// <param name="outerRadius">The outer radius of the resulting washer.</param>
        /// <param name="innerRadius">The inner radius of the resulting washer.</param>
        /// <param name="numberDivisions">The number of subtending faces to create in the revolve.</param>
        /// <returns>A newly cerated Mesh instance.</returns>
        public static Mesh Washer(float outerRadius, float innerRadius, int numberDivisions)
        {
            var mesh = new Mesh();
            var outerPoints = GenerateCirclePoints(outerRadius, numberDivisions);
            var innerPoints = GenerateCirclePoints(innerRadius, numberDivisions);

            foreach (var o in outerPoints)
            {
                mesh.AddVertex(o);
            }

            foreach (var i in innerPoints)
            {
                mesh.AddVertex(i);
            }

            // Outer points take indices 0..n-1 and inner points take n..2n-1, matching the order
            // in which they were added.
            int offset = numberDivisions;
            for (int i = 0; i < numberDivisions; i++)
            {
                var index = i;
                // Each quad goes from outer i to inner i, then to inner i+1 and outer i+1,
                // wrapping at n.
                var offset_i = (i + 0) % numberDivisions + offset;

                var offset_o_n = (i + 1) % numberDivisions;
                var offset_i_n = (i + 1) % numberDivisions + offset;

                mesh.AddFaceList(new int[] { index, offset_i, offset_i_n, offset_o_n });
            }

            return mesh;
        }

        /// <summary>
        /// Determines a set of points at each angle around a circle radially apart by numberDivision points.
        /// </summary>
        /// <param name="outerRadius">The radius from the origin at which each point is created.</param>
        /// <param name="numberDivisions">The number of points to create (the radial distance between points will be 360 / numberDivisions).</param>
        /// <returns>A list of Point3DVal instances containing the points in a circle of radius outerRadius.</returns>
        private static IList<Point3DVal> GenerateCirclePoints(float outerRadius, int numberDivisions)
        {
            IList<Point3DVal> result = new List<Point3DVal>();
            // The ring lies in the X-Y plane at Z = 0, starting on +X.
            for (int i = 0; i < numberDivisions; i++)
            {
                var phi = (i * 2 * Math.PI) / (numberDivisions);
                var t1_x = Math.Cos(phi) * outerRadius;
                var t1_y = Math.Sin(phi) * outerRadius;

                result.Add(new Point3DVal(t1_x, t1_y, 0.0));
            }

            return result;
        }

        /// <summary>
        /// Creates a tetrahedron with a base at the origin and apex at +Z
        /// </summary>
        /// <returns>A newly created Mesh instance representing the tetrahedron.</returns>
        public static Mesh Tetrahedron()
        {
            // Right triangle has legs x and y sqrt(x^2+y^2)=H... we want x in terms of y Or x=sqrt(H^2-y^2)
            // We want the y value to be 1/3 the height, then our sqrt(H^2-H^2/9) = sqrt(8/9*H^2)
            var x_div_h = Math.Sqrt(3.0 / 4.0) / 3.0; 
            var points = new List<Point3DVal>();

            // With an edge length of 1, sqrt(6)/3 is the height of a regular tetrahedron.
            points.Add(new Point3DVal(0, 0, Math.Sqrt(6) / 3)); // Top point
            // x_div_h is one third of the base triangle's height (sqrt(3)/2 ÷ 3), so the base
            // centroid sits on the Z axis.
            points.Add(new Point3DVal(-0.5, -x_div_h, 0)); // Bot point on the left
            points.Add(new Point3DVal(0.5, -x_div_h, 0)); // Bot point on the right
            points.Add(new Point3DVal(0, 2 * x_div_h, 0)); // Bot point in the back

            var faces = new List<IList<int>>();
            faces.Add(new List<int>(new[] { 0, 1, 2 }));
            faces.Add(new List<int>(new[] { 0, 3, 1 }));
            faces.Add(new List<int>(new[] { 0, 2, 3 }));
            faces.Add(new List<int>(new[] { 1, 3, 2 }));

            return new Mesh(points, faces);
        }

        /// <summary>
        /// Creates a UnitPyramid with a base at the origin and apex at +Z and extends 1.0 in all orthogonal directions.
        /// </summary>
        /// <returns>A newly created Mesh instance representing the pyramid.</returns>
        public static Mesh UnitPyramid()
        {
            var points = new List<Point3DVal>();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    // The base corners are added with X outer and Y inner: index 0 is (0,0), 1 is
                    // (0,1), 2 is (1,0) and 3 is (1,1).
                    points.Add(new Point3DVal(i, j, 0.0));
                }
            }

            points.Add(new Point3DVal(0.5, 0.5, 1.0));          // Add the apex vertex

            var faces = new List<IList<int>>();
            faces.Add(new List<int>(new[] { 0, 1, 3, 2 }));     // Bottom quad
            faces.Add(new List<int>(new[] { 0, 4, 1 }));
            faces.Add(new List<int>(new[] { 1, 4, 3 }));
            faces.Add(new List<int>(new[] { 3, 4, 2 }));
            faces.Add(new List<int>(new[] { 2, 4, 0 }));

            return new Mesh(points, faces);
        }

        /// <summary>
        /// Creates a cube with a corner at the origin and with dimensions 1 in all directions.
        /// </summary>
        /// <returns>A newly created Mesh instance representing the cube.</returns>
        public static Mesh UnitCube()
        {
            var points = new List<Point3DVal>();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        // Index = 4i + 2j + k, so bit 2 is X, bit 1 is Y and bit 0 is Z; for
                        // example, 5 is (1,0,1).
                        points.Add(new Point3DVal(i, j, k));
                    }
                }
            }

            var faces = new List<IList<int>>();
            faces.Add(new List<int>(new[] { 0, 1, 3, 2 }));
            faces.Add(new List<int>(new[] { 1, 0, 4, 5 }));
            faces.Add(new List<int>(new[] { 0, 2, 6, 4 }));
            faces.Add(new List<int>(new[] { 4, 6, 7, 5 }));
            faces.Add(new List<int>(new[] { 2, 3, 7, 6 }));
            faces.Add(new List<int>(new[] { 1, 5, 7, 3 }));

            return new Mesh(points, faces);
        }

        /// <summary>
        /// Generates a mesh representation of the specified rectangular region in X-Y-Z space.
        /// </summary>
        /// <param name="minPoint">The corner of the region with the smallest x, y and z values.</param>
        /// <param name="maxPoint">The corner of the region with the largest x, y and z values.</param>
        /// <returns>A newly created Mesh instance representing the rectangular solid.</returns>
        public static Mesh RectangularSolid(Point3DVal minPoint, Point3DVal maxPoint)
        {
            var points = new[]
            {
                new Point3DVal(maxPoint.X, maxPoint.Y, maxPoint.Z), // 0 0 0
                new Point3DVal(minPoint.X, maxPoint.Y, maxPoint.Z), // 0 1 0
                new Point3DVal(minPoint.X, minPoint.Y, maxPoint.Z), // 0 1 1
                new Point3DVal(maxPoint.X, minPoint.Y, maxPoint.Z), // 0 0 1
                new Point3DVal(maxPoint.X, maxPoint.Y, minPoint.Z), // 1 0 0
                new Point3DVal(minPoint.X, maxPoint.Y, minPoint.Z), // 1 1 0
                new Point3DVal(minPoint.X, minPoint.Y, minPoint.Z), // 1 1 1
                new Point3DVal(maxPoint.X, minPoint.Y, minPoint.Z) // 1 0 1
            };

            // Faces follow the corner indices above: 0 to 3 is the maxZ face, 4 to 7 the minZ
            // face, and the four others join them as the side walls.
            var faces = new[]
            {
                new[] { 0, 3, 7, 4 },
                new[] { 1, 5, 6, 2 },
                new[] { 0, 4, 5, 1 },
                new[] { 2, 6, 7, 3 },
                new[] { 0, 1, 2, 3 },
                new[] { 4, 7, 6, 5 }
            };

            return new Mesh(points, faces);
        }
    }
}
