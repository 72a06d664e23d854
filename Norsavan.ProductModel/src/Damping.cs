using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines a 6 Degree of Freedom set of Damping Coefficients with Frequency Dependency
    /// </summary>
    public class Damping : Tensor, IDamping
    {
        #region Fields
        /// <summary>
        /// The frequencies at which the damping is defined
        /// </summary>
        private double[] _frequencies;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes an empty instance of the <see cref="Damping"/> class.
        /// </summary>
        public Damping()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Damping"/> class.
        /// </summary>
        /// <param name="numberFrequencies">The number frequencies at which the curves are defined.</param>
        public Damping(int numberFrequencies)
            : base(TensorRank.Three, new int[] { 6, 6, numberFrequencies })
        {
            // The base Tensor is sized 6×6×n before this check runs.
            if (numberFrequencies <= 0)
            {
                throw new ArgumentException("The Number of Frequencies must be greater than zero.");
            }

            _frequencies = new double[numberFrequencies];
        }

        #endregion

        #region Indexers
        /// <summary>
        /// Gets the 6x6 damping matrix at the specifed frequency
        /// </summary>
        /// <param name="i">frequency index</param>
        /// <returns>a 6x6 Matrix</returns>
        public Matrix this[int i]
        {
            // Returns the 6×6 slice at frequency index i.
            get { return Slice(i).Matrix; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Loads a damping matrix.
        /// </summary>
        /// <param name="index">Specifies the index of the frequency-value at which the specified damping values
        /// are to be stored.</param>
        /// <param name="frequency">The frequency value to use.</param>
        /// <param name="dampingCoefficients">The 6x6 damping matrix.</param>
        /// <returns>true if the data was successfully stored, otherwise false.</returns>
        public bool LoadDamping(int index, double frequency, Matrix dampingCoefficients)
        {
            try
            {
                // Set the frequency.
                _frequencies[index] = frequency;

                // Set the damping.
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        this[i, j, index] = dampingCoefficients[i, j];
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads a damping matrix.
        /// </summary>
        /// <param name="index">Specifies the index of the frequency-value at which the specified damping values
        /// are to be stored.</param>
        /// <param name="frequency">The frequency value to use.</param>
        /// <param name="dampingCoefficients">The 12 independent coefficients of the symmetric damping matrix.</param>
        /// <returns>true if the data was successfully stored, otherwise false.</returns>
        public bool LoadDamping(int index, double frequency, double[] dampingCoefficients)
        {
            // Twelve upper-triangle entries in this row/column order. Any pair not listed stays at
            // its existing value.
            int[] rows = { 0, 0, 0, 1, 1, 1, 2, 2, 3, 3, 4, 5 };
            int[] cols = { 0, 2, 4, 1, 3, 5, 2, 4, 3, 5, 4, 5 };

            try
            {
                // Set the frequency.
                _frequencies[index] = frequency;

                // Set the upper triangle of the damping.
                for (int k = 0; k < rows.Length; k++)
                {
                    this[rows[k], cols[k], index] = dampingCoefficients[k];
                }

                // Mirror the off-diagonal terms into the lower triangle.
                for (int k = 0; k < rows.Length; k++)
                {
                    // Diagonal entries are skipped so each one is written once.
                    if (rows[k] != cols[k])
                    {
                        this[cols[k], rows[k], index] = dampingCoefficients[k];
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Interpolates the damping between omega_1 and omega_2
        /// </summary>
        /// <param name="omegaE">The frequency at which to interpolate</param>
        /// <returns>A 6x6 frequency dependent damping matrix</returns>
        public Matrix InterpolateDamping(double omegaE)
        {
            Matrix dampMatrix = null;

            // Assumes _frequencies is ascending. Inside the range, the result is linear
            // interpolation between the bracketing points, or the stored slice when omegaE is
            // within the tolerance of a grid point.
            if (omegaE >= _frequencies[0] && omegaE <= _frequencies[_frequencies.Length - 1])
            {
                dampMatrix = new Matrix(6, 6);
                bool found = _frequencies.Length == 1;
                int index_1 = 0;
                int index_2 = 0;

                for (int iFreq = 0; iFreq < _frequencies.Length - 1; iFreq++)
                {
                    // The tolerance is EffZero × 1e7, which is used both to snap to a grid point
                    // and to require a strict bracket.
                    if (omegaE - _frequencies[iFreq] > MathUtil.EffZero * 1.0E+7 && omegaE - _frequencies[iFreq + 1] < -MathUtil.EffZero * 1.0E+7)
                    {
                        index_1 = iFreq;
                        index_2 = iFreq + 1;
                        break;
                    }
                    else if (System.Math.Abs(omegaE - _frequencies[iFreq]) < MathUtil.EffZero * 1.0E+7)
                    {
                        index_1 = iFreq;
                        found = true;
                        break;
                    }
                    else if (System.Math.Abs(omegaE - _frequencies[iFreq + 1]) < MathUtil.EffZero * 1.0E+7)
                    {
                        index_1 = iFreq + 1;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // factor − index_1 is the fraction of the way from index_1 to index_2.
                    // Example: frequencies 1 and 2 with omegaE 1.25 gives 0.25.
                    double factor = index_1 + (_frequencies[index_1] - omegaE) / (_frequencies[index_1] - _frequencies[index_2]);

                    for (int i = 0; i < 6; i++)
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            dampMatrix[i, j] = (this[i, j, index_2] - this[i, j, index_1]) *
                                (factor - index_1) + this[i, j, index_1];
                        }
                    }
                }
                else
                {
                    dampMatrix = this.Slice(index_1).Matrix;
                }
            }
            else if (omegaE < _frequencies[0] && omegaE >= 0)
            {
                dampMatrix = new Matrix(6, 6);

                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        dampMatrix[i, j] = this[i, j, 0];
                    }
                }
            }
            else if (omegaE > _frequencies[_frequencies.Length - 1])
            {
                dampMatrix = new Matrix(6, 6);

                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        dampMatrix[i, j] = this[i, j, Dimensions[2] - 1];
                    }
                }
            }

            return dampMatrix;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the frequencies of the damping matrix
        /// </summary>
        public double[] Frequencies
        {
            get
            {
                return _frequencies;
            }
        }
        #endregion

        #region Data Persistability
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Only the frequencies are persisted here; the coefficient data is handled by the base
            // Tensor.
            SerializationHelper.ReadValueArray(reader, "frequencies", ref _frequencies);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValueCollection("frequencies", _frequencies);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion
    }
}
