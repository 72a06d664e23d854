/*
 * Holds radiation potentials for each panel of one strip-theory section at a fixed set of
 * frequencies, and sums them over the panels into 4x4 coefficient matrices and 4-component
 * vectors. The constructor copies the frequency list and caches panel lengths, BVP centers and
 * unscaled normals from the base class, all in the same panel order, so one panel index addresses
 * every array. SetPotentials must run before ComputeTij or ComputeHi. It fills both the raw table
 * used by the index overload and the per-panel interpolants used by the frequency-valued methods.
 * ComputeFi uses geometry only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.ProductModel;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class StripTheorySection2 : StripTheorySectionBase
    {

        /// <summary>
        /// Set only by SetPotentials; both ComputeTij overloads throw while it is false.
        /// </summary>
        private bool _isComputed;
        private double[] _omegas;
        /// <summary>
        /// Indexed [mode, panel, frequency index], while SetPotentials receives its input as [mode,
        /// frequency, panel] and transposes it.
        /// </summary>
        private ComplexVal[,,] _phi;
        /// <summary>
        /// One interpolant over frequency for each mode and panel; the entries stay null until
        /// SetPotentials runs.
        /// </summary>
        private ContinuousDistributionComplex[,] _phiInterp;
        private double[] _lengths;
        private Point3DVal[] _bvpCenters;
        /// <summary>
        /// Rows 0-2 hold the panel normal's X, Y and Z, and row 3 holds the X component of its
        /// rotational normal; columns are panels.
        /// </summary>
        private double[,] _cgNormals;

        public StripTheorySection2(
            ISection section, 
            IAxis2Placement toCG, 
            IAxis2Placement toBVP, 
            IList<double> omegas)
            : base(section, toCG, toBVP)
        {
            _isComputed = false;
            _omegas = omegas.ToArray();
            _phi = new ComplexVal[4, PanelCount, _omegas.Length];
            _phiInterp = new ContinuousDistributionComplex[4, PanelCount];
            _lengths = GetAggregateLengths();
            _bvpCenters = GetAggregateBVPCenters();
            // Passing false selects each contour's unscaled Normals and RxNormals.
            _cgNormals = GetAggregateCGNormals(false);
        }

        public void SetPotentials(ComplexVal[,,] phis)
        {
            // The input must have exactly four modes, one entry per stored frequency and one per
            // panel; any mismatch throws before any state changes.
            if (phis.GetLength(0) != 4 || phis.GetLength(1) != _omegas.Length || phis.GetLength(2) != PanelCount)
            {
                throw new ArgumentException("SetPotentials found invalid dimenions for mode, frequency, or panel count.");
            }

            for (int iMode = 0; iMode<4;iMode++)
            {
                for (int iPanel = 0; iPanel<PanelCount; iPanel++)
                {
                    var cd = new ContinuousDistributionComplex();
                    // Each value is stored transposed into _phi and also added as a data point at
                    // its frequency, so each interpolant gets one point per stored frequency.
                    for (int iOmega = 0; iOmega < _omegas.Length; iOmega++)
                    {
                        var tmp = phis[iMode, iOmega, iPanel];
                        _phi[iMode, iPanel, iOmega] = tmp;
                        cd.AddDataPoint(_omegas[iOmega], new Complex(tmp));
                    }
                    _phiInterp[iMode, iPanel] = cd;
                }
            }
            _isComputed = true;
        }

        public ComplexVal this[int iMode, int iPanel, int iOmega]
        {
            get { return _phi[iMode, iPanel, iOmega]; }
        }

        public double PanelLength(int iPanel)
        {
            return _lengths[iPanel];
        }

        public double CgNormal(int iMode, int jPanel)
        {
            return _cgNormals[iMode, jPanel];
        }

        public Point3DVal BvpCenter(int jPanel)
        {
            return _bvpCenters[jPanel];
        }

        /// <summary>
        /// Element [r, m] sums, over panels, the mode-m potential at frequency index iWave times
        /// the panel length times normal component r. Example: a single panel of length 2 with
        /// normals (0, 0, 1, 0) and potential 1+0.5i gives column m = (0, 0, 2+1i, 0).
        /// </summary>
        public CMatrix ComputeTij(int iWave, bool scaleNorms=true)
        {
            if (!_isComputed)
            {
                throw new InvalidOperationException("Potentials must be set before Tij can be computed.");
            }
            var tij = new CMatrix(4, 4);
            for (int jPanel = 0; jPanel < PanelCount; jPanel++)
            {
                var L = _lengths[jPanel];
                var n0 = _cgNormals[0, jPanel];
                var n1 = _cgNormals[1, jPanel];
                var n2 = _cgNormals[2, jPanel];
                var n3 = _cgNormals[3, jPanel];

                for (int iMode = 0; iMode<4;iMode++)
                {
                    var ipsi = _phi[iMode, jPanel, iWave] * L;
                    tij[0, iMode] += ipsi * n0;
                    tij[1, iMode] += ipsi * n1;
                    tij[2, iMode] += ipsi * n2;
                    tij[3, iMode] += ipsi * n3;
                }
            }
            return tij;
        }

        /// <summary>
        /// Same sum as the index overload, but each potential comes from evaluating that panel's
        /// interpolant at omegaE instead of a stored table entry.
        /// </summary>
        public CMatrix ComputeTij(double omegaE, bool scaleNorms = true)
        {
            if (!_isComputed)
            {
                throw new InvalidOperationException("Potentials must be set before Tij can be computed.");
            }
            var tij = new CMatrix(4, 4);
            for (int jPanel = 0; jPanel < PanelCount; jPanel++)
            {
                var L = _lengths[jPanel];
                var n0 = _cgNormals[0, jPanel];
                var n1 = _cgNormals[1, jPanel];
                var n2 = _cgNormals[2, jPanel];
                var n3 = _cgNormals[3, jPanel];

                for (int iMode = 0; iMode < 4; iMode++)
                {
                    var ipsi = (ComplexVal)(_phiInterp[iMode, jPanel].Evaluate(omegaE) * L);
                    tij[0, iMode] += ipsi * n0;
                    tij[1, iMode] += ipsi * n1;
                    tij[2, iMode] += ipsi * n2;
                    tij[3, iMode] += ipsi * n3;
                }
            }
            return tij;
        }

        /// <summary>
        /// Each panel contributes L·e^(k·z)·e^(-i·k·sin(mu)·y), taken at its BVP center and
        /// projected on the four normal components; the total is then scaled by standard gravity.
        /// The real factor decays with depth: with k = 0.1 and z = -10 it is e^-1 ≈ 0.37.
        /// </summary>
        public ComplexVector ComputeFi(double k, double mu)
        {
            var fi = new ComplexVector(4);
            var smu = Math.Sin(mu);
            for (int jPanel = 0; jPanel < PanelCount; jPanel++)
            {
                var L = _lengths[jPanel];
                var n0 = _cgNormals[0, jPanel];
                var n1 = _cgNormals[1, jPanel];
                var n2 = _cgNormals[2, jPanel];
                var n3 = _cgNormals[3, jPanel];
                var bvp = _bvpCenters[jPanel];

                var ipsi = L * Math.Exp(k * bvp.Z) * FenleLio.Math.ComplexVal.Exp(new ComplexVal(0, -k * smu * bvp.Y));
                fi[0] += ipsi * n0;
                fi[1] += ipsi * n1;
                fi[2] += ipsi * n2;
                fi[3] += ipsi * n3;
            }
            return fi.ScalarMultiply(Gravity.StandardG);
        }

        /// <summary>
        /// The sectional mean (second-order) drift force per unit length: six components for each
        /// of the five near-field pressure terms (relative wave elevation, velocity squared,
        /// first-order pressure gradient, rotation of the first-order force, second-order
        /// potential). These need the diffracted wave at the waterline, which the stored
        /// radiation potentials do not give, so the section does not provide them.
        /// </summary>
        /// <param name="omegaE">The encounter frequency.</param>
        /// <param name="motion">The six complex motion amplitudes.</param>
        public double[] ComputeMeanDrift(double omegaE, ComplexVal[] motion)
        {
            throw new NotSupportedException("Sectional mean drift needs the diffraction potentials at the waterline, which this section does not hold.");
        }

        /// <summary>
        /// The wave number comes from omega0, with infinity as the third argument, while the
        /// potentials are evaluated at omegaE. For each panel, the wave factor is multiplied by the
        /// complex weight -n_z + i(n_x·cos mu + n_y·sin mu), by omega0 and by the panel length.
        /// That product then scales every mode's potential and is added to that mode's entry.
        /// </summary>
        public ComplexVector ComputeHi(double omega0, double omegaE, double mu)
        {
            var vec = new ComplexVector(4);
            var smu = Math.Sin(mu);
            var cmu = Math.Cos(mu);
            var k = GravityWaveHelper.LinearWaveNumber(omega0, Gravity.StandardG, double.PositiveInfinity);
            for (int jPanel = 0; jPanel < PanelCount; jPanel++)
            {
                var L = _lengths[jPanel];
                var n0 = _cgNormals[0, jPanel];
                var n1 = _cgNormals[1, jPanel];
                var n2 = _cgNormals[2, jPanel];
                var n3 = _cgNormals[3, jPanel];
                var bvp = _bvpCenters[jPanel];

                var kvec = new ComplexVal(Math.Exp(k * bvp.Z), 0) * ComplexVal.Exp(new ComplexVal(0, -k * smu * bvp.Y));
                var rx = new ComplexVal(-n2, n0 * cmu + n1 * smu);
                var kk = omega0 * kvec * rx * L;

                for (int iMode = 0; iMode < 4; iMode++)
                {
                    var ipsi = (ComplexVal)_phiInterp[iMode, jPanel].Evaluate(omegaE);
                    vec[iMode] += kk * ipsi;
                }
            }
            return vec;
        }

    }
}
