/*
 * Solves two-dimensional wave radiation problems for a body section made of hull panels and
 * optional lid segments, using boundary-element collocation. EvaluateSection runs EvaluateLid once
 * per wave number in the section's Wnn0 list, runs EvaluateInfLid when infinite frequency is
 * requested, and then marks the section computed. Both passes build segment geometry through
 * CreateGeomt and fill an influence matrix plus four right-hand sides (surge, sway, heave, roll)
 * from Green-function integrals. They solve that one matrix for each mode through Solve and store
 * the potentials back on the section. GreenLid and GreenInfLid combine analytic log-singular
 * segment integrals from Rank2dLid with the wave part from Green2dLid and G2dLid.
 */
using System;
using System.Linq;
using Geometry = FenleLio.Geometry;
using Math = FenleLio.Math;
using ProductModel = FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public static class Niirid
    {
        /// <summary>
        /// Constants for the series and Green-function code: π, 2π, 1/π and Euler's constant.
        /// Euler's constant appears in the log term of G2dLid's series branch.
        /// </summary>
        private const double _pi = 3.141592653589793;
        private const double _pi2 = 6.283185307179586;
        private const double _pii = 0.3183098861837907;
        private const double _gamma = 0.57721566;

        /// <summary>
        /// Builds the infinite-frequency system over hull panels only. For collocation point i (the
        /// centre of panel i) and each source panel j, A gets π on the diagonal minus the dipole
        /// integral. Each right-hand side accumulates minus the mode's normal component times the
        /// source integral. A and the B arrays are reset first, so the storage passed in may be
        /// fresh or reused. GreenInfLid never sets its imaginary outputs, so every entry written
        /// here has a zero imaginary part.
        /// </summary>
        private static void AccumInfLid(Geomt geomt, int iQuad, Math.ComplexVal[,] A,
            Math.ComplexVal[] Bsurge, Math.ComplexVal[] Bsway,
            Math.ComplexVal[] Bheave, Math.ComplexVal[] Broll)
        {
            double[] x = new double[2];
            double gdr = 0;
            double gda = 0;
            double gsr = 0;
            double gsa = 0;

            // n comes from A's own size, so every B array must be at least as long as A has rows;
            // EvaluateInfLid sizes all of them to PanelCount.
            int n = A.GetLength(0);
            for (int i = 0; i < n; i++)
            {
                // initialize to zero
                Bsurge[i] = new Math.ComplexVal(0, 0);
                Bsway[i] = new Math.ComplexVal(0, 0);
                Bheave[i] = new Math.ComplexVal(0, 0);
                Broll[i] = new Math.ComplexVal(0, 0);
                for (int j = 0; j < n; j++)
                    A[i, j] = new Math.ComplexVal(0, 0);
            }

            for (int i = 0; i < geomt.PanelCount; i++)
            {
                // Accumulate total flow for BC
                Math.ComplexVal tsurge = new Math.ComplexVal();
                Math.ComplexVal tsway = new Math.ComplexVal();
                Math.ComplexVal theave = new Math.ComplexVal();
                Math.ComplexVal troll = new Math.ComplexVal();

                double xa = geomt.Xct[i, 0];
                double ya = geomt.Xct[i, 1];
                for (int j = 0; j < geomt.PanelCount; j++)
                {
                    // iflag is 1 only on the diagonal and adds the π self term. Example with 3
                    // panels: A[1,1] = π − dipole(1,1), while A[1,2] = −dipole(1,2).
                    int iflag = 0;
                    if (j == i) iflag = 1;

                    double sumr = 0;
                    double sumi = 0;
                    double surr = 0;
                    double suri = 0;

                    x[0] = xa;
                    x[1] = ya;

                    // gdr and gda feed the matrix (dipole part); gsr and gsa feed the right-hand
                    // sides (source part).
                    GreenInfLid(geomt, x, j, iQuad, out gdr, out gda,
                        out gsr, out gsa);

                    sumr += gdr;
                    sumi += gda;
                    surr += gsr;
                    suri += gsa;

                    A[i, j] = ((double)iflag) * _pi - new Math.ComplexVal(sumr, sumi);

                    // Mode normals: surge uses the signed SurgeNormals entry. Sway and heave use
                    // the x and y components of panel j's unit normal (row 1 of Dir). Roll uses
                    // the moment term Vel computed in CreateGeomt.
                    tsurge -= geomt.SurgeNormals[j] * new Math.ComplexVal(surr, suri);
                    tsway -= geomt.Dir[j, 1, 0] * new Math.ComplexVal(surr, suri);
                    theave -= geomt.Dir[j, 1, 1] * new Math.ComplexVal(surr, suri);
                    troll -= geomt.Vel[j] * new Math.ComplexVal(surr, suri);
                }   // end for j
                Bsurge[i] = tsurge;
                Bsway[i] = tsway;
                Bheave[i] = theave;
                Broll[i] = troll;
            }   // end for i			 
        }

        // evaluate the radiation problems at infinite frequency
        private static void EvaluateInfLid(NiiridSection section, Math.ComplexMatrixSolverType solverType, NiiridUnitTestBox nTest)
        {
            int iQuad = 1;
            // Geometry is rebuilt on each call, and CreateGeomt also writes the panel normals back
            // to the section through SetSegmentNormal.
            Geomt geomt = Niirid.CreateGeomt(section);

            // Only PanelCount unknowns here, because AccumInfLid loops over panels only.
            // EvaluateLid instead sizes its system by TotalSegmentCount so that lid segments are
            // included.
            Math.ComplexVal[,] A = new Math.ComplexVal[geomt.PanelCount, geomt.PanelCount];
            Math.ComplexVal[] Bsurge = new Math.ComplexVal[geomt.PanelCount];
            Math.ComplexVal[] Bsway = new Math.ComplexVal[geomt.PanelCount];
            Math.ComplexVal[] Bheave = new Math.ComplexVal[geomt.PanelCount];
            Math.ComplexVal[] Broll = new Math.ComplexVal[geomt.PanelCount];

            AccumInfLid(geomt, iQuad, A, Bsurge, Bsway, Bheave, Broll);

            if (nTest != null)
            {
                nTest.AddAForTesting(A);
                nTest.AddBForTesting(MotionType.Sway, Bsway);
                nTest.AddBForTesting(MotionType.Heave, Bheave);
                nTest.AddBForTesting(MotionType.Roll, Broll);
            }

            // The same matrix a is reused for all four right-hand sides; with the LU solver, each
            // Solve call decomposes it again.
            Math.CMatrix a = new Math.CMatrix(A);

            // solve the surge equation
            Math.CMatrix b = new Math.CMatrix(Bsurge);
            Math.CMatrix infPhiSurge = Solve(a, b, solverType);

            // solve the sway equation
            b = new Math.CMatrix(Bsway);
            Math.CMatrix infPhiSway = Solve(a, b, solverType);

            // solve the heave equation
            b = new Math.CMatrix(Bheave);
            Math.CMatrix infPhiHeave = Solve(a, b, solverType);

            // solve the roll equation
            b = new Math.CMatrix(Broll);
            Math.CMatrix infPhiRoll = Solve(a, b, solverType);

            if (nTest != null)
                nTest.AddPotentialForTesting(MotionType.Sway, infPhiSway);
            if (nTest != null)
                nTest.AddPotentialForTesting(MotionType.Heave, infPhiHeave);
            if (nTest != null)
                nTest.AddPotentialForTesting(MotionType.Roll, infPhiRoll);


            // Potentials are stored without trimming, one per mode, in the infinite-frequency slot
            // rather than under a wave-number index.
            section.SetInfFreqRadiationPotentials(MotionType.Surge, infPhiSurge);
            section.SetInfFreqRadiationPotentials(MotionType.Sway, infPhiSway);
            section.SetInfFreqRadiationPotentials(MotionType.Heave, infPhiHeave);
            section.SetInfFreqRadiationPotentials(MotionType.Roll, infPhiRoll);
        }   // end EvaluateInfLid

        /// <summary>
        /// Computes the real influence of panel kpan at field point xs. The direct segment integral
        /// comes from Rank2dLid in the panel's local frame; the field point is then mirrored about
        /// y = 0 and that image's integrals are subtracted. gsr carries the source (log) integral
        /// and gdr the dipole integral, while gda and gsa stay zero.
        /// </summary>
        private static void GreenInfLid(Geomt geomt, double[] xs, int kpan, int iQuad, out double gdr, out double gda,
            out double gsr, out double gsa)
        {
            double[] x0 = new double[2];
            double[] x = new double[2];
            double[] xc = new double[2];
            double[,] dir = new double[2, 2];

            double gsrp;

            // Labels refer to Newman(1985)

            gdr = 0;
            gda = 0;
            gsr = 0;
            gsa = 0;

            double ar = geomt.Area[kpan];

            // Copies the panel centre, the panel basis and the field point, so the later sign flip
            // of x[1] leaves the caller's xs unchanged.
            for (int i = 0; i < 2; i++)
            {
                xc[i] = geomt.Xct[kpan, i];
                for (int j = 0; j < 2; j++)
                    dir[i, j] = geomt.Dir[kpan, i, j];
                x[i] = xs[i];
            }   // end for i

            Trans(x, xc, dir, x0);
            double sour0 = 0;
            int ier = 0;

            // By position, Rank2dLid's source result lands in gsrp and its dipole result in sour0.
            Rank2dLid(x0[0], x0[1], ar, out gsrp, out sour0, out ier);
            gsr = gsrp;
            gdr = sour0;

            // Rank 2 wave part
            x[1] = -xs[1];

            Trans(x, xc, dir, x0);
            double sour2 = 0;
            double dipl2 = 0;

            Rank2dLid(x0[0], x0[1], ar, out sour2, out dipl2, out ier);

            gdr = gdr - dipl2;
            gsr = gsr - sour2;
        }   // end GreenInfLid

        /// <summary>
        /// Defaults to LU decomposition and no test capture.
        /// </summary>
        public static void EvaluateSection(NiiridSection section)
        {
            EvaluateSection(section, Math.ComplexMatrixSolverType.LuDecomposition);
        }

        public static void EvaluateSection(NiiridSection section, Math.ComplexMatrixSolverType solverType)
        {
            EvaluateSection(section, solverType, null);
        }

        public static void EvaluateSection(NiiridSection section, NiiridUnitTestBox nTest)
        {
            EvaluateSection(section, Math.ComplexMatrixSolverType.LuDecomposition, nTest);
        }

        /// <summary>
        /// Finite-frequency work runs only when Wnn0 has entries, and infinite-frequency work only
        /// when requested. IsComputed is set even if both are skipped. An exception from Solve or
        /// GsegmLid propagates before IsComputed is set.
        /// </summary>
        public static void EvaluateSection(NiiridSection section, Math.ComplexMatrixSolverType solverType, NiiridUnitTestBox nTest)
        {
            if (section.Wnn0.Length > 0)
            {
                EvaluateLid(section, solverType, nTest);
            }

            // Runs after the finite-frequency pass; each pass builds its own geometry through
            // CreateGeomt.
            if (section.IncludesInfiniteFrequency)
            {
                EvaluateInfLid(section, solverType, nTest);
            }

            section.IsComputed = true;
        }

        /// <summary>
        /// Splits the first 4×4 block of t into a = Re(t)/omegaE and b = −Im(t). Example: t[0,0] =
        /// 6 − 2i with omegaE = 2 gives a[0,0] = 3 and b[0,0] = 2. t must have at least four rows
        /// and columns.
        /// </summary>
        public static void GetAijBijFromTij(Math.CMatrix t, double omegaE, out Math.Matrix a, out Math.Matrix b)
        {
            a = new Math.Matrix(4, 4);
            b = new Math.Matrix(4, 4);

            // Infinite frequency is mapped to 1, so a keeps Re(t) unscaled instead of becoming
            // zero.
            if (double.IsInfinity(omegaE))
                omegaE = 1;

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    a[i, j] = t[i, j].Real / omegaE;
                    // our math convention expects response to wave height in terms of sin(kx -wt - theta)
                    // NMFS convention expects response to wave height in terms of sin(kx +wt - theha)
                    // so flip the sign on the imaginary part.
                    b[i, j] = -t[i, j].Imaginary;
                }
            }
        }

        // This function could be invert on its own interface, so just struggle through
        // passing matrix solverType as an argument everywhere needed
        private static Math.CMatrix Solve(Math.CMatrix A, Math.CMatrix B, Math.ComplexMatrixSolverType solverType)
        {
            // Solves A·x = B with the chosen method. The LU path throws when Decompose reports
            // failure. Both iterative paths throw unless A is strictly diagonally dominant, and
            // they start from a new B.Rows×1 matrix. An unknown solver type also throws.
            Math.CMatrix result;
            switch (solverType)
            {
                case Math.ComplexMatrixSolverType.LuDecomposition:
                    Math.CLuDecomposition luD = new Math.CLuDecomposition();
                    // Decompose returning false is treated as a singular matrix and aborts the
                    // whole section evaluation.
                    if (!luD.Decompose(A))
                        throw new InvalidOperationException("LU Decomposition of Complex Matrix is singular in Hydro2dLid.");
                    result = luD.Solve(B);
                    break;
                case Math.ComplexMatrixSolverType.GaussianElimination:
                    result = Math.CGaussianElimination.Solve(A, B);
                    break;
                case Math.ComplexMatrixSolverType.GaussSeidel:
                    if (A.IsStrictlyDiagonallyDominant)
                    {
                        Math.CMatrix x0 = new Math.CMatrix((int)B.Rows, 1);
                        // Gauss-Seidel stops at 100 iterations or at a tolerance of 1e-5.
                        result = Math.CGaussSeidel.GaussSeidelSolve(A, B, x0, 100, 1e-5);
                    }
                    else
                        throw new InvalidOperationException("Gauss-Sidel input complex matrix is not diagonally dominant.");
                    break;
                case Math.ComplexMatrixSolverType.SOR:
                    int maxiters = 500; // the maximum number of iterations
                    double E1 = 1E-8;   // the percent difference allowance
                    double Omega = 0.5; // an inderect measure of the coupling between equations
                    if (A.IsStrictlyDiagonallyDominant)
                    {
                        Math.CMatrix x0 = new Math.CMatrix((int)B.Rows, 1);
                        result = Math.CGaussSeidel.SORSolve(A, B, x0, maxiters, E1, Omega);
                    }
                    else
                        throw new InvalidOperationException("Gauss-Sidel input complex matrix is not diagonally dominant.");
                    break;
                default:
                    throw new System.InvalidOperationException("Matrix Solver Type not found.");

            }   // end switch over solverType
            return result;
        }

        #region Difraction Problem

        /// <summary>
        /// Integrates the log source and its dipole over a segment of length dl lying on the local
        /// x axis and centred at the origin, as seen from the local point (x, y). Closed forms are
        /// used when r²/dl² ≤ 25, that is, within five lengths; otherwise a truncated far-field
        /// expansion is used. Example: dl = 1 and (x, y) = (3, 4) give r² = 25 and a ratio of 25,
        /// which still takes the near-field branch.
        /// </summary>
        private static void Rank2dLid(double x, double y, double dl, out double sour,
            out double dipl, out int ier)
        {
            // rank 2 part of source and dipole for Submerged lid
            // Taken from Newman(1985).  Labels refer to Newman(1985)

            double eps1 = 5e-7;
            double eps0 = 1e20;
            sour = 0;
            dipl = 0;

            double xsq = System.Math.Pow(x, 2);	// x**2
            double ysq = System.Math.Pow(y, 2);	// y**2
            double rad = xsq + ysq;
            double dlsq = System.Math.Pow(dl, 2);	// dl**2
            double th = 0.5 * dl;

            // Inputs whose squares exceed 1e20 return ier = 1 with zero outputs.
            if (xsq > eps0 || ysq > eps0 || dlsq > eps0)
            {
                ier = 1;
                return;
            }

            ier = 0;
            // A segment shorter than 5e-7 contributes nothing and returns with ier = 0.
            if (dl < eps1)
                return;

            if (rad / dlsq <= 25)
            {
                // near field
                double rz = x + th;
                double rb = x - th;
                double sqr = System.Math.Sqrt(System.Math.Pow(rz, 2) + ysq);
                rad = System.Math.Sqrt(System.Math.Pow(rb, 2) + ysq);
                // A point on the segment's line (|y| below about 5e-7) is given a zero subtended
                // angle.
                if (ysq < 2.5E-13)
                {
                    dipl = 0;
                }
                else
                {
                    double x1 = 1;
                    if (y < 0)
                        x1 = -1;
                    // dipl is the angle the segment subtends, signed by the side of y. It is the
                    // difference of the angles to the two end offsets, rz = x + dl/2 and rb = x −
                    // dl/2.
                    dipl = x1 * (System.Math.Acos(rz / sqr) - System.Math.Acos(rb / rad));
                }

                double astar = System.Math.Abs(rz);
                double astar2 = System.Math.Abs(rb);
                double elam;
                // End terms with a horizontal offset below 5e-7 are set to zero, the limit of
                // a·log r as a goes to 0. This avoids log(0) when the point sits on an end.
                if (astar < eps1)
                {
                    elam = 0;
                }
                else
                {
                    elam = rz * System.Math.Log(sqr);
                }
                if (astar2 < eps1)
                {
                    // th is reused here for the second end term, since its half-length value is no
                    // longer needed after rz and rb.
                    th = 0;
                }
                else
                {
                    th = -rb * System.Math.Log(rad);
                }

                // The two end-point log terms minus dl, with the −y·dipl correction, give the
                // integral of log r along the segment.
                sour = -y * dipl + elam + th - dl;
                ier = 0;

            }
            else
            {
                // far field
                double oneb12 = 1.0 / 12.0;
                // In the far field rad is still r², so th·log(rad) equals dl·log r, the leading
                // term; the 1/12 terms correct it in (dl/r)².
                double rinv = 1.0 / rad;
                double elrsq = dlsq * rinv;
                double xrsq = xsq * rinv;
                double yrsq = ysq * rinv;
                sour = th * (System.Math.Log(rad)
                    + oneb12 * elrsq * (yrsq - xrsq));
                // The far-field dipole leads with −y·dl/r² and carries the same (dl/r)²
                // correction.
                dipl = -y * dl * rinv * (1.0 + oneb12 * elrsq * (
                    4.0 * xrsq - 1.0));
            }   // end if

            ier = 0;
        }   // end Rank2dLid

        #endregion

        /// <summary>
        /// Maps a global point into a segment's frame by subtracting the origin and then dotting
        /// with each row of dir. Local x runs along the tangent (row 0) and local y along the
        /// normal (row 1). Example: origin (1,1), tangent (0.6,0.8), normal (−0.8,0.6) and point
        /// (4,5) give a = (3,4) and local coordinates (5, 0).
        /// </summary>
        private static void Trans(double[] xr, double[] xo, double[,] dir, double[] xl)
        {
            // sub transforms condinates into local system
            // xr is input global condinates
            // xo is origin of local system
            // vec is set of local basis vectors
            // xl is output local condinates

            double[] a = new double[2];
            int i, j;

            for (i = 0; i < 2; i++)
                a[i] = (xr[i] - xo[i]);

            for (i = 0; i < 2; i++)
            {
                double s = 0;
                for (j = 0; j < 2; j++)
                {
                    s = s + dir[i, j] * a[j];
                } // end for j
                xl[i] = s;
            } // end for i
        }   // end Trans

        /// <summary>
        /// Fills the panel-by-panel block of the finite-frequency system and the panel rows of the
        /// four right-hand sides, using GreenLid at wave number wn. Its structure matches
        /// AccumInfLid, but the Green values are complex. A is not reset here, so the entries
        /// outside the panel block are left for AccumxxLid.
        /// </summary>
        private static void AccumnlLid(double wn, Geomt geomt, int iQuad, Math.ComplexVal[,] A,
            Math.ComplexVal[] Bsurge, Math.ComplexVal[] Bsway,
            Math.ComplexVal[] Bheave, Math.ComplexVal[] Broll)
        {
            double[] x = new double[2];

            double gdr = 0;
            double gda = 0;
            double gsr = 0;
            double gsa = 0;

            for (int i = 0; i < geomt.PanelCount; i++)
            {
                Math.ComplexVal tsurge = new Math.ComplexVal();
                Math.ComplexVal tsway = new Math.ComplexVal();
                Math.ComplexVal theave = new Math.ComplexVal();
                Math.ComplexVal troll = new Math.ComplexVal();

                x[0] = geomt.Xct[i, 0];
                x[1] = geomt.Xct[i, 1];

                for (int j = 0; j < geomt.PanelCount; j++)
                {
                    int iflag = 0;
                    if (j == i) iflag = 1;

                    double sumr = 0;
                    double sumi = 0;
                    double surr = 0;
                    double suri = 0;

                    GreenLid(wn, geomt, x, j, iQuad,
                        out gdr, out gda, out gsr, out gsa);

                    sumr += gdr;
                    sumi += gda;
                    surr += gsr;
                    suri += gsa;

                    // Panel self term: +π on the diagonal, minus the complex dipole integral.
                    A[i, j] = new Math.ComplexVal(((double)iflag) * _pi, 0) - new Math.ComplexVal(sumr, sumi);

                    Math.ComplexVal sou = new Math.ComplexVal(surr, suri);
                    // Surge, sway, heave and roll normals are applied as in AccumInfLid, now with
                    // a complex source integral.
                    tsurge -= geomt.SurgeNormals[j] * sou;
                    tsway -= geomt.Dir[j, 1, 0] * sou;
                    theave -= geomt.Dir[j, 1, 1] * sou;
                    troll -= geomt.Vel[j] * sou;
                }   // end for j
                Bsurge[i] = tsurge;
                Bsway[i] = tsway;
                Bheave[i] = theave;
                Broll[i] = troll;
            }   // end for i			 
        }   // end AccumnlLid

        /// <summary>
        /// Fills every entry involving lid segments (indices PanelCount to TotalSegmentCount − 1):
        /// the lid columns of panel rows, the panel columns of lid rows with their right-hand
        /// sides, and the lid-by-lid block. Only source panels contribute to the right-hand sides.
        /// It returns at once when there are no lids.
        /// </summary>
        private static void AccumxxLid(double wn, Geomt geomt, int iQuad, Math.ComplexVal[,] A,
            Math.ComplexVal[] Bsurge, Math.ComplexVal[] Bsway,
            Math.ComplexVal[] Bheave, Math.ComplexVal[] Broll)
        {
            double gdr = 0;
            double gda = 0;
            double gsr = 0;
            double gsa = 0;

            if (geomt.LidCount <= 0) return;

            double[] x = new double[2];

            // first build A, the linear system of equations
            for (int i = 0; i < geomt.PanelCount; i++)
            {
                x[0] = geomt.Xct[i, 0];
                x[1] = geomt.Xct[i, 1];
                // Loop over the Lid Segments, they occur in the top part of the A
                for (int j = geomt.PanelCount; j < geomt.TotalSegmentCount; j++)
                {
                    double sumr = 0;
                    double sumi = 0;

                    GreenLid(wn, geomt, x, j, iQuad,
                        out gdr, out gda, out gsr, out gsa);

                    sumr += gdr;
                    sumi += gda;

                    // Lid-column entries in panel rows have no diagonal term, only the negated
                    // dipole integral.
                    A[i, j] = (-1.0) * new Math.ComplexVal(sumr, sumi);
                }   // end for j
            }   // end for i

            // now the right hand side, where the lid segments are the extra unknowns
            for (int i = geomt.PanelCount; i < geomt.TotalSegmentCount; i++)
            {
                // Accumulate total flow for BC
                Math.ComplexVal tsurge = new Math.ComplexVal();
                Math.ComplexVal tsway = new Math.ComplexVal();
                Math.ComplexVal theave = new Math.ComplexVal();
                Math.ComplexVal troll = new Math.ComplexVal();

                x[0] = geomt.Xct[i, 0];
                x[1] = geomt.Xct[i, 1];

                for (int j = 0; j < geomt.PanelCount; j++)
                {
                    double sumr = 0;
                    double sumi = 0;
                    double surr = 0;
                    double suri = 0;

                    GreenLid(wn, geomt, x, j, iQuad,
                        out gdr, out gda, out gsr, out gsa);

                    sumr += gdr;
                    sumi += gda;
                    surr += gsr;
                    suri += gsa;

                    A[i, j] = (-1.0) * new Math.ComplexVal(sumr, sumi);

                    Math.ComplexVal sou = new Math.ComplexVal(surr, suri);
                    // A lid row's right-hand side sums minus each panel's mode normal times that
                    // panel's source integral at the lid collocation point.
                    tsurge -= geomt.SurgeNormals[j] * sou;
                    tsway -= geomt.Dir[j, 1, 0] * sou;
                    theave -= geomt.Dir[j, 1, 1] * sou;
                    troll -= geomt.Vel[j] * sou;
                }   // end for j
                Bsurge[i] = tsurge;
                Bsway[i] = tsway;
                Bheave[i] = theave;
                Broll[i] = troll;
            }   // end for i

            // now fill in the bottom right part of the A matrix
            for (int i = geomt.PanelCount; i < geomt.TotalSegmentCount; i++)
            {
                x[0] = geomt.Xct[i, 0];
                x[1] = geomt.Xct[i, 1];
                for (int j = geomt.PanelCount; j < geomt.TotalSegmentCount; j++)
                {
                    int iflag = 0;
                    if (j == i) iflag = 1;

                    double sumr = 0;
                    double sumi = 0;

                    GreenLid(wn, geomt, x, j, iQuad,
                        out gdr, out gda, out gsr, out gsa);

                    sumr += gdr;
                    sumi += gda;

                    // The lid diagonal uses −2π instead of the +π used for panels; for lid segment
                    // k, A[k,k] = −2π − dipole(k,k).
                    A[i, j] = ((double)(-2 * iflag) * _pi) - new Math.ComplexVal(sumr, sumi);
                }   // end for j
            }   // end for i
        }   // end AccumxxLid

        /// <summary>
        /// Solves one system per wave number in Wnn0 and stores four mode potentials under each
        /// index i.
        /// </summary>
        private static void EvaluateLid(NiiridSection section, Math.ComplexMatrixSolverType solverType, NiiridUnitTestBox nTest)
        {
            int iQuad = 1;
            Geomt geomt = Niirid.CreateGeomt(section);

            double[] wn0 = section.Wnn0;

            for (int i = 0; i < wn0.Length; i++)
            {
                double wn = wn0[i];
                // Clamps small or non-positive wave numbers to 0.001, because GreenLid takes
                // log(wn); log 0.001 is about −6.91, whereas wn = 0 would give −∞.
                if (wn < 0.001) wn = 0.001;

                // Fresh arrays are made for each wave number, sized for panels plus lids.
                // AccumnlLid and AccumxxLid fill disjoint parts of A, so both must run before the
                // solve.
                Math.ComplexVal[,] A = new Math.ComplexVal[geomt.TotalSegmentCount, geomt.TotalSegmentCount];
                Math.ComplexVal[] Bsurge = new Math.ComplexVal[geomt.TotalSegmentCount];
                Math.ComplexVal[] Bsway = new Math.ComplexVal[geomt.TotalSegmentCount];
                Math.ComplexVal[] Bheave = new Math.ComplexVal[geomt.TotalSegmentCount];
                Math.ComplexVal[] Broll = new Math.ComplexVal[geomt.TotalSegmentCount];

                AccumnlLid(wn, geomt, iQuad, A, Bsurge, Bsway, Bheave, Broll);
                AccumxxLid(wn, geomt, iQuad, A, Bsurge, Bsway, Bheave, Broll);

                Math.CMatrix a = new Math.CMatrix(A);

                // store them for testing
                if (nTest != null)
                {
                    nTest.AddAForTesting(A);
                    nTest.AddBForTesting(MotionType.Surge, Bsurge);
                    nTest.AddBForTesting(MotionType.Sway, Bsway);
                    nTest.AddBForTesting(MotionType.Heave, Bheave);
                    nTest.AddBForTesting(MotionType.Roll, Broll);
                }

                Math.CMatrix b = new Math.CMatrix(Bsurge);

                // solve the surge equation
                Math.CMatrix phiSurge = Solve(a, b, solverType);

                b = new Math.CMatrix(Bsway);

                // solve the sway equation
                Math.CMatrix phiSway = Solve(a, b, solverType);

                // solve the heave equation
                b = new Math.CMatrix(Bheave);

                Math.CMatrix phiHeave = Solve(a, b, solverType);

                // solve the roll equation
                b = new Math.CMatrix(Broll);

                Math.CMatrix phiRoll = Solve(a, b, solverType);

                // n is the last panel index (PanelCount − 1). It is passed with 0 to Submatrix,
                // and that result is what gets stored and captured for tests; rows from PanelCount
                // on are the lid unknowns.
                int n = geomt.PanelCount - 1;
                Math.CMatrix phiSurgeTrim = phiSurge.Submatrix(n, 0);
                Math.CMatrix phiSwayTrim = phiSway.Submatrix(n, 0);
                Math.CMatrix phiHeaveTrim = phiHeave.Submatrix(n, 0);
                Math.CMatrix phiRollTrim = phiRoll.Submatrix(n, 0);

                if (nTest != null)
                {
                    nTest.AddPotentialForTesting(MotionType.Surge, phiSurgeTrim);
                    nTest.AddPotentialForTesting(MotionType.Sway, phiSwayTrim);
                    nTest.AddPotentialForTesting(MotionType.Heave, phiHeaveTrim);
                    nTest.AddPotentialForTesting(MotionType.Roll, phiRollTrim);
                }

                section.SetRadiationPotentials(MotionType.Surge, i, phiSurgeTrim);
                section.SetRadiationPotentials(MotionType.Sway, i, phiSwayTrim);
                section.SetRadiationPotentials(MotionType.Heave, i, phiHeaveTrim);
                section.SetRadiationPotentials(MotionType.Roll, i, phiRollTrim);
            }   // end for
        }   // end EvaluateLid

        #region Difraction Problem

        /// <summary>
        /// Evaluates the wave part of the two-dimensional Green function at horizontal distance x
        /// and depth parameter y. tpec and tpes are the values Green2dLid sets to 2π·e^(−y)·cos x
        /// and 2π·e^(−y)·sin x. One of three approximations is used: a continued fraction for large
        /// |x| or y, a series in 1/y for y beyond 8, or a scaled power series elsewhere. fi is odd
        /// in x, so the work uses |x| and flips fi for negative x.
        /// </summary>
        private static void G2dLid(double x, double y, double tpec, double tpes, out double fr,
            out double fi, out int ier)
        {
            // taken & modified from Newman(1985) pag 25
            // sub G2dLid makes the new green's function

            double[] qba = { 1.0, -2.5, 5.5555556,-10.416667, 16.666667, 
							  -23.148148, 28.344671, -31.001984, 30.619244, -27.557319,
							  22.774644, -17.397297, 12.353111, -8.1933897, 5.0981092,  
							  -2.9871733, 1.6537984, -0.86773372, 0.43266501, -0.20551588, 
							   0.093204481,-0.040439961, 0.016818131, -0.0067155732 };

            double[] qzero = { 0.9985474, -11.425348, 52.524476,
                                -18.667264, -12.502443, 64.460646, -73.902841 };

            double[] odps = { 1.0, 0.5, 0.33333333, 0.25, 0.2, 0.16666667,
							  0.14285714, 0.125, 0.11111111, 0.1, 0.090909091,
							   0.083333333, 0.076923077, 0.071428571, 0.066666667, 0.0625, 0.058823529 };
            // ier starts at 1 and is cleared only at the end, so every early return reports
            // failure with fr and fi still zero.
            ier = 1;
            fi = 0;
            fr = 0;

            double g = 0;
            double gg = 0;
            double d = 0;
            double gtok = 0;
            double p = 0;
            double r1 = 0;
            double r2 = 0;
            double rrr = 0;
            double t = 0;
            double tgg = 0;
            double th = 0;
            double thx = 0;
            double w = 0;
            double xa = 0;
            int i = 0;
            int iterm = 0;
            int k = 0;
            int l = 0;
            int mex = 0;

            // A negative depth parameter is rejected.
            if (y < 0)
            {
                if (x < 0)
                {
                    fi = -fi;
                }   // end if
                return;
            }   // end if

            gg = -y;
            xa = System.Math.Abs(x);
            tgg = -gg;
            if (tgg > 1E+16 || xa > 1E+16)
            {
                if (x < 0)
                {
                    fi = -fi;
                }   // end if
                return;
            }   // end if

            mex = 0;

            // now evaluate the asymptotic functions depending on the sizes of various things.
            if (xa > 4 || gg < -16)
            {
                if ((xa <= 10) && (gg >= -16))
                {
                    if (xa > 8)
                    {
                        mex = 4;
                    }
                    else if (gg >= -7)
                    {
                        // Example in the intermediate region: x = 5 and y = 2 give gg + 8 = 6 > 5,
                        // so mex = (int)(12.7 − 5 + (−2)(2.5 − 2.75)) = 8.
                        if (gg + 8 > xa)
                        {
                            mex = (int)(12.7 - xa + gg * (0.5 * xa - 2.75));
                        }
                        else
                        {
                            mex = (int)(33.6 + xa * (0.5 * xa - 7.5));
                        }   // end if
                    }
                    else if ((xa - gg) <= 19)
                    {
                        if ((xa - gg) > 17)
                        {
                            mex = 4;
                        }
                        else if (gg < -10)
                        {
                            mex = (int)(17.1 - 0.75 * xa + 0.676 * gg);
                        }
                        else
                        {
                            t = xa - gg * 0.5 - 12;
                            mex = (int)(4.7 + 0.333 * System.Math.Pow(t, 2));
                        }   // end if
                    }
                    else
                    {
                        mex = 3;
                    }   // end if
                }
                else
                {
                    // Example: x = 12 gives xa > 10, so this branch sets mex = 3.
                    mex = 3;
                }   // end if


                r1 = gg;
                r2 = xa;

                // Evaluates the continued fraction from level mex back to 1, updating the real and
                // imaginary parts r1 and r2 together.
                for (i = mex; i > 0; i--)
                {    // Label 2300
                    t = r1 + i;
                    g = System.Math.Pow(r2, 2);
                    p = System.Math.Pow(t, 2);		// t * t;
                    p = i / (p + g);

                    r1 = gg + p * (r1 * t + g);
                    r2 = xa + p * r2 * i;
                }   // end for i
                // The closing level forms 2/(r1 + i·r2), whose real and imaginary parts are r1·thx
                // and −r2·thx. tpes is then subtracted from the real part and tpec added to the
                // imaginary part.
                thx = 2.0 / (System.Math.Pow(r1, 2) + System.Math.Pow(r2, 2));
                fr = r1 * thx - tpes;
                fi = -r2 * thx + tpec;

            }
            else if (gg < -8)
            {
                // Deep branch with thx = 1/y. Example: y = 10 and x = 2 give thx = 0.1 and k =
                // (int)(5 + 23.99·2·0.1) = 9, so the loop runs for i = 2, 4, 6 and 8. A k above 16
                // would exceed the odps table, so it returns with ier = 1.
                thx = -1.0 / gg;
                mex = (int)(5 + 23.99 * xa * thx);
                k = mex;
                if (k > 16)
                {
                    if (x < 0)
                    {
                        fi = -fi;
                    }  // end if
                    return;
                }   // end if

                // The starting value is a rational fit in 1/y built from the qzero table.
                fr = -(qzero[0] + thx * (qzero[1] + thx * (qzero[2] + thx * qzero[3]))) /
                    (-gg + qzero[4] + thx * (qzero[5] + thx * qzero[6]));

                w = thx;
                gtok = fr + thx;
                rrr = xa;
                fi = gtok * rrr;
                for (i = 2; i < k + 1; i = i + 2)
                {
                    // The real and imaginary series advance together, with rrr alternating sign
                    // and scaled by successive odps entries.
                    w = w * thx * (i - 1);
                    gtok = gtok + w;
                    rrr = -rrr * xa * odps[i - 1];
                    fr = fr + rrr * gtok;
                    w = w * thx * i;
                    gtok = gtok + w;
                    rrr = rrr * xa * odps[i];
                    fi = fi + rrr * gtok;
                }   // end for i
                fr = fr + fr;
                fi = fi + fi;
            }
            else
            {
                // Series branch example: x = 2 and y = 3 give mex = (int)(8.5 + (−3)(−1.75 +
                // 0.4375) + 4.5) = 16 terms, within the 24-entry qba table.
                mex = (int)(8.5 + gg * (-1.75 + 0.21875 * xa) + xa * 2.25);
                k = mex;
                if (k > 24)
                {
                    if (x < 0)
                    {
                        fi = -fi;
                    }   // end if
                    return;
                }   // end if

                // d = x² + y²; at the singular point (0, 0) the method returns ier = 1 before
                // taking the log.
                d = System.Math.Pow(gg, 2) + System.Math.Pow(xa, 2);
                if (d < 1E-16)
                {
                    if (x < 0)
                    {
                        fi = -fi;
                    }   // end if
                    return;
                }

                // th is the polar angle of (xa, gg), taken from whichever arctangent divides by
                // the larger component.
                if (xa > tgg)
                {
                    th = -System.Math.Atan(gg / xa) + 0.5 * _pi;
                }
                else
                {
                    th = System.Math.Atan(xa / gg) + _pi;
                }   // end if

                l = k;
                k = k - 1;

                // the series is evaluated in arguments scaled by 0.1
                double ggs = 0.1 * gg;
                double xas = 0.1 * xa;

                // Horner evaluation of a complex polynomial in (ggs + i·xas), from qba[l−1] down
                // to qba[0]; gtok and rrr hold its real and imaginary parts.
                gtok = qba[l - 1] * ggs + qba[k - 1];
                rrr = qba[l - 1] * xas;
                thx = 0;

                iterm = k - 1;
                for (i = iterm; i > 1 - 1; i--)
                {    // Label 450
                    thx = gtok * ggs - rrr * xas + qba[i - 1];
                    rrr = gtok * xas + rrr * ggs;
                    gtok = thx;
                }   // end for i
                // Multiplies the polynomial by (gg + i·xa), adds −γ − log √d to the real part and
                // π − th to the imaginary part, then multiplies by (tpec + i·tpes)/π to get fr +
                // i·fi.
                thx = -_gamma - 0.5 * System.Math.Log(d) + thx * gg - rrr * xa;
                rrr = -th + gtok * xa + rrr * gg + _pi;
                t = _pii * tpec;
                r1 = _pii * tpes;
                fr = thx * t - rrr * r1;
                fi = thx * r1 + rrr * t;

            }   // end if

            ier = 0;
            if (x < 0)
            {
                fi = -fi;
            }   // end if
        }   // end G2dLid

        /// <summary>
        /// Builds nondimensional segment geometry, panels first and then lids. Each segment gets
        /// its length, centre, unit tangent and normal, two Gauss points and the roll term Vel. The
        /// counts, Zz = −VerticalPosition/Dimensionalization and the section's surge normals are
        /// then recorded. Each panel's unit normal is also written back to the section.
        /// </summary>
        public static Geomt CreateGeomt(NiiridSection section)
        {
            int nSeg = section.PanelCount + section.LidCount;

            double[,,] V = CreateXV(section);

            Geomt result = new Geomt(nSeg);

            double[,] x = new double[2, 2];

            // The CG is scaled by the same Dimensionalization as the end points, so Vel uses
            // consistent units.
            double xcg = section.NiiridCg.X / section.Dimensionalization;
            double ycg = section.NiiridCg.Y / section.Dimensionalization;

            for (int j = 0; j < nSeg; j++)
            {
                for (int i = 0; i < 2; i++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        x[i, k] = V[j, i, k];
                    }   // end for k
                }   // end for i

                Segment segxj = GsegmLid(x);

                result.Area[j] = segxj.Ar;
                for (int i = 0; i < 2; i++)
                {
                    result.Xct[j, i] = segxj.Xctp[i];
                    for (int k = 0; k < 2; k++)
                    {
                        result.Dir[j, i, k] = segxj.Dirp[i, k];
                    }   // end for k
                    for (int k = 0; k < 2; k++)
                    {
                        result.Gsx[j, k, i] = segxj.Gaussx[k, i];
                    }   // end for k
                }   // end for i

                double n0 = segxj.Dirp[1, 0];
                double n1 = segxj.Dirp[1, 1];

                // VELOCITY RELATIVE TO COG -- Note, we are computing velocity dot n, which will be transformed into velocity dot Surge normal later.
                result.Vel[j] = (segxj.Xctp[0] - xcg) * n1 - (segxj.Xctp[1] - ycg) * n0;
            }   // end for j

            // --- now make sure that the segment surge-direction vectors are set.

            for (int iPan = 0; iPan < section.PanelCount; iPan++)
            {
                section.SetSegmentNormal(iPan, new Geometry.Vector2DVal(result.Dir[iPan, 1, 0], result.Dir[iPan, 1, 1]));
            }

            result.PanelCount = section.PanelCount;
            result.LidCount = section.LidCount;
            result.Zz = -(section.VerticalPosition) / (section.Dimensionalization);
            result.SurgeNormals = section.SurgeNormals;   // remember these are signed values.

            return result;
        }

        #endregion

        /// <summary>
        /// Lists segment end points divided by Dimensionalization, panels first and then lids,
        /// indexed as [segment, end, coordinate]; only the first two points of each entry are read.
        /// The array is sized from PanelCount + LidCount, so the two collections together must not
        /// supply more segments than that.
        /// </summary>
        public static double[,,] CreateXV(NiiridSection section)
        {
            // Create V ... 
            int nSeg = section.PanelCount + section.LidCount;
            double[,,] result = new double[nSeg, 2, 2];

            int co = 0;
            foreach (Geometry.Point2DVal[] pan in section.NiiridPanels)
            {
                result[co, 0, 0] = pan[0].X / section.Dimensionalization;
                result[co, 0, 1] = pan[0].Y / section.Dimensionalization;
                result[co, 1, 0] = pan[1].X / section.Dimensionalization;
                result[co, 1, 1] = pan[1].Y / section.Dimensionalization;
                co++;
            }   // end foreach

            foreach (Geometry.Point2DVal[] lid in section.NiiridLids)
            {
                result[co, 0, 0] = lid[0].X / section.Dimensionalization;
                result[co, 0, 1] = lid[0].Y / section.Dimensionalization;
                result[co, 1, 0] = lid[1].X / section.Dimensionalization;
                result[co, 1, 1] = lid[1].Y / section.Dimensionalization;
                co++;
            }

            return result;
        }

        /// <summary>
        /// Evaluates the wave Green function and its derivatives for a scaled horizontal distance x
        /// ≥ 0 and vertical terms z0, z3 and z6, with zpq = 2·z0 + z3 + z6. It returns ier = 1
        /// without writing f when inputs are out of range, ifs is not 0, 1 or 2, or G2dLid fails.
        /// With ifs 1, log terms in x² + zpq² are included; ifs 0 also adds terms in x² + (zp −
        /// zq)²; ifs 2 uses the deep-water form.
        /// </summary>
        private static void Green2dLid(double x, double z0, double z3, double z6, double[] f, int ifs, out int ier)
        {
            Math.Complex r123 = new Math.Complex();
            double eps = 2.5E-13;
            double eps0 = 1E5;
            double zp = z0 + z3;
            double zq = z0 + z6;
            double zpq = zp + zq;

            if (x < 0 || x > eps0)
            {
                ier = 1;
                return;
            }

            if (z0 < -eps0 || z0 > eps0)
            {
                ier = 1;
                return;
            }

            if (zp < -1E-6 || zq < -1E-6)
            {
                ier = 1;
                return;
            }

            if (zpq > eps0)
            {
                ier = 1;
                return;
            }

            ier = 0;

            if (ifs != 0 && ifs != 1 && ifs != 2)
            {
                ier = 1;
                return;
            }

            // cp·cos x and −cp·sin x are the oscillating terms, with cp = 2π·e^(−zpq); for
            // example, zpq = 0 and x = 0 give gr = 2π and gi = 0.
            double cp = _pi2 * System.Math.Exp(-zpq);
            double co = System.Math.Cos(x);
            double sn = System.Math.Sin(x);
            double gr = cp * co;
            double gi = -cp * sn;
            double gir = -gr;
            double grv = 0;
            double giv = 0;
            double grh = 0;
            int term;

            if (ifs != 2)
            {
                // Calculation for finite depth green functions
                double r123r = 0;
                double r123i = 0;
                term = 0;
                // G2dLid receives cp·cos x and cp·sin x, and its result is halved.
                G2dLid(x, zpq, gr, -gi, out r123r, out r123i, out term);
                r123 = 0.5 * new Math.Complex(r123r, r123i);
                if (term != 0)
                {
                    ier = 1;
                    return;
                }

                double xs = System.Math.Pow(x, 2);
                double r = xs + System.Math.Pow(zpq, 2);
                double rv = 1 / r;
                double rv1 = x * rv;
                double rv2 = zpq * rv;

                double r8 = r123.Real;
                double r9 = r123.Imaginary;
                // Finite-depth form: −½·log r plus twice the G2dLid real part, with x/r and zpq/r
                // adding the derivatives of the log term.
                grv = -0.5 * System.Math.Log(r) - 2 * r8;
                giv = rv1 + 2 * r9;
                grh = rv2 + 2 * r8;
                if (ifs == 0)
                {
                    double zm = zp - zq;
                    double ymz = xs + System.Math.Pow(zm, 2);
                    // ymz is the squared distance in the x² + (zp − zq)² term; below 2.5e-13 that
                    // log would diverge, so the method returns ier = 1.
                    if (ymz < eps)
                    {
                        ier = 1;
                        return;
                    }
                    double ym = 1 / ymz;
                    double ym1 = x * ym;
                    double ym2 = zm * ym;
                    grv += 0.5 * System.Math.Log(ymz);
                    giv += ym1;
                    grh += ym2;
                }
            }
            else
            {
                // Calculation for deep water green functions
                term = 0;
                double r123r = 0;
                double r123i = 0;
                G2dLid(x, zpq, gr, -gi, out r123r, out r123i, out term);
                r123 = 0.5 * new Math.Complex(r123r, r123i);
                if (term != 0)
                {
                    ier = 1;
                    return;
                }

                double r = System.Math.Pow(x, 2) + System.Math.Pow(zpq, 2);
                double r8 = r123.Real;
                double r9 = r123.Imaginary;
                // Deep-water form: the full log r rather than half, and no x/r or zpq/r derivative
                // terms.
                grv = -2 * r8 - System.Math.Log(r);
                giv = 2 * r9;
                grh = 2 * r8;
            }

            // Output layout read by GreenLid: f[0] and f[1] are the real and imaginary value; f[2]
            // and f[3] multiply the signed x-normal term; f[4] and f[5] multiply the y-normal
            // term.
            f[0] = grv;
            f[1] = gr;
            f[2] = giv;
            f[3] = gi;
            f[4] = grh;
            f[5] = gir;   // Store negative for use in fluid pressure corrections
        }   // end Green2dLid

        /// <summary>
        /// Returns the complex source (gsr, gsa) and dipole (gdr, gda) influence of segment kpan at
        /// field point xs for wave number wn. Within five segment lengths of the centre, Rank2dLid
        /// integrates the log singularity analytically. In that case the point mirrored about y =
        /// Zz is tested the same way. iflag (0, 1 or 2) then tells Green2dLid which log parts it
        /// must still include. The regular part is integrated at the centre, or at two Gauss points
        /// for iQuad 2, and scaled by the length.
        /// </summary>
        private static void GreenLid(double wn, Geomt geomt, double[] xs, int kpan, int iQuad,
            out double gdr, out double gda, out double gsr, out double gsa)
        {
            gdr = 0;
            gda = 0;
            gsr = 0;
            gsa = 0;

            double[,] dir = new double[2, 2];
            double[] x0 = new double[2];
            double[] x = new double[2];
            double d2 = 2 * geomt.Zz;
            double d3 = geomt.Zz * wn;
            int iflag = 0;
            double ar = geomt.Area[kpan];
            // arsq6 = 25·ar², so the near test is distance ≤ 5·ar; for ar = 0.2 the cutoff is a
            // distance of 1.
            double arsq6 = 25 * System.Math.Pow(ar, 2);

            for (int i = 0; i < 2; i++)
            {
                x0[i] = geomt.Xct[kpan, i];
                for (int j = 0; j < 2; j++)
                    dir[i, j] = geomt.Dir[kpan, i, j];

                x[i] = xs[i];
            }   // end for i

            double dx0 = x[0] - x0[0];
            double dy0 = x[1] - x0[1];

            // Far from the segment centre there is no analytic part, iflag stays 0, and Green2dLid
            // supplies everything.
            if (System.Math.Pow(dx0, 2) + System.Math.Pow(dy0, 2) > arsq6)
            {
                iflag = 0;
            }
            else
            {
                double sour = 0, dipl = 0;
                double[] x0p = new double[2];
                int ierr = 0;

                Trans(x, x0, dir, x0p);

                // By position, the source integral lands in the local named dipl and the dipole
                // integral in sour, so gdr gets the dipole and gsr the source.
                Rank2dLid(x0p[0], x0p[1], ar, out dipl, out sour, out ierr);

                // ar·log(wn) is added to the source once for each analytic log part, so with iflag
                // 2 it is added twice.
                double c3m0 = ar * System.Math.Log(wn);
                gdr = sour;
                gsr = dipl + c3m0;

                // Mirror about y = Zz: Zz = 1 and a field y of 0.3 give an image y of 1.7, while
                // dx is unchanged.
                x[1] = -xs[1] + d2;

                dy0 = x[1] - x0[1];
                if (System.Math.Pow(dx0, 2) + System.Math.Pow(dy0, 2) > arsq6)
                {
                    iflag = 1;
                }
                else
                {
                    double sou2, dip2;

                    iflag = 2;

                    Trans(x, x0, dir, x0p);

                    Rank2dLid(x0p[0], x0p[1], ar, out sou2, out dip2, out ierr);

                    gdr = gdr + dip2;
                    gsr = gsr + sou2 + c3m0;
                }   // end if
            }   // end if

            double gdrp = 0;
            double gdap = 0;
            double gsrp = 0;
            double gsap = 0;
            double xp = xs[0];
            double yp = xs[1];
            // The vertical terms passed to Green2dLid are scaled by wn: d3 = wn·Zz, wringri =
            // −wn·y of the source point and d0i = −wn·y of the field point.
            double d0i = -wn * yp;
            double cosb = dir[1, 0];
            double sinb = dir[1, 1];
            double pid1 = 0;
            double wringr = 0;
            double wringri = 0;

            // Both callers in this class pass iQuad = 1, so the single-point branch at the segment
            // centre, with weight ar, is the one taken.
            for (int j = 0; j < iQuad; j++)
            {
                if (iQuad == 2)
                {
                    pid1 = 0.5 * ar;
                    wringr = geomt.Gsx[kpan, j, 0] - xp;
                    wringri = -wn * geomt.Gsx[kpan, j, 1];
                }
                else
                {
                    pid1 = ar;
                    wringr = geomt.Xct[kpan, 0] - xp;
                    wringri = -wn * geomt.Xct[kpan, 1];
                }   // end if

                // Green2dLid works with |Δx|, so the sign of Δx is restored through csign on the
                // horizontal derivative.
                double sign = 1;
                if (wringr < 0) sign = -1.0;

                int ierg2dl = 0;

                double csign = sign;
                double wnrabs = wn * System.Math.Abs(wringr);

                double[] gr = new double[6];
                Green2dLid(wnrabs, d3, wringri, d0i, gr, iflag, out ierg2dl);

                gsrp = gsrp + gr[0];
                gsap = gsap + gr[1];

                // WAVE REMAINDERS
                double grx = csign * cosb;
                // Normal derivative: (cosb, sinb) is segment kpan's unit normal. The horizontal
                // component gets csign, the vertical one is subtracted, and both are scaled by wn.
                double grzz = gr[2] * grx - sinb * gr[4];
                double grzo = gr[3] * grx - sinb * gr[5];

                gdrp = gdrp + wn * grzz;
                gdap = gdap + wn * grzo;

            }   // end for j

            // The quadrature sum is scaled by the segment length (or half of it per Gauss point)
            // and added to any analytic near-field parts.
            gdr = gdr + pid1 * gdrp;
            gda = gda + pid1 * gdap;
            gsr = gsr + pid1 * gsrp;
            gsa = gsa + pid1 * gsap;

            return;
        }   // end GreenLid

        /// <summary>
        /// From the two end points in v, computes the centre, the length Ar, the unit tangent (Dirp
        /// row 0), the unit normal (row 1, the tangent turned +90°) and two Gauss points at
        /// ±Ar/(2√3) from the centre. Example: (0,0) to (3,4) gives centre (1.5, 2), Ar = 5,
        /// tangent (0.6, 0.8) and normal (−0.8, 0.6).
        /// </summary>
        private static Segment GsegmLid(double[,] v)
        {
            Segment result = new Segment();

            double[] dirp0 = new double[2];
            double[] dirp1 = new double[2];

            double[] zg = new double[] { -1.0, 1.0 };
            double _half = 0.5;
            double cutoff = 1E-7;
            double sqrt3t = 0.5773503;

            double redl = 0;

            for (int i = 0; i < 2; i++)
            {
                double v0i = v[0, i];
                double v1i = v[1, i];
                result.Xctp[i] = (v0i + v1i) * _half;
                double dif = v1i - v0i;
                redl += System.Math.Pow(dif, 2);
                dirp0[i] = dif;
            }   // end for i

            redl = System.Math.Sqrt(redl);

            // Segments shorter than 1e-7 throw before the tangent is normalised by dividing by
            // redl.
            if (redl < cutoff)
            {
                throw new InvalidOperationException("Segment length too small");
            }

            for (int i = 0; i < 2; i++)
            {
                dirp0[i] = dirp0[i] / redl;
            }   // end for i

            // Turns the tangent +90° to get the normal, so (0.6, 0.8) becomes (−0.8, 0.6).
            dirp1[0] = -dirp0[1];
            dirp1[1] = dirp0[0];

            for (int i = 0; i < 2; i++)
            {
                result.Dirp[0, i] = dirp0[i];
                result.Dirp[1, i] = dirp1[i];
            }

            result.Ar = redl;

            double dxx2 = _half * result.Ar;
            for (int ig = 0; ig < 2; ig++)
            {
                // For Ar = 5, the Gauss offsets are ±2.5·0.5773503, about ±1.443 along the
                // tangent.
                double gr = zg[ig] * dxx2;
                for (int ii = 0; ii < 2; ii++)
                {
                    result.Gaussx[ig, ii] = result.Xctp[ii] + dirp0[ii] * gr * sqrt3t;
                }   // end for ii

            }   // end for ig
            return result;
        }  // end GsegmLid
    }   // end class

}   // end namespace
