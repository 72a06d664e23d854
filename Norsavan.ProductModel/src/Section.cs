/*
 * Models a ship-hull section as one or more contours lying in a cutting plane, with an optional
 * displacer. Constructors either take a plane or fit one to the supplied offsets, reversing the
 * fitted plane's normal when the signed area in its placement is positive. They derive one normal
 * per segment and wrap the result in a Contour whose PersistableStateChanged event is forwarded
 * through SectionPersistableStateChanged. Queries such as DisplayName, Extents,
 * GetSectionProperties and GetClosestPoint read the contours and _plane. Place and Transform move
 * both the contours and the plane and leave the section user-defined, and serialization stores the
 * simple fields before the plane, the contours and the cross-flow coefficients.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using ComponentModelBrowsableAttribute = System.ComponentModel.BrowsableAttribute;
using ComponentModelTypeConverterAttribute = System.ComponentModel.TypeConverterAttribute;
using ComponentModelCollectionConverter = System.ComponentModel.CollectionConverter;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A planar intersection of an Object3D with a Plane
    /// </summary>
    public class Section : GeometryImpl, ISection
    {
        /// <summary>
        /// Read back through the private PropagateVertexEvents property. Place and Transform set it
        /// false while moving the geometry and true afterwards. Constructors that take a plane set
        /// it to the negation of _userDefined, and it is serialized with the simple members.
        /// </summary>
        protected bool _propagateVertexEvents = false;
        
        /// <summary>
        /// Each constructor, including the copy constructor, assigns a new Guid. Only
        /// DeserializeSimpleTypeMembers restores a stored value.
        /// </summary>
        protected Guid _sectionId;

        /// <summary>
        /// The set of offsets and normals that define the
        /// section manifold
        /// </summary>
        protected List<IContour> _contours;

        /// <summary>
        /// Defines displaced normal over span of section
        /// </summary>
        [NoAutoInitialize]
        protected IDisplacer _displacer;

        /// <summary>
        /// The cutting plane of this section
        /// </summary>
        protected Plane _plane;

        /// <summary>
        /// Indicates whether this section has user-defined offsets
        /// </summary>
        protected bool _userDefined;

        /// <summary>
        /// Indicates whether this section is re-splined
        /// </summary>
        protected bool _respline;

        /// <summary>
        /// Holds the value of maximum segment length
        /// </summary>
        protected double _maxSegmentlength;

        /// <summary>
        /// Empty section - not user-defined
        /// </summary>
        public Section()
        {
            // With no contours, Extents has no points, SegmentCount is 0 and DefaultGeometry
            // returns null until contours are added.
            _sectionId = Guid.NewGuid();
            _userDefined = false;
            _contours = new List<IContour>();
            _displacer = null;
            _plane = new Plane(1.0, 0.0, 0.0, 0.0);
            _propagateVertexEvents = false;
        }

        /// <summary>
        /// Create a planar section - not user-defined
        /// </summary>
        public Section(IDisplacer displacer, IPlane plane)
        {
            // The plane is required but the displacer may be null. This constructor always leaves
            // _userDefined false, so _propagateVertexEvents ends up true.
            if (plane == null )  
            {
                throw new ArgumentNullException("Plane can not be null.");
            }
            _sectionId = Guid.NewGuid();
            _userDefined = false;
            _contours = new List<IContour>();
            _displacer = displacer;
            // A new Plane is built from the argument rather than keeping the caller's reference.
            _plane = new Plane(plane);
            _propagateVertexEvents = !_userDefined;
        }
        /// <summary>
        /// Relays a change raised by an owned contour, by the plane (where subscribed) or by the
        /// cross-flow coefficients as this section's own persistable-state change, so listeners on
        /// the section see edits made to its parts.
        /// </summary>
        private void SectionPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        public Section(ISection other)
        {
            // The copy gets its own id, but the source's _userDefined flag is kept. Note that the
            // displacer reference is shared with the source rather than rebuilt.
            _sectionId = Guid.NewGuid();
            _userDefined = other.UserDefined;
            _contours = new List<IContour>();
            // The handler is attached to _contours[i] right after the Add, so index i always
            // refers to the contour just copied from other[i].
            for (int i = 0; i < other.Count; i++)
            {
                _contours.Add(new Contour(other[i]));
                ((IPersistableEvents)_contours[i]).PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            }
            _displacer = other.Displacer;
            _plane = new Plane(other.Plane);
            _propagateVertexEvents = !_userDefined;
        }
        /// <summary>
        /// Constructor from explicit Offsets and Normals
        /// created any time
        /// </summary>
        public Section(
            IDisplacer displacer,
            IPlane plane,
            IList<Point3DVal> offsets,
            IList<Vector3DVal> normals)
        {
            // Requires at least 3 offsets and exactly one normal per consecutive pair of offsets.
            // For example, 4 offsets need 3 normals.
            if (plane == null)
            {
                throw new ArgumentNullException("Plane can not be null.");
            }
            if (offsets.Count < 3)
            {
                throw new ArgumentException("There must be at least 3 offsets to create a section, because at least 3 points are needed to define a cutting plane.");
            }
            if (offsets.Count != normals.Count + 1)
            {
                throw new ArgumentOutOfRangeException("Offsets count should be one more than normals count.");
            }

            _sectionId = Guid.NewGuid();
            // It is only possible to create a user-defined section if the Displacer
            // is not null, since otherwise there is no displaced normal
            if (displacer == null)
            {
                _userDefined = false;
            }
            else
            {
                _userDefined = true;
            }
            // The displacer may be null here, in which case the section stays non-user-defined.
            _displacer = displacer;
            _plane = new Plane(plane);
            _contours = new List<IContour>();
            // The contour is built from the caller's plane argument, not from the _plane copy made
            // above.
            Contour contour = new Contour(plane, offsets, normals);
            contour.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            _contours.Add(contour);
            // Because _userDefined is true whenever a displacer was given, vertex events propagate
            // only for sections built without one.
            _propagateVertexEvents = !_userDefined;
        }
        /// <summary>
        /// Constructor from explicit Offsets and N1
        /// created any time - calculates Normal vectors from N1
        /// </summary>
        public Section(IDisplacer displacer, IPlane plane, IList<Point3DVal> offsets, IList<double> n1Normals)
        {
            // Uses the same count checks as the explicit-normal constructor. Each N1 value is also
            // checked to lie in [-1, 1] inside the loop below, so a bad value throws before any
            // contour is stored.
            if (plane == null)
            {
                throw new ArgumentNullException("Plane can not be null.");
            }
            if (offsets.Count < 3)
            {
                throw new ArgumentException("There must be at least 3 offsets to create a section, because at least 3 points are needed to define a cutting plane.");
            }
            if (offsets.Count != n1Normals.Count + 1)
            {
                throw new ArgumentOutOfRangeException("Offsets count should be one more than normals count.");
            }

            _sectionId = Guid.NewGuid();
            // It is only possible to create a user-defined section if the Displacer
            // is not null, since otherwise there is no displaced normal
            if (displacer == null)
            {
                _userDefined = false;
            }
            else
            {
                _userDefined = true;
            }
            _displacer = displacer;
            _plane = new Plane(plane);

            // Builds one normal per segment whose Z in plane-local coordinates is the given N1 and
            // whose local X/Y ratio follows planeNormal * offsetDir, keeping the total length at
            // 1.
            List<Vector3DVal> normals = new List<Vector3DVal>();

            Vector3DVal planeNormal = _plane.Normal;

            for (int i = 0; i < offsets.Count - 1; i++)
            {
                if (n1Normals[i] > 1 || n1Normals[i] < -1)
                {
                    throw new ArgumentException("Unit normal N1 must be between -1 and 1");
                }

                Point3DVal offsetStart = offsets[i];
                Vector3DVal offsetDir = offsets[i + 1] - offsetStart;
                Vector3DVal sectionLineDir = planeNormal * offsetDir;

                // The plane's placement is turned into an affine matrix. Its inverse takes the
                // segment product into plane-local coordinates, and the matrix itself takes the
                // finished normal back to world coordinates.
                AffineMatrix3DVal transform =
                    new AffineMatrix3DVal(plane.GetPlacement());

                sectionLineDir *= transform.Inverse;

                // The local X and Y are saved before they are overwritten, because only their
                // signs are reapplied later.
                double sectionX = sectionLineDir.X;
                double sectionY = sectionLineDir.Y;

                // A local Y of zero means the in-plane part lies entirely along X. That X then
                // gets all of the remaining length sqrt(1 - N1^2). For example, N1 = 0.8 gives X =
                // 0.6.
                if (MathUtil.IsZero(sectionLineDir.Y))
                {
                    sectionLineDir = new Vector3DVal(
                        Math.Sqrt(1 - Math.Pow(n1Normals[i], 2)),
                        0,
                        sectionLineDir.Z);
                }
                else
                {
                    // With k = x/y and b = (1 - N1^2)/(1 + k^2), the new X is sqrt(1 - N1^2 - b)
                    // and Y is sqrt(b). X^2 + Y^2 + N1^2 is then 1, and X/Y equals |k|. For
                    // example, N1 = 0.6 and k = 1 give b = 0.32 and X = Y ≈ 0.566.
                    double k = sectionLineDir.X / sectionLineDir.Y;
                    double kSquaredPlus1Inverse =
                        (1 - Math.Pow(n1Normals[i], 2)) / (1 + Math.Pow(k, 2));
                    double temp = 1 - Math.Pow(n1Normals[i], 2) - kSquaredPlus1Inverse;
                    sectionLineDir = new Vector3DVal(
                        Math.Sqrt(temp),
                        Math.Sqrt(kSquaredPlus1Inverse),
                        sectionLineDir.Z);
                }

                // Math.Sqrt yields non-negative values, so the original local signs are restored
                // here. The local Z is replaced by N1 itself.
                sectionLineDir = new Vector3DVal(
                    sectionX < 0 ? -sectionLineDir.X : sectionLineDir.X,
                    sectionY < 0 ? -sectionLineDir.Y : sectionLineDir.Y,
                    n1Normals[i]);

                // Transform normals back to world coordinates
                sectionLineDir *= transform;

                normals.Add(sectionLineDir);
            }

            _contours = new List<IContour>();
            Contour contour = new Contour(plane, offsets, normals);
            contour.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            _contours.Add(contour);
            _propagateVertexEvents = !_userDefined;
        }
        /// <summary>
        /// Create a user-defined nonplanar section from explicitly defined
        /// offsets created any time
        /// </summary>
        public Section(IDisplacer displacer, IList<Point3DVal> offsets)
        {
            // Only the count is checked; the plane is fitted to the points and the section is
            // always user-defined. The offsets are copied into a new list before fitting.
            if (offsets.Count < 3)
            {
                throw new ArgumentException("There must be at least 3 offsets to create a section, because at least 3 points are needed to define a cutting plane.");
            }


            _sectionId = Guid.NewGuid();
            _userDefined = true;
            _propagateVertexEvents = false;
            _contours = new List<IContour>();
            _displacer = displacer;

            List<Vector3DVal> normals = new List<Vector3DVal>();
            List<Point3DVal> points = new List<Point3DVal>();
            foreach (Point3DVal pt in offsets)
            {
                points.Add(pt);
            }

            // The plane is the polyline's best-fit plane. If AreaProperties succeeds with a
            // positive signed area in that plane's placement, the normal is reversed about the
            // same origin, so the normal's direction depends on the order of the points.
            Polyline pl = new Polyline(points);
            _plane = new Plane(pl.BestFitPlane);
            double area = 0.0;
            if (pl.AreaProperties(_plane.GetPlacement(), out area))
            {
                if (Math.Sign(area) > 0)
                {
                    _plane = new Plane(_plane.GetPlacement().Origin, -_plane.Normal);
                }
            }
            // Here, unlike the constructors that are given a plane, changes to the owned plane are
            // also relayed as section changes.
            _plane.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            Vector3DVal planeNormal = _plane.Normal;

            // For n points there are n - 1 normals. Each one is the normalized product of the
            // plane normal with the unit direction from points[i] to points[i + 1].
            for (int i = 0; i < offsets.Count - 1; i++)
            {
                Point3DVal offsetStart = points[i];
                Vector3DVal offsetDir =
                  Vector3DVal.Normalize(points[i + 1] - offsetStart);
                Vector3DVal normal =
                  Vector3DVal.Normalize(planeNormal * offsetDir);

                normals.Add(normal);
            }

            Contour contour = new Contour(_plane, points, normals);
            contour.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            _contours.Add(contour);
        }
        /// <summary>
        /// Create a planar section from explicitly defined
        /// offsets created any time
        /// </summary>
        /// <param name="contourPts">The points on the contour; it is assumed that they are planar; it has n - 1 normals if it has n points</param>
        public Section(IDisplacer displacer, IList<ContourPoint> contourPts)
        {
            // Same fitting as the offset-list constructor, but only each ContourPoint's Value is
            // used for the plane and the normals. The Contour itself receives the original
            // contourPts list.
            if (contourPts.Count < 3)
            {
                throw new ArgumentException("There must be at least 3 offsets to create a section, because at least 3 points are needed to define a cutting plane.");
            }

            _sectionId = Guid.NewGuid();
            _userDefined = true;
            _propagateVertexEvents = false;
            _contours = new List<IContour>();
            _displacer = displacer;

            List<Vector3DVal> normals = new List<Vector3DVal>();
            List<Point3DVal> points = new List<Point3DVal>();
            foreach (ContourPoint pt in contourPts)
            {
                points.Add(pt.Value);
            }

            Polyline pl = new Polyline(points);
            _plane = new Plane(pl.BestFitPlane);
            double area = 0.0;
            if (pl.AreaProperties(_plane.GetPlacement(), out area))
            {
                if (Math.Sign(area) > 0)
                {
                    _plane = new Plane(_plane.GetPlacement().Origin, -_plane.Normal);
                }
            }
            _plane.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            Vector3DVal planeNormal = _plane.Normal;

            for (int i = 0; i < contourPts.Count - 1; i++)
            {
                Point3DVal offsetStart = points[i];
                Vector3DVal offsetDir =
                  Vector3DVal.Normalize(points[i + 1] - offsetStart);
                Vector3DVal normal =
                  Vector3DVal.Normalize(planeNormal * offsetDir);

                normals.Add(normal);
            }

            // The contour is given the ContourPoint list rather than the extracted positions, so
            // any data carried by ContourPoint beyond its Value reaches the contour.
            Contour contour = new Contour(_plane, contourPts, normals);
            contour.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            _contours.Add(contour);
        }
        /// <summary>
        /// Create a planar section from an arbitrary polyline
        /// </summary>
        public Section(IDisplacer displacer, IPolyline offsets)
        {
            // The vertex count is checked first; a polyline that is not planar fails in the else
            // branch below with its own message.
            if (offsets.VertexCount < 3)
            {
                throw new ArgumentException("The line must have at least 3 vertices to create a section, because at least 3 points are needed to define a cutting plane.");
            }

            _sectionId = Guid.NewGuid();
            _userDefined = true;
            _propagateVertexEvents = false;
            _contours = new List<IContour>();
            _displacer = displacer;
            if (offsets.IsPlanar)
            {
                // Uses the same best-fit and area-sign normal reversal as the list-based
                // constructors, applied directly to the supplied polyline.
                _plane = new Plane(offsets.BestFitPlane);
                double area = 0.0;
                if (offsets.AreaProperties(_plane.GetPlacement(), out area))
                {
                    if (Math.Sign(area) > 0)
                    {
                        _plane = new Plane(_plane.GetPlacement().Origin, -_plane.Normal);
                    }
                }
                _plane.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);

                List<Vector3DVal> normals = new List<Vector3DVal>();
                List<Point3DVal> points = new List<Point3DVal>();
                foreach (Point3DVal pt in offsets.Vertices)
                {
                    points.Add(pt);
                }
                Vector3DVal planeNormal = _plane.Normal;

                for (int i = 0; i < offsets.VertexCount - 1; i++)
                {
                    Point3DVal offsetStart = points[i];
                    Vector3DVal offsetDir =
                      Vector3DVal.Normalize(points[i + 1] - offsetStart);
                    Vector3DVal normal =
                      Vector3DVal.Normalize(planeNormal * offsetDir);

                    normals.Add(normal);
                }

                Contour contour = new Contour(_plane, points, normals);
                contour.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
                _contours.Add(contour);
            }
            else
            {
                throw new ArgumentException("Could not create section, because the polyline is not planar.");
            }
        }
        /// <summary>
        /// The name of this section
        /// </summary>
        public string DisplayName
        {
            // Names the section by which plane-normal components are zero. Axis-aligned cases are
            // tested before single-zero cases. For example, normal (0,0,1) with constant 2.5 gives
            // "Waterline Z=2.5", and normal (0.6,0.8,0) gives "Cant Angle=53.1 C=..." from
            // atan2(0.8, 0.6).
            get
            {
                string name;
                if (MathUtil.IsZero(_plane.Normal.X) &&
                  MathUtil.IsZero(_plane.Normal.Y))
                {
                    name = string.Format(
                      "Waterline Z={0:F1}",
                      _plane.PlaneConstant);
                }
                else if (MathUtil.IsZero(_plane.Normal.X) &&
                  MathUtil.IsZero(_plane.Normal.Z))
                {
                    name = string.Format(
                      "Buttock Y={0:F1}",
                      _plane.PlaneConstant);
                }
                else if (MathUtil.IsZero(_plane.Normal.Y) &&
                  MathUtil.IsZero(_plane.Normal.Z))
                {
                    // Stations report the X of the plane placement's origin rather than the plane
                    // constant used by the other cases.
                    name = string.Format(
                      "Station X={0:F1}",
                      _plane.GetPlacement().Origin.X);
                }
                else if (MathUtil.IsZero(_plane.Normal.Z))
                {
                    name = string.Format(
                      "Cant Angle={0:F1} C={1:F1}",
                      MathUtil.RadiansToDegrees(
                        Math.Atan2(_plane.Normal.Y, _plane.Normal.X)),
                      _plane.PlaneConstant);
                }
                else if (MathUtil.IsZero(_plane.Normal.Y))
                {
                    name = string.Format(
                      "Incline Angle={0:F1} C={1:F1}",
                      MathUtil.RadiansToDegrees(
                        Math.Atan2(_plane.Normal.X, _plane.Normal.Z)),
                      _plane.PlaneConstant);
                }
                else if (MathUtil.IsZero(_plane.Normal.X))
                {
                    name = string.Format(
                      "Diagonal Angle={0:F1} C={1:F1}",
                      MathUtil.RadiansToDegrees(
                        Math.Atan2(_plane.Normal.Y, _plane.Normal.Z)),
                      _plane.PlaneConstant);
                }
                else
                {
                    // No component is zero here. Z is printed without the one-decimal format the
                    // other values use.
                    name = string.Format(
                      "Section Normal X={0:F1} Y={1:F1} Z={2} C={3:F1}",
                      _plane.Normal.X,
                      _plane.Normal.Y,
                      _plane.Normal.Z,
                      _plane.PlaneConstant);
                }

                return name;
            }
        }
        /// <summary>
        /// Unique ID of this section
        /// </summary>
        public Guid SectionId
        {
            get
            {
                return _sectionId;
            }
        }

        /// <summary>
        /// Point displacer used
        /// </summary>
        [ComponentModelBrowsableAttribute(false)]
        public IDisplacer Displacer
        {
            get
            {
                return _displacer;
            }
            set
            {
                // The new displacer is stored only when the reference differs; no change
                // notification is raised either way.
                if (_displacer != value)
                {
                    _displacer = value;
                }
            }
        }
        /// <summary>
        /// Defines plane section lies in
        /// </summary>
        [ComponentModelTypeConverter(typeof(PlaneConverter))]
        public IPlane Plane
        {
            get
            {
                // Each read returns a new Plane, so changing the result does not move the section;
                // Place or Transform must be used for that.
                return new Plane(_plane) as IPlane;
            }
        }

        public Vector3DVal PlaneNormal
        {
            get
            {
                return _plane.Normal;
            }
        }

        public double PlaneConstant
        {
            get
            {
                return _plane.PlaneConstant;
            }
        }

        public IAxis2Placement GetPlacement()
        {
            return _plane.GetPlacement();
        }

        public Point3DVal ClosestPointTo(Point3DVal pt)
        {
            return _plane.ClosestPointTo(pt);
        }
        /// <summary>
        /// Defines whether this section has user-defined offsets
        /// </summary>
        public bool UserDefined
        {
            get
            {
                return _userDefined;
            }
        }
        /// <summary>
        /// Number of segments defining this section
        /// </summary>
        public int SegmentCount
        {
            get
            {
                // Adds up c.Count over every contour and gives 0 when there are none.
                int retVal = 0;

                foreach (IContour c in _contours)
                {
                    retVal += c.Count;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Number of contours defining this section
        /// </summary>
        public int Count
        {
            get
            {
                return _contours.Count;
            }
        }

        /// <summary>
        /// Get Contour at index
        /// </summary>
        public IContour this[int index]
        {
            get
            {
                return _contours[index];
            }
        }

        /// <summary>
        /// Add Contour to end of contour list
        /// MUST BE IN SAME PLANE AS CURRENT CONTOUR
        /// </summary>
        /// <param name="contour"></param>
        public void AddContour(IContour contour)
        {
            // The contour must have a parallel normal and a plane constant within
            // AbsoluteDistanceTolerance of the section's. A new Contour built from the argument is
            // stored and subscribed, not the argument itself.
            if (contour == null)
            {
                throw new ArgumentNullException("Contour to be added can not be null.");
            }

            if (!Vector3DVal.AreParallel(_plane.Normal, contour.PlaneNormal) ||
                (Math.Abs(_plane.PlaneConstant - contour.PlaneConstant) > GeometryTolerances.AbsoluteDistanceTolerance))
            {
                throw new InvalidOperationException("Can not add a contour that is not at the same plane as the section.");
            }

            Contour c = new Contour(contour);
            c.PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
            _contours.Add(c);
        }

        /// <summary>
        /// Remove contour at index position from collection
        /// </summary>
        public bool RemoveContour(int index)
        {
            bool retVal = false;

            // Any exception while detaching or removing is caught and reported by returning false
            // instead of propagating.
            if (index < 0 || index > _contours.Count)
            {
                throw new ArgumentOutOfRangeException("Index of Contour to be removed is out of range.");
            }
            // Unsubscribing with a new delegate instance works because delegates compare equal by
            // target and method.
            try
            {
                ((IPersistableEvents)_contours[index]).PersistableStateChanged -= new EventHandler(SectionPersistableStateChanged);
                _contours.RemoveAt(index);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
        public void ClearContours()
        {
            // Detaching each handler first means contours dropped from the list no longer raise
            // this section's change event. TrimToPlane relies on this after copying.
            foreach (IContour c in _contours)
            {
                ((IPersistableEvents)c).PersistableStateChanged -= new EventHandler(SectionPersistableStateChanged);
            }
            _contours.Clear();
        }
        /// <summary>
        /// Query whether this section has more than one contour
        /// </summary>
        public bool HasMultipleContours
        {
            get
            {
                bool retVal = false;

                // True only for two or more contours; zero or one contour gives false.
                if (_contours.Count == 1 || _contours.Count == 0)
                {
                    retVal = false;
                }
                else if (_contours.Count > 1)
                {
                    retVal = true;
                }

                return retVal;
            }
        }
        /// <summary>
        /// The contours of this section returned as curves.
        /// </summary>
        public IList<ICurve> AsCurves
        {
            get
            {
                // Builds a new list each call, holding each contour's AsCurve in contour order.
                IList<ICurve> retVal = new List<ICurve>();
                foreach (IContour c in _contours)
                {
                    retVal.Add(c.AsCurve);
                }
                return retVal;
            }
        }
        /// <summary>
        /// The contours of this section
        /// </summary>
        [ComponentModelTypeConverter(typeof(ComponentModelCollectionConverter))]
        public IList<IContour> Contours
        {
            get
            {
                // Returns the live list. Items added through it skip AddContour's plane check and
                // its handler subscription.
                return _contours;
            }
        }
        /// <summary>
        /// re-spline this section, by deleting current knots, and creating
        /// knots that are no further apart than maxSegmentLength
        /// </summary>
        /// <param name="maxSegmentlength">the maximum segment length; must be positive</param>
        public bool Respline(double maxSegmentlength)
        {
            // A length of zero or less throws. The flag and length are recorded before any contour
            // is processed, and the loop stops at the first contour whose Respline fails, leaving
            // later contours untouched.
            if (maxSegmentlength <= 0)
            {
                throw new ArgumentOutOfRangeException("maxSegmentLength must be greater than 0.");
            }
            bool retVal = true;
            _respline = true;
            _maxSegmentlength = maxSegmentlength;
            foreach (IContour c in _contours)
            {
                if (!c.Respline(_maxSegmentlength, 0.0, true))
                {
                    return false;
                }
            }
            return retVal;
        }

        /// <summary>
        ///Returns section properties
        /// </summary>
        /// <param name="waterplane">Waterline</param>
        /// <param name="area">output - wetted area of section</param>
        /// <param name="waterlineBeam">output - waterline beam of section</param>
        /// <param name="maxBeam">output - maximum beam of section</param>
        /// <param name="draft">output - draft of section</param>
        /// <param name="girth">output - girth of section</param>
        /// <param name="placement">output - coordinate system in which station moment of inertia is expressed</param>
        /// <param name="moments">output - station moments of this section</param>
        /// <returns>True if the properties were successfully computed, else False. This method will return False if section does not intersect the waterplane.</returns>
        virtual public bool GetSectionProperties(
            IPlane waterplane,
            out double area,
            out double waterlineBeam,
            out double maxBeam,
            out double draft,
            out double girth,
            out IAxis2Placement placement,
            out Vector2DVal moments)
        {
            // Each contour is trimmed to the waterplane, and every non-null piece with successful
            // area properties adds its area, centroid and moments to the lists. Girth is summed
            // while waterline beam, max beam and draft keep their maxima. The final area,
            // placement and moments come from AggregateAreaProperties, whose result is returned.
            bool success = false;

            area = 0;
            waterlineBeam = 0;
            maxBeam = 0;
            draft = 0;
            girth = 0;
            placement = new Axis2Placement();
            moments = new Vector2DVal();

            IList<IAxis2Placement> areaCentroid = new List<IAxis2Placement>();
            IList<Vector2DVal> unitMoments = new List<Vector2DVal>();
            IList<double> areas = new List<double>();

            foreach (IContour contour in _contours)
            {
                double contourArea = 0;
                double contourWaterlineBeam = 0;
                double contourMaxBeam = 0;
                // Draft starts at double.MinValue so it only wins the comparison below once a
                // piece's extent has been read. The overall draft starts at 0, so it never reports
                // below zero.
                double contourDraft = double.MinValue;

                double contourGirth = 0;
                IAxis2Placement contourCentroid = new Axis2Placement();               
                Vector2DVal contourMoments = new Vector2DVal();

                foreach (IContour trimmedSection in contour.TrimToPlane(waterplane))
                {
                    // Girth is reset for every trimmed piece, so each piece's immersed girth is
                    // added to the total exactly once.
                    contourGirth = 0;
                    if (null == trimmedSection)
                    {
                        success = false;
                    }
                    else
                    {
                        success = true;
                    }

                    if (success)
                    {
                        success = ((IAreaProperties)trimmedSection).AreaProperties(out contourArea, out contourCentroid,
                            out contourMoments);
                    }
                    if (success)
                    {
                        areaCentroid.Add(contourCentroid);
                        unitMoments.Add(contourMoments);
                        areas.Add(contourArea);

                        success = ComputeWaterlineBeam(trimmedSection, waterplane,
                            out contourWaterlineBeam, out contourMaxBeam, out contourGirth);
                    }
                    if (success)
                    {
                        IExtent3d extent = trimmedSection.Extents;
                        // Draft is the negated signed distance from the waterplane to the extent's
                        // minimum corner. For example, a minimum at signed distance -3 gives a
                        // draft of 3.
                        contourDraft = -waterplane.DistanceTo(extent.Min);
                    }

                    area += contourArea;
                    girth += contourGirth;
                    if (contourWaterlineBeam > waterlineBeam)
                    {
                        waterlineBeam = contourWaterlineBeam;
                    }
                    if (contourMaxBeam > maxBeam)
                    {
                        maxBeam = contourMaxBeam;
                    }
                    if (contourDraft > draft)
                    {
                        draft = contourDraft;
                    }
                }
            }

            return CurveUtility.AggregateAreaProperties(areas, areaCentroid,
                unitMoments, out area, out placement, out moments);
        }
        /// <summary>
        /// Get maximum section beam
        /// </summary>
        [Unit(BaseDimension.Length)]
        [ComponentModelTypeConverter(typeof(UnitConverter))]
        public double Beam
        {
            get
            {
                // The beam is the Y span over all contour vertices. For example, Y values from -4
                // to 4 give 8.
                IExtent3d extent = Extents;
                return extent.Max.Y - extent.Min.Y;
            }
        }

        /// <summary>
        /// Compute the maximum width of the section above and below the waterplane
        /// </summary>
        /// <param name="trimmedSection">The section trimmed to the waterline</param>
        /// <param name="waterplane">The waterplane</param>
        /// <param name="waterlineBeam">output - waterline beam of section</param>
        /// <param name="maxBeam">output - maximum beam of section</param>
        /// <param name="immersedGirth">output - immersed girth of this section</param>
        /// <returns>Always true.</returns>
        bool ComputeWaterlineBeam(
          IContour trimmedSection,
          IPlane waterplane,
          out double waterlineBeam,
          out double maxBeam,
          out double immersedGirth)
        {
            // Walks the trimmed contour's vertices once. The waterline beam is the Y span of
            // vertices lying on the waterplane, and the max beam is the Y span of all vertices.
            // Girth adds the distance between consecutive vertices except where both ends lie on
            // the waterplane.
            bool success = false;
            var extent = new Extent3d();

            waterlineBeam = 0;
            maxBeam = 0;
            immersedGirth = 0;

            // Starting at opposite infinities means that, with no vertex on the waterplane, max -
            // min is infinite. That case is caught below and reported as a waterline beam of 0.
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            // Starting from Start means the first step adds the distance from Start to vertex 0,
            // which is zero when they coincide.
            Point3DVal previousPoint = trimmedSection.Start;

            for (int i = 0; i < trimmedSection.Count; i++)
            {
                Point3DVal point = 
                    trimmedSection.GetVertex(i).Value;

                extent.IncludePoint(point);
                bool countGirth = true;

                // Watch out for precision issues, since the waterplane slices through
                // vertices, forming segments that are not physically present
                if (MathUtil.IsZero(waterplane.DistanceTo(point)))
                {
                    if (point.Y <= min)
                    {
                        min = point.Y;
                    }
                    if (point.Y >= max)
                    {
                        max = point.Y;
                    }

                    // If the previous and the current point is on the waterplane, do
                    // not include their distance, this immersed girth is not physical
                    if (MathUtil.IsZero(waterplane.DistanceTo(previousPoint)))
                    {
                        countGirth = false;
                    }
                }

                if (countGirth)
                {
                    immersedGirth += previousPoint.DistanceTo(point);
                }

                previousPoint = point;
            }
            // Example in (Y, Z) with waterplane Z = 0: vertices (-2,0), (-2,-1), (2,-1), (2,0)
            // give a waterline beam of 4. The girth is 1 + 4 + 1 = 6, plus the first step from
            // Start.
            waterlineBeam = max - min;
            maxBeam = extent.Max.Y - extent.Min.Y;
            if (double.IsInfinity(waterlineBeam))
            {
                success = true;
                waterlineBeam = 0;
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Trim this section with the supplied plane and return the result
        /// NOT A DEEP COPY
        /// </summary>
        virtual public ISection TrimToPlane(IPlane plane)
        {
            // The copy keeps this section's plane, displacer and flags but gets a new id. Its
            // contours are cleared and refilled through AddContour with every piece from each
            // contour's TrimToPlane. An exception is only written to the console, so a partially
            // filled copy may be returned.
            ISection copy = new Section(this);
            copy.ClearContours();
            try
            {
                for (int i = 0; i < Count; i++)
                {
                    foreach (IContour c in 
                        _contours[i].TrimToPlane(plane))
                    {
                        copy.AddContour(c);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return copy;
        }
        /// <summary>
        /// Cause contours to break wherever vertex direction issues from one segment
        /// to the next by at least the specified angle, in degrees.
        /// </summary>
        public bool BreakAtAngle(double angle)
        {
            // Every contour is processed, and the result is true if at least one of them reported
            // a break.
            bool success = false;
            foreach (IContour contour in _contours)
            {
                if (contour.BreakAtAngle(angle))
                {
                    success = true;
                }
            }

            return success;
        }

        public bool GetClosestPoint(
          Point3DVal pt,
          out Point3DVal closestPt,
          out Vector3DVal normal,
          out double minDist)
        {
            // The outputs start as the input point, a zero normal and double.MaxValue. They keep
            // those values if no polyline contour exists or an exception is swallowed below.
            closestPt = pt;
            normal = new Vector3DVal();
            minDist = double.MaxValue;
            try
            {
                Line contourSegment = null;
                // Find closest line
                foreach (IContour contour in _contours)
                {
                    // Contours whose AsCurve is not an IPolyline are skipped entirely.
                    IPolyline pline = contour.AsCurve as IPolyline;
                    if (pline != null)
                    {
                        // Start at 1, since we are going to look backwards
                        for (int i = 1; i < pline.VertexCount; i++)
                        {
                            Line segment = new Line(
                                pline[i - 1],
                                pline[i]);
                            // The smallest distance and its segment are tracked, and the normal is
                            // that segment's normal, at index i - 1.
                            double tmp = segment.DistanceTo(pt, true);

                            if (tmp < minDist)
                            {
                                minDist = tmp;
                                contourSegment = segment;
                                normal = contour.GetNormal(i - 1);
                                // A zero distance means the point lies on the segment, so it is
                                // returned as its own closest point.
                                if (MathUtil.IsZero(tmp))
                                {
                                    // Closest point is the offset
                                    closestPt = pt;
                                    if (MathUtil.IsZero((pt - segment.Start).Length))
                                    {
                                        // At a segment start the normal is averaged with the
                                        // previous segment's normal, wrapping around the contour.
                                        // For example, i = 1 with 5 normals uses index (1 - 2 + 5)
                                        // % 5 = 4.
                                        normal = 0.5 * (
                                          normal + contour.GetNormal((i - 2 + contour.Count) % contour.Count));
                                    }
                                    else if (MathUtil.IsZero((pt - segment.End).Length))
                                    {
                                        // At a segment end the normal is averaged with the
                                        // following segment's normal, at index i modulo the
                                        // contour count.
                                        normal = 0.5 * (
                                          normal + contour.GetNormal(i % contour.Count));
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }

                if (contourSegment != null)
                {

                    // dir1 runs along the closest segment and dir2 from its start to the point. A
                    // zero-length or parallel pair cannot span a plane, so it throws. The catch
                    // below turns that into a false return.
                    Vector3DVal dir1 = contourSegment.End -
                      contourSegment.Start;
                    Vector3DVal dir2 = pt - contourSegment.Start;

                    if (dir2.Length.IsZero() || dir1.Length.IsZero() ||
                        Vector3DVal.AreParallel(dir1, dir2))
                    {
                        throw new InvalidOperationException(string.Format(
                            Globalization.CurrentCulture,
                            "Could not find closest point on section for point at {0},{1},{2}",
                            pt.X,
                            pt.Y,
                            pt.Z));
                    }

                    // Normal to plane contining Point and section segment
                    Vector3DVal normalToN = Vector3DVal.CrossProduct(dir1, dir2);
                    normalToN = Vector3DVal.Normalize(normalToN);

                    // Roll segment onto plane of Point
                    Line section = new Line(pt, pt + normalToN);
                    // A line through the point along the plane's normal is intersected with the
                    // segment or brought to its closest point. This call overwrites both closestPt
                    // and minDist, while the segment's normal is kept.
                    contourSegment.FindIntersectionOrClosestPoint(
                      section,
                      out closestPt,
                      out minDist);
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Serialized as a compound member. After deserialization, its change events are relayed as
        /// section changes.
        /// </summary>
        public CrossFlowDragCoefficients CrossFlowCoefficients
        {
            get;
            set;
        }
        /// <summary>
        /// Flag indicating whether to propagate vertex
        /// events up to owner - a Mesh, for example.
        /// </summary>
        bool PropagateVertexEvents
        {
            get
            {
                return _propagateVertexEvents;
            }
            set
            {
                _propagateVertexEvents = value;
            }
        }
        /// <summary>
        /// Places this section hull in the specified coordinate system.
        /// </summary>
        /// <param name="axis2Placement"></param>
        override public void Place(IAxis2Placement axis2Placement)
        {
            // Vertex propagation is switched off while moving and forced on afterwards, whatever
            // its earlier value. Then the geometry-changed and persistable notifications are
            // raised.
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("The placement parameter cannot be null");
            }
            PropagateVertexEvents = false;

            if (!_userDefined)
            {
                // It is no longer possible to copy this section, since it
                // has been moved from an untransformed position

                _userDefined = true;
            }
            // _userDefined is always true at this point, so every contour is placed along with the
            // plane.
            if (_userDefined)
            {
                for (int i = 0; i < _contours.Count; i++)
                {
                    _contours[i].Place(axis2Placement);
                }
            }

            _plane.Place(axis2Placement);

            PropagateVertexEvents = true;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Determines whether this section can be transformed; always true.
        /// </summary>
        public override bool CanTransform(ITransformation transformation)
        {
            // Every transformation is accepted, including a null one.
            return true;
        }

        /// <summary>
        /// Transforms the geometry instance in the specified coordinate system
        /// </summary>
        /// <param name="transformation"></param>
        public override void Transform(ITransformation transformation)
        {
            // Follows the same sequence as Place: propagation off, every contour and the plane
            // transformed, propagation on, then both notifications.
            if (transformation == null)
            {
                throw new ArgumentNullException("The transformation parameter cannot be null");
            }
            PropagateVertexEvents = false;

            if (!_userDefined)
            {
                // It is no longer possible to copy this section, since it
                // has been moved from an untransformed position
                _userDefined = true;
            }
            if (_userDefined)
            {
                for (int i = 0; i < _contours.Count; i++)
                {
                    _contours[i].Transform(transformation);
                }
            }

            _plane.Transform(transformation);

            PropagateVertexEvents = true;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns a section that is this section placed in the specified coordinate system.
        /// </summary>
        /// <param name="axis2Placement"></param>
        /// <returns></returns>
        public override IGeometry GetPlacedGeometry(
          IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("The placement parameter cannot be null");
            }

            // The copy constructor gives new contour objects and a new id, so placing the copy
            // leaves this section unchanged. The displacer is shared with the copy.
            Section copy = new Section(this);
            copy.Place(axis2Placement);
            return copy;
        }

        /// <summary>
        /// Returns a section that is transformed by the specified
        /// transformation.
        /// </summary>
        /// <param name="transformation"></param>
        /// <returns></returns>
        public override IGeometry GetTransformedGeometry(
          ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("The transformation parameter cannot be null");
            }
            // Transforms a copy, as GetPlacedGeometry does, so this section's contours and plane
            // stay where they are.
            Section copy = new Section(this);
            copy.Transform(transformation);
            return copy;
        }

        /// <summary>
        /// Returns the bounds of the section hull.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [ComponentModelTypeConverter(typeof(Extent3dConverter))]
        public IExtent3d Extents
        {
            get
            {
                // A new extent is built on every read from every vertex of every contour.
                Extent3d extent = new Extent3d();
                foreach (IContour contour in _contours)
                {
                    for (int i = 0; i < contour.Count; i++)
                    {
                        Point3DVal pt = contour.GetVertex(i).Value;
                        extent.IncludePoint(pt);
                    }
                }

                return extent;
            }
        }

        #region Methods for Serialization/Deserialization
        /// <summary>
        /// Deserialization
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The keys match those written by SerializeSimpleTypeMembers and must stay identical
            // for saved data to load.
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("sectionId", ref _sectionId);
            reader.ReadValue("propagateVertexEvents", out _propagateVertexEvents);
            reader.ReadValue("userDefined", out _userDefined);
            reader.ReadValue("respline", out _respline);
            reader.ReadValue("maxSegmentlength", out _maxSegmentlength);
        }

        /// <summary>
        /// Deserialize compound members
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // deserialize a single Plane member
            IFenleLioSerializable plane = null;
            // The plane is replaced only when one was stored. Its change events are not subscribed
            // here.
            if (reader.ReadAndCreateInstance("Plane", out plane))
            {
                _plane = (Plane)plane;
            }
            // Contours are read into the existing _contours list, and each one is then subscribed
            // so its changes are relayed.
            if (SerializationHelper.ReadGenericCollection<IContour>(reader, "Contours", _contours))
            {
                for (int i = 0; i < _contours.Count; i++)
                {
                    ((IPersistableEvents)_contours[i]).PersistableStateChanged += new EventHandler(SectionPersistableStateChanged);
                }
            }

            IFenleLioSerializable crossFlowCoefficients = null;
            if (reader.ReadAndCreateInstance("CrossFlowDragCoefficients", out crossFlowCoefficients))
            {
                CrossFlowCoefficients =
                  (CrossFlowDragCoefficients)crossFlowCoefficients;
            }
            // Whatever coefficients instance is present after the read gets the relay handler,
            // whether it was just read or assigned earlier.
            if (CrossFlowCoefficients != null)
            {
                ((LightWeightPersistableBase)CrossFlowCoefficients).PersistableStateChanged +=
                  new EventHandler(SectionPersistableStateChanged);
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Writes the same five keys that DeserializeSimpleTypeMembers reads back.
            writer.WriteValue("sectionId", _sectionId);
            writer.WriteValue("propagateVertexEvents", _propagateVertexEvents);
            writer.WriteValue("userDefined", _userDefined);
            writer.WriteValue("respline", _respline);
            writer.WriteValue("maxSegmentlength", _maxSegmentlength);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Write the Plane instance
            writer.WriteSerializableInstance("Plane", _plane);
            // The plane, the contours and the cross-flow coefficients are written under the names
            // the deserializer looks up.
            SerializationHelper.WriteGenericCollection(writer, "Contours", _contours);
            writer.WriteSerializableInstance("CrossFlowDragCoefficients", CrossFlowCoefficients);
        }

        #endregion Methods for Serialization/Deserialization

        /// <summary>
        /// Compare another section to this one for station ordering purposes, using implicit equations of planes.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Orders sections by plane constant alone and ignores normals. For example, constants
            // 2.0 and 5.0 give a negative result, and any object that is not an ISection throws.
            if (obj is ISection)
            {
                ISection other = (ISection)obj;
                return (_plane.PlaneConstant.CompareTo(other.PlaneConstant));
            }
            else
            {
                throw new ArgumentException("Object is not a Section.");
            }
        }

        public IGeometry DefaultGeometry
        {
            get
            {
                // Returns null with no contours and the single contour itself when there is one.
                // Otherwise it returns a new Brep holding all contours as curves.
                if (_contours.Count == 0)
                {
                    return null;
                }
                if (1 == _contours.Count)
                {
                    return _contours[0];
                }
                else
                {
                    FenleLio.Geometry.Topology.Brep retVal = new FenleLio.Geometry.Topology.Brep();
                    foreach (IContour c in _contours)
                    {
                        retVal.AddCurve(c);
                    }
                    return retVal;
                }
            }
        }
    }
}
