using System;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using System.Linq;
using FenleLio.ProductModel;
using FenleLio.Framework.Business;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Discretization of a propeller diagram represents the two dimensional discretization of the diagram.  This
    /// diagram must consist of an outline that is no less complex than a kite shape.  This class does not compute
    /// velocity related diagram attributes--it merely represents the discrete surface definition of the propeller
    /// diagram, and allows the storage of the attributes of the diagram once they are computed through other algorithms.
    /// </summary>
    public class PropellerDiscretization
    {
        /// <summary>
        /// The actuator disk in a two dimensional definition of its initial planar position.
        /// </summary>
        protected RectangularMesh _actuatorDisk;

        /// <summary>
        /// Discrete cells / panels on the actuator disk surface.
        /// </summary>
        protected PropellerDiscreteCell[,] _cells;

        private IPropeller _propeller;

        private double _avgAxialInflowV = Double.NaN;
        private double _wakeFraction = Double.NaN;
        private IAxis2Placement _propToBody;

        private double _beta_P = Double.NaN; // the angle of inflow to the propeller, posative aft.
        private Vector3DVal _velocityAverage = Vector3DVal.NaN; // average velocity of the propeller in cartesian (global) coordinates.
        private Vector3DVal _uvw_Rin = Vector3DVal.NaN; // average inlet velocity of the propeller in respect to the object it is attached to, for use in resistance prediction.

        /// <summary>
        /// Default constructor.  Initializes to a null state.
        /// </summary>
        public PropellerDiscretization()
        {
            // The cell array is left null here, so NumRadialPanels and NumTangentialPanels return
            // 0 and the indexer returns null.
            _actuatorDisk = new RectangularMesh();
        }

        /// <summary>
        /// This constructor is designed for a discetization of an actuator disk, 
        /// in contrast to the constructor designed for a body panel representation of
        /// a propeller disk.
        /// </summary>
        /// <param name="vertices"></param>
        public PropellerDiscretization(Point3DVal[,] vertices)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException("Null vertex array passed into PropellerDiscretization constructor.");
            }
            Int32 nRows = vertices.GetLength(0);
            Int32 nCols = vertices.GetLength(1);
            // At least a 2x2 vertex grid is needed to form a single cell.
            if (nRows < 2 || nCols < 2)
            {
                throw new InvalidOperationException("Invalid vertex array topology encountered in PropellerDiscretization constructor.");
            }
            _actuatorDisk = new RectangularMesh(vertices);
            // Cells sit between neighbouring vertices, so an n x m vertex grid yields (n-1) x
            // (m-1) cells.
            _cells = new PropellerDiscreteCell[nRows - 1, nCols - 1];
            for (Int32 i = 0; i < nRows - 1; i++)
            {
                for (Int32 j = 0; j < nCols - 1; j++)
                {
                    // Create a 2D vertex (y and z only) for the u, v, w, and q vertices of the cell.
                    Vector3DVal u = new Vector3DVal(0, vertices[i, j].Y, vertices[i, j].Z);
                    // The x coordinate is dropped, so radii and angles are measured in the disk's
                    // y-z plane only.
                    Vector3DVal v = new Vector3DVal(0, vertices[i, j + 1].Y, vertices[i, j + 1].Z);
                    Vector3DVal w = new Vector3DVal(0, vertices[i + 1, j].Y, vertices[i + 1, j].Z);
                    Vector3DVal q = new Vector3DVal(0, vertices[i + 1, j + 1].Y, vertices[i + 1, j + 1].Z);

                    // Now compute lengths of left and right sides of the cell panels
                    Double uvLength = u.Length;
                    // The u and w vertices lie on different radial rows, so uvLength is the inner
                    // radius and wqLength is the outer radius of the cell.
                    Double wqLength = w.Length;

                    // By design, both sides of the panel must be equal in size.
                    if (MathUtil.IsNotZero(uvLength - v.Length) || MathUtil.IsNotZero(wqLength - q.Length) ||
                        MathUtil.IsZero(wqLength))   // note w cannot be zero since this is forbidden in bodies
                    {
                        throw new InvalidOperationException("Unexpected vertex location in PropellerDiscretization constructor.");
                    }
                    // UV side must be parallel to WQ side
                    if (MathUtil.IsNotZero(uvLength))
                    {
                        // This check applies only when the inner radius is nonzero, because the
                        // angle of a zero vector from the z axis is not meaningful. It requires u
                        // and w, and likewise v and q, to lie on the same ray from the centre.
                        if (MathUtil.IsNotZero(Vector3DVal.AngleBetween(Vector3DVal.UnitZ, u) -
                                                     Vector3DVal.AngleBetween(Vector3DVal.UnitZ, w)) ||
                            MathUtil.IsNotZero(Vector3DVal.AngleBetween(Vector3DVal.UnitZ, v) -
                                                     Vector3DVal.AngleBetween(Vector3DVal.UnitZ, q)))
                        {
                            throw new InvalidOperationException("Unexpected vertex location in PropellerDiscretization constructor.");
                        }
                    }
                    // Compute Theta0 and Theta1 so that they are properly distributed--the cells are to be non-overlapping between 0 and 2 PI
                    // and are to be monotonically increasing.
                    Double theta0 = Math.Atan2(w.Z, w.Y) - Math.PI / 2.0;
                    // Atan2 returns values in (-PI, PI], and the PI/2 shift moves the reference to
                    // the up direction. Adding 2 PI to negative results maps the angle into [0, 2
                    // PI). For example, a vertex pointing straight down (-z) gives -PI/2 - PI/2 =
                    // -PI, which becomes PI.
                    if (theta0 < 0)
                    {
                        theta0 += 2.0 * Math.PI;
                    }
                    Double theta1 = Math.Atan2(q.Z, q.Y) - Math.PI / 2.0;
                    if (theta1 < 0)
                    {
                        theta1 += 2.0 * Math.PI;
                    }
                    if (theta1 <= theta0)
                    {
                        theta1 += 2.0 * Math.PI;
                    }
                    // An end angle that wraps back to or below theta0, for example on the last
                    // column when q maps back to 0, is moved up by 2 PI to close the ring.
                    _cells[i, j] = new PropellerDiscreteCell(uvLength, wqLength, theta0, theta1);
                }
            }
        }

        /// <summary>
        /// Constructor for a PropellerDisk that does not represent a body panel, but an actuator disk that will be analyzed mathmatically.
        /// Class assumes that x-axis is parallel to the axial line of the Propeller disk, and that the y and z vertices are distributed in a 
        /// circular fashion around the center of the propeller axis.
        /// </summary>
        /// <param name="xLoc">The location of the disk along the x axis.</param>
        /// <param name="radii">The array of radii of the kite shape.  These values must be sorted in increasing order.</param>
        /// <param name="azimuths">The array of azimuthal positions that define the outer boundaries 
        /// of the propeller disk model.  These values must be sorted into increasing order.</param>
        /// <param name="prop">The propeller represented by the disk.</param>
        public PropellerDiscretization(Double xLoc, double[] radii, double[] azimuths, IPropeller prop = null)
        {
            if (radii == null || azimuths == null)
            {
                throw new ArgumentNullException("Null argument passed into PropellerDiscretization constructor.");
            }
            _propeller = prop;
            Int32 nRadCount = radii.Length;
            // One extra column repeats the first azimuth, so the mesh closes around the full
            // circle.
            Int32 nAzimCount = azimuths.Length + 1; // need redundant one for wrap-around.
            if (nRadCount < 2 || nAzimCount < 2)
            {
                throw new InvalidOperationException("Invalid number of radial or azimuthal locations encountered in PropellerDiscretization constructor.");
            }
            Point3DVal[,] pts = new Point3DVal[nRadCount, nAzimCount];
            _cells = new PropellerDiscreteCell[nRadCount - 1, nAzimCount - 1];
            // Each radius must be nonnegative and strictly greater than the one before it. This
            // rule holds within the MathUtil.EffZero tolerance.
            for (Int32 i = 0; i < nRadCount; i++)
            {
                // Do a little checking of the input vectors.
                if (radii[i] < 0.0)
                {
                    throw new ArgumentOutOfRangeException("Input radial location for propeller discretization less than zero.");
                }
                if (i > 0)
                {
                    if (radii[i] - radii[i - 1] < MathUtil.EffZero)
                    {
                        throw new ArgumentException("Input radial locations are not monotonically increasing.");
                    }
                }
                for (Int32 j = 0; j < nAzimCount; j++)
                {
                    // The index wraps around, so the extra last column reuses azimuths[0].
                    Int32 jEff = j % azimuths.Length;
                    if (i == 0)
                    {
                        // Only perform angle checks once, because the radii must be duplicated by definition.
                        if (azimuths[jEff] < 0.0 || azimuths[jEff] >= ((2.0 * Math.PI) - MathUtil.EffZero))
                        {
                            throw new ArgumentOutOfRangeException("Input azimuthal location for propeller discretization out of valid range.");
                        }
                        if (jEff > 0 && azimuths[jEff] - azimuths[jEff - 1] < MathUtil.EffZero)
                        {
                            throw new ArgumentException("Input azimuthal locations are not monotonically increasing.");
                        }
                    }
                    // Implement this so the base is pointed up at the outset.
                    pts[i, j] = new Point3DVal(xLoc, radii[i] * Math.Cos(Math.PI / 2.0 + azimuths[jEff]),
                                          radii[i] * Math.Sin(Math.PI / 2.0 + azimuths[jEff]));
                    if (i < nRadCount - 1)
                    {
                        if (j < nAzimCount - 1)
                        {
                            // The last real cell in each ring ends at 2 PI instead of at the next
                            // azimuth, which closes the ring back to the first azimuth.
                            _cells[i, j] = new PropellerDiscreteCell(radii[i], radii[i + 1], azimuths[j],
                                      (j == azimuths.Length - 1) ? 2.0 * Math.PI : azimuths[j + 1]);
                        }
                        // Otherwise do nothing--do not allocate extra blades.
                    }
                }
            }
            _actuatorDisk = new RectangularMesh(pts);
        }

        /// <summary>
        /// Returns a reference to the local actuator disk -- you may use the static functions 
        /// to derive a mesh in global coordinates from this mesh.
        /// </summary>
        public IMesh Mesh
        {
            get
            {
                // A new Mesh wrapper is built on every access.
                return new Mesh(_actuatorDisk);
            }
        }

        /// <summary>
        /// Returns the rectangular grid size along the radial path.
        /// </summary>
        public Int32 NumRadialPanels
        {
            get
            {
                if (_cells != null)
                {
                    return _cells.GetLength(0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the rectangular grid size along the tangential, or angular path.
        /// </summary>
        public Int32 NumTangentialPanels
        {
            get
            {
                if (_cells != null)
                {
                    return _cells.GetLength(1);
                }
                return 0;
            }
        }

        /// <summary>
        /// Get the transform from the propeller to body coordinates.
        /// </summary>
        public IAxis2Placement PropellerToBody
        {
            get
            {
                return _propToBody;
            }
            set
            {
                _propToBody = value;
            }
        }

        /// <summary>
        /// Fraction of the flow entering the ship after having been acted on by the hull. 
        /// </summary>
        public double WakeFraction
        {
            get
            {
                return _wakeFraction;
            }
        }

        public double UAxial
        {
            get
            {
                return _avgAxialInflowV;
            }
        }

        /// <summary>
        /// The uvw Velocity in the body axes caused by the propulsor.
        /// </summary>
        public Vector3DVal UVW_Rin => _uvw_Rin;

        /// <summary>
        /// The average velocity of the propeller.
        /// </summary>
        public Vector3DVal AverageVelocity => _velocityAverage;

        /// <summary>
        /// Direct access to the cells in the propeller disk.  (Read only)
        /// </summary>
        /// <param name="m"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public PropellerDiscreteCell this[Int32 m, Int32 n]
        {
            get
            {
                if (_cells == null)
                {
                    return null;
                }
                // The first comparison uses a non-short-circuit `|`. With bool operands the result
                // is the same as with `||`.
                if (m < 0 | m >= _cells.GetLength(0) || n < 0 || n >= _cells.GetLength(1))
                {
                    throw new IndexOutOfRangeException("Invalid reference to PropellerDiscreteCell.");
                }
                return _cells[m, n];
            }
        }


        public double LocalRadius(Int32 m)
        {
            // These helpers read row 0 or column 0 because all cells in a row share the same radii
            // and all cells in a column share the same angles. They throw if the cell array is
            // empty, and with a null cell array the indexer returns null.
            return 0.5 * (this[m, 0].R0 + this[m, 0].R1);
        }

        public double DeltaRadius(Int32 m)
        {
            return this[m, 0].R1 - this[m, 0].R0;
        }

        public double LocalTheta(Int32 n)
        {
            return 0.5 * (this[0, n].Theta0 + this[0, n].Theta1);
        }

        public double DeltaTheta(Int32 n)
        {
            return this[0, n].Theta1 - this[0, n].Theta0;
        }

        /// <summary>
        /// The propulsor equation at x = 0.7 propeller radii, y = +0.7, z = 0; and on the port side, with y = -0.7, z = 0;
        /// Is very important in describing the nature of the inflow.  Negative thrust is generated at the propeller when the
        /// actuator disk is outside of these bounds.
        /// </summary>
        /// <param name="dynamicState"></param>
        /// <param name="propellerInflow"></param>
        /// <param name="envEvaluator"></param>
        public void UpdateInflowVelocity(IDynamicState dynamicState, PropellerInflowInstanceAttribute propellerInflow, IWaveOrbitalVelocityEvaluator envEvaluator)
        {
            // The propeller radius and hub radius are needed to normalize r/R and the disk area.
            // Only the constructor that takes radii sets _propeller.
            if (_propeller == null)
            {
                throw new NullReferenceException("Propeller field not set in constructor of PropellerDiscretization object");
            }
            // Get the global state of the propeller, using the body position and velocity,
            // the angular position and velocity, and the position of the propeller relative to the vehicle.
            Double betaP;           // angle of inflow to propelelr
            Vector3DVal u_P_pqw;
            Vector3DVal u_P_6dof; // total velocity of the propeller through fluid, not ship maneuvering velocity only
            Double vShipManeuvering;        
            ComputeInflowData(dynamicState, _propToBody, envEvaluator, out betaP, out vShipManeuvering, out u_P_pqw, out u_P_6dof);

            _beta_P = betaP; // set the private variable for BetaP.
            // Crossflow means the inflow comes from more than 90 degrees off the axis. In that
            // case the wake data are not used and the wake fraction is forced to 0.
            bool inCrossflow = Math.Abs(_beta_P) > Math.PI / 2.0; // see if propeller is in, out, or partially out of crossflow.

            // Now update cells of the propeller to figure out the angle of attack, inflow angles, estimate the propulsor thrust and torque.
            Vector2DVal vBar; // the inflow velocity, normalized to the ship speed.
            Int32 rMax = _cells.GetLength(0);
            Int32 tMax = _cells.GetLength(1);
            _avgAxialInflowV = 0.0; // size of the vector of axial velocity
            _wakeFraction = 0.0; // the fraction of wake travelling along the x axis.  When in crossflow, this fraction is negative.
            
            Double reallyInside = 0.0; // the area of the actuator disk that is 
            for (Int32 i = 0; i < rMax; i++)
            {
                Double rOverR = LocalRadius(i) / _propeller.Radius;
                for (Int32 j = 0; j < tMax; j++)
                {
                    double theta = LocalTheta(j);
                    // Each cell is sampled once, at its mid radius and mid angle.
                    Vector2DVal inflowVelocity = ComputeInflowVelocity(rOverR, theta, propellerInflow, betaP,
                                                     vShipManeuvering, u_P_pqw, u_P_6dof, out vBar);
                    _cells[i, j].InflowVelocity = inflowVelocity;
                    if (!inCrossflow)
                    {
                        reallyInside += vBar.X * _cells[i, j].Area; // reallyInside integrates the area of the disk that we can accurately compute.
                    }
                    else
                    {
                        // In crossflow the normalized wake integral is not defined. Any cell sets
                        // it to NaN, but it is not used, because _wakeFraction is set to 0 below.
                        reallyInside = Double.NaN;
                    }
                    _avgAxialInflowV += inflowVelocity.X * _cells[i, j].Area; // you must normalize this by the actual area of the propeller.
                }
            }
            // Wake is measured in relation to the ships speed -- so ships speed is reference velocity.
            Double actuatorArea = Math.PI * (Math.Pow(_propeller.Radius, 2) - Math.Pow(_propeller.HubRadius, 2));
            if (inCrossflow)
            {
                _wakeFraction = 0.0;
            }
            else
            {
                // The wake fraction is one minus the area-weighted normalized axial velocity. For
                // example, if vBar.X averages 0.8 over the annulus, the wake fraction is 0.2.
                _wakeFraction = 1.0 - reallyInside / actuatorArea; 
            }
            _avgAxialInflowV /= actuatorArea; // compute the true average axial inflow velocity, by normalizing it by the actuator area.
 
            // Compute UVW_Rin -- the average inflow velocity in body coordinates. You need to call this
            // to ensure that force is resolved in to body coordinates for proper evaluation of sectional properties, by ResistanceMediators.

            // First get average transverse flows.
            Double averageHorFront = ComputeInflowVelocity(0.7, MathUtil.DegreesToRadians(0.0), propellerInflow, betaP, 
                                          vShipManeuvering, u_P_pqw, u_P_6dof, out vBar).Y; // Starboard side
            Double averageHorPort = ComputeInflowVelocity(0.7, MathUtil.DegreesToRadians(180.0), propellerInflow, betaP,
                                         vShipManeuvering, u_P_pqw, u_P_6dof, out vBar).Y; // Port side
            Double averageVerUp = ComputeInflowVelocity(0.7, MathUtil.DegreesToRadians(90), propellerInflow, betaP, 
                                         vShipManeuvering, u_P_pqw, u_P_6dof, out vBar).Y; // bottom side->up is positive here.
            Double averageVerDown = ComputeInflowVelocity(0.7, MathUtil.DegreesToRadians(270), propellerInflow, betaP, 
                                          vShipManeuvering, u_P_pqw, u_P_6dof, out vBar).Y; // Top side->down is positive here.
            // Each transverse component is half the difference of the tangential velocities on
            // opposite sides. For example, tangential velocities of +1 on the port side and -1 on
            // the starboard side give DeltaHor = 1.
            Double DeltaHor = 0.5 * (averageHorPort - averageHorFront);
            Double DeltaVer = 0.5 * (averageVerDown - averageVerUp);

            Vector3DVal local = new Vector3DVal(_avgAxialInflowV, DeltaHor, DeltaVer); // local velocity in propeller coordinates.
            // The x and y axes are negated when going from the propeller frame back to the ship
            // frame. This matches the sign flips applied in ComputeInflowData.
            AffineMatrix3DVal propellerToShip = new AffineMatrix3DVal(-this.PropellerToBody.XAxis, -this.PropellerToBody.YAxis, this.PropellerToBody.Origin);
            _velocityAverage = propellerToShip.TransformVector(local);
            // Now UVW in the propeller disk can be computed.

            double amount = (1.0 - _wakeFraction);
            // The wake is evaluated with vShip = 1, so these transverse components are normalized
            // and are scaled by vShipManeuvering below.
            double VBar_U = 0.5 * (ComputeWakeVelocity(0.7, MathUtil.DegreesToRadians(180), propellerInflow, betaP, 1.0).Y
                                       - ComputeWakeVelocity(0.7, MathUtil.DegreesToRadians(0.0), propellerInflow, betaP, 1.0).Y);
            double VBar_V = 0.5 * (ComputeWakeVelocity(0.7, MathUtil.DegreesToRadians(270), propellerInflow, betaP, 1.0).Y
                                       - ComputeWakeVelocity(0.7, MathUtil.DegreesToRadians(90), propellerInflow, betaP, 1.0).Y);
            Vector3DVal vBar_In = vShipManeuvering * new Vector3DVal(amount, VBar_U, VBar_V);
            
            if (inCrossflow)
            {
                // In crossflow the body-axis inlet velocity is reported as NaN, so callers need to
                // handle NaN.
                _uvw_Rin = Vector3DVal.NaN;
            }
            else
            {
                _uvw_Rin = propellerToShip.TransformVector(vBar_In); // transform vBar_In to ship coordinates.
            }
        }

        /// <summary>
        /// Compute all parameters needed to compute the inflow to the propeller, whether it is in or out of crossflow.
        /// </summary>
        /// <param name="dynamicState">Dynamic state of the body.</param>
        /// <param name="propToBody">location of the propeller relative to the body.</param>
        /// <param name="envEvaluator">Wave velocity evaluator.</param>
        /// <param name="betaP">angle of the propeller relative to crossflow, positive means that the propeller is to be in crossflow</param>
        /// <param name="vShipManeuvering">Magnitude of the maneuvering velocity.</param>
        /// <param name="u_P_pqw">Local velocity of the propeller p,q,w coordinates]</param>
        /// <param name="u_P_6dof">Total velocity of propeller relative to fluid, including rotational velocity. </param>
        private void ComputeInflowData(IDynamicState dynamicState, IAxis2Placement propToBody, IWaveOrbitalVelocityEvaluator envEvaluator,
                 out double betaP, out double vShipManeuvering, out Vector3DVal u_P_pqw, out Vector3DVal u_P_6dof)
        {
            // The maneuvering velocity is the velocity that represents the velocity of the vehicle due to motions imparted by the 
            // propulsor, and also represents the relative motion of the vehicle compared to a steady state background flow.
            if (envEvaluator == null)
            {
                throw new InvalidOperationException("Cannot evaluate Level 3 propulsor force model because wave environment is not defined.");
            }
            // Next compute object velocities in the maneuvering reference frame.  Move things into global coordinates first.
            AffineMatrix3DVal toManeuveringToBody = dynamicState.BodyToWorld * dynamicState.ManeuveringToWorld.Inverse;
            Vector3DVal vVelocity = toManeuveringToBody.TransformVector(dynamicState.Velocity); // linear velocity reported in maneuvering reference coordinates.
            Vector3DVal angVelocity = toManeuveringToBody.TransformVector(dynamicState.AngularVelocity);// Angular velocity in the maneuvering reference frame.
            // point of rotation on the PROPELLER, in respect to the center of the ship.
            AffineMatrix3DVal propToBody2com = dynamicState.BodyToWorld * dynamicState.WorldToCenterOfMass;
            Point3DVal pointOfRotation = (propToBody.Value * propToBody2com).Offset; // non-rot comp is: propeller to world * world to body * body to CoM.
            Point3DVal propBodyOrigin = (propToBody.Value * dynamicState.BodyToWorld).Offset; // origin of propeller coords wrt body origin, in global coords.

            double maneuvVelX;
            double maneuvVelY;

            // compute combined maneuvering velocity representing motions of the maneuvering frame and the ship together, which
            // gives us a representation of the aggregate "relative" velocity of the object due to propulsor + maneuvering movements
            maneuvVelX = vVelocity.X - angVelocity.Z * pointOfRotation.Y;
            maneuvVelY = vVelocity.Y + angVelocity.Z * pointOfRotation.X;
            if (MathUtil.IsZero(maneuvVelX) && MathUtil.IsZero(maneuvVelY))
            {
                // When the velocity is zero, Atan2 gives no usable direction, so betaP is set to
                // 0. This treats the propeller as not being in crossflow.
                betaP = 0; // coefficients of crossflow are not defined for zero velocity, so use input 
            }
            else
            {
                // The minus sign on Y makes betaP positive for flow coming from the negative y
                // side. Values above PI/2 in magnitude count as crossflow.
                betaP = Math.Atan2(-maneuvVelY, maneuvVelX);
            }
            // Only the linear body velocity sets this speed. The yaw-rate contribution included in
            // betaP is left out.
            vShipManeuvering = Math.Sqrt(vVelocity.X*vVelocity.X + vVelocity.Y*vVelocity.Y); // compute magnitude of maneuvering velocity.

            // Now find relative local velocity in the maneuvering frame coordinates
            Vector3DVal u_ship = new Vector3DVal(angVelocity.Y * pointOfRotation.Z, -angVelocity.X * pointOfRotation.Z,
                                     vVelocity.Z - angVelocity.Y * pointOfRotation.X + angVelocity.X * pointOfRotation.Y);
            Vector3DVal u_shipGlobal = toManeuveringToBody.Inverse.TransformVector(u_ship);
            // The wave orbital velocity is taken at the propeller origin at the current time.
            Vector3DVal U_water = envEvaluator.Evaluate(propBodyOrigin, dynamicState.Time) * dynamicState.WorldToBody;
            Vector3DVal u_Rel = u_shipGlobal - U_water;
            
            // Move these velocities back into the propeller disk coordinates, for use in the propulsor equation.
            Vector3DVal u_P_pqwUnflipped = propToBody.Inverse.TransformVector(-u_Rel); // in the disk's not-flipped coords -- vel of water local to prop
            // The x and y components are negated to move from the unflipped disk axes to the disk
            // coordinates that the inflow formulas expect. The z component is unchanged.
            u_P_pqw = new Vector3DVal(-u_P_pqwUnflipped.X, -u_P_pqwUnflipped.Y, u_P_pqwUnflipped.Z); // really in disk coords -- ship velocity on prop disk.

            // This is the full relative velocity at the propeller, v + ω × r, with the water
            // velocity added. It is used when the propeller is in full crossflow.
            Vector3DVal u_P_pqdof_unNorm = -(dynamicState.Velocity + Vector3DVal.CrossProduct(dynamicState.AngularVelocity, new Vector3DVal(pointOfRotation)));
            u_P_pqdof_unNorm += U_water;
            Vector3DVal u_P_6dofUnflipped = propToBody.Inverse.TransformVector(u_P_pqdof_unNorm); // Tot vel, in prop coordinates
            u_P_6dof = new Vector3DVal(-u_P_6dofUnflipped.X, -u_P_6dofUnflipped.Y, u_P_6dofUnflipped.Z); // flip around.

        }

        /// <summary>
        /// Compute the inflow velocity at a point on the propeller disk for a propulsor that is either
        /// is encountered in a wake, or a propeller that is fully or partially immersed in crossflow.
        /// </summary>
        /// <param name="rOverR">Fraction of the effective propeller radius.</param>
        /// <param name="theta">Angle of the propeller element (measured from shipspeed)</param>
        /// <param name="propellerInflow">Inflow to the propeller in wake</param>
        /// <param name="betaP">Angle of the propeller to the wake, and used to determine if the forces
        /// should be computed in cross-flow or not</param>
        /// <param name="vShipManeuvering">Scalar velocity representing the ship's speed</param>
        /// <param name="u_P_pqw">Flow velocity of the maneuvering plane relative to the water surface when
        /// the propeller is in cross flow, using the PQW coordinate system.</param>
        /// <param name="u_P_6dof">Flow velocity in six degrees of freedom at the propeller under any
        /// circumstance, even when the propeller is not in cross-flow.</param>
        /// <param name="vBar">The propeller wake velocity normalized by the ship speed.</param>
        private Vector2DVal ComputeInflowVelocity(double rOverR, double theta, PropellerInflowInstanceAttribute propellerInflow,
                    double betaP, double vShipManeuvering, Vector3DVal u_P_pqw, Vector3DVal u_P_6dof, out Vector2DVal vBar)
        {
            Vector2DVal inflowVelocity;
            if (Math.Abs(betaP) <= Math.PI / 2.0)
            {
                // OK, we're not in crossflow, or we're partially in crossflow and need to grab some part of the velocity out of the wake.
                vBar = ComputeWakeVelocity(rOverR, theta, propellerInflow, betaP, 1.0);
                // The wake-scaled ship speed supplies the axial and tangential parts. The local
                // pqw velocity is projected onto the tangential direction at angle theta.
                inflowVelocity = new Vector2DVal(vShipManeuvering * vBar.X + u_P_pqw.X,
                                       vShipManeuvering * vBar.Y - u_P_pqw.Y * Math.Cos(theta) -
                                                    u_P_pqw.Z * Math.Sin(theta));
            }
            else
            {
                // Now we're in full crossflow so use the "water's" velocity as the influx.
                vBar = new Vector2DVal(0, 0); // no velocity in the wake if we're in crossflow!
                // In full crossflow, no wake data are used and only the total relative velocity is
                // projected.
                inflowVelocity = new Vector2DVal(u_P_6dof.X, -u_P_6dof.Y * Math.Cos(theta) - u_P_6dof.Z * Math.Sin(theta));
            }
            return inflowVelocity;
        }

        private Vector2DVal ComputeWakeVelocity(double rOverR, double theta, PropellerInflowInstanceAttribute propellerInflow,
                                                   double betaP, double vShip)
        {
            if (propellerInflow == null)
            {
                throw new InvalidOperationException(
                    "Cannot evaluate Level 3 propulsor force model because inflow velocity field is not defined.");
            }
            Double[] wakeX, wakeY;
            // The evaluation is for a single angle, so exactly one value is expected in each
            // output array. Any other length throws.
            propellerInflow.ComputeNormalizedVelocities(betaP, rOverR, new Double[] { theta }, out wakeX, out wakeY);
            if (wakeX.Length == 1 && wakeY.Length == 1)
            {
                // vShip scales the normalized wake. Callers pass 1.0, which keeps the result
                // normalized.
                return new Vector2DVal(vShip * wakeX[0], vShip * wakeY[0]); // dimensionalize wake fraction and return normalized to Ship speed
            }
            throw new InvalidOperationException("Unable to compute wake velocity.");
        }

        /// <summary>
        /// The angle to the flow caused by the ship encounter.
        /// </summary>
        public Double BetaP => _beta_P;
    }
}
