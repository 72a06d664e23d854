using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Writes mesh data to file formats that viewers read.
    /// </summary>
    public static class MeshDataWriters
    {
        /// <summary>
        /// Export the mesh and its channels in Paraview legacy VTK unstructured grid format (ASCII).
        /// </summary>
        /// <remarks>
        /// Cells of three vertices are written as triangles, of four as quads, others as polygons.
        /// Vertex channels go under POINT_DATA and cell channels under CELL_DATA, reals first, then
        /// integers, then vectors.
        /// </remarks>
        /// <param name="fName">Output file path</param>
        /// <param name="data">The mesh and its channels</param>
        /// <param name="annotation">Title line of the file</param>
        /// <param name="format">Number format of the values</param>
        public static bool VtkUnstructuredGrid(string fName, MeshData data,
            string annotation = "Some VTK Data", string format = "G6")
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }

            var culture = CultureInfo.InvariantCulture;
            string delim = " ";
            using (var writer = new StreamWriter(fName, false))
            {
                writer.NewLine = "\n";
                writer.WriteLine("# vtk DataFile Version 2.0");
                // The title line must be a single line of at most 256 characters.
                string title = (annotation ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ');
                writer.WriteLine(title.Length > 256 ? title.Substring(0, 256) : title);
                writer.WriteLine("ASCII");
                writer.WriteLine("DATASET UNSTRUCTURED_GRID");

                writer.WriteLine("POINTS {0} double", data.VertexCount);
                foreach (var p in data.DisplayVertices)
                {
                    writer.WriteLine(p.X.ToString(format, culture) + delim + p.Y.ToString(format, culture) + delim + p.Z.ToString(format, culture));
                }

                // The size is the count of all indices plus one count per cell.
                int size = data.DisplayCells.Sum(c => c.Count + 1);
                writer.WriteLine("CELLS {0} {1}", data.CellCount, size);
                foreach (var cell in data.DisplayCells)
                {
                    writer.WriteLine(cell.Count.ToString(culture) + delim + string.Join(delim, cell.Select(i => i.ToString(culture))));
                }

                writer.WriteLine("CELL_TYPES {0}", data.CellCount);
                foreach (var cell in data.DisplayCells)
                {
                    // VTK_TRIANGLE = 5, VTK_QUAD = 9, VTK_POLYGON = 7, VTK_LINE = 3, VTK_VERTEX = 1.
                    int type = cell.Count == 3 ? 5 : cell.Count == 4 ? 9 : cell.Count == 2 ? 3 : cell.Count == 1 ? 1 : 7;
                    writer.WriteLine(type.ToString(culture));
                }

                if (data.DisplayVertexScalars.Count + data.DisplayVertexIntegers.Count + data.DisplayVertexVectors.Count > 0)
                {
                    writer.WriteLine("POINT_DATA {0}", data.VertexCount);
                    WriteChannels(writer, data.DisplayVertexScalars, data.DisplayVertexIntegers, data.DisplayVertexVectors, format, culture);
                }

                if (data.DisplayCellScalars.Count + data.DisplayCellIntegers.Count + data.DisplayCellVectors.Count > 0)
                {
                    writer.WriteLine("CELL_DATA {0}", data.CellCount);
                    WriteChannels(writer, data.DisplayCellScalars, data.DisplayCellIntegers, data.DisplayCellVectors, format, culture);
                }
            }

            return true;
        }

        /// <summary>
        /// Channel names may not hold blanks in VTK, so blanks become underscores.
        /// </summary>
        private static void WriteChannels(StreamWriter writer,
            IDictionary<string, IEnumerable<double>> scalars,
            IDictionary<string, IEnumerable<int>> integers,
            IDictionary<string, IEnumerable<Vector3DVal>> vectors,
            string format, CultureInfo culture)
        {
            foreach (var pair in scalars)
            {
                writer.WriteLine("SCALARS " + pair.Key.Replace(' ', '_') + " double 1");
                writer.WriteLine("LOOKUP_TABLE default");
                foreach (var v in pair.Value)
                {
                    writer.WriteLine(v.ToString(format, culture));
                }
            }

            foreach (var pair in integers)
            {
                writer.WriteLine("SCALARS " + pair.Key.Replace(' ', '_') + " int 1");
                writer.WriteLine("LOOKUP_TABLE default");
                foreach (var v in pair.Value)
                {
                    writer.WriteLine(v.ToString(culture));
                }
            }

            foreach (var pair in vectors)
            {
                writer.WriteLine("VECTORS " + pair.Key.Replace(' ', '_') + " double");
                foreach (var v in pair.Value)
                {
                    writer.WriteLine(v.X.ToString(format, culture) + " " + v.Y.ToString(format, culture) + " " + v.Z.ToString(format, culture));
                }
            }
        }
    }
}
