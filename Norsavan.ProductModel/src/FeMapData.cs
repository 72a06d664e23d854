/*
 * Writes a mesh as a fixed-width NASTRAN-style text deck. ExportMesh moves any existing file aside
 * to a .bak copy, writes a "$" comment banner, then appends the lines from MeshZone, which puts
 * all grid-point cards before all element cards. Vertices become GRID* cards numbered from 1, and
 * elements refer to them by zero-based vertex index plus one, so both lists depend on the same
 * vertex numbering.
 */
using System.Collections.Generic;
using System.IO;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public static class FeMapData
    {
        /// <summary>
        /// Exports the mesh.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="mesh">The mesh.</param>
        /// <returns>
        /// 	<c>true</c> when the mesh was written.
        /// </returns>
        public static bool ExportMesh(string fileName, IMesh mesh)
        {
            StreamWriter sw = null;
            // The existing target is renamed to the same path with a .bak extension; an older .bak
            // is deleted first because File.Move throws when the destination already exists.
            if (File.Exists(fileName))
            {
                if (File.Exists(Path.ChangeExtension(fileName, "bak")))
                {
                    File.Delete(Path.ChangeExtension(fileName, "bak"));
                }

                File.Move(fileName, Path.ChangeExtension(fileName, "bak"));
            }

            sw = File.CreateText(fileName);
            List<string> tmp = new()
            {
                    string.Format("$"),
                    string.Format("$ Exported from Seakeeping Analysis Toolkit"),
                    string.Format("$")
            };
            tmp.AddRange(MeshZone(mesh));

            foreach (string line in tmp)
            {
                sw.WriteLine(line);
            }

            sw.Flush();
            sw.Close();

            // Returns true whenever execution reaches this point; IO failures surface as
            // exceptions rather than as false.
            return true;
        }

        private static IList<string> MeshZone(IMesh mesh)
        {
            List<string> rval = new();

            // The element list is built before the points but appended after them, so the file
            // order is grid points, then elements.
            IList<string> faceVertexList = FaceVertexList(mesh);

            rval.AddRange(FacePoints(mesh));
            rval.AddRange(faceVertexList);

            return rval;
        }

        private static IList<string> FacePoints(IMesh mesh)
        {
            List<string> rval = new();

            rval.Add("$");
            rval.Add("$ Grid Points");
            rval.Add("$");

            //                 1234567890123456781234567890123456781234567890123456781234567890
            //               ="GRID*                                1               11.0000   11.0000*               "
            //               ="*                                                    10.5000                         "

            int gp = 1;
            // Each vertex takes two lines: the large-field GRID* card holds the ID, an empty
            // 16-wide field, X, Y and a "*" continuation mark, and the following "*" line holds Z.
            // Vertex i gets ID i + 1, so vertex 0 is written as grid 1.
            for (int i = 0; i < mesh.VertexCount; i++)
            {
                // The empty string fills the third field with 16 blanks; the f4 format affects
                // only the numeric arguments.
                rval.Add(string.Format("{0,-8}{1,16:d}{2,16:f4}{3,16:f4}{4,16:f4}{5,-8}", "GRID*", gp++, "", mesh[i].X, mesh[i].Y, "*"));
                rval.Add(string.Format("{0,-8}{1,16:f4}", "*", mesh[i].Z));
            }
            return rval;
        }

        private static IList<string> FaceVertexList(IMesh mesh)
        {
            List<string> rval = new();

            rval.Add("$");
            rval.Add("$ Elements");
            rval.Add("$");

            //            1234567890123456781234567890123456781234567890123456781234567890
            //         ="CQUAD4         1       1       1       2       3       4"
            //         ="CTRIA3         1       1       1       2       3"

            IList<IList<int>> panels = new List<IList<int>>();
            for (int i = 0; i < mesh.FaceListCount; i++)
            {
                panels.Add(mesh.GetFaceList(i));
            }

            int eCount = 1;
            foreach (IList<int> ilist in panels)
            {

                // Only triangles and quadrilaterals are written; a face with any other vertex
                // count is skipped and uses no element ID, so IDs stay consecutive across both
                // card types.
                if (3 == ilist.Count)
                {
                    string tmp = string.Format("{0,-8}{1,8}{2,8}", "CTRIA3", eCount++, 1);
                    for (int i = 0; i < 3; i++)
                    {
                        // Adding 1 turns the zero-based vertex index into the GRID ID written
                        // earlier, so index 2 becomes grid 3.
                        tmp += string.Format("{0,8}", (ilist[i] + 1));
                    }
                    rval.Add(tmp);
                }

                if (4 == ilist.Count)
                {
                    string tmp = string.Format("{0,-8}{1,8}{2,8}", "CQUAD4", eCount++, 1);
                    foreach (int t in ilist)
                    {
                        tmp += string.Format("{0,8}", (t + 1));
                    }
                    rval.Add(tmp);
                }
            }
            return rval;
        }
    }
}
