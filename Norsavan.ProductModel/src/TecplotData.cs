using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

using FenleLio.Geometry;
using System.Linq;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Static class for exporting data to Tecplot format
	/// </summary>
	public static class TecplotData
	{
		/// <summary>
		/// Writes speed polar data to Tecplot format
		/// </summary>
		/// <param name="output">TextWriter to which the data will be written</param>
		/// <param name="title">Tecplot title</param>
		/// <param name="speedPolars">Data to be written to file</param>
		/// <returns>true on successful completion of export operation</returns>
		public static bool ExportSpeedPolarData(StreamWriter output, string title, IList<ISpeedPolarResponse> speedPolars)
		{
			// Only the first response supplies the zone's point locations and face connectivity,
			// and every response adds one variable column. All responses therefore have to share
			// that mesh's vertex count and ordering.
			output.WriteLine(string.Format("TITLE = \"{0}\"", title));

			IList<IMesh> meshes = new List<IMesh>();
			string variableString = "variables = \"X\" \"Y\" ";
			foreach (ISpeedPolarResponse response in speedPolars)
			{
				meshes.Add(response.Response);
				variableString += string.Format("\"{0}\" ", response.ResponseName);
			}
			output.WriteLine(variableString);
			// With an empty list this throws when the zone writer reads responses[0], after the
			// title and variables lines have already been written.
			SpeedPolarResponseZone(output, meshes);
			return true;
		}

		private static void SpeedPolarResponseZone(StreamWriter output, ISpeedPolarResponse response)
		{
			IMesh responsemesh = response.Response;
			// N and E come from the same mesh whose points and faces follow, so the header counts
			// agree with the data lines.
			output.WriteLine(string.Format("ZONE T=\"MIXED\", N={0}, E={1}, DATAPACKING=POINT, ZONETYPE=FEQUADRILATERAL", responsemesh.VertexCount, CountFaces(responsemesh)));
			PolarFacePoints(output, responsemesh);
			FaceVertexList(output, responsemesh);  
		}

		private static void SpeedPolarResponseZone(StreamWriter output, IList<IMesh> responses)
		{
			output.WriteLine(string.Format("ZONE T=\"MIXED\", N={0}, E={1}, DATAPACKING=POINT, ZONETYPE=FEQUADRILATERAL", responses[0].VertexCount, CountFaces(responses[0])));
			PolarFacePoints(output, responses);
			FaceVertexList(output, responses[0]);  
		}
		
		private static void PolarFacePoints(StreamWriter output, IMesh mesh)
		{
			for (int i = 0; i < mesh.VertexCount; i++)
			{
				double esign = -1.0;
				Point3DVal point = mesh[i];
				double r = point.X;
				// The stored Y is an angle in degrees and X is a radius. Theta is the angle
				// measured from 180, so a stored Y of 0 gives theta 180.
				double theta = 180 - point.Y;
				double z = point.Z;
				// With esign -1 the angle is theta - 90 degrees. For example, stored Y 0 and r 10
				// give an angle of 90, so x is about 0 and y is 10.
				double x = Math.Cos((-1.0 * esign * theta + esign * 90.0) * Math.PI / 180.0) * r;
				double y = Math.Sin((-1.0 * esign * theta + esign * 90.0) * Math.PI / 180.0) * r;
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", x, y, z));
			}
		}

		private static void PolarFacePoints(StreamWriter output, IList<IMesh> responses)
		{
			// The vertex loop runs over the first mesh's count, so any response with fewer
			// vertices throws when response[i] is read.
			for (int i = 0; i < responses[0].VertexCount; i++)
			{
				double esign = -1.0;
				Point3DVal point = responses[0][i];
				double r = point.X;
				// The X and Y columns come from the first response only. The Z values of the other
				// responses are ignored for position.
				double theta = 180 - point.Y;
				double x = Math.Cos((-1.0 * esign * theta + esign * 90.0) * Math.PI / 180.0) * r;
				double y = Math.Sin((-1.0 * esign * theta + esign * 90.0) * Math.PI / 180.0) * r;

				string toWrite = string.Format(CultureInfo.InvariantCulture, "{0} {1}", x, y);
				foreach (IMesh response in responses)
				{
					// Each response contributes its Z value as one variable column, in the same
					// order as the names written to the variables line.
					toWrite += string.Format(CultureInfo.InvariantCulture, " {0}", response[i].Z);
				}

				output.WriteLine(toWrite);
			}
		}
		
		/// <summary>
		/// Write variable map data to be viewed in Tecplot
		/// </summary>
		/// <param name="fileName">File location to be written</param>
		/// <param name="points">IList of points describing a decent surface</param>
		public static void ExportIOrderedData(string fileName, IList<Point3DVal> points)
		{
			double[] x = new double[points.Count];
			double[] y = new double[points.Count];
			double[] z = new double[points.Count];

			for (int i = 0; i < points.Count; i++)
			{
				x[i] = points[i].X;
				y[i] = points[i].Y;
				z[i] = points[i].Z;
			}

			ExportIOrderedData(fileName,x,y,z);
		}

		/// <summary>
		/// Writes out data to a specified file in Tecplot format. The data set to be output is supplied as an IEnumerable collection of double arrays. Each double array represents a combination of variables (e.g. x, y) that can then be used in Tecplot as surfaces to map data to colors. Also accepts an array of string arrays for headers. Headers must correspond to the order of the supplied double arrays in data and must contain a string readable by Tecplot.
		/// </summary>
		/// <param name="fileName">The file to be exported.</param>
		/// <param name="data">IEnumerable collection of double arrays containing variable</param>
		/// <param name="headers">String array containing variables to be output</param>
		public static void ExportIOrderedData(string fileName, IEnumerable<double[]> data, string[] headers)
		{
			// Count entries

			int numberOfEntries = 0;
			// Length stays -1 when data is empty, so the data loop writes nothing and the zone
			// header reports I = 0.
			int length = -1;

			foreach (double[] entry in data)
			{
				// Each array must have one value per header, so the arrays are records and the
				// headers are the variables.
				if (entry.Length != headers.Length)
				{
					throw new ArgumentException("Header length must match count of records");
				}

				numberOfEntries++;
				length = entry.Length;
			}

			StreamWriter output = null;

			// Any existing file is kept as a single .bak copy, and an older .bak is deleted first
			// because File.Move will not overwrite it.
			if (File.Exists(fileName))
			{
				// Check to see if the backup file exists
				if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
				{
					// Delete in preparation for moving current to backup
					File.Delete(Path.ChangeExtension(fileName, ".bak"));
				}

				// Move file to backup
				File.Move(fileName,Path.ChangeExtension(fileName, ".bak"));
			}

			output = File.CreateText(fileName);

			// first line: variable titles
			string head = "VARIABLES = ";
			foreach (string hString in headers)
			{
				head += string.Format("\"{0}\", ", hString);
			}

			output.WriteLine(head);
			output.WriteLine("ZONE I = {0}, DATAPACKING = BLOCK", numberOfEntries);

			// Follow on lines contain data
			string toWrite = "";
			for (int i = 0; i < length; i++)
			{
				// iterate through one dimension
				foreach (double[] entry in data)
				{
					// This line uses the same invariant "R" formatting as the x, y, z overload.
					toWrite += (entry[i].ToString("R", CultureInfo.InvariantCulture) + " ");
				}

				toWrite += "\n";
			}
			output.Write(toWrite);

			output.Close();
		}

		/// <summary>
		/// Write variable map data to be viewed in Tecplot
		/// </summary>
		/// <param name="fileName">File location to be written</param>
		/// <param name="x">Array of x-coordinates</param>
		/// <param name="y">Array of y-coordinates</param>
		/// <param name="z">Array of z-coordinates</param>
		public static void ExportIOrderedData(string fileName, double[] x, double[] y, double[] z)
		{
			if (x.Length != y.Length || x.Length != z.Length)
			{
				throw new ArgumentException("Arrays must be same length");
			}

			StreamWriter output = null;

			if (File.Exists(fileName))
			{
				// Check to see if the backup file exists
				if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
				{
					// Delete in preparation for moving current to backup
					File.Delete(Path.ChangeExtension(fileName, ".bak"));
				}

				// Move file to backup
				File.Move(fileName, Path.ChangeExtension(fileName, ".bak"));
			}

			output = File.CreateText(fileName);

			// Point coordinates
			output.WriteLine("VARIABLES = \"X\", \"Y\", \"Z\"");

			// In BLOCK packing, all X values are written, then all Y values, then all Z values,
			// each block on its own line.
			output.WriteLine("ZONE I = {0}, DATAPACKING = BLOCK", x.Length);

			string toWrite = "";
			for (int i = 0; i < x.Length; i++)
			{
				// Round-trip formatting with the invariant culture keeps full precision and uses
				// "." as the decimal separator in every locale.
				toWrite += (x[i].ToString("R", CultureInfo.InvariantCulture) + " ");
      }

			toWrite += "\n";

			for (int i = 0; i < y.Length; i++)
			{
				toWrite += (y[i].ToString("R", CultureInfo.InvariantCulture) + " ");
			}

			toWrite += "\n";

			for (int i = 0; i < z.Length; i++)
			{
				toWrite += (z[i].ToString("R", CultureInfo.InvariantCulture) + " ");
			}

			toWrite += "\n";

			output.Write(toWrite);
			output.Close();
		}
		
		/// <summary>
		/// Writes analyzed mesh information to Tecplot file
		/// </summary>
		/// <param name="fileName">File to write</param>
		/// <param name="meshes">Collection of analysis meshes</param>
		/// <returns>true after successfully writing file</returns>
		public static bool ExportAnalysisMesh(string fileName, IList<AnalysisMesh> meshes)
		{
			StreamWriter output = null;

			if (File.Exists(fileName))
			{
				// Check to see if the backup file exists
				if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
				{
					// Delete in preparation for moving current to backup
					File.Delete(Path.ChangeExtension(fileName, ".bak"));
				}

				// Move file to backup
				File.Move(fileName, Path.ChangeExtension(fileName, ".bak"));
			}

			// All zone lines are collected in memory before writing, so an exception while
			// building zones leaves the newly created file empty.
			output = File.CreateText(fileName);

			List<string> outputLines = new List<string>();

			outputLines.Add(string.Format("TITLE = \"Seakeeping Analysis Toolkit\""));
			outputLines.Add(string.Format("variables = \"X\" \"Y\" \"Z\" \"Pressure\" \"Orbital X\" \"Orbital Y\" \"Orbital Z\""));

			foreach (AnalysisMesh mesh in meshes)
			{
				outputLines.AddRange(AnalysisMeshZone(mesh));
			}

			foreach (string current in outputLines)
			{
				output.WriteLine(current);
			}

			output.Flush();
			output.Close();
			return true;
		}

		private static IList<string> AnalysisMeshZone(AnalysisMesh mesh)
		{
			List<string> output = new List<string>();

			IList<string> vertexLists = AnalysisFaceVertexList(mesh);
			// E is the count of face lines actually produced, which can differ from the number of
			// analysis faces after wet/mixed filtering and splitting.
			output.Add(string.Format("ZONE T=\"MIXED\", N={0}, E={1}, DATAPACKING=POINT, ZONETYPE=FEQUADRILATERAL", mesh.BodyPoints.Count, vertexLists.Count));

			output.AddRange(AnalysisFacePoints(mesh));
			output.AddRange(vertexLists);
			return output;
		}

		private static IList<string> AnalysisFacePoints(AnalysisMesh mesh)
		{
			List<string> toOutput = new List<string>();

			for (int i = 0; i < mesh.BodyPoints.Count; i++)
			{
				// AnalysisData is indexed by vertex, so it needs at least one entry per body
				// point.
				toOutput.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6}", 
					// Location
					mesh.BodyPoints[i].X,			
					mesh.BodyPoints[i].Y,			
					mesh.BodyPoints[i].Z,			
					// Data
					mesh.AnalysisData[i].Pressure,
					mesh.AnalysisData[i].OrbitalVelocity.X,
					mesh.AnalysisData[i].OrbitalVelocity.Y,
					mesh.AnalysisData[i].OrbitalVelocity.Z));
			}

			return toOutput;
		}

		private static IList<string> AnalysisFaceVertexList(AnalysisMesh mesh)
		{
			List<string> output = new List<string>();

			List<IList<int>> vertexLists = new List<IList<int>>();
			for (int i = 0; i < mesh.AnalysisFaces.Count; i++)
			{
				// Only wet faces and the retained part of mixed faces are emitted. Faces with any
				// other classification are left out of the zone.
				if (mesh.AnalysisFaces[i].Classification == AnalysisClassification.Wet)
				{
					vertexLists.Add(mesh.AnalysisFaces[i].VertexList);
				}
				else if (mesh.AnalysisFaces[i].Classification == AnalysisClassification.Mixed)
				{
					// MixedFaces is read with the same index i as AnalysisFaces, so it must be
					// addressable by the full face index.
					AnalysisFace face = mesh.MixedFaces[i];
					List<int> dryPoints = new List<int>();

					for (int j = 0; j < face.VertexList.Count; j++)
					{
						int vIndex = face.VertexList[j];
						// Vertices classified as Wet or Unknown are the ones kept from a mixed
						// face.
						if (mesh.AnalysisData[vIndex].Classification == AnalysisClassification.Wet || mesh.AnalysisData[vIndex].Classification == AnalysisClassification.Unknown)
						{
							dryPoints.Add(vIndex);
						}
					}

					if (dryPoints.Count > 0)
					{
						// Kept polygons with more than four vertices are trimmed to quads by
						// repeatedly cutting a triangle from the last three vertices and dropping
						// the middle one. For example, five points a,b,c,d,e give the triangle
						// c,d,e plus the quad a,b,c,e.
						while (dryPoints.Count > 4)
						{
							int[] triangle = new int[3];
							dryPoints.CopyTo(dryPoints.Count - 3, triangle, 0, 3);
							vertexLists.Add(new List<int>(triangle));
							dryPoints.Remove(dryPoints[dryPoints.Count - 2]);

						}

						vertexLists.Add(dryPoints);
					}
				}
			}
			
			// Format requires line item per number of face verticies
			foreach (var mesh_face in vertexLists)
			{
				// FEQUADRILATERAL needs four nodes per element, so a face with fewer vertices
				// repeats its last vertex. For example, triangle 0,1,2 is written as "1 2 3 3".
				if (mesh_face.Count < 4)
				{
					int last = mesh_face.Count - 1;
					string triangle = string.Empty;
					for (int i = 0; i < 4; i++)
					{
						if (i < mesh_face.Count)
						{
							// Tecplot node numbers are 1-based, so each 0-based index is offset by
							// one.
							triangle += string.Format("{0} ", mesh_face[i] + 1);
						}
						else
						{
							triangle += string.Format("{0} ", mesh_face[last] + 1);
						}
					}
					output.Add(triangle);
				}

				// Faces with more than four vertices produce no line here.
				if (mesh_face.Count == 4)
				{
					string quad = string.Empty;
					foreach (int vetrtex in mesh_face)
					{
						quad += string.Format("{0} ", vetrtex + 1);
					}
					output.Add(quad);
				}
			}

			return output;
		}

		/// <summary>
		/// Writes given mesh to file in Tecplot format
		/// </summary>
		/// <param name="fileName">File to write</param>
		/// <param name="title">File title (read by Tecplot)</param>
		/// <param name="meshes">Collection of meshes</param>
		/// <returns>True after successful write operation</returns>
		public static bool ExportMesh(string fileName, string title, IList<IMesh> meshes)
		{
			StreamWriter output = null;

			if (File.Exists(fileName))
			{
				// Check to see if the backup file exists
				if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
				{
					// Delete in preparation for moving current to backup
					File.Delete(Path.ChangeExtension(fileName, ".bak"));
				}

				// Move file to backup
				File.Move(fileName, Path.ChangeExtension(fileName, ".bak"));
			}

			output = File.CreateText(fileName);
			output.WriteLine(string.Format("TITLE = \"{0}\"", title));

			output.WriteLine("variables = \"X\" \"Y\" \"Z\"");
			foreach (IMesh current in meshes)
			{
				// Each mesh becomes its own zone, and all zones share the X, Y, Z variables
				// declared above.
				MeshZone(output, current);
			}

			output.Flush();
			output.Close();
			return true;
		}

		private static void MeshZone(StreamWriter output, IMesh mesh)
		{
			output.WriteLine(string.Format("ZONE T=\"MIXED\", N={0}, E={1}, DATAPACKING=POINT, ZONETYPE=FEQUADRILATERAL", mesh.VertexCount, CountFaces(mesh)));
			FacePoints(output, mesh);
			FaceVertexList(output, mesh);
		}

		private static void FacePoints(StreamWriter output, IMesh mesh)
		{
			for (int i = 0; i < mesh.VertexCount; i++)
			{
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", mesh[i].X, mesh[i].Y, mesh[i].Z)); 
			}
		}

		private static void FaceVertexList(StreamWriter output, IMesh mesh)
		{
			IList<IList<int>> lists = new List<IList<int>>();

			// This is necessary because an IEnumerable does not support Add and AddRange methods...
			foreach (IList<int> mesh_face in mesh.FaceLists)
			{
				lists.Add(mesh_face);
			}

			// Format requires line item per number of face verticies
			foreach (var mesh_face in lists)
			{
				if (mesh_face.Count < 4)
				{
					int last = mesh_face.Count - 1;
					string triangle = string.Empty;
					for (int i = 0; i < 4; i++)
					{
						if (i < mesh_face.Count)
						{
							triangle += string.Format("{0} ", mesh_face[i] + 1);
						}
						else
						{
							triangle += string.Format("{0} ", mesh_face[last] + 1);
						}
					}
					output.WriteLine(triangle);
				}

				if (mesh_face.Count == 4)
				{
					string quad = string.Empty;
					foreach (int vetrtex in mesh_face)
					{
						quad += string.Format("{0} ", vetrtex + 1);
					}
					output.WriteLine(quad);
				}
			}
		}

		private static int CountFaces(IMesh mesh)
		{
			int toReturn = 0;

			IList<IList<int>> lists = new List<IList<int>>();

			// This is necessary because an IEnumerable does not support Add and AddRange methods...
			foreach (IList<int> mesh_face in mesh.FaceLists)
			{
				lists.Add(mesh_face);
			}

			// Format requires line item per number of face verticies
			foreach (var mesh_face in lists)
			{
				// This counts exactly the faces that FaceVertexList writes, those with four or
				// fewer vertices, so the E header matches the element lines.
				if (mesh_face.Count < 4)
				{
					toReturn++;
				}

				if (mesh_face.Count == 4)
				{
					toReturn++;
				}
			}

			return toReturn;
		}
	}
}
