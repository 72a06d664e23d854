/*
 * Computes the steady wave resistance and far-field waves of a hull moving at constant speed,
 * using a thin-ship integral over one half of the hull, which lies in y >= 0 and z <= 0. A mesh or
 * a set of x stations is reduced to one complex integral per discretized angle theta, stored in
 * _pq. CalculateKochinFunction turns these integrals into the amplitudes _aPos and _aNeg, and
 * CalculateWaveResistanceComponents integrates their squared modulus into transverse and diverging
 * resistance. Eta and GradPhi evaluate surface elevation and velocity at a point from the same
 * amplitude arrays, so a Compute overload must run before them. Speed, density and the theta grid
 * are fixed in the constructor. Apart from locked output writes, each parallel loop writes only
 * its own array slot. The static helpers cut an AnalysisMesh down to its wetted y >= 0 half, slice
 * a mesh into stations, write VTK grids and compare integration types on the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.HPC;
using Parallel = FenleLio.HPC.Parallel;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds the results for one hull at one speed. The theta grid and every per-angle array are
    /// sized once in the constructor, and each Compute call overwrites the areas, _pq, the
    /// amplitudes and both resistance components.
    /// </summary>
    public class MichellThinShip
    {
        /// <summary>
        /// Chooses how _pq is built. The mesh overload branches on OrderZero, PieceWiseBilinear and
        /// YxPanelExact, while StationLinear diverts to the station overload. YxPanelExact also
        /// selects a different Kochin scaling.
        /// </summary>
        public MichellIntegrationType IntegrationType { get; set; }
        /// <summary>
        /// Lower bound on the inward y-normal. A face whose -Normal.Y is below it gets a
        /// replacement normal with y set to -YNormalMin, renormalised and used in the panel
        /// integrals. At the default 0, only faces with a slightly positive y-normal (up to 1e-5)
        /// are changed.
        /// </summary>
        public double YNormalMin { get; set; }
        /// <summary>
        /// When true, both Kochin routines multiply the amplitude by exp(-0.15 theta^8). At theta =
        /// 0.6155 the factor is about 0.997, while at the last grid angle of about 1.54 it is about
        /// 0.009.
        /// </summary>
        public bool FilterKochin { get; set; }
        /// <summary>
        /// Applies the damping factor from ComputeViscousDamping inside Eta and GradPhi. The
        /// resistance values do not use it.
        /// </summary>
        public bool EnableDamping { get; set; }
        /// <summary>
        /// Scales the exponent in ComputeViscousDamping, so larger values make short waves (large
        /// k) decay over a shorter distance.
        /// </summary>
        public double DampingCoefficient { get; set; }
        /// <summary>
        /// Output path. When it is non-empty, the mesh overload of Compute replaces any existing
        /// file there with a VTK grid of per-face geometry and per-angle P and Q contributions.
        /// </summary>
        public string WriteOutHull { get; set; }

        /// <summary>
        /// Enters only as a factor in the resistance scaling.
        /// </summary>
        private double _rho; // water density
        private double _g; // acceleration due to gravity
        /// <summary>
        /// Copy of Math.PI used by the angle grid and all integrals.
        /// </summary>
        private double _pi;
        /// <summary>
        /// Hull extent in x, set by each Compute overload. It is used for the Froude number in
        /// WriteOutKochinFunction and for the default elevation window.
        /// </summary>
        private double _length; // vessel length
        /// <summary>
        /// The mesh path sums -Area*Normal.Y over faces. The station path integrates the deepest
        /// offset depth over x.
        /// </summary>
        private double _centerplaneArea; // the centerplane area of the hull,(x-z)plane
        /// <summary>
        /// Doubled after summation so that it covers both hull sides.
        /// </summary>
        private double _wetSurfaceArea; // the wetted surface area of the hull

        /// <summary>
        /// A negative value throws in the constructor. The speed also scales both resistance
        /// components by u^2.
        /// </summary>
        private double _u; // vessel speed-determines waves generated
        /// <summary>
        /// Example: u = 5 m/s with g near 9.81 gives about 0.392 rad/m. Each _k[i] grows from this
        /// value as 1/cos^2 theta.
        /// </summary>
        private double _k0; // g/(u*u), wavenumber generated at zero angle to the boat
        /// <summary>
        /// CalculateWaveResistanceComponents splits the theta integration at the first grid point
        /// at or above this angle. The angle must fall inside the grid, or that method throws.
        /// </summary>
        private double _transverseWaveAngle; // angle splitting transverse and diverging waves, this angle only makes sense for |theta|<=PI/2
        /// <summary>
        /// Like _rDiverging, it is stored already multiplied by 0.5*pi*rho*u^2.
        /// </summary>
        private double _rTransverse; // = 0. initial value until resistance is computed. "Transverse" resistance component of waves                                             
        private double _rDiverging; // = 0. initial value until resistance is computed. "Diverging" resistance component of waves
        /// <summary>
        /// Eta and GradPhi subtract its x and y from field points. The station path adds its z to
        /// offset depths, which is why the Origin setter refuses a change of z.
        /// </summary>
        private Point3DVal _origin; // the vessel's origin, analysis is perormed in a local coordinate system

        #region Integration Points
        // Each one of these corresponds to an element in "_theta"
        private double[] _theta;
        /// <summary>
        /// Cached trigonometry of _theta, so that the parallel loops and the point evaluations do
        /// not recompute it.
        /// </summary>
        private double[] _cosTheta;
        private double[] _sinTheta;
        /// <summary>
        /// Wavenumber per angle, _k0 / cos^2 theta. It is 4*_k0 at theta = pi/3 and about 1111*_k0
        /// at the last grid angle.
        /// </summary>
        private double[] _k;
        /// <summary>
        /// One complex hull integral per angle, with P as the real part and Q as the imaginary
        /// part. Compute fills it; the Kochin routines and WriteOutKochinFunction read it.
        /// </summary>
        private ComplexVal[] _pq; // General '_p' and '_q' values
        /// <summary>
        /// Amplitude for positive angles, exposed as KochinFunction.
        /// </summary>
        protected ComplexVal[] _aPos; // Upper half plane evaluation: KochinFunction "A+(theta)"
        /// <summary>
        /// After CalculateKochinFunction this names the same array as _aPos, so a write through
        /// either name changes both. WriteOutKochinFunction tests this reference to choose its
        /// column layout.
        /// </summary>
        protected ComplexVal[] _aNeg;
        #endregion

        /// <param name="origin">Vessel's origin x, y and z position</param>
        /// <param name="u">Vessel speed</param>
        /// <param name="density">Water density</param>
        /// <param name="nTheta">number of encounter angle discretizations for integration (0,pi/2) Default=300</param>
        public MichellThinShip(Point3DVal origin, double u, double density, int nTheta = 300)
        {
            _pi = Math.PI;
            _origin = origin;
            _u = u;
            _rho = density;
            _g = Gravity.StandardG;

            // Defaults are zero-order panel integration, no normal clamping, no filtering or
            // damping, and no hull output.
            IntegrationType = MichellIntegrationType.OrderZero;
            YNormalMin = 0.0;
            FilterKochin = false;
            EnableDamping = false;
            DampingCoefficient = 1e-4;
            WriteOutHull = null;

            //initial properties
            _k0 = _g / (_u * _u);
            _transverseWaveAngle = 0.61548;
            _rTransverse = 0;
            _rDiverging = 0;

            // Only a negative speed is rejected here.
            if (_u < 0)
            {
                throw new ArgumentException("Velocity cannot be negative in Michell Thin Ship calculations.");
            }

            // Important decision on where to lay the integration points
            double dTheta = (_pi / 2.0 - 0.03) / nTheta;

            // Stopping 0.03 rad short of pi/2 keeps cos theta away from zero, so _k stays finite.
            // With nTheta = 300, dTheta is about 0.005136 and the last angle is about 1.5408 rad.
            // The arrays hold nTheta + 1 points, including theta = 0.
            _theta = new double[nTheta + 1]; // 0..pi/2
            _cosTheta = new double[nTheta + 1];
            _sinTheta = new double[nTheta + 1];
            _k = new double[nTheta + 1];
            _pq = new ComplexVal[nTheta + 1];
            _aPos = new ComplexVal[nTheta + 1];
            _aNeg = new ComplexVal[nTheta + 1];

            // At the last angle cos theta is about 0.03, so _k there is roughly 1111 times _k0.
            for (int iTheta = 0; iTheta <= nTheta; iTheta++)
            {
                double theta = iTheta * dTheta;
                _theta[iTheta] = theta;
                _cosTheta[iTheta] = Math.Cos(theta);
                _sinTheta[iTheta] = Math.Sin(theta);
                _k[iTheta] = _k0 / (_cosTheta[iTheta] * _cosTheta[iTheta]);
            }
        }

        /// <summary>
        /// Cuts the AnalysisMesh down to its wetted y &gt;= 0 half through PrepareMeshData, then
        /// runs the mesh-data path.
        /// </summary>
        public void Compute(AnalysisMesh aMesh)
        {
            var meshData = PrepareMeshData(aMesh);
            Compute(meshData);
        }

        /// <summary>
        /// Builds a Mesh from the display vertices and cells, then runs the mesh path.
        /// </summary>
        public void Compute(MeshData meshData)
        {
            var mesh = new Mesh(meshData.DisplayVertices, meshData.DisplayCells);
            Compute(mesh);
        }

        /// <summary>
        /// Checks that the hull lies in y &gt;= 0 and z &lt;= 0, accumulates the areas, then builds
        /// _pq for every angle in parallel with the selected panel integral. StationLinear instead
        /// slices the mesh into stations and hands off to the offsets overload.
        /// </summary>
        public void Compute(Mesh mesh)
        {
            // Checks on mesh and initiates general values such as wetted area
            var extents = mesh.Extents;
            if (extents.Min.Y < -MathUtil.EffZero)
            {
                throw new ArgumentException("Invalid Michell mesh: cannot have negative y values.");
            }

            if (extents.Max.Z > MathUtil.EffZero)
            {
                throw new ArgumentException("Invalid Michell mesh: cannot have positive z values.");
            }

            if (IntegrationType == MichellIntegrationType.StationLinear)
            {
                _length = extents.Max.X - extents.Min.X;
                // The 41 stations are placed 1% of the length inside each end. For x from 0 to 100
                // they run from 1 to 99 in steps of 2.45.
                var xLocs = MathUtil.LinearSpace(extents.Min.X + 0.01 * _length, extents.Max.X - 0.01 * _length, 41);
                var stations = StationsFromMesh(mesh, xLocs);
                Compute(stations, extents);
                return;
            }

            // Reset because the same instance can be computed again.
            _centerplaneArea = 0.0;
            _wetSurfaceArea = 0.0;
            var faces = mesh.Faces.ToArray();
            var adjustedNormals = new Vector3DVal[faces.Length];
            for (int iFace = 0; iFace < faces.Length; iFace++)
            {
                var face = faces[iFace];
                if (face.Centroid.Y < 0)
                {
                    throw new ArgumentException("Invalid Michell mesh: found panel with y-centroid.");
                }
                // Faces of the half hull must face toward -y. A y-normal above 1e-5 aborts the
                // computation.
                if (face.Normal.Y > 1e-5)
                {
                    throw new ArgumentException("Invalid Michell mesh: surface must be y = f(x,z), thus y-normal must be negative.");
                }
                if (face.Area < MathUtil.EffZero)
                {
                    throw new ArgumentException("Invalid Michell mesh: Area should be positive.");
                }

                _wetSurfaceArea += face.Area;
                // Since Normal.Y is non-positive here (within the 1e-5 tolerance), -Area*Normal.Y
                // is the face's projected area on the x-z plane, and the sum is the centerplane
                // area.
                _centerplaneArea -= face.Area * face.Normal.Y;

                // Example with YNormalMin = 0.1: the normal (0.8, 0, 0.6) becomes (0.8, -0.1,
                // 0.6), with length about 1.005, and normalises to about (0.796, -0.0995, 0.597).
                if (-face.Normal.Y < YNormalMin)
                {
                    var normal = new Vector3DVal(face.Normal.X, -YNormalMin, face.Normal.Z);
                    normal.ScalarMultiply(1.0 / normal.Length);
                    adjustedNormals[iFace] = normal;
                    continue;
                }

                adjustedNormals[iFace] = face.Normal;
            }

            // Double SWET due to symmetry. 
            // SWRES is not doubled, however, because drag contribution is exactly the same, doubling is done in C_w instead
            _wetSurfaceArea *= 2.0;

            //This next part is only for output
            var meshData = new MeshData(mesh);
            // Per-face geometry is attached only when output is requested. meshData is also the
            // target of the locked per-angle writes below.
            if (!string.IsNullOrEmpty(WriteOutHull))
            {
                meshData.AddCellData("Centroid", faces.Select(f => new Vector3DVal(f.Centroid)));
                meshData.AddCellData("FaceNormal", faces.Select(f => f.Normal));
                meshData.AddCellData("AdjustedFaceNormal", adjustedNormals);
                meshData.AddCellData("FaceArea", faces.Select(f => f.Area));
            }

            // Set here for the panel path, because the StationLinear branch has already returned.
            _length = extents.Max.X - extents.Min.X;
            int nFaces = mesh.FaceListCount;
            // Guards meshData, which all parallel iterations share. Otherwise each iteration
            // writes only its own _pq slot.
            var lockObj = new object();
            Parallel.For(0, _theta.Length, delegate (int iTheta)
            {
                // Holds 1/cos theta. Since k = k0/cos^2 theta, kx = k0/cos theta equals k cos
                // theta, the wavenumber along x.
                double iCosTheta = 1.0 / _cosTheta[iTheta];
                double p = 0.0;
                double q = 0.0;
                double k = _k[iTheta];
                double kx = _k0 * iCosTheta;
                // Per-face contributions kept only for the optional output.
                var pArr = new double[nFaces];
                var qArr = new double[nFaces];
                switch (IntegrationType)
                {
                    // Each face is collapsed to its centroid. The weight is y times -n_y times
                    // area, multiplied by the depth decay exp(k z) and by the phase exp(-i kx x)
                    // split into cosine and sine. For example, a face at z = -1 with k = 0.4 gets
                    // a decay of about 0.67.
                    case MichellIntegrationType.OrderZero:
                        {
                            int iFace = 0;
                            foreach (var face in faces)
                            {
                                var normal = adjustedNormals[iFace];
                                var w = -face.Centroid.Y * normal.Y * face.Area;
                                var r = Math.Exp(k * face.Centroid.Z);
                                var x = Math.Cos(-kx * face.Centroid.X) * r * w;
                                var y = Math.Sin(-kx * face.Centroid.X) * r * w;
                                pArr[iFace] = x;
                                qArr[iFace] = y;
                                p += x;
                                q += y;
                                iFace++;
                            }
                            break;
                        }
                    // Passes the face's vertex points, _k0, cos theta and the adjusted normal to
                    // MichellQuadrature.PiecewiseBilinearPQ, and uses its first two results as the
                    // face's P and Q.
                    case MichellIntegrationType.PieceWiseBilinear:
                        {
                            int iFace = 0;
                            foreach (var face in faces)
                            {
                                var normal = adjustedNormals[iFace];
                                var points = new List<Point3DVal>();
                                foreach (int vertex in face.VertexList)
                                {
                                    points.Add(mesh[vertex]);
                                }
                                var pqres = MichellQuadrature.PiecewiseBilinearPQ(points, _k0, _cosTheta[iTheta], normal);
                                var tp = pqres[0];
                                var tq = pqres[1];
                                pArr[iFace] = tp / face.Area;
                                qArr[iFace] = tq / face.Area;
                                p += tp;
                                q += tq;
                                iFace++;
                            }
                            break;
                        }
                    // Gathers the vertices the same way as the bilinear case but calls
                    // MichellQuadrature.YxIntegral. These _pq values are later scaled by
                    // CalculateKochinFunctionFromYxintegral.
                    case MichellIntegrationType.YxPanelExact:
                        {
                            int iFace = 0;
                            foreach (var face in faces)
                            {
                                var normal = adjustedNormals[iFace];
                                var points = new List<Point3DVal>();
                                foreach (int vertex in face.VertexList)
                                {
                                    points.Add(mesh[vertex]);
                                }
                                var pqres = MichellQuadrature.YxIntegral(points, _k0, _cosTheta[iTheta], normal);
                                pArr[iFace] = pqres[0] / face.Area;
                                qArr[iFace] = pqres[1] / face.Area;
                                p += pqres[0];
                                q += pqres[1];
                                iFace++;
                            }
                            break;
                        }
                }

                //This next part is only for output
                if (!string.IsNullOrEmpty(WriteOutHull))
                {
                    // Serialises AddCellData on the shared meshData. Keys are the angle in G6
                    // format, and the column order in the file follows the order in which
                    // iterations finish.
                    lock (lockObj)
                    {
                        string key = _theta[iTheta].ToString("G6");
                        meshData.AddCellData(key + "_P", pArr);
                        meshData.AddCellData(key + "_Q", qArr);
                    }
                }

                // Each iteration writes a distinct index, so _pq needs no lock.
                _pq[iTheta] = new ComplexVal(p, q);
            });

            // Deletes an existing file first, then writes all cell data with G6 formatting.
            if (!string.IsNullOrEmpty(WriteOutHull))
            {
                // Create Michell file
                // Remove output file if it exists
                if (File.Exists(WriteOutHull)) File.Delete(WriteOutHull);
                MeshDataWriters.VtkUnstructuredGrid(WriteOutHull, meshData, "Michell", "G6");
            }

            // pq now has a value for each theta. Next step is using the value of pq to find the 
            // A (x,z)->(mins,pi/2) and wave resistance
            CalculateKochinFunction();
            // Must follow CalculateKochinFunction, since it reads _aPos and _aNeg, which are
            // filled from _pq.
            CalculateWaveResistanceComponents();
        }

        /// <summary>
        /// Station path. Each x key maps to offsets ordered from top to bottom, as the read of the
        /// last point assumes. The method forces IntegrationType to StationLinear, integrates depth
        /// and half-girth over x, then builds each _pq as an x integral of depth integrals of the
        /// offset y values.
        /// </summary>
        public void Compute(IDictionary<double, IList<Point3DVal>> offsets, IExtent3d extents)
        {
            IntegrationType = MichellIntegrationType.StationLinear;
            double xMin = extents.Min.X;
            double xMax = extents.Max.X;
            _length = xMax - xMin;

            var x = new MultivariateTrapezoidalIntegrator();
            // Section values are taken as zero at xMin and again at xMax, which closes the
            // trapezoids at both hull ends.
            x.Reset(xMin, new double[2]);
            foreach (double station in offsets.Keys)
            {
                //z is from highest to lowest as iterating through offsets
                double mid = -offsets[station][offsets[station].Count - 1].Z;
                double sqrttemp = 0.0;

                //the length along the station girth
                for (int i = 0; i < offsets[station].Count - 1; ++i)
                {
                    // Adds the 3D distance between consecutive offsets, giving the polyline
                    // half-girth. For example, points at (y, z) = (2, 0), (2, -1), (0, -1) give 1
                    // + 2 = 3.
                    double yProjection = (offsets[station][i + 1] - offsets[station][i]).Length;
                    sqrttemp += yProjection;
                }

                // Column 0 (depth of the last offset) integrates to _centerplaneArea, and column 1
                // (half-girth) integrates to half the wetted area.
                x.Step(station, new double[2] { mid, sqrttemp });
            }

            x.Step(xMax, new double[2]);

            _centerplaneArea = x.Area[0];
            // Doubled for the two hull sides, as in the mesh path.
            _wetSurfaceArea = 2.0 * x.Area[1];

            Parallel.For(0, _theta.Length, delegate (int iTheta)
            {
                // Holds 1/cos theta, so the x frequency -k0/cos theta equals -k cos theta.
                double cosTheta = 1.0 / _cosTheta[iTheta];
                double k = _k[iTheta];
                // Integrand of the wave resistance component A(theta) is -k/(gamma x dx dz) int( int (exp( k(z+ibx)) d(eta) dx dz
                var x = new TrapezoidalFilonIntegrator(-_k0 * cosTheta);
                x.Reset(xMin, 0.0);
                foreach (var station in offsets.Keys)
                {
                    // Inner depth integral of the offset y, weighted by exp(k z). It restarts at
                    // each station's first point, shifted by the origin's z.
                    var z = new TrapezoidalExponentialIntegrator(k);
                    z.Reset(offsets[station][0].Z + _origin.Z, 0.0);
                    foreach (var p in offsets[station])
                    {
                        // Any offset with y < 0 aborts the whole computation.
                        if (p.Y < 0.0)
                        {
                            throw new ArgumentException("Offset y-values cannot be negative in Michell calculations.");
                        }
                        double zTransformed = p.Z + _origin.Z;
                        // Points above the still waterline, after adding the origin's z, end this
                        // station's depth integral.
                        if (zTransformed > 0.0)
                        {
                            break;
                        }
                        z.Step(zTransformed, p.Y);
                    }
                    // The station's depth integral becomes the x integrand at that station.
                    x.Step(station, z.Area);
                }

                // Closes the x integral with zero at xMax. The resulting area is this angle's P +
                // iQ.
                x.Step(xMax, 0.0);
                _pq[iTheta] = x.Area;
            });

            //pq now has a value for each theta. Next step is using the value of pq to find A (x,z)->(mins,pi/2) and wave resistance
            CalculateKochinFunction();
            CalculateWaveResistanceComponents();
        }

        // See Newman (1978)
        private void CalculateKochinFunction()
        {
            // Dispatches on IntegrationType because the YxPanelExact integrals use a different
            // scaling from the others.
            if (IntegrationType == MichellIntegrationType.YxPanelExact)
            {
                CalculateKochinFunctionFromYxintegral();
            }
            else
            {
                CalculateKochinFunctionFromYintegral();
            }

            // Shares the array rather than copying it, so the negative-angle half uses the same
            // amplitudes.
            _aNeg = _aPos; // This is the same in Newman (1978)
        }

        /// <summary>
        /// Scales each _pq by -2/pi * k / cos theta, optionally filtered. At theta = 0 with _k0 =
        /// 0.4, the factor is about -0.255.
        /// </summary>
        private void CalculateKochinFunctionFromYxintegral()
        {
            Parallel.For(0, _theta.Length, i =>
            {
                // _pq[i](k,th) int [Y(x,z)exp(-ikx cos(th)) + k cos(th) int[Y(x,z)exp(-ikx cos(th)),z=0]], dx,z=-Inf,0 + Y(xmax,0)*exp(-k(cos th)xmax + i k sin(th)xmax)/(k cos th)
                // Newman (1976) Kochin(th) = -2/pi x _pq(k,th) x k/cos(th)
                // Eggers, Sharma & Ward (1967) A+(th) = -k/pi n + (k sin th/2pi) m = -k/pi * n + i * (k2/2pi) * (n+im)

                double k2pi = -2.0 / _pi;
                double ax = k2pi * _k[i] / _cosTheta[i];
                if (FilterKochin)
                {
                    ax *= Math.Exp(-0.15 * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i]);
                }
                _aPos[i] = _pq[i] * ax;
            });
        }

        /// <summary>
        /// Builds A+ as i*c*(P + iQ) with c = -2/pi * k^2, so the real part is -c*Q and the
        /// imaginary part is c*P. For k = 1, P = 1 and Q = 0, A+ is about (0, -0.637).
        /// </summary>
        private void CalculateKochinFunctionFromYintegral()
        {
            Parallel.For(0, _theta.Length, i =>
            {
                double k2 = -2.0 / _pi * _k[i] * _k[i]; // Constant outside integration [source terms in free surface encounter coordinates system]
                if (FilterKochin)
                {
                    k2 *= Math.Exp(-0.15 * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i] * _theta[i]);
                }
                // integral Y,z from -Inf to 0 of Eqn 32, Newman
                // int Y exp(k(z+ix cos theta)) dxdz = 1/2 k int Y exp(k(z+ix cos theta)) dz, x,z = -Inf, 0
                // These integrals are equal to p + iq
                // check: if the body is symmetric, q is equal to zero as the components are integrated over x from -inf to 0

                // Theory from Newman, "The Far-Field Wave Resistance of a Ship at Low Speed." 
                _aPos[i] = new ComplexVal(-k2 * _pq[i].Imaginary, k2 * _pq[i].Real); // A+(theta)

            });
        }

        /// <summary>
        /// Integrates |A|^2 cos^3 theta over the positive angles for _aPos and over the mirrored
        /// negative angles for _aNeg, subtracting the negative-side area from the positive one. The
        /// range is split at grid point iTransverse: the part up to it is transverse resistance and
        /// the rest is diverging.
        /// </summary>
        protected void CalculateWaveResistanceComponents()
        {
            // r(v)
            // (PI * rho * u^2/2) int^PI/2_-PI/2 |A(th))| cos^3(th) dth
            // see Newman(1978): Equation 33 and underneath, where the integrand is reduced to absolute value squared of Kochin function
            int iTransverse = -1;
            // Finds the grid interval that contains _transverseWaveAngle. With nTheta = 300 this
            // is index 120, at theta of about 0.6163.
            for (int iTheta = 1; iTheta < _theta.Length; iTheta++)
            {
                if (_theta[iTheta - 1] < _transverseWaveAngle && _transverseWaveAngle <= _theta[iTheta])
                {
                    iTransverse = iTheta;
                }
            }
            // Throws if no interval contains the split angle, since the transverse part could not
            // then be separated.
            if (iTransverse == -1)
            {
                throw new IndexOutOfRangeException("Mismatch in Michell integration limits");
            }
            var integratorPos = new TrapezoidalIntegrator();
            var integratorNeg = new TrapezoidalIntegrator();
            integratorPos.Reset(0, 0);
            integratorNeg.Reset(0, 0);
            for (int iTheta = 0; iTheta < _theta.Length; iTheta++)
            {
                var theta = _theta[iTheta];
                var aPosTemp = _aPos[iTheta];
                var cosTheta = _cosTheta[iTheta];
                var fTemp = cosTheta * cosTheta * cosTheta;
                var integrandPos = ((aPosTemp.Real * aPosTemp.Real) + (aPosTemp.Imaginary * aPosTemp.Imaginary)) * fTemp;
                integratorPos.Step(theta, integrandPos);
                var aNegTemp = _aNeg[iTheta];
                var integrandNeg = ((aNegTemp.Real * aNegTemp.Real) + (aNegTemp.Imaginary * aNegTemp.Imaginary)) * fTemp;
                integratorNeg.Step(-theta, integrandNeg);

                // At the split point the transverse area is captured and both integrators restart
                // from this point's value. The diverging part therefore begins at this grid angle,
                // and the shared point is not counted twice.
                if (iTheta == iTransverse)
                {
                    _rTransverse = integratorPos.Area - integratorNeg.Area;
                    integratorPos.Reset(theta, integrandPos);
                    integratorNeg.Reset(-theta, integrandNeg);
                }
            }
            // Closes both ranges with a zero integrand at ±pi/2, just beyond the last grid angle.
            integratorPos.Step(_pi / 2, 0.0);
            integratorNeg.Step(-_pi / 2, 0.0);

            _rDiverging = integratorPos.Area - integratorNeg.Area;
            // Both components get the same factor 0.5*pi*rho*u^2. For example, rho = 1025 and u =
            // 5 give about 40250.
            _rDiverging *= 0.5 * _pi * _rho * _u * _u;
            _rTransverse *= 0.5 * _pi * _rho * _u * _u;
        }

        /// <summary>
        /// Returns the elevation at a world (x, y) point by integrating Re[A e^{i k (x cos theta ±
        /// y sin theta)}] over both angle halves. Points with local x &gt; 0 return 0, so waves
        /// appear only behind the origin in x.
        /// </summary>
        public double Eta(double x, double y)
        {
            //Newman define's v = pi/2 - theta, where v is the ship's heading relative to x-axis and theta is angle looking downstream
            x -= _origin.X;
            y -= _origin.Y;
            if (x > 0)
            {
                return 0.0;
            }
            var integratorPos = new TrapezoidalIntegrator();
            var integratorNeg = new TrapezoidalIntegrator();
            integratorPos.Reset(0, 0);
            integratorNeg.Reset(0, 0);
            for (int i = 0; i < _theta.Length; i++)
            {
                double cosTheta = _cosTheta[i];
                double sinTheta = _sinTheta[i];
                double k = _k[i];
                double kx = k * (x * cosTheta + y * sinTheta);  //k[xcos(theta)+ysin(theta)] for positive angles, k[xcos(theta)-ysin(theta)] for negative ones
                double kxNeg = k * (x * cosTheta - y * sinTheta);
                double fPos = _aPos[i].Real * Math.Cos(kx) - _aPos[i].Imaginary * Math.Sin(kx);
                double fNeg = _aNeg[i].Real * Math.Cos(kxNeg) - _aNeg[i].Imaginary * Math.Sin(kxNeg);
                // For example, x = -10, y = 5 and theta = 45 degrees give r = 10 + 5 = 15.
                if (EnableDamping)
                {
                    // total distance away from stern center
                    double r = Math.Abs(x) + Math.Abs(y * sinTheta / cosTheta);
                    double f = ComputeViscousDamping(k, r);
                    fPos *= f;
                    fNeg *= f;
                }
                // Both integrators use the same grid; the negative one steps at the mirrored
                // angles.
                integratorPos.Step(_theta[i], fPos);
                integratorNeg.Step(-_theta[i], fNeg);
            }
            integratorPos.Step(_pi / 2, 0.0);
            integratorNeg.Step(-_pi / 2, 0.0);
            // Combined the same way as the two resistance halves.
            return integratorPos.Area - integratorNeg.Area;
        }

        //Newman(1977) "Marine Hydrodynamics".
        public Vector3DVal GradPhi(double x, double y, double z)
        {
            // Velocity at a world point as three angle integrals of A e^{k z + i k (x cos ± y
            // sin)}. The x part comes from the real parts, y from the real parts times ±tan theta,
            // and z from the imaginary parts over cos theta, all scaled by u*_k0. Points ahead in
            // x or above z = 0 return default(Vector3DVal).
            x -= _origin.X;
            y -= _origin.Y;
            if (x > 0 || z > 0)
            {
                return default(Vector3DVal);
            }
            // Six running integrals, one per result slot, stepped together.
            var integrator = new MultivariateTrapezoidalIntegrator();
            Vector3DVal result;
            // The zero start values also serve as the closing integrand at pi/2.
            var startState = new double[6];
            integrator.Reset(0, startState);
            double[] results = new double[6];
            for (int i = 0; i < _theta.Length; i++)
            {
                var cosTheta = _cosTheta[i];
                var sinTheta = _sinTheta[i];
                var k = _k[i];
                var kexp = ComplexVal.Exp(new ComplexVal(k * z, k * (x * cosTheta + y * sinTheta)));
                var kexpNeg = ComplexVal.Exp(new ComplexVal(k * z, k * (x * cosTheta - y * sinTheta)));
                var aPosExp = _aPos[i] * kexp;
                var aNegExp = _aNeg[i] * kexpNeg;
                results[0] = aPosExp.Real;
                results[1] = aNegExp.Real;
                // Slots 2 and 3 carry opposite signs of tan theta for the two halves.
                results[2] = aPosExp.Real * sinTheta / cosTheta;
                results[3] = aNegExp.Real * -sinTheta / cosTheta;
                results[4] = aPosExp.Imaginary / cosTheta;
                results[5] = aNegExp.Imaginary / cosTheta;

                if (EnableDamping)
                {
                    // total distance away from stern center
                    double r = Math.Abs(x) + Math.Abs(y * sinTheta / cosTheta);
                    double f = ComputeViscousDamping(k, r);
                    for (int iResult = 0; iResult < 6; iResult++)
                    {
                        results[iResult] *= f;
                    }
                }

                integrator.Step(_theta[i], results);
            }
            integrator.Step(_pi / 2, startState);
            // Each component adds its positive-half and negative-half integrals.
            result = new Vector3DVal(integrator.Area[0] + integrator.Area[1], integrator.Area[2] + integrator.Area[3], integrator.Area[4] + integrator.Area[5]) * _u * _k0;
            return result;
        }

        /// <summary>
        /// Returns exp(-4 DampingCoefficient k^2 r / u). With the default coefficient, u = 5, k = 1
        /// and r = 100 it is about 0.992; with k = 4 it drops to about 0.88.
        /// </summary>
        private double ComputeViscousDamping(double k, double r)
        {
            //this strange looking calculation is the viscous damping of the kelvin waves, Currier (1970), equation 13
            return Math.Exp(-4.0 * DampingCoefficient / _u * k * k * r);
        }

        /// <summary>
        /// Covers both hull sides, as doubled during Compute.
        /// </summary>
        public double WettedSurfaceArea
        {
            get { return _wetSurfaceArea; }
        }

        public double CenterplaneArea
        {
            get { return _centerplaneArea; }
        }

        /// <summary>
        /// Both components are 0 from the constructor until a Compute call sets them.
        /// </summary>
        public double WaveResistanceTotal
        {
            get { return _rDiverging + _rTransverse; }
        }

        public double WaveResistanceTransverse
        {
            get { return _rTransverse; }
        }

        public double WaveResistanceDiverging
        {
            get { return _rDiverging; }
        }

        public Point3DVal Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                // Changing z would invalidate the computed amplitudes, because the station path
                // adds the origin's z to offset depths. The x and y values are applied only when
                // Eta and GradPhi are evaluated.
                if (_origin.Z != value.Z)
                {
                    throw new ArgumentException("Z value changed, must recompute Free Wave Spectrum");
                }

                _origin = value;
            }
        }

        /// <summary>
        /// Exposes the internal array directly, not a copy.
        /// </summary>
        public IList<double> Thetas
        {
            get { return _theta; }
        }

        public IList<double> WaveNumbers
        {
            get { return _k; }
        }

        /// <summary>
        /// Only the positive-angle amplitudes, which after a Compute call are also the
        /// negative-angle ones.
        /// </summary>
        public IList<ComplexVal> KochinFunction
        {
            get { return _aPos; }
        }

        /// <summary>
        /// Writes a header with the Froude number u / sqrt(g L) and the settings, then one row per
        /// angle. For example, u = 5 and L = 100 give Fn of about 0.160.
        /// </summary>
        public void WriteOutKochinFunction(string file)
        {
            var op = new StreamWriter(file, false);
            string s = "  ";

            double fn = _u / Math.Sqrt(_g * _length);
            op.WriteLine("# Kochin Function calculated by Michell's Integral");
            op.WriteLine("# Froude Number: " + fn.ToString() + " (U = " + _u.ToString() + ", L = " + _length.ToString() + ")");
            op.WriteLine("# Integration Type: " + IntegrationType.ToString());
            op.WriteLine("# Kochin Filter: " + FilterKochin.ToString());
            op.WriteLine("# nTheta: " + _theta.Length.ToString());

            // Reference test. It is true once CalculateKochinFunction has shared the array, and
            // then the P and Q columns are written; otherwise separate negative-side amplitudes
            // are written.
            if (_aNeg == _aPos)
            {
                op.WriteLine("Theta" + s + "Ar" + s + "Ai" + s + "P" + s + "Q");
                for (int i = 0; i < _theta.Length; i++)
                {
                    op.WriteLine(_theta[i].ToString() + s + _aPos[i].Real.ToString() + s + _aPos[i].Imaginary.ToString() + s + _pq[i].Real.ToString() + s + _pq[i].Imaginary.ToString());
                }
            }
            else
            {
                op.WriteLine("Theta" + s + "ArPos" + s + "AiPos" + s + "ArNeg" + s + "AiNeg");
                for (int i = 0; i < _theta.Length; i++)
                {
                    op.WriteLine(_theta[i].ToString() + s + _aPos[i].Real.ToString() + s + _aPos[i].Imaginary.ToString() + s + _aNeg[i].Real.ToString() + s + _aNeg[i].Imaginary.ToString());
                }
            }
            op.Close();
        }

        //write off Eta over x,y in a specified domain for future visualization or peak calculations
        public void WriteOutSurfaceElevation(string file, int nx = 301, int ny = 201)
        {
            // The window is centred on world (0, 0). For L = 100 it spans x from -500 to 500 and y
            // from -300 to 300 on a 301 by 201 grid.
            WriteOutSurfaceElevation(file, new List<MichellThinShip> { this }, -5.0 * _length, 5.0 * _length, -3.0 * _length, 3.0 * _length, nx, ny);
        }

        //write off Eta over x,y in a specified domain for future visualization or peak calculations
        //This version sums the free surface disturbance from a list of bodies.
        public static void WriteOutSurfaceElevation(string file, IList<MichellThinShip> bodies, double x0, double x1, double y0, double y1, int nx = 301, int ny = 201)
        {
            // Spacing includes both end samples, so x0 = -500, x1 = 500 and nx = 301 give dx of
            // about 3.33.
            double dx = (x1 - x0) / (nx - 1);
            double dy = (y1 - y0) / (ny - 1);
            var op = new StreamWriter(file, false);
            // Legacy VTK structured-points header. The scalars follow with x varying fastest,
            // matching the row-by-row writes below.
            op.WriteLine("# vtk DataFile Version 2.0"); op.WriteLine("Michell Thin Ship Theory Wave Elevation");
            op.WriteLine("ASCII"); op.WriteLine(" ");
            op.WriteLine("DATASET STRUCTURED_POINTS");
            op.WriteLine("DIMENSIONS {0} {1} {2}", nx, ny, 1);
            op.WriteLine("ORIGIN {0} {1} {2}", x0, y0, 0.0);
            op.WriteLine("SPACING {0} {1} {2}", dx, dy, 1.0);
            op.WriteLine("POINT_DATA {0}", nx * ny);
            op.WriteLine("SCALARS Eta float 1");
            op.WriteLine("LOOKUP_TABLE default");
            // One row buffer is reused for every y. Each parallel iteration writes only its own
            // slot before the row is written out in x order.
            var temp = new double[nx];
            for (int i = 0; i < ny; i++)
            {
                var y = y0 + i * dy;
                Parallel.For(0, nx, ix =>
                {
                    var x = x0 + ix * dx;
                    double sumEta = 0.0;
                    foreach (MichellThinShip body in bodies)
                    {
                        // Elevations from all bodies add together at each point.
                        sumEta += body.Eta(x, y);
                    }
                    temp[ix] = sumEta;
                });
                for (int j = 0; j < nx; j++)
                    op.WriteLine(temp[j].ToString("G6"));
            }
            op.Close();
        }

        /// <summary>
        /// Prints, for each speed and each integration type, the resistance, its coefficient and
        /// the run time. A first zero-order run at unit speed supplies the length and wetted area
        /// used for Fn and for C_W = R_W / (0.5 rho U^2 S).
        /// </summary>
        public static void CompareCalculationMethods(MeshData mesh, IList<double> speeds, double rho, string notes = null)
        {
            var watch = new System.Diagnostics.Stopwatch();
            Array methods = Enum.GetValues(typeof(MichellIntegrationType));
            var michell = new MichellThinShip(new Point3DVal(), 1.0, density: rho);
            michell.IntegrationType = MichellIntegrationType.OrderZero;
            michell.Compute(mesh);
            var swet = michell.WettedSurfaceArea;
            var length = michell._length;
            var g = michell._g;
            Console.WriteLine("# Output from MichellThinShip.CompareCalculationMethods()");
            Console.WriteLine("# Generated on " + DateTime.Today.ToShortDateString());
            Console.WriteLine("# L = {0} m, S = {1} m^2, rho = {2} kg/m^3", length, swet, rho);
            Console.WriteLine("# Notes: " + notes);

            Console.Write("U Fn ");

            foreach (var m in methods)
            {
                string mStr = ((MichellIntegrationType)m).ToString();
                Console.Write(mStr + "-R_W  " + mStr + "-C_W  " + mStr + "-CPU  ");
            }
            Console.Write("\n");

            foreach (var s in speeds)
            {
                double fn = s / Math.Sqrt(g * length);
                // For example, rho = 1025, U = 5 and S = 2000 give a denominator of 25,625,000.
                double divider = 1.0 / (0.5 * rho * s * s * swet);
                Console.Write("{0}\t{1}\t", s.ToString("G6"), fn.ToString("G6"));
                foreach (var m in methods)
                {
                    watch.Restart();
                    // A fresh instance for each method and speed, so the timing covers
                    // construction, mesh rebuilding and the whole computation.
                    var theMichell = new MichellThinShip(new Point3DVal(), s, density: rho);
                    // All enum values are run, including StationLinear, which goes through station
                    // slicing.
                    theMichell.IntegrationType = (MichellIntegrationType)m;
                    theMichell.Compute(mesh);
                    var rw = theMichell.WaveResistanceTotal;
                    watch.Stop();
                    Console.Write("{0}\t{1}\t{2}\t", rw.ToString("G6"), (rw * divider).ToString("G6"), watch.Elapsed.TotalSeconds.ToString("G6"));
                }
                Console.Write("\n");
            }
        }

        public static Mesh PrepareMesh(AnalysisMesh aMesh)
        {
            var meshData = PrepareMeshData(aMesh);
            return new Mesh(meshData.DisplayVertices, meshData.DisplayCells);
        }

        /// <summary>
        /// Computes calm-water analysis data, then keeps the wetted faces (using the wetted part of
        /// mixed faces) whose world centroid has y &gt;= 0. Their vertices are renumbered into a
        /// compact list in first-use order. Parent vertex and face indices are recorded for each
        /// new vertex and face.
        /// </summary>
        public static MeshData PrepareMeshData(AnalysisMesh aMesh)
        {
            aMesh.ComputeAnalysisData(new CalmWater(), false, true);
            var placement = aMesh.WorldPlacement;
            var initialExtent = aMesh.GetWetExtent(CoordinateFrame.World);
            bool ySymmetric;
            // A positive minimum y means the wetted hull does not reach the centerplane, and the
            // mesh is rejected.
            if (initialExtent.Min.Y < 0)
            {
                ySymmetric = true;
            }
            else if (initialExtent.Min.Y == 0)
            {
                ySymmetric = false;
            }
            else
            {
                throw new ArgumentException("PrepareMesh y-min cannot be positive");
            }

            if (ySymmetric)
            {
                // Checks symmetry on the extents only; for example, min -3 and max 3 pass.
                if (Math.Abs(initialExtent.Min.Y + initialExtent.Max.Y) > MathUtil.EffZero)
                {
                    throw new ArgumentException("PrepareMesh mesh must be y-symmetric in order to attempt splitting along x-z plane.");
                }
            }
            var mixedFacesWet = aMesh.MixedFacesWet;
            var faces = new List<IList<int>>();
            var points = new List<Point3DVal>();
            var pointIndices = new Dictionary<int, int>();
            int sortedIndexCount = 0;
            var parentFaceIndices = new List<int>();
            var parentPointIndices = new List<int>();
            var countFaces = 0;
            var countWithInwardYNormals = 0;
            for (int iFace = 0; iFace < aMesh.AnalysisFaces.Count; iFace++)
            {
                var face = aMesh.AnalysisFaces[iFace];
                switch (face.Classification)
                {
                    case AnalysisClassification.Wet:
                    case AnalysisClassification.Mixed:
                        {
                            if (face.Classification == AnalysisClassification.Mixed)
                            {
                                // Uses the wetted part of a mixed face, looked up by the same
                                // index.
                                face = mixedFacesWet[iFace];
                            }
                            countFaces++;
                            var transformedCentroid = placement.TransformPoint(face.Centroid);
                            // Centroids exactly on y = 0 are kept.
                            if (transformedCentroid.Y < 0)
                            {
                                // omit these panels - we are taking one half of the mesh and flipping it.
                                break;
                            }
                            // Counted here and reported as one error after the loop.
                            if (placement.TransformVector(face.Normal).Y > 0.00001)
                            {
                                countWithInwardYNormals++;
                                break;
                            }
                            var vInds = face.VertexList;
                            var newFaceInds = new List<int>();
                            foreach (int vInd in vInds)
                            {
                                // Each source vertex is added once and later faces reuse its new
                                // index. For example, faces [7,8,9] and [9,8,10] become [0,1,2]
                                // and [2,1,3].
                                if (!pointIndices.ContainsKey(vInd))
                                {
                                    pointIndices.Add(vInd, sortedIndexCount++);
                                    var pt = aMesh.WorldPoints[vInd];
                                    points.Add(pt);
                                    parentPointIndices.Add(vInd);
                                    // A kept face can still reach into y < 0 through one of its
                                    // vertices, which aborts.
                                    if (pt.Y < 0)
                                    {
                                        throw new ArgumentException("Face vertex y-value is negative, must split mesh in some other way!!");
                                    }
                                }
                                newFaceInds.Add(pointIndices[vInd]);
                            }
                            faces.Add(newFaceInds);
                            parentFaceIndices.Add(iFace);
                            break;
                        }
                }
            }

            if (countWithInwardYNormals != 0)
            {
                throw new ArgumentException("Michell PrepareMesh found invalid face with y-normal(inward)>0.0  on  y>0");
            }

            if (ySymmetric)
            {
                // For example, 400 wetted faces must leave exactly 200 on the y >= 0 side.
                if (countFaces % 2 != 0)
                {
                    throw new ArgumentException("Michell PrepareMesh symmetry assumes an even number of faces.");
                }

                if ((countFaces / 2) != faces.Count)
                {
                    throw new ArgumentException("Michell PrepareMesh found non-symmetric wetted mesh.");
                }
            }
            else if (countFaces != faces.Count)
            {
                // Without symmetry, every wetted face must have been kept.
                throw new ArgumentException("Michell PrepareMesh found an invalid mesh.");
            }

            var result = new MeshData(points, faces);
            result.AddVertexData("ParentVertexIndex", parentPointIndices);
            result.AddCellData("ParentFaceIndex", parentFaceIndices);
            return result;
        }

        /// <summary>
        /// Cuts the mesh with the plane x = const at each location. It keeps, in polyline order,
        /// the vertices with y &gt;= 0 up to the first one above z = 0. Only one intersection
        /// polyline per location is handled, and Dictionary.Add throws on a repeated location.
        /// </summary>
        public static IDictionary<double, IList<Point3DVal>> StationsFromMesh(IMesh mesh, IList<double> xLocs)
        {
            var result = new Dictionary<double, IList<Point3DVal>>();
            foreach (var loc in xLocs)
            {
                var polylines = mesh.IntersectWithPlane(Plane.ConstantX(loc));
                if (polylines.Count > 1)
                {
                    throw new NotImplementedException("Implementation can only handle one polyline");
                }
                var vertices = new List<Point3DVal>();
                foreach (var vertex in polylines[0].Vertices)
                {
                    if (vertex.Y < 0)
                        continue;
                    if (vertex.Z > 0)
                        break;
                    vertices.Add(vertex);
                }
                result.Add(loc, vertices);
            }
            return result;
        }
    }
}
