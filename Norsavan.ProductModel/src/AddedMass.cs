using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Class used to store and process added mass data.  The class
	/// holds (6 x 6 x frequency) matricies.
	/// </summary>
	public class AddedMass : Tensor, IAddedMass
	{
		double[] _frequencies;

		/// <summary>
		/// Creates an added mass object (default)
		/// </summary>
		public AddedMass() { }

		/// <summary>
		/// Constructs the added mass data to hold a specified number of
		/// frequencies.
		/// </summary>
		/// <param name="numberFrequencies">number of frequencies</param>
		public AddedMass(int numberFrequencies)
			: base(TensorRank.Three, new int[] { 6, 6, numberFrequencies })
		{
			// This check runs after the base constructor has already been given the size.
			if (numberFrequencies <= 0)
				throw new ArgumentException("The Number of Frequencies must be greater than zero.");
			//
			// Allocate frequency array.
			//
			_frequencies = new double[numberFrequencies];
		}

		public Matrix this[int i]
		{
			get
			{
				// Indexes by frequency slot, returning that 6x6 matrix.
				return Slice(i).Matrix;
			}
		}

		/// <summary>
		/// Load added mass
		/// </summary>
		/// <param name="index">frequency number</param>
		/// <param name="frequency">frequency element value</param>
		/// <param name="addedMassCoefficients">A x M matricies</param>
		public bool LoadAddedMass(int index, double frequency, Matrix addedMassCoefficients)
		{
			try
			{
				// An index out of range, or a short matrix, is reported by returning false instead
				// of throwing.
				_frequencies[index] = frequency;
				for (int counter1 = 0; counter1 < 6; ++counter1)
				{
					for (int counter2 = 0; counter2 < 6; ++counter2)
					{
						this[counter1, counter2, index] = addedMassCoefficients[counter1, counter2];
					}
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		//added mass assumes that data is in SSYM format
		public bool LoadAddedMass(int index, double frequency, double[] addedMassCoefficients)
		{
			try
			{
				_frequencies[index] = frequency;

				this[0, 0, index] = addedMassCoefficients[0];
				this[0, 2, index] = addedMassCoefficients[1];
				this[0, 4, index] = addedMassCoefficients[2];

				this[1, 1, index] = addedMassCoefficients[3];
				this[1, 3, index] = addedMassCoefficients[4];
				this[1, 5, index] = addedMassCoefficients[5];

				this[2, 2, index] = addedMassCoefficients[6];
				this[2, 4, index] = addedMassCoefficients[7];

				this[3, 3, index] = addedMassCoefficients[8];
				this[3, 5, index] = addedMassCoefficients[9];

				this[4, 4, index] = addedMassCoefficients[10];

				this[5, 5, index] = addedMassCoefficients[11];

				this[2, 0, index] = addedMassCoefficients[1];

				this[3, 1, index] = addedMassCoefficients[4];

				this[4, 0, index] = addedMassCoefficients[2];
				this[4, 2, index] = addedMassCoefficients[7];

				this[5, 1, index] = addedMassCoefficients[5];
				this[5, 3, index] = addedMassCoefficients[9];

			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Interpolate added mass curves
		/// </summary>
		/// <param name="omegaE">encounter frequency</param>
		/// <returns>MxR matrix AddedMass list interpolated at omegaE</returns>
		public Matrix InterpolateAddedMass(double omegaE)
		{
			Matrix addedMassInterp = null;

			//check to see if omegaE lies between frequencies
			if (omegaE >= _frequencies[0] &&
				omegaE <= _frequencies[_frequencies.Length - 1])
			{
				addedMassInterp = new Matrix(6, 6);

				bool match = _frequencies.Length == 1;
				int low = 0;
				int high = 0;
				//determine which frequencies omegaE lies within
				for (int counter = 0; counter < _frequencies.Length - 1; counter++)
				{
					// Bracketing requires a strict margin of EffZero*1e7 on both sides, so
					// near-hits fall through to the exact-match tests below.
					if ((omegaE - _frequencies[counter] > MathUtil.EffZero * 1e7) &&
					   (omegaE - _frequencies[counter + 1] < -MathUtil.EffZero * 1e7))
					{
						low = counter;
						high = counter + 1;
						break;
					}
					else
					{
						if (System.Math.Abs(omegaE - _frequencies[counter]) < (MathUtil.EffZero * 1e7))
						{
							low = counter;
							match = true;
							break;
						}
						else if (System.Math.Abs(omegaE - _frequencies[counter + 1]) < (MathUtil.EffZero * 1e7))
						{
							low = counter + 1;
							match = true;
							break;
						}
					}
				}

				if (!match)
				{
					//interpolate
					double find = low + ((_frequencies[low] - omegaE) / (_frequencies[low] - _frequencies[high]));
					for (int i = 0; i < 6; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							addedMassInterp[i, j] = (this[i, j, high] - this[i, j, low])
								* (find - low) + this[i, j, low];
						}
					}
				}
				else//match so use the presupplied added mass matrix
				{
					// Returns the slice matrix directly, whereas the interpolated and clamped
					// results are freshly built matrices.
					addedMassInterp = Slice(low).Matrix;
				}
			}
			else//needs to be extrapolated
			{
				if (omegaE < _frequencies[0] && omegaE >= 0)//omegaE lies before first freq
				{
					addedMassInterp = new Matrix(6, 6);
					for (int i = 0; i < 6; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							addedMassInterp[i, j] = this[i, j, 0];
						}
					}
				}
				else if (omegaE > _frequencies[_frequencies.Length - 1])//omegaE lies after last freq
				{
					addedMassInterp = new Matrix(6, 6);
					for (int i = 0; i < 6; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							addedMassInterp[i, j] = this[i, j, Dimensions[2] - 1];
						}
					}
				}
			}

			return addedMassInterp;
		}

		/// <summary>
		/// Get the frequency array
		/// </summary>
		public double[] Frequencies
		{
			get
			{
				return _frequencies;
			}
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			SerializationHelper.ReadValueArray(reader, "frequencies", ref _frequencies);
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValueCollection("frequencies", _frequencies);
		}
	}
}
