/*
 * Static helpers for polygon meshes: merging, bounding extents, row and column counting, vertex
 * deduplication, dropping empty faces, and reading and writing an ASCII PLY file. MergeMeshes
 * appends each later mesh's vertices and shifted faces onto the first mesh, then passes the result
 * to RemoveDuplicateVertices, which rebuilds every face against a list of distinct points. The PLY
 * reader checks the header at fixed line positions and hands the open stream to
 * ReadRhinoPolygonMesh, which expects it positioned just after end_header. The writer emits the
 * same header layout the reader expects.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using FenleLio.Framework;
using static FenleLio.Framework.Globalization;

#endregion

namespace FenleLio.Geometry
{
  public class MeshUtility
  {
    public static IMesh MergeMeshes(IList<IMesh> meshes)
    {
      // The first mesh seeds the result through the Mesh constructor, so the list must hold at
      // least one mesh.
      IMesh combinedMesh = new Mesh(meshes[0]);
      for (int i = 1; i < meshes.Count; ++i)
      {
        // Taken before appending, so it is the index the first new vertex will get; if the result
        // already has 4 vertices, a face [0, 1, 2] of mesh i becomes [4, 5, 6].
        int offset = combinedMesh.VertexCount;
        foreach (Point3DVal p3d in meshes[i].Vertices)
        {
          combinedMesh.AddVertex(p3d);
        }

        foreach (IList<int> sourceFaceList in meshes[i].FaceLists)
        {
          IList<int> faceList = new List<int>(sourceFaceList);
          for (int j = 0; j < faceList.Count; ++j)
          {
            // Shifts a copy of each face list, so the meshes passed in keep their original
            // indices after the merge.
            faceList[j] += offset;
          }

          combinedMesh.AddFaceList(faceList);
        }
      }

      // Vertices shared between the input meshes collapse to one, so the result can have fewer
      // vertices than the inputs combined.
      return RemoveDuplicateVertices(combinedMesh);
    }

    public static Extent3d GetExtents(IList<IMesh> meshes)
    {
      // Every vertex of every mesh widens the extent through IncludePoint; with no meshes or no
      // vertices the default Extent3d is returned.
      Extent3d extents = new Extent3d();
      foreach (IMesh m in meshes)
      {
        foreach (Point3DVal p in m.Vertices)
        {
          extents.IncludePoint(p);
        }
      }

      return extents;
    }

    public static bool IsRectangular(IMesh mesh)
    {
      return true;
    }

    public static void GetRowAndColumnCount(IMesh mesh, out int rowCount, out int columnCount)
    {
      rowCount = 0;
      columnCount = 0;
      if (IsRectangular(mesh))
      {
        // Columns are counted as distinct X values under exact equality, so X values that differ
        // only by rounding count as separate columns.
        List<double> columnList = new List<double>();
        foreach (Point3DVal p3d in mesh.Vertices)
        {
          if (!columnList.Contains(p3d.X))
          {
            columnList.Add(p3d.X);
          }
        }

        columnCount = columnList.Count;
        // Assumes a grid of quads, where faces = (columns - 1) * (rows - 1); for 4 columns and 9
        // faces this gives 9 / 3 + 1 = 4 rows.
        rowCount = (mesh.FaceListCount / (columnCount - 1)) + 1;
      }
    }

    public static IMesh RemoveDuplicateVertices(IMesh mesh)
    {
      // Keeps the first occurrence of each point by equality, in original order; Contains makes
      // this a linear scan per vertex.
      List<Point3DVal> newVertices = new List<Point3DVal>();
      foreach (Point3DVal p3d in mesh.Vertices)
      {
        if (!newVertices.Contains(p3d))
        {
          newVertices.Add(p3d);
        }
      }

      List<IList<int>> newFaceLists = new List<IList<int>>();
      foreach (IList<int> faceList in mesh.FaceLists)
      {
        IList<int> newFaceList = new int[faceList.Count];
        for (int i = 0; i < faceList.Count; ++i)
        {
          // Each index is resolved to its point and then to that point's first position in the
          // distinct list; vertices A, B, A with face [0, 1, 2] become A, B with face [0, 1, 0].
          if (newVertices.Contains(mesh[faceList[i]]))
          {
            newFaceList[i] = newVertices.IndexOf(mesh[faceList[i]]);
          }
          else
          {
            throw new IndexOutOfRangeException("original mesh vertex can not be found in the decimated verticies list.");
          }
        }

        newFaceLists.Add(newFaceList);
      }

      return new Mesh(newVertices, newFaceLists);
    }

    /// <summary>
    /// faceIndexTable has one entry per input face: the face's new position, or -1 if it was null
    /// or empty, so faces [f0, empty, f2] give [0, -1, 1]. Vertices are rebuilt from those
    /// referenced by kept faces only, deduplicated by equality in first-use order, so unreferenced
    /// vertices are dropped.
    /// </summary>
    static public IMesh RemoveEmptyFaces(IMesh inputMesh, out IList<int> faceIndexTable)
    {
      IList<IList<int>> faceLists = new List<IList<int>>();
      IList<Point3DVal> vertices = new List<Point3DVal>();
      faceIndexTable = new List<int>();

      int numberOfFaces = 0;
      foreach (IList<int> faceList in inputMesh.FaceLists)
      {
        if (faceList != null && faceList.Count != 0)
        {
          IList<int> newFace = new List<int>();
          foreach (int i in faceList)
          {
            int index = vertices.IndexOf(inputMesh[i]);
            if (index == -1)
            {
              vertices.Add(inputMesh[i]);
              index = vertices.Count - 1;
            }

            newFace.Add(index);
          }

          faceLists.Add(newFace);
          faceIndexTable.Add(numberOfFaces++);
        }
        else
        {
          faceIndexTable.Add(-1);
        }
      }

      return new Mesh(vertices, faceLists);
    }

    public static IMesh ReadRhinoPolygonFile(string fileName)
    {
      // A missing file throws rather than returning null.
      if (!File.Exists(fileName))
      {
        throw new InvalidOperationException(string.Format("ImportPolygonMesh {0} has failed.", fileName));
      }

      IMesh mesh = null;

      using (StreamReader input = File.OpenText(fileName))
      {
        string line = input.ReadLine();
        int numberOfVertices = 0;
        int numberOfFaces = 0;

        // If the first line is not exactly "ply", mesh stays null and null is returned.
        if (line == "ply")
        {
          // skipping format, comment
          input.ReadLine();
          input.ReadLine();

          // read number of vertexes
          string str = input.ReadLine();
          // The count is the text after the last space, so "element vertex 8" gives 8; the leading
          // space is accepted by int.Parse.
          int i = str.LastIndexOf(" ");
          numberOfVertices = int.Parse(str.Substring(i), CultureInfo.InvariantCulture);

          // skipping x, y, z properties
          input.ReadLine();
          input.ReadLine();
          input.ReadLine();

          // read number of faces
          str = input.ReadLine();
          i = str.LastIndexOf(" ");
          numberOfFaces = int.Parse(str.Substring(i), CultureInfo.InvariantCulture);

          // skipping face property & checking end_header
          input.ReadLine();
          // The header must have exactly this many lines; an extra comment or property line shifts
          // the reads and fails this check or a parse above.
          if (input.ReadLine() != "end_header")
          {
            throw new InvalidOperationException(string.Format("Error reading file header {0}.", fileName));
          }

          // reading mesh
          mesh = ReadRhinoPolygonMesh(input, numberOfVertices, numberOfFaces);
        }
      }

      return mesh;
    }

    /// <summary>
    /// Any malformed line makes it return null, discarding the vertices and faces read so far.
    /// </summary>
    static private IMesh ReadRhinoPolygonMesh(StreamReader input, int numberVertices, int numberFaces)
    {
      IMesh mesh = new Mesh();

      // vertices
      for (int i = 0; i < numberVertices; ++i)
      {
        string line = input.ReadLine();
        string[] vertex = line.Split(' ');
        // Each vertex line must split on single spaces into exactly three tokens, so extra
        // properties or doubled spaces fail.
        if (vertex.Length != 3)
        {
          return null;
        }

        double x = double.Parse(vertex[0], CultureInfo.InvariantCulture);
        double y = double.Parse(vertex[1], CultureInfo.InvariantCulture);
        double z = double.Parse(vertex[2], CultureInfo.InvariantCulture);
        Point3DVal p3d = new Point3DVal(x, y, z);
        mesh.AddVertex(p3d);
      }

      // faces
      for (int i = 0; i < numberFaces; ++i)
      {
        string line = input.ReadLine();
        string[] face = line.Split(' ');
        if (face.Length < 1)
        {
          return null;
        }

        int numFaceVertices = int.Parse(face[0], CultureInfo.InvariantCulture);
        // The leading count must match the tokens that follow; "3 0 1 2" gives 3 and four tokens.
        // Indices are not range-checked here.
        if (face.Length != numFaceVertices + 1)
        {
          return null;
        }

        List<int> indexes = new List<int>();
        for (int j = 1; j < numFaceVertices + 1; ++j)
        {
          indexes.Add(int.Parse(face[j], CultureInfo.InvariantCulture));
        }

        mesh.AddFaceList(indexes);
      }

      return mesh;
    }

    public static void WriteRhinoPolygonFile(string fileName, IMesh mesh)
    {
      if (mesh == null)
      {
        throw new ArgumentNullException("Null mesh argument passed into WriteRhinoPolygonFile.");
      }

      if (string.IsNullOrEmpty(fileName))
      {
        throw new FileNotFoundException("Null or empty filename argument passed into WriteRhinoPolygonFile.");
      }

      // File.CreateText overwrites any existing file.
      StreamWriter output = File.CreateText(fileName);
      output.WriteLine("ply");
      output.WriteLine("format ascii 1.0");
      output.WriteLine("comment File exported by FenleLio Framework");
      output.WriteLine(string.Format(CultureInfo.InvariantCulture, "element vertex {0}", mesh.VertexCount));
      output.WriteLine("property float x");
      output.WriteLine("property float y");
      output.WriteLine("property float z");
      output.WriteLine(string.Format(CultureInfo.InvariantCulture, "element face {0}", mesh.FaceListCount));
      output.WriteLine("property list uchar uint vertex_index");
      output.WriteLine("end_header");

      // Write vertices
      foreach (Point3DVal p3d in mesh.Vertices)
      {
        // Values use the invariant culture, matching the reader and the PLY format's dot decimals.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", p3d.X, p3d.Y, p3d.Z));
      }

      // Write faces - defined as array of vertex indexes
      foreach (IList<int> faceList in mesh.FaceLists)
      {
        // A face [0, 1, 2] is written as "3 0 1 2", the count followed by the indices, matching
        // what the reader parses.
        string lineString = string.Format(CultureInfo.InvariantCulture, "{0}", faceList.Count);
        foreach (int index in faceList)
        {
          lineString += string.Format(CultureInfo.InvariantCulture, " {0}", index);
        }

        output.WriteLine(lineString);
      }

      output.Close();
    }
  }
}
