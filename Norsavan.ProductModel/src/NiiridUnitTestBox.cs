/*
 * Keeps copies of coefficient matrices, right-hand-side vectors and potential columns, adding one
 * list entry per call, and later compares a stored entry against a reference by relative error.
 * The Check methods find entries by freqIndex, which is the entry's position in the list. So the
 * Add methods for a given list must be called once per frequency, in frequency order. B vectors
 * and potentials go into separate lists for each motion mode. Each Check reports its largest error
 * through maxError and returns false only when sizes disagree.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;


namespace Norsavan.ProductModel
{
    public class NiiridUnitTestBox
    {
        /// <summary>
        /// One square matrix per AddAForTesting call, in call order.
        /// </summary>
        IList<ComplexVal[,]>     _As;
        IList<ComplexVal[]>      _Bsurges, _Bsways, _Bheaves, _Brolls;
        /// <summary>
        /// One single-column potential per call and mode; only column 0 of the input is kept.
        /// </summary>
        IList<CMatrix>           _surgePot, _swayPot, _heavePot, _rollPot;

        public NiiridUnitTestBox()
        {
            _As = new List<ComplexVal[,]>();
            _Bsurges = new List<ComplexVal[]>();
            _Bsways  = new List<ComplexVal[]>();
            _Bheaves = new List<ComplexVal[]>();
            _Brolls  = new List<ComplexVal[]>();
            _surgePot = new List<CMatrix>();
            _swayPot  = new List<CMatrix>();
            _heavePot = new List<CMatrix>();
            _rollPot  = new List<CMatrix>();
        }

        /// <summary>
        /// Takes the size from the first dimension and copies the size-by-size block into a new
        /// array built with the ComplexVal constructor. Extra columns are dropped, and fewer
        /// columns than rows throws IndexOutOfRangeException.
        /// </summary>
        public void AddAForTesting(ComplexVal[,] A)
        {
            int size = A.GetLength(0);
            var nA = new ComplexVal[size, size];
            for (int m = 0; m < size; m++)
            {
                for(int n = 0; n < size; n++)
                {
                    nA[m, n] = new ComplexVal(A[m, n]);
                }
            }
            _As.Add(nA);
        }

        /// <summary>
        /// The copy is made before the mode is checked, so an unsupported mode throws without
        /// storing anything.
        /// </summary>
        public void AddBForTesting(MotionType mode, ComplexVal[] B)
        {
            int size = B.Length;
            var nB = new ComplexVal[size];
            for (int m = 0; m < size; m++)
            {
                nB[m] = new ComplexVal(B[m]);
            }
            switch(mode)
            {
                case MotionType.Surge:
                    _Bsurges.Add(nB);
                    break;
                case MotionType.Sway:
                    _Bsways.Add(nB);
                    break;
                case MotionType.Heave:
                    _Bheaves.Add(nB);
                    break;
                case MotionType.Roll:
                    _Brolls.Add(nB);
                    break;
                default:
                    throw new ArgumentException("That motion aint in the ocean!");
            }
        }

        /// <summary>
        /// Copies only column 0 into a new size-by-1 CMatrix; any other columns of the input are
        /// ignored.
        /// </summary>
        public void AddPotentialForTesting(MotionType mode, CMatrix potential)
        {
            int size = potential.Rows;
            CMatrix nC = new CMatrix(size, 1);
            for (int m = 0; m < size; m++)
            {
                nC[m, 0] = new ComplexVal(potential[m, 0]);
            }
            switch (mode)
            {
                case MotionType.Surge:
                    _surgePot.Add(nC);
                    break;
                case MotionType.Sway:
                    _swayPot.Add(nC);
                    break;
                case MotionType.Heave:
                    _heavePot.Add(nC);
                    break;
                case MotionType.Roll:
                    _rollPot.Add(nC);
                    break;
                default:
                    throw new ArgumentException("That motion aint in the ocean!");
            }
        }

        /// <summary>
        /// Returns false before comparing if the reference is not square or the stored matrix
        /// differs in size. An out-of-range freqIndex throws instead of returning false.
        /// </summary>
        public bool CheckAMatrixTest(int freqIndex, ComplexVal[,] Astandard, out double maxError)
        {
            maxError = 0.0;
            int size = Astandard.GetLength(0);
            if (size != Astandard.GetLength(1)) return false;
            var thisA = _As[freqIndex];
            if (thisA.GetLength(0) != size || thisA.GetLength(1) != size) return false;
            double tol = 0.000001;
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    // A pair is skipped only when both moduli are at or below 1e-6, so near-zero
                    // pairs count as matching. For example, 5e-7 against 8e-7 is skipped, but 2e-6
                    // against 0 is compared.
                    if ((ComplexVal.Modulus(thisA[i, j]) > tol) ||
                        (ComplexVal.Modulus(Astandard[i, j]) > tol))
                    {
                        // The error is relative to the reference. For example, a stored 1.01
                        // against a reference of 1.0 gives 0.01.
                        double error = ComplexVal.Modulus((thisA[i, j] - Astandard[i, j]) / Astandard[i, j]);
                        // A NaN would fail the greater-than test below and be lost, so it becomes
                        // infinity and dominates maxError.
                        if (double.IsNaN(error)) error = double.PositiveInfinity;
                        if (error > maxError) maxError = error;
                    }
                }
            }
            // Returns true however large maxError is; the caller judges the error against its own
            // threshold.
            return true;
        }

        /// <summary>
        /// Follows the same skip, NaN and size rules as the matrix check on the B list for the
        /// chosen mode. An unsupported mode throws before any sizes are compared.
        /// </summary>
        public bool CheckBMatrixTest(MotionType mode, int freqIndex, ComplexVal[] Bstandard, out double maxError)
        {
            maxError = 0.0;
            int size = Bstandard.Length;
            ComplexVal[] thisB;
            switch (mode)
            {
                case MotionType.Surge:
                    thisB = _Bsurges[freqIndex];
                    break;
                case MotionType.Sway:
                    thisB = _Bsways[freqIndex];
                    break;
                case MotionType.Heave:
                    thisB = _Bheaves[freqIndex];
                    break;
                case MotionType.Roll:
                    thisB = _Brolls[freqIndex];
                    break;
                default:
                    throw new ArgumentException("That motion aint in the ocean!");
            }
            if (thisB.Length != size) return false;
            double tol = 0.000001;
            for (int i = 0; i < size; i++)
            {
                if ((ComplexVal.Modulus(thisB[i]) > tol) ||
                    (ComplexVal.Modulus(Bstandard[i]) > tol))
                {
                    double error = ComplexVal.Modulus((thisB[i] - Bstandard[i]) / Bstandard[i]);
                    if (double.IsNaN(error)) error = double.PositiveInfinity;
                    if (error > maxError) maxError = error;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares only column 0 of the stored and reference potentials, using the same tolerance,
        /// relative error and NaN handling as the other checks.
        /// </summary>
        public bool CheckPotentialTest(MotionType mode, int freqIndex, CMatrix standard, out double maxError)
        {
            maxError = 0.0;
            int size = standard.Rows;
            CMatrix thisPot;
            switch (mode)
            {
                case MotionType.Surge:
                    thisPot = _surgePot[freqIndex];
                    break;
                case MotionType.Sway:
                    thisPot = _swayPot[freqIndex];
                    break;
                case MotionType.Heave:
                    thisPot = _heavePot[freqIndex];
                    break;
                case MotionType.Roll:
                    thisPot = _rollPot[freqIndex];
                    break;
                default:
                    throw new ArgumentException("That motion aint in the ocean!");
            }
            if (thisPot.Rows != size) return false;
            double tol = 0.000001;
            for (int i = 0; i < size; i++)
            {
                if ((ComplexVal.Modulus(thisPot[i,0]) > tol) ||
                    (ComplexVal.Modulus(standard[i,0]) > tol))
                {
                    double error = ComplexVal.Modulus((thisPot[i,0] - standard[i,0]) / standard[i,0]);
                    if (double.IsNaN(error)) error = double.PositiveInfinity;
                    if (error > maxError) maxError = error;
                }
            }
            return true;
        }
    }
}
