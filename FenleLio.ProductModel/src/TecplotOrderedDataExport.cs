using System;
using System.Collections.Generic;
using System.Text;
using FenleLio.Math;
using FenleLio.Geometry;
using System.IO;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// TecplotOrderedDataExport exports tabular data to ASCII format for further analysis
	/// In general the data should be defined as a fully populated set of data with a common
	/// set of independent variables (i.e. each data channel has complete I, J variables
	/// I = {0.0, 1.0, 2.0} and J= {0.0, 2.0, 4.0, 6.0 } produces a 3 x 4 grid of data
	/// </summary>
	public static class TecplotOrderedDataExport
	{
		/// <summary>
		/// Wraps a single grid as one channel named "Value", so the file holds X, Y and Value
		/// columns.
		/// </summary>
		public static void ExportIJOrderedData(string fileName, double[,] data, IList<double> iValues, IList<double> jValues)
		{
			Dictionary<string, double[,]> newData = new Dictionary<string, double[,]>();
			newData.Add("Value", data);
			TecplotOrderedDataExport.ExportIJOrderedData(fileName, newData, iValues, jValues);
		}

		/// <summary>
		/// Uses the default axis labels "X" and "Y".
		/// </summary>
		public static void ExportIJOrderedData(string fileName, IDictionary<string, double[,]> data, IList<double> iValues, IList<double> jValues)
		{
			ExportIJOrderedData(fileName, data, iValues, jValues, "X", "Y");
		}

		/// <summary>
		///     Exports gridded I, J data as a function of channels defined in collection TensorCollection
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="data"></param>
		/// <param name="iValues"></param>
		/// <param name="jValues"></param>
		/// <param name="xlabel"></param>
		/// <param name="ylabel"></param>
		public static void ExportIJOrderedData(string fileName,
			IDictionary<string, double[,]> data,
			IList<double> iValues,
			IList<double> jValues,
			string xlabel,
			string ylabel)
		{
			// Holds I, J, then one array per channel, in that order; this order must match
			// headersList built below.
			List<double[]> SerializedData = new List<double[]>();
			List<string> dataKeys = new List<string>(data.Keys);
			int iMax = iValues.Count;
			int jMax = jValues.Count;
			List<double> I = new List<double>();
			List<double> J = new List<double>();

			// first create I J data
			for (int j = 0; j < jValues.Count; j++)
				for (int i = 0; i < iValues.Count; i++)
				{
					I.Add(iValues[i]);
					J.Add(jValues[j]);
				}

			// create a serialized vector of I J values within the output data structure
			SerializedData.Add(I.ToArray());
			SerializedData.Add(J.ToArray());
			
			
			List<string> headersList = new List<string>();
			// build output string
			// determine the number of entries required in the output
			headersList.Add(xlabel);
			headersList.Add(ylabel);

			// Channel names follow Keys order, and the foreach below walks the same Keys, so
			// headers and data columns stay aligned.
			headersList.AddRange(dataKeys);

			// iterate across each data channel to build the serialized output
			// iterate are iValue and jValue and serialize data channel
			foreach (string channel in data.Keys)
			{
				// Each channel must be exactly iMax by jMax; a larger array is rejected as well as
				// a smaller one.
				if ((iMax != data[channel].GetUpperBound(0) + 1) ||
					(jMax != data[channel].GetUpperBound(1) + 1))
					throw new ArgumentException(channel + " does not have enough elements");

				List<double> SerializedItem = new List<double>();
				for (int j = 0; j < jMax; j++)
				{
					for (int i = 0; i < iMax; i++)
						SerializedItem.Add(data[channel][i, j]);
				}

				SerializedData.Add(SerializedItem.ToArray());
			}

			TecplotOrderedDataExport.ExportIJOrderedData(fileName, SerializedData, iMax, jMax, headersList.ToArray());
		}

		public static void ExportIJOrderedData(string fileName,
			IEnumerable<double[]> data,
			int iMax,
			int jMax,
			string[] headers)
		{
			if ((headers == null) || (headers.Length < 2))
				throw new ArgumentException(@"A minimum of two variables must be defined");

			if (data == null)
				throw new NullReferenceException("data is null");

			// A 3 x 4 grid gives 12 values per channel.
			int expectedLength = iMax * jMax;

			// test the total length
			int count = 0;
			// The data sequence is enumerated twice, here and when writing, so it must yield the
			// same arrays both times.
			foreach (double[] d in data)
			{
				// if the total of all arrays isn't equal then throw exception
				if (d.Length != expectedLength)
					throw new ArgumentException("data length must equal iMax*jMax");
				count++;
			}
			// if the count of data arrays isn't correct then throw exception
			if (count != headers.Length)
				throw new ArgumentException("Headers must be provided for all channels");

			
			//Create file
			StreamWriter sr = null;
			// Any existing file is kept as a .bak beside it, and an older .bak is deleted first
			// because File.Move does not overwrite.
			if (File.Exists(fileName))
			{
				if (File.Exists(Path.ChangeExtension(fileName, @".bak")))
					File.Delete(Path.ChangeExtension(fileName, @".bak"));

				File.Move(fileName, Path.ChangeExtension(fileName, @".bak"));
			}

			sr = File.CreateText(fileName);

			// build heading
			// VARIABLES = "I", "J", "Fx", "Fy", "Fz", "Mx", "My", "Mz"
			string variableHeader = @"VARIABLES = ";
			// Each name is followed by a comma, so the line ends in a trailing ", ".
			foreach (string header in headers)
				variableHeader += string.Format(@"""{0}"", ", (string)header);

			// build the body
			StringBuilder bodyHeader = new StringBuilder();
			// BLOCK packing: each variable is written as one full line of iMax*jMax values.
			foreach (double[] channel in data)
			{
				for (int j = 0; j < channel.Length; j++)
					bodyHeader.AppendFormat(@"{0} ", channel[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
				bodyHeader.Append("\n");
			}

			// write out header and body
			sr.WriteLine(variableHeader); // write out variable portion
			sr.WriteLine(@"ZONE I = {0}, J = {1}, DATAPACKING = BLOCK", iMax, jMax);
			sr.Write(bodyHeader.ToString());	

			sr.Close();
		}

		/// <summary>
		/// Splits the points into X, Y and Z columns and writes them as one I-ordered zone.
		/// </summary>
		public static void ExportIOrderedData(string fileName, IList<IPoint3d> points)
		{
			double[] x = new double[points.Count];
			double[] y = new double[points.Count];
			double[] z = new double[points.Count];

			for (int j = 0; j < points.Count; j++)
			{
				x[j] = points[j].X;
				y[j] = points[j].Y;
				z[j] = points[j].Z;
			}

			ExportIOrderedData(fileName, x, y, z);
		}

		public static void ExportIOrderedData(string fileName, IEnumerable<double[]> data, string[] headers)
		{
			int dataLength = 0;
			// Ends up as the record length, which equals headers.Length; it stays -1 when there
			// are no records, so no body lines are written.
			int dataCountShouldMatchHeaders = -1;
			foreach (double[] d in data)
			{
				// every record must hold one value per header
				if (d.Length != headers.Length)
					throw new ArgumentException("Header length must match count of records");
				dataLength++;
				dataCountShouldMatchHeaders = d.Length;
			}

			StreamWriter sr = null;
			if (File.Exists(fileName))
			{
				if (File.Exists(Path.ChangeExtension(fileName, @".bak")))
					File.Delete(Path.ChangeExtension(fileName, @".bak"));

				File.Move(fileName, Path.ChangeExtension(fileName, @".bak"));
			}

			sr = File.CreateText(fileName);
			// build heading
			// VARIABLES = "I", "J", "Fx", "Fy", "Fz", "Mx", "My", "Mz"
			string variableHeader = "VARIABLES = ";
			foreach (string d in headers)
				variableHeader += string.Format(@"""{0}"", ", (string)d);

			sr.WriteLine(variableHeader); // write out variable portion
			sr.WriteLine(@"ZONE I = {0}, DATAPACKING = BLOCK", dataLength);

			string body = "";
			// Transposes for BLOCK packing: line j holds header j's value from every record.
			for (int j = 0; j < dataCountShouldMatchHeaders; j++)
			{
				foreach (double[] d in data)
					body += d[j].ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
				body += "\n";
			}
			sr.Write(body);

			sr.Close();	
		}
		public static void ExportIOrderedData(string fileName, double[] x, double[] y, double[] z)
		{
			// All three arrays become one column each and must have the same point count.
			if ((x.Length != y.Length) || (x.Length != z.Length))
				throw new ArgumentException("Arrays must be same length");
			StreamWriter sr = null;
			if (File.Exists(fileName))
			{
				if (File.Exists(Path.ChangeExtension(fileName, @".bak")))
					File.Delete(Path.ChangeExtension(fileName, @".bak"));

				File.Move(fileName, Path.ChangeExtension(fileName, @".bak"));
			}

			sr = File.CreateText(fileName);

			sr.WriteLine("VARIABLES = \"X\", \"Y\", \"Z\"");
			sr.WriteLine(@"ZONE I = {0}, DATAPACKING = BLOCK", x.Length);

			string body = "";
			for (int j = 0; j < x.Length; j++)
				body += x[j].ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
			body += "\n";
			for (int j = 0; j < y.Length; j++)
				body += y[j].ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
			body += "\n";
			for (int j = 0; j < z.Length; j++)
				body += z[j].ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
			body += "\n";
			sr.Write(body);

			sr.Close();	
		}
	}

}
