using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.ProductModel;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a classical look rudder. 
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class FlapRudder : ControlSurfaceBase
    {
        #region Member Data (and Intialization)
        // transient
        private Point3DVal _rootFwdPoint;
        private Point3DVal _rootAftPoint;
        private Point3DVal _tipFwdPoint;
        private Point3DVal _tipAftPoint;
        [NoAutoInitialize]
        private bool _updateMesh;
        #endregion

        #region Constructors and Disposers
        // NOTE:  We do this because sometimes geometry is already created during initialization because of a call through
        // to an event handler. 
        /// <summary>
        /// Deserializing leaves all elements initialized to 0
        /// </summary>
        public FlapRudder()
        {
            // Deserialization leaves every field at 0, so the transient points start from fresh
            // values and the mesh is flagged for a rebuild.
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            // CreateMesh only builds while this flag is set. Nothing in this class clears it, so
            // every call rebuilds.
            _updateMesh = true;
        }

        /// <summary>
        /// Construct a FlapRudder.
        /// </summary>
        /// <param name="tipType"></param>  
        public FlapRudder(ControlSurfaceTipType tipType)
        {
            // The three constructors set the same transient state. A new field has to be set in
            // all of them.
            TipType = tipType;
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            _updateMesh = true;
        }

        /// <summary>
        /// Construct a FlapRudder.
        /// </summary>
        /// <param name="tipType"></param>  
        /// <param name="actuator"></param>  
        public FlapRudder(ControlSurfaceTipType tipType, IActuator actuator) : base(actuator)
        {
            TipType = tipType;
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            _updateMesh = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Create a faceted b-rep for this control surface.
        /// </summary>
        /// <returns>True if an b-rep mesh is created.  False otherwise.</returns>
        public override bool CreateMesh()
        {
            if (_updateMesh)
            {
                // Create the flap rudder
                Mesh flapRudder = null;
                // The mesh is built with the stock at 25% of chord, but PlanformArea measures it
                // at 45%. Each call to CreateFlapRudderFaces overwrites the four corner fields, so
                // the stored corners depend on which call ran last.
                double flapRudderChordPercent = 0.25;
                CreateFlapRudderFaces(flapRudderChordPercent, out flapRudder);
                // CreateFlapRudderFaces always assigns a new Mesh, so this check only guards
                // against a future change to that method.
                if (null == flapRudder)
                    return false;

                // Set our transient B-rep and attributes
                _brep.Destroy();
                // The old B-rep is destroyed before this face is added, so the B-rep holds exactly
                // one face, tagged as the rudder body.
                IFace flapRudderFace = _brep.CreateFaceFromSurface(flapRudder);
                flapRudderFace.AddAttribute(new DynamicTransformInstanceAttribute(FaceDynamicTransformType.RudderBody));

                // Notify the world.
                OnGeometryChanged();

                // Set our Analysis Mesh
                _analysisMesh = new AnalysisMesh(flapRudder);

                // We're done.
                return true;
            }
            
            // This is reached only when _updateMesh is false, and no B-rep or analysis mesh is
            // changed.
            return false;
        }

        /// <summary>
        /// Create a flapRudder mesh.
        /// </summary>
        /// <param name="rudderStockPercentOfChord"></param>
        /// <param name="flapRudder"></param>
        private void CreateFlapRudderFaces(double rudderStockPercentOfChord, out Mesh flapRudder)
        {
            // Initialize
            flapRudder = new Mesh();

            // Compute for later
            _rootFwdPoint = new Point3DVal(RootQuarterChordPoint.X + rudderStockPercentOfChord * RootChord, RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);
            // With a stock fraction p and root chord c, the forward point lies p*c ahead of the
            // quarter-chord point and the aft point (1-p)*c behind it. The pair always spans one
            // full chord; for example, p = 0.25 and c = 4 gives +1 and -3.
            _rootAftPoint = new Point3DVal(RootQuarterChordPoint.X + (rudderStockPercentOfChord - 1.0) * RootChord, RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);
            _tipFwdPoint = new Point3DVal(TipQuarterChordPoint.X + rudderStockPercentOfChord * TipChord, TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);
            _tipAftPoint = new Point3DVal(TipQuarterChordPoint.X + (rudderStockPercentOfChord - 1.0) * TipChord, TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);

            // This function works with the face EMBEDDED in the X-Z plane!  The orientation is 
            // handled by transformation matrices.
            flapRudder.AddVertex(QuarterChordMidspanPoint);
            // Vertex 0 is the quarter-chord midspan point, and the other four corners follow in
            // perimeter order: root forward, root aft, tip aft, tip forward.
            flapRudder.AddVertex(_rootFwdPoint);
            flapRudder.AddVertex(_rootAftPoint);
            flapRudder.AddVertex(_tipAftPoint);
            flapRudder.AddVertex(_tipFwdPoint);
            // The four triangles fan out from vertex 0 to each perimeter edge in turn, so together
            // they cover the quadrilateral. Reordering the vertices would break these index lists.
            flapRudder.AddFaceList(new List<int> { 1, 0, 2 });
            flapRudder.AddFaceList(new List<int> { 2, 0, 3 });
            flapRudder.AddFaceList(new List<int> { 3, 0, 4 });
            flapRudder.AddFaceList(new List<int> { 4, 0, 1 });
        }

        /// <summary>
        /// The stool height of the rudder, which is always 0 for a flapped rudder.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Stool Height")]
        [Category("Control Surface Parameters")]
        [Description("The stool height of the flapped rudder is always 0.")]
        [PropertyOrder(100)]
        public override double StoolHeight
        {
            // The stool height of a flap rudder is fixed at zero. The setter forwards 0 to the
            // base class, whatever value is assigned.
            get { return 0.0; }
            set { base.StoolHeight = 0.0; }
        }

        /// <summary>
        /// Compute the area of the fixed portion of the rudder. The portion of the rudder stock attached to
        /// the stern tube.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Fixed Planform Area")]
        [Category("Control Surface Parameters")]
        [Description("The area of the rudder stool")]
        [PropertyOrder(100)]
        public override double FixedPlanformArea
        {
            // A flap rudder has no fixed part, so its whole area counts as movable.
            get { return 0.0; }
        }

        /// <summary>
        /// Compute the portion of the control surface that is movable (i.e., not part of the fixed portion of the
        /// rudder.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Planform Area")]
        [Category("Control Surface Parameters")]
        [Description("The area of control surface movable planform.")]
        [PropertyOrder(100)]
        public override double PlanformArea
        {
            get
            {
                double pa = base.PlanformArea;

                // This rebuilds the corners at 45% of chord, which overwrites the corner fields
                // set by CreateMesh. The planform area comes only from the mesh; the base value in
                // pa is never used.
                double flapRudderChordPercent = 0.45;
                Mesh flapRudder = null;
                CreateFlapRudderFaces(flapRudderChordPercent, out flapRudder);

                Point2DVal Rproj = new Point2DVal();
                // The mesh is projected onto the plane through the origin with normal -Y. This
                // matches the note that the face lies in the X-Z plane.
                double projectedAreaHorn = flapRudder.ProjectedArea(new Plane(new Point3DVal(0, 0, 0), -Vector3DVal.UnitY), out Rproj);

                return projectedAreaHorn;
            }
        }
        #endregion

        #region IFenleLioSerializable Implementation
        /// <summary>
        /// Deserialize the data from a simple type and store it in member data.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Point3DVal
            Point3DVal val;
            // A key that is absent leaves the value from the constructor in place. PostDeserialize
            // then rebuilds the mesh, which recomputes these corners anyway.
            if (reader.ReadValue("RootFwdPoint", out val))
                _rootFwdPoint = val;
            if (reader.ReadValue("RootAftPoint", out val))
                _rootAftPoint = val;
            if (reader.ReadValue("TipFwdPoint", out val))
                _tipFwdPoint = val;
            if (reader.ReadValue("TipAftPoint", out val))
                _tipAftPoint = val;
        }

        /// <summary>
        /// Serialize a simple type from the member data.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Point3DVal
            writer.WriteValue("RootFwdPoint", _rootFwdPoint);
            writer.WriteValue("RootAftPoint", _rootAftPoint);
            writer.WriteValue("TipFwdPoint", _tipFwdPoint);
            writer.WriteValue("TipAftPoint", _tipAftPoint);
        }
        #endregion

        #region IPersistable Implementation
        /// <summary>
        /// This function is called automatically after the object has been deserialized.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            // The base state has to be restored before CreateMesh, because the mesh reads the
            // chords and quarter-chord points from it.
            base.PostDeserialize();

            CreateMesh();
        }
        #endregion
    }
}
