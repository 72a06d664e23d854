using System.Collections.Generic;
using OpenTK;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d.RenderNodes.Geometry
{
    /// <summary>
    /// Rectangular box with its sides along the local axes, centred on the local origin.
    /// </summary>
    public class Cube3d : Mesh3d
    {
        /// <summary>
        /// A box xLength by yLength by zLength; its local Z axis is turned onto direction (a zero
        /// direction leaves it unturned) and its centre is put at endPoint.
        /// </summary>
        public Cube3d(Vector3 endPoint, Vector3 direction, float xLength, float yLength, float zLength)
            : base(CreateBox(xLength, yLength, zLength))
        {
            Transformation = TransformationFromPointAndRotation(Vector3.UnitZ, endPoint, direction);
        }

        /// <summary>
        /// Eight corners and six quadrilateral faces, each face listed counter-clockwise seen from
        /// outside.
        /// </summary>
        private static IMesh CreateBox(double x, double y, double z)
        {
            var corners = new List<Point3DVal>();
            for (int k = 0; k != 2; k++)
                for (int j = 0; j != 2; j++)
                    for (int i = 0; i != 2; i++)
                        corners.Add(new Point3DVal((i - 0.5) * x, (j - 0.5) * y, (k - 0.5) * z));
            // Corner index = i + 2 j + 4 k.
            var faces = new List<IList<int>>
            {
                new List<int> { 0, 2, 3, 1 },
                new List<int> { 4, 5, 7, 6 },
                new List<int> { 0, 1, 5, 4 },
                new List<int> { 2, 6, 7, 3 },
                new List<int> { 0, 4, 6, 2 },
                new List<int> { 1, 3, 7, 5 },
            };
            return new Mesh(corners, faces);
        }
    }
}
