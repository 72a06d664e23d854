using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A contour that can hold potentials 
    /// </summary>
    public class PotentialContour : IBVPBoundary2D
    {
        # region Private Members

        private readonly FenleLio.Geometry.Contour _contour;

        // The x constant for the plane to which this contour applies
        private double _xConstant; 

        // Stored in corresponding order
        private IList<double> _lengths;
        private IList<Point3DVal> _centers;
        private IList<Vector3DVal> _normals;
        private IList<Vector3DVal> _rXnormals;

        // Normals that have been have been scaled to Yhat and Zhat only
        private Vector3DVal[] _scaledNormals;
        private Vector3DVal[] _scaledRxNormals;

        // Normals formed depending on the type of BC being used (e.g. Impulsive, Structural)
        private IList<Vector3DVal> _pressureN; 
        private IList<Vector3DVal> _pressureRxN; 

        // These are the geometry for using in BVP transformed coordinate system (Y will be starboard)
        private Point3DVal[] _bvpVertices;
        private Vector3DVal[] _bvpVelocities;

        // Controls and sources transformed to the BVP coordinate system
        private IBVPControl2D[] _controls;
        private IBVPSource2D[] _sources;

        // The potentials
        private IDictionary<string, IPotential[]> _potentials;

        // The boundary conditions state
        private double[][] _phiImp; // Potential for swaying, heaving, and rolling

        // These are the intersection points of the waterline if the original model is Z up and Y port.
        private Point3DVal _waterlinePos;
        private Point3DVal _waterlineNeg;

        private bool _isImmersed;

        // Deck edge handling
        private HydrodynamicDeckCalculationType _deckType;
        private IList<int> _deckEdges; // Indices of original contour that are deck edges
        private IList<int> _deckPanels; // Indices of panels removed

        private string _errorMessage;
        # endregion Private Members

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="PotentialContour"/> class.
        /// Note: Only intended to be used with a contour that has Z up
        /// </summary>
        public PotentialContour(IContour contour, HydrodynamicDeckCalculationType deck, bool isImmersed = false, IList<string> components = null)
        {
            _contour = new FenleLio.Geometry.Contour(contour);
            _isImmersed = isImmersed;

            _deckType = deck;
            _deckEdges = new List<int>();
            _deckPanels = new List<int>();
            _errorMessage = string.Empty;


            // Handle deck edges that can be described
            var curFace = HullFaceType.None;
            var zeroFace = HullFaceType.None;
            // Classifies each edge by its single HullFaceAttribute. An edge with no attribute, or
            // with more than one, counts as None and breaks any Shell/Deck run.
            for (int i = 0; i < _contour.Count; i++)
            {
                _contour.GetVertex(i);
                var faceAttributes = ((AttributedPersistableBase)_contour.GetEdge(i)).GetInstanceAttributes(typeof (HullFaceAttribute));

                if (faceAttributes != null && faceAttributes.Count == 1)
                {
                    // A deck edge index is the vertex where deck and shell meet. It is i both when
                    // deck follows shell and when shell follows deck. The index is later read as
                    // a vertex index into the transformed points.
                    if ((HullFaceType) faceAttributes.First().Data == HullFaceType.Deck)
                    {
                        _deckPanels.Add(i);

                        if (curFace == HullFaceType.Shell)
                            _deckEdges.Add(i);

                        curFace = HullFaceType.Deck;
                    }
                    else if ((HullFaceType) faceAttributes.First().Data == HullFaceType.Shell)
                    {
                        if (curFace == HullFaceType.Deck)
                            _deckEdges.Add(i);

                        curFace = HullFaceType.Shell;
                    }
                    else
                    {
                        curFace = HullFaceType.None;
                    }
                }
                else
                {
                    curFace = HullFaceType.None;
                }

                // The first face is kept so that a Shell/Deck change across the closing edge (last
                // to 0) is caught when the loop ends.
                if (i == 0)
                {
                    zeroFace = curFace;
                    continue;
                }

                if (i == _contour.Count - 1)
                {
                    // A change across the wrap records index 0 as the deck edge, whichever side is
                    // deck.
                    if ((zeroFace == HullFaceType.Shell && curFace == HullFaceType.Deck) ||
                        (zeroFace == HullFaceType.Deck && curFace == HullFaceType.Shell))
                    {
                        _deckEdges.Add(0);
                    }
                }
            }
            // The error is only recorded, not thrown. Construction goes on and every edge found is
            // still used.
            if (_deckEdges.Count > 2)
            {
                _errorMessage += "PotentialContour can handle a max of two deck edges; ";
            }

            _xConstant = _contour.PlaneConstant;

            _lengths = new List<double>();
            _centers = new List<Point3DVal>();
            _normals = new List<Vector3DVal>();
            _rXnormals = new List<Vector3DVal>();

            int numSegments = _contour.Count;
            // A contour that is not immersed is open at the waterline, so the closing segment from
            // the last vertex back to the first is not a panel.
            if (!_isImmersed)
            {
                numSegments = _contour.Count - 1;
            }

            // After removal, panel index k in _lengths/_centers/_normals no longer equals contour
            // edge index k. Every per-panel array below follows the kept panels only.
            if (_deckType == HydrodynamicDeckCalculationType.RemoveDeckPanels && _deckPanels.Count > 0)
            {
                for (int i = 0; i < numSegments; i++)
                {
                    if (!_deckPanels.Contains(i))
                    {
                        Vector3DVal normal;
                        Point3DVal center;
                        double segmentLength;
                        _contour.GetSegment(i, out normal, out center, out segmentLength);

                        _lengths.Add(segmentLength);
                        _centers.Add(center);
                        _normals.Add(normal);
                        // Moment arm r × n about the origin of the contour's frame, taken at the
                        // panel centre.
                        _rXnormals.Add(new Vector3DVal(center) * normal);
                    }
                }
            }

            else
            {
                for (int i = 0; i < numSegments; i++)
                {
                    Vector3DVal normal;
                    Point3DVal center;
                    double segmentLength;
                    _contour.GetSegment(i, out normal, out center, out segmentLength);

                    _lengths.Add(segmentLength);
                    _centers.Add(center);
                    _normals.Add(normal);
                    _rXnormals.Add(new Vector3DVal(center) * normal);

                }
            }

            // Create the buffer space for the potentials
            if (components != null)
            {
                _potentials = new Dictionary<string, IPotential[]>();

                foreach (var component in components)
                {
                    var pots = new BodyPotential2D[_centers.Count];
                    for (int i = 0; i < _centers.Count; i++)
                    {
                        pots[i] = new BodyPotential2D();
                    }
                    _potentials.Add(component, pots);
                }
            }
        }
        #endregion Constructor(s)

        #region Public Methods

        /// <summary>
        /// Provide a transformation to generate the rotated and translated contours used
        /// for the BVP as a separate transformation.  Also computes the velocities, which
        /// will later get used in numerical differentiation to obtain acceleration 
        /// </summary>
        /// <param name="cg2bvp">CG to BVP Center</param>
        public void ComputeTransformedGeometry(IAxis2Placement cg2bvp)
        {
            // Map the contour into the new frame
            _bvpVertices = cg2bvp.TransformPoints(_contour.Points).ToArray();

            // Allocated here and left for numerical differentiation elsewhere.
            _bvpVelocities = new Vector3DVal[_centers.Count];

            // Map the panel control points into the new frame and transform all the normal's scaled by Y and Z direction 
            _scaledNormals = new Vector3DVal[_centers.Count];
            _scaledRxNormals = new Vector3DVal[_centers.Count];
            _controls = new IBVPControl2D[_centers.Count];
            _sources = new IBVPSource2D[_centers.Count];

            for (int i = 0; i < _centers.Count; i++)
            {
                var cpt = cg2bvp.TransformPoint(_centers[i]);
                var n = cg2bvp.TransformVector(_normals[i]);

                // Rescales so the in-plane (Y,Z) part of the transformed normal has unit length.
                // For example n = (0.6, 0.8, 0) gives scale 1.25 and (0.75, 1, 0). A normal along
                // X makes the divisor zero.
                var scale = 1.0 / Math.Sqrt(n.Y * n.Y + n.Z * n.Z);
                Vector3DVal nScaled = n.ScalarMultiply(scale);

                // The untransformed normals get the scale taken from the transformed one, so both
                // stay in the same ratio.
                _scaledNormals[i] = _normals[i].ScalarMultiply(scale);
                _scaledRxNormals[i] = _rXnormals[i].ScalarMultiply(scale);

                _controls[i] = new ControlPoint2D(cpt, nScaled, _lengths[i]);
                _sources[i] = new LineSource2D(cpt, nScaled, _lengths[i]);
            }

            // Get the waterline intersection points in transformed frame
            if (IsImmersed)
            {
                // Find the highest point in Z and then use the Y-intercepts
                int indexMaxHeight = 0;
                for (int i = 0; i < _bvpVertices.Length; i++)
                {
                    if (_bvpVertices[i].Z > _bvpVertices[indexMaxHeight].Z) indexMaxHeight = i;
                }
                var yInt = _bvpVertices[indexMaxHeight].Y;

                _waterlinePos = new Point3DVal(_xConstant, yInt, 0);
                _waterlineNeg = new Point3DVal(_xConstant, yInt, 0);
            }
            else
            {
                // For an open contour the first vertex is the negative-Y end and the last is the
                // positive-Y end. The check below only reports when this order is reversed.
                _waterlineNeg = _bvpVertices[0]; 
                _waterlinePos = _bvpVertices[_bvpVertices.Length - 1];
            }


            if (WaterlinePositive.Y < WaterlineNegative.Y)
            {
                _errorMessage += "Waterline intersection points not properly defined, port/starboard mismatch; ";
            }

            // Deck edges lying outboard of the waterline ends push those ends out to the deck edge
            // Y, so each end can only move outward.
            if (_deckType != HydrodynamicDeckCalculationType.DoNotUseExteriorDeck)
            {
                foreach (int i in _deckEdges)
                {
                    var edgeY = _bvpVertices[i].Y;

                    if (edgeY > WaterlinePositive.Y)
                    {
                        _waterlinePos = new Point3DVal(_xConstant, edgeY, 0);
                    }
                    if (edgeY < WaterlineNegative.Y)
                    {
                        _waterlineNeg = new Point3DVal(_xConstant, edgeY, 0);
                    }
                }
            }

            

        }

        /// <summary>
        /// Determine whether to use the normal vector already scaled by Y and Z, or full 3D normal
        /// </summary>
        public void SetPressureNormalType(bool use3DNormal = true)
        {
            // Use the Y,Z scaled normals, which works when Y is to the starboard in the canonical orientation
            _pressureN = (use3DNormal) ? _normals : _scaledNormals;
            _pressureRxN = (use3DNormal) ? _rXnormals : _scaledRxNormals;
        }


        /// <summary>
        /// This is the 6DOF potential
        /// </summary>
        public void SetCanonicalBC(bool use3DNormal = false)
        {
            // Indexed by kept panel, the same as _centers.
            _phiImp = new double[_centers.Count][];

            for (int i = 0; i < _centers.Count; i++)
            {
                _phiImp[i] = new double[6];
            }

            // Use the Y,Z scaled normals, which works when Y is to the starboard in the canonical orientation
            var normals = (use3DNormal) ? _normals : _scaledNormals;
            var rxNormals = (use3DNormal) ? _rXnormals : _scaledRxNormals;

            for (int i = 0; i < _centers.Count; i++)
            {
                Vector3DVal m = normals[i];

                Vector3DVal n = rxNormals[i];

                _phiImp[i] = new[] { m.X, m.Y, m.Z, n.X, n.Y, n.Z };
            }
        }


        /// <summary>
        /// Adds or subtracts the dot product of each panel's six BC components with the state's six
        /// accelerations into PhiT of the "Radiation" potentials. It needs SetCanonicalBC (or
        /// ImpulsivePotentials) set first and a "Radiation" component in the constructor list.
        /// </summary>
        public void UpdatePhiT(IDynamicState state, bool addValue = true)
        {
            for (int i = 0; i < _lengths.Count; i++)
            {
                var mr = _phiImp[i];
                double val = mr[0] * state.Udot + mr[1] * state.Vdot + mr[2] * state.Wdot +
                             mr[3] * state.Pdot + mr[4] * state.Qdot + mr[5] * state.Rdot;

                if (addValue)
                {
                    _potentials["Radiation"][i].PhiT += val;
                }
                else
                {
                    _potentials["Radiation"][i].PhiT -= val;
                }
            }

        }
        /// <summary>
        /// Perform a central differencing scheme to obtain the second derivatives in bvp frame, then transform to
        /// "r" coordinates and assign to the state.  Each panel is assigned the average of its adjacent values. 
        /// </summary>
        public void CentralDifferencePhiYY()
        {
            // With fewer than two panels no neighbour exists to take a difference from.
            if (_lengths.Count < 2) return;

            // Every component array must be BodyPotential2D, which holds for the constructor's
            // buffers only.
            foreach (var value in _potentials.Values)
            {
                var potentials = ((BodyPotential2D[])value);

                for (int i = 0; i < _lengths.Count; i++)
                {
                    double dPhiDy, dPhiDz;
                    // The end panels use one-sided differences. Every case divides by the current
                    // panel's length, not by the distance between centres.
                    if (i == 0)
                    {
                        dPhiDy = (potentials[i + 1].PhiY - potentials[i].PhiY) / _lengths[i];
                        dPhiDz = (potentials[i + 1].PhiZ - potentials[i].PhiZ) / _lengths[i];
                    }
                    else if (i == _lengths.Count - 1)
                    {
                        dPhiDy = (potentials[i].PhiY - potentials[i - 1].PhiY) / _lengths[i];
                        dPhiDz = (potentials[i].PhiZ - potentials[i - 1].PhiZ) / _lengths[i];
                    }
                    else
                    {
                        // The central difference spans two neighbours, hence the 0.5. For PhiY
                        // values 1, 2, 4 and length 0.5 it gives 0.5 × 3 / 0.5 = 3.
                        dPhiDy = 0.5 * (potentials[i + 1].PhiY - potentials[i - 1].PhiY) / _lengths[i];
                        dPhiDz = 0.5 * (potentials[i + 1].PhiZ - potentials[i - 1].PhiZ) / _lengths[i];
                    }

                    // Rotate into contour coordinates
                    var cosTheta = _controls[i].NormalY; // cos(theta) of outward normal  
                    var sinTheta = _controls[i].NormalZ;

                    // Splits the tangential derivative into normal (N) and along-contour (S) parts
                    // using the panel angle.
                    var dPhidN = dPhiDy * sinTheta - dPhiDz * cosTheta;
                    var dPhidS = dPhiDz * sinTheta + dPhiDy * cosTheta;

                    // sin² − cos² equals −cos 2θ, and sinCos is half of sin 2θ. Together they
                    // rotate the N/S parts back to the YY and YZ second derivatives.
                    var cosSquare = sinTheta * sinTheta - cosTheta * cosTheta;
                    var sinCos = sinTheta * cosTheta;

                    potentials[i].PhiYY = dPhidN * cosSquare + 2 * dPhidS * sinCos;
                    potentials[i].PhiYZ = dPhidS * cosSquare - 2 * dPhidN * sinCos;
                }
            }

        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Returns the original vertex
        /// </summary>
        public ContourPoint GetVertex(int index)
        {
            return _contour.GetVertex(index);
        }

        /// <summary>
        /// Holds the messages from construction and transformation joined by "; ". It is empty when
        /// no check failed.
        /// </summary>
        public string ErrorMessage => _errorMessage;

        /// <summary>
        /// Gets the waterline intersection points
        /// </summary>
        public Point3DVal WaterlinePositive => _waterlinePos;

        public Point3DVal WaterlineNegative => _waterlineNeg;

        public bool IsImmersed => _isImmersed;

        public IList<double> Lengths => _lengths;

        public IList<Point3DVal> Centers => _centers;

        public IList<Vector3DVal> Normals => _normals;

        public IList<Vector3DVal> RxNormals => _rXnormals;

        /// <summary>
        /// Used for the BVP, transform these points to the new frame
        /// </summary>
        public Point3DVal[] BvpVertices => _bvpVertices;

        public Vector3DVal[] BvpVelocities => _bvpVelocities;

        /// <summary>
        /// Builds a new array on every read. It throws if read before ComputeTransformedGeometry.
        /// </summary>
        public IList<Point3DVal> BvpCenters => _controls.Select(c => c.Point).ToArray();

        public IList<Vector3DVal> BvpNormals => _controls.Select(c => c.Normal).ToArray();

        public IList<Vector3DVal> ScaledNormals => _scaledNormals;

        public IList<Vector3DVal> ScaledRxNormals => _scaledRxNormals;

        /// <summary>
        /// Null until SetPressureNormalType is called.
        /// </summary>
        public IList<Vector3DVal> PressureNormals => _pressureN;

        public IList<Vector3DVal> PressureRxNormals => _pressureRxN;

        /// <summary>
        /// Assume Neumann
        /// </summary>
        public BoundaryConditionType BCType => BoundaryConditionType.Neumann;

        public IBVPControl2D[] Controls => _controls;

        public IBVPSource2D[] Sources => _sources;

        public IDictionary<string, IPotential[]> Potentials => _potentials;

        /// <summary>
        /// The setter replaces the rows UpdatePhiT reads. Each row must hold six values, one per
        /// kept panel.
        /// </summary>
        public double[][] ImpulsivePotentials
        {
            get { return  _phiImp; }
            set { _phiImp = value; }
        }
        #endregion Public Properties
    }
}
