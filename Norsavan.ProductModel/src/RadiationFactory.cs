/*
 * Loads zero-speed radiation data into added-mass and damping tensors, from one of two file
 * formats chosen by LoadZeroSpeedData. The Wamit path reads a density from a sibling .frc file and
 * a length from a sibling .gdf file, then reads 18-line blocks per frequency. It converts
 * nondimensional terms to dimensional ones with rho times a power of length, and moves the
 * infinite-frequency block to the last tensor slot. The Tempest path reads a count, then three
 * lines per frequency, in the packed symmetric layout that AddedMass.LoadAddedMass(double[])
 * expands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	public class RadiationFactory
	{
		public static bool LoadZeroSpeedData(RadiationSourceType source, string fileName, out IAddedMass addedMass, out IDamping damping)
		{
			bool loaded = false;
			addedMass = null;
			damping = null;

			//based on the source type load the radiation data
			switch (source)
			{
				case RadiationSourceType.Tempest:
					{
						loaded = LoadZeroSpeedTempestData(fileName, out addedMass, out damping);
						break;
					}
				case RadiationSourceType.Wamit:
					{
						loaded = LoadZeroSpeedWamitData(fileName, out addedMass, out damping);
						break;
					}
			}

			// Any other source type returns false with both outputs null.
			return loaded;
		}

		internal static double ReadWamitFRC(string fileName)
		{
			// The sibling file has the same path with a .frc extension; its first two lines are
			// skipped.
			string frcFileName = Path.ChangeExtension(fileName, ".frc");
			if (File.Exists(frcFileName))
			{
				using (StreamReader wamitfile = File.OpenText(frcFileName))
				{
					wamitfile.ReadLine();
					wamitfile.ReadLine();
					var lengthline = wamitfile.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					// The third line must hold exactly two tokens. A result of 0 means failure,
					// and the caller treats it as an error.
					if (lengthline.Length != 2)
						return 0;

					wamitfile.Close();

					return double.Parse(lengthline[0], CultureInfo.InvariantCulture);
				}
			}
			else
				return 0;
		}

		internal static double ReadWamitGDF(string fileName)
		{
			// Only the first token of the second line is used, and that line must hold exactly
			// four tokens.
			string gdfFileName = Path.ChangeExtension(fileName, ".gdf");
			if (File.Exists(gdfFileName))
			{
				using (StreamReader gdffile = File.OpenText(gdfFileName))
				{
					gdffile.ReadLine();
					var lengthline = gdffile.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (lengthline.Length != 4)
						return 0;

					gdffile.Close();

					return double.Parse(lengthline[0], CultureInfo.InvariantCulture);
				}
			}
			else
				return 0;
		}

		internal static bool LoadZeroSpeedWamitData(string fileName, out IAddedMass addedMassTensor, out IDamping dampingTensor)
		{
			List<Matrix> addedMassMatrix = new List<Matrix>();
			List<Matrix> dampingMatrix = new List<Matrix>();
			List<double> frequencies = new List<double>();
			Matrix admMatrix = null;
			Matrix damMatrix = null;
			addedMassTensor = null;
			dampingTensor = null;

			//make sure the files exists
			if (File.Exists(fileName))
			{
				using (StreamReader wamitfile = File.OpenText(fileName))
				{
					//get length and density for converting to dimensional form
					double rho = ReadWamitFRC(fileName);
					double length = ReadWamitGDF(fileName);
					

					//check for errors in retrieving length & density
					if (length == 0 || rho == 0)
					{
						// A zero density or length would make every dimensional term zero, so the
						// load stops here.
						return false;
					}

					//skip header (first line)
					wamitfile.ReadLine();

					// The first two blocks carry added mass only, so their damping matrices stay
					// zero.
					admMatrix = new Matrix(6, 6);
					damMatrix = new Matrix(6, 6);

					//read the body-field added mass center values
					for (int i = 0; i < 18; i++)
					{
						// Each line holds a frequency term, a 1-based row, a 1-based column and a
						// value. Entries not listed stay zero.
						string buffer = wamitfile.ReadLine();
						buffer.Trim();
						string[] fields = buffer.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (fields.Length != 4)
						{
							return false;
						}

						if (i == 0)
						{
							//convert freq term to encounterfrequency
							double wamitFreqTerm = double.Parse(fields[0], CultureInfo.InvariantCulture);
							double encounterFreq = 0;
							// A negative term maps to frequency 0, and a zero term maps to
							// positive infinity, which later marks the block for the last slot.
							if (wamitFreqTerm < 0)
								encounterFreq = 0;
							else if (wamitFreqTerm == 0)
								encounterFreq = double.PositiveInfinity;

							frequencies.Add(encounterFreq);
						}

						// Converts to 0-based indices for the matrix; the dimensionalizers get
						// them back as 1-based.
						int row = int.Parse(fields[1], CultureInfo.InvariantCulture) - 1;
						int col = int.Parse(fields[2], CultureInfo.InvariantCulture) - 1;
						double admTerm = double.Parse(fields[3], CultureInfo.InvariantCulture);

						admMatrix[row, col] = DimensionalizeADM(row + 1, col + 1, rho, length, admTerm);
					}

					addedMassMatrix.Add(admMatrix);
					dampingMatrix.Add(damMatrix);
					admMatrix = new Matrix(6, 6);
					damMatrix = new Matrix(6, 6);

					//read the body-field added mass center values at zero frequency
					for (int i = 0; i < 18; i++)
					{
						string buffer = wamitfile.ReadLine();
						buffer.Trim();
						string[] fields = buffer.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (fields.Length != 4)
						{
							return false;
						}

						if (i == 0)
						{
							//convert freq term to encounterfrequency
							double wamitFreqTerm = double.Parse(fields[0], CultureInfo.InvariantCulture);
							double encounterFreq = 0;
							if (wamitFreqTerm < 0)
								encounterFreq = 0;
							else if (wamitFreqTerm == 0)
								encounterFreq = double.PositiveInfinity;

							frequencies.Add(encounterFreq);
						}

						int row = int.Parse(fields[1], CultureInfo.InvariantCulture) - 1;
						int col = int.Parse(fields[2], CultureInfo.InvariantCulture) - 1;
						double admTerm = double.Parse(fields[3], CultureInfo.InvariantCulture);

						admMatrix[row, col] = DimensionalizeADM(row + 1, col + 1, rho, length, admTerm);
					}

					addedMassMatrix.Add(admMatrix);
					dampingMatrix.Add(damMatrix);

					// The remaining blocks have five fields: a period, row, column, added mass and
					// damping.
					while (!wamitfile.EndOfStream)
					{
						admMatrix = new Matrix(6, 6);
						damMatrix = new Matrix(6, 6);

						for (int i = 0; i < 18; i++)
						{
							string buffer = wamitfile.ReadLine();
							buffer.Trim();
							string[] fields = buffer.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							if (fields.Length != 5)
							{
								return false;
							}

							// The period becomes a frequency through 2π/T, so T = 10 gives about
							// 0.628.
							double encounterFreq = 1.0 / double.Parse(fields[0], CultureInfo.InvariantCulture) * 2 * Math.PI;
							if (i == 0)
							{
								frequencies.Add(encounterFreq);
							}

							int row = int.Parse(fields[1], CultureInfo.InvariantCulture) - 1;
							int col = int.Parse(fields[2], CultureInfo.InvariantCulture) - 1;
							double admTerm = double.Parse(fields[3], CultureInfo.InvariantCulture);
							double damTerm = double.Parse(fields[4], CultureInfo.InvariantCulture);


							admMatrix[row, col] = DimensionalizeADM(row + 1, col + 1, rho, length, admTerm);
							// Damping is also multiplied by the frequency of its block.
							damMatrix[row, col] = DimensionalizeDMP(row + 1, col + 1, rho, length, encounterFreq, damTerm);
						}
						addedMassMatrix.Add(admMatrix);
						dampingMatrix.Add(damMatrix);
					}

					// Both tensors are sized to the total block count, including the
					// infinite-frequency block.
					addedMassTensor = new AddedMass(frequencies.Count);
					dampingTensor = new Damping(frequencies.Count);
					int counter = 0;
					// Fills every slot but the last, which is reserved for the
					// infinite-frequency block. That block itself is skipped, so the slots stay
					// dense.
					for (int i = 0; i < frequencies.Count; i++)
					{
						if (frequencies[i] != double.PositiveInfinity)
						{
							addedMassTensor.LoadAddedMass(counter, frequencies[i], addedMassMatrix[i]);
							dampingTensor.LoadDamping(counter, frequencies[i], dampingMatrix[i]);
							counter++;
						}
					}


					//hack to get recorded zero frequency data into the tensors
					//using 2*w here...in case the first recorded ADM or Damping is for om = 0!!!  
					counter = frequencies.Count - 1;
					// The last slot gets a synthetic frequency one spacing above the last listed
					// frequency. For example, with 1.0 and 1.2 it gets 1.4. When frequencies rise
					// through the file, InterpolateAddedMass then blends toward this block above
					// 1.2 and returns it from 1.4 on.
					double value = frequencies[counter] + (frequencies[counter] - frequencies[counter - 1]);
					// IndexOf finds the first block whose frequency term was zero.
					int ii = frequencies.IndexOf(double.PositiveInfinity);

					//place values in the last frequency position of tensor
					addedMassTensor.LoadAddedMass(counter, value, addedMassMatrix[ii]);
					dampingTensor.LoadDamping(counter, value, dampingMatrix[ii]);


					wamitfile.Close();

					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Loads the Tempest output data.
		/// </summary>
		/// <param name="fileName">name of Tempest output</param>
		/// <param name="addedMassTensor">object that will hold the added mass data</param>
		internal static bool LoadZeroSpeedTempestData(string fileName, out IAddedMass addedMassTensor, out IDamping dampingTensor)
		{
			addedMassTensor = null;
			dampingTensor = null;

			if (File.Exists(fileName))
			{
				using (StreamReader tempestfile = File.OpenText(fileName))
				{
					//from the first line determine how many frequencies are listed
					int numFreqs = int.Parse(tempestfile.ReadLine(), CultureInfo.InvariantCulture);

					//instantiate the tensor that will hold the added mass data
					addedMassTensor = new AddedMass(numFreqs);
					dampingTensor = new Damping(numFreqs);

					double frequency = 0;
					// Each frequency supplies 12 values per matrix. LoadAddedMass places them on
					// the diagonal and the six coupling pairs, and mirrors the couplings.
					double[] admcoefs = new double[12];
					double[] dampcoefs = new double[12];

					for (int i = 0; i < numFreqs; i++)
					{
						frequency = double.Parse(tempestfile.ReadLine(), CultureInfo.InvariantCulture);

						// Values are comma-separated; at least 12 must be present and parse in
						// invariant culture.
						string[] admbuffer = tempestfile.ReadLine().Split(new char[] { ',' });

						for (int j = 0; j < 12; j++)
						{
							admcoefs[j] = double.Parse(admbuffer[j], CultureInfo.InvariantCulture);
						}

						string[] dampbuffer = tempestfile.ReadLine().Split(new char[] { ',' });

						for (int j = 0; j < 12; j++)
						{
							dampcoefs[j] = double.Parse(dampbuffer[j], CultureInfo.InvariantCulture);
						}

						// The buffers are reused for each frequency, and LoadAddedMass copies
						// their values into the tensor slot i.
						addedMassTensor.LoadAddedMass(i, frequency, admcoefs);
						dampingTensor.LoadDamping(i, frequency, dampcoefs);
					}

					tempestfile.Close();

					return true;
				}
			}
			else
			{
				return false;
			}

		}

		/// <summary>
		/// Uses L^3 when both 1-based indices are 1..3, L^4 when one is 1..3 and the other 4..6,
		/// and L^5 otherwise. For example, row 1 and column 5 with rho 1025, L 2 and term 0.1 give
		/// 0.1·1025·16 = 1640.
		/// </summary>
		internal static double DimensionalizeADM(int row, int col, double rho, double length, double admTerm)
		{
			double exponent = 3.0;

			if (row <= 3 && col <= 3)
				exponent = 3.0;
			else if (row <= 3 && col >= 4 && col <= 6)
				exponent = 4.0;
			else if (col <= 3 && row >= 4 && row <= 6)
				exponent = 4.0;
			else
				exponent = 5.0;

			return admTerm * rho * Math.Pow(length, exponent);
		}

		/// <summary>
		/// Uses the same exponent rule as DimensionalizeADM, times omega. For example, row 4 and
		/// column 4 with rho 1000, L 2, ω 0.5 and term 0.2 give 0.2·1000·32·0.5 = 3200.
		/// </summary>
		internal static double DimensionalizeDMP(int row, int col, double rho, double length, double omega, double dampingTerm)
		{
			double exponent = 3.0;

			if (row <= 3 && col <= 3)
				exponent = 3.0;
			else if (row <= 3 && col >= 4 && col <= 6)
				exponent = 4.0;
			else if (col <= 3 && row >= 4 && row <= 6)
				exponent = 4.0;
			else
				exponent = 5.0;

			return dampingTerm * rho * Math.Pow(length, exponent) * omega;
		}
	}
}
