using System;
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
    public class HornRudder : ControlSurfaceBase
    {
        #region Member Data (and Intialization)
        // Simple type data
        private Point3DVal _stoolRootFwdPoint;
        private Point3DVal _stoolRootAftPoint;
        private Point3DVal _rootFwdPoint;
        private Point3DVal _rootAftPoint;
        private Point3DVal _tipFwdPoint;
        private Point3DVal _tipAftPoint;
        private double _hornLength;
        private double _hornSpan;
        private double _hornBearingBlockLength;
        private double _hornBearingBlockSpan;
        private HornRudderStoolType _hornStoolType;

        // transient
        [NoAutoInitialize]
        private bool _updateMesh;
        #endregion

        #region Constructors and Disposers
        // NOTE:  We do this because sometimes geometry is already created during initialization because of a call through
        // to an event handler. 
        /// <summary>
        /// Deserializing leaves all elements initialized to 0
        /// </summary>
        public HornRudder()
        {
            // Only the four main corners are initialized here. The stool points and horn fractions
            // keep the default zero until they are set or read.
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            // Full is the default stool type. Deserialization replaces it only when the
            // "HornRudderStoolType" key is present.
            _hornStoolType = HornRudderStoolType.Full;
            _updateMesh = true;
        }

        /// <summary>
        /// Construct a HornRudder.
        /// </summary>
        /// <param name="tipType"></param>  
        public HornRudder(ControlSurfaceTipType tipType)
        {
            TipType = tipType;
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            _hornStoolType = HornRudderStoolType.Full;
            _updateMesh = true;
        }

        /// <summary>
        /// Construct a HornRudder.
        /// </summary>
        /// <param name="tipType"></param>  
        /// <param name="actuator"></param>  
        public HornRudder(ControlSurfaceTipType tipType, IActuator actuator) : base(actuator)
        {
            TipType = tipType;
            _rootFwdPoint = new Point3DVal();
            _rootAftPoint = new Point3DVal();
            _tipFwdPoint = new Point3DVal();
            _tipAftPoint = new Point3DVal();
            _hornStoolType = HornRudderStoolType.Full;
            _updateMesh = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Compute the area of the fixed portion of the rudder. The portion of the rudder stock attached to
        /// the stern tube.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Fixed Planform Area")]
        [Category("Control Surface Parameters")]
        [Description("The area of the stool and horn for a horn rudder")]
        [PropertyOrder(100)]
        public override double FixedPlanformArea
        {
            get
            {
                // cr and hr are not used. The fixed area comes from projecting the horn mesh
                // alone.
                double cr = _rootChord;
                double hr = _stoolHeight;

                // The same 45% stock position as in PlanformArea and CreateMesh, so the fixed and
                // movable parts share one set of vertices.
                double rudderStockPercentOfChord = 0.45;

                Mesh rudder;
                Mesh horn;
                CreateHornRudderFaces(rudderStockPercentOfChord, out rudder, out horn);

                Point2DVal Rproj = new Point2DVal();
                // The horn mesh covers the horn faces plus any stool faces, so this value includes
                // the stool when StoolHeight is nonzero.
                double projectedAreaHorn = horn.ProjectedArea(new Plane(new Point3DVal(0, 0, 0), -Vector3DVal.UnitY), out Rproj);

                return projectedAreaHorn;
            }
        }

        /// <summary>
        /// Compute the percentage of the area of the tail that is currently submerged.
        /// </summary>
        /// <param name="environment">The world coordinates.</param>
        /// <param name="controlSurfaceToWorld">The transformation to world coordinates.</param>
        /// <param name="worldVelocityPoint">The pressure point in world coordinates.</param>
        public override double AreaSubmergedRatio(IWaveSystem environment, IAxis2Placement controlSurfaceToWorld, out Point3DVal worldVelocityPoint)
        {
            // The out parameter must be assigned on every path, so it starts at the origin before
            // the branches below.
            worldVelocityPoint = new Point3DVal();
            
            // The wet-surface integration further down needs the full analysis mesh, so it is
            // built here if it does not exist yet.
            if (this.AnalysisMesh == null)
                CreateMesh();

            // Estimate the velocity point from the free surface extent along the quarter chord line.
            AnalysisMesh analysisMesh = new AnalysisMesh(new Mesh(new Point3DVal[] { RootQuarterChordPoint, MidspanQuarterChordPoint, TipQuarterChordPoint }, new List<int>[] { new List<int> { 0, 1, 2 } }));
            analysisMesh.TransformToWorldCoordinates(controlSurfaceToWorld.Value);
            analysisMesh.ComputeAnalysisData(environment, false, true);

            Extent3d ext = analysisMesh.GetFreeSrfExtent(CoordinateFrame.World);
            // An infinite bound means no free-surface extent was found. In that case the velocity
            // point falls back to the midspan quarter-chord point.
            if (!double.IsInfinity(ext.Max.X) && !double.IsInfinity(ext.Max.Y) && !double.IsInfinity(ext.Max.Z))
            {
                Point3DVal freeMax = ext.Max;
                Point3DVal woldMid = controlSurfaceToWorld.TransformPoint(TipQuarterChordPoint);
                Point3DVal worldMax = new Point3DVal(woldMid.X + freeMax.X, woldMid.Y + freeMax.Y, woldMid.Z + freeMax.Z);
                // Half the sum of the world tip quarter-chord point and the free-surface maximum.
                // This is used as the velocity point.
                worldVelocityPoint = worldMax.ScalarMultiply(0.5);
            }
            else
                worldVelocityPoint = controlSurfaceToWorld.TransformPoint(MidspanQuarterChordPoint);

            // Evaluate the full rudder mesh.
            analysisMesh = AnalysisMesh;
            // The member analysis mesh is transformed in place, so each call reapplies the current
            // placement before the wet data is computed.
            analysisMesh.TransformToWorldCoordinates(controlSurfaceToWorld.Value);
            analysisMesh.ComputeAnalysisData(environment, false, true);

            // Return the ratio of the submerged area to the total planform area
            double waterlineArea;
            double wetArea;
            Vector3DVal cpr;
            analysisMesh.IntegrateWetSurface(CoordinateFrame.World, out waterlineArea, out wetArea, out cpr);
            // The wet waterline area is divided by the total of movable and fixed area. Each of
            // those getters rebuilds the face meshes and overwrites the corner and stool fields. A
            // total area of zero gives infinity or NaN.
            return waterlineArea / (this.PlanformArea + this.FixedPlanformArea);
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

                // 45% matches CreateMesh, so the movable area is taken from the same trailing-edge
                // faces that are meshed.
                double rudderStockPercentOfChord = 0.45;

                Mesh rudder;
                Mesh horn;
                CreateHornRudderFaces(rudderStockPercentOfChord, out rudder, out horn);

                Point2DVal Rproj = new Point2DVal();
                // Projecting the trailing-edge faces gives the movable area. The horn faces are
                // excluded, because FixedPlanformArea counts them.
                double projectedAreaHorn = rudder.ProjectedArea(new Plane(new Point3DVal(0, 0, 0), -Vector3DVal.UnitY), out Rproj);

                return projectedAreaHorn;
            }
        }

        /// <summary>
        /// Gets/Sets the horn length.
        /// </summary>
        public double HornLength
        {
            get { return _hornLength; }
            set
            {
                // The stored value is a fraction of the root chord length, which
                // CreateHornRudderFaces scales. Each horn setter saves the value, raises the
                // persistence change notice, and rebuilds the mesh. CreateMesh already raises
                // GeometryChanged, so the event fires twice.
                _hornLength = value;
                RaiseNotifyPersistablePropertyChanged("HornLength");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        /// <summary>
        /// Gets/Sets the horn span.
        /// </summary>
        public double HornSpan
        {
            get { return _hornSpan; }
            set
            {
                // A fraction of the span. It is scaled to a length for the horn height, and also
                // used unscaled as the line parameter for horn5.
                _hornSpan = value;
                RaiseNotifyPersistablePropertyChanged("HornSpan");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        /// <summary>
        /// Gets/Sets the horn stock bearing block length.
        /// </summary>
        public double HornBearingBlockLength
        {
            get { return _hornBearingBlockLength; }
            set
            {
                // A fraction of the root chord length. It sets how far forward of the root forward
                // point the bearing block sits.
                _hornBearingBlockLength = value;
                RaiseNotifyPersistablePropertyChanged("HornBearingBlockLength");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        /// <summary>
        /// Gets/Sets the horn stock bearing block span.
        /// </summary>
        public double HornBearingBlockSpan
        {
            get { return _hornBearingBlockSpan; }
            set
            {
                // A fraction of the span. It is subtracted from the scaled horn span to place the
                // top of the bearing block.
                _hornBearingBlockSpan = value;
                RaiseNotifyPersistablePropertyChanged("HornBearingBlockSpan");
                CreateMesh();
                OnGeometryChanged();
            }
        }

        /// <summary>
        /// Gets/Sets the horn stool type.
        /// </summary>
        public HornRudderStoolType HornStoolType 
        {
            get { return _hornStoolType; }
            set
            {
                // Changing the stool type changes which stool faces the horn mesh receives, but
                // only when StoolHeight is nonzero.
                _hornStoolType = value;
                RaiseNotifyPersistablePropertyChanged("HornStoolType");
                CreateMesh();
                OnGeometryChanged();
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Create the horn rudder geometry.
        /// </summary>
        /// <returns></returns>
        public override bool CreateMesh()
        {
            // The flag is forced on, so every call rebuilds the mesh and the final return false
            // cannot be reached.
            _updateMesh = true;
            
            if (_updateMesh)
            {
                // Create the horn rudder
                Mesh trailingEdgeFace = null;
                Mesh stoolFace = null;
                double trailingEdgeChordPercent = 0.45;
                CreateHornRudderFaces(trailingEdgeChordPercent, out trailingEdgeFace, out stoolFace);

                // The rotation about Z is applied to both meshes before they become B-rep faces.
                // This happens after the faces are built, so a null mesh would fail here before
                // the null check below.
                if (ToeAngle != 0)
                {
                    Transformation t = new Transformation();
                    t.RotateAboutAxis(ToeAngle, Vector3DVal.UnitZ);
                    trailingEdgeFace.Transform(t);
                    stoolFace.Transform(t);
                }
                if (null == trailingEdgeFace && null == stoolFace)
                    return false;

                // Set our transient B-rep and attributes
                _brep.Destroy();
                // The variable names are swapped: stoolFaceTrans holds the trailing-edge face,
                // tagged RudderBody, and hornFaceTrans holds the horn and stool face, tagged
                // RudderHorn.
                IFace stoolFaceTrans = _brep.CreateFaceFromSurface(trailingEdgeFace);
                IFace hornFaceTrans = _brep.CreateFaceFromSurface(stoolFace);
                stoolFaceTrans.AddAttribute(new DynamicTransformInstanceAttribute(FaceDynamicTransformType.RudderBody));
                hornFaceTrans.AddAttribute(new DynamicTransformInstanceAttribute(FaceDynamicTransformType.RudderHorn));
                
                // Notify the world.
                OnGeometryChanged();

                // Set our Analysis Mesh
                _analysisMesh = new AnalysisMesh(_brep);   // NOTE: To ensure order.

                // We're done.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Meshes a  horn-style rudder where chord line is a percent of chord
        /// </summary>
        /// <param name="rudderStockPercentOfChord"></param>
        /// <param name="rudder"></param>
        /// <param name="horn"></param>
        private void CreateHornRudderFaces(double rudderStockPercentOfChord, out Mesh rudder, out Mesh horn)
        {
            // Initialize
            rudder = new Mesh();
            horn = new Mesh();

            // Compute stool rudder stock points
            _rootFwdPoint = new Point3DVal(RootQuarterChordPoint.X + rudderStockPercentOfChord * RootChord, RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);
            // Same corner rule as for the flap rudder: p*c forward of the quarter-chord point and
            // (1-p)*c aft of it, so each pair spans one whole chord.
            _rootAftPoint = new Point3DVal(RootQuarterChordPoint.X + (rudderStockPercentOfChord - 1.0) * RootChord, RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);
            _tipFwdPoint = new Point3DVal(TipQuarterChordPoint.X + rudderStockPercentOfChord * TipChord, TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);
            _tipAftPoint = new Point3DVal(TipQuarterChordPoint.X + (rudderStockPercentOfChord - 1.0) * TipChord, TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);
            // delta is the stool height as a fraction of the span. A zero Span gives infinity or
            // NaN here.
            double delta = StoolHeight / Span;
            // The stool root points continue the quarter-chord line past the root, away from the
            // tip, by delta times the root-to-tip offset. For example, a stool height of 0.5 on a
            // span of 5 extends it by 10% of that offset.
            _stoolRootFwdPoint = new Point3DVal(RootQuarterChordPoint.X + rudderStockPercentOfChord * RootChord,
                                                RootQuarterChordPoint.Y + delta * (RootQuarterChordPoint.Y - TipQuarterChordPoint.Y),
                                                RootQuarterChordPoint.Z + delta * (RootQuarterChordPoint.Z - TipQuarterChordPoint.Z));
            _stoolRootAftPoint = new Point3DVal(RootQuarterChordPoint.X + (rudderStockPercentOfChord - 1.0) * RootChord,
                                                RootQuarterChordPoint.Y + delta * (RootQuarterChordPoint.Y - TipQuarterChordPoint.Y),
                                                RootQuarterChordPoint.Z + delta * (RootQuarterChordPoint.Z - TipQuarterChordPoint.Z));

            // Build horn values
            double chordLength = _rootFwdPoint.DistanceTo(_rootAftPoint);
            double hornLength = chordLength * _hornLength;       // Longitudinal
            double hornSpan = Span * _hornSpan;                 // Lateral
            double hornBearingBlockLength = chordLength * _hornBearingBlockLength;
            double hornBearingBlockSpan = Span * _hornBearingBlockSpan;

            // Build horn rudder
            Transformation xform = new Transformation();

            xform.Translate(-hornLength, 0, 0);
            Point3DVal horn4 = xform.TransformPoint(_rootFwdPoint);
            // The raw _hornSpan fraction, times the cosine of the forward-edge sweep angle, is
            // used as the evaluation parameter on the root-to-tip forward edge.
            double xd = Math.Cos(Math.Atan2(_rootFwdPoint.X - _tipFwdPoint.X, Span)) * _hornSpan;
            Line l1 = new Line(_rootFwdPoint, _tipFwdPoint);
            Point3DVal horn5 = new Point3DVal();
            l1.Evaluate(xd, out horn5);

            xform.Identity();
            xform.Translate(-hornBearingBlockLength, 0, 0);

            // Y is set to 0 and Z is taken from horn5, so the bearing block's lower corner sits at
            // the height of horn5, aft of the forward edge by the block length.
            Point3DVal temphornbb = new Point3DVal(_rootFwdPoint.X, 0, horn5.Z);
            Point3DVal hornblockbottom = xform.TransformPoint(temphornbb);

            xform.Identity();
            // The block is raised by the horn span minus the block span to give horn7. horn6 then
            // copies horn7's height at horn4's X.
            xform.Translate(0, 0, hornSpan - hornBearingBlockSpan);
            Point3DVal horn7 = xform.TransformPoint(hornblockbottom);

            Point3DVal horn6 = new Point3DVal(horn4.X, 0, horn7.Z);

            Line stoolIntersect = new Line(_stoolRootFwdPoint, _stoolRootAftPoint);
            Line topOfHorn = new Line(horn4, horn6);

            IList<Point3DVal> rettts = new List<Point3DVal>();
            Point3DVal hornTopRootPoint = new Point3DVal();   // the top of the horn at centerline.  We do this like this because we do not know the location of horn4.Z relative to the root of the horn in the trailing edge radical face.
            // If the stool line does not meet the top-of-horn line at exactly one point,
            // hornTopRootPoint stays at the origin. Vertex 11 then sits there too.
            if (stoolIntersect.IntersectCurve(topOfHorn, out rettts) && rettts.Count == 1)
                hornTopRootPoint = rettts[0];

            // Build trailing edge facets
            rudder.AddVertex(horn4);
            rudder.AddVertex(_rootAftPoint);
            rudder.AddVertex(_tipAftPoint);
            rudder.AddVertex(_tipFwdPoint);
            rudder.AddVertex(horn5);
            rudder.AddVertex(hornblockbottom);
            rudder.AddVertex(horn7);
            rudder.AddVertex(horn6);
            rudder.AddVertex(_stoolRootFwdPoint);
            rudder.AddVertex(_stoolRootAftPoint);
            rudder.AddVertex(_rootFwdPoint);
            rudder.AddVertex(hornTopRootPoint);

            // Trailing Edge Radical
            rudder.AddFaceList(new List<int> { 1, 0, 7, 6 });
            rudder.AddFaceList(new List<int> { 1, 6, 5, 2 });
            rudder.AddFaceList(new List<int> { 2, 5, 4, 3 });

            // Horn Lifter
            List<List<int>> hornfaces = new List<List<int>>();
            // The horn faces use vertex 10 (the root forward point) together with horn4 to horn7.
            hornfaces.Add(new List<int> { 0, 10, 4, 7 }); 
            hornfaces.Add(new List<int> { 7, 4, 5 }); 
            hornfaces.Add(new List<int> { 7, 5, 6 }); 

            // Build horn stool if not 0
            if (!MathUtil.IsZero(this.StoolHeight))
            {
                // Horn stool sans moustache
                if (HornRudderStoolType.Full == _hornStoolType)
                {
                    // A Full stool adds the forward stool quad and the aft stool quad. Modified
                    // adds only the forward one.
                    hornfaces.Add(new List<int> { 10, 0, 11, 8 });
                    hornfaces.Add(new List<int> { 0, 1, 9, 11 });
                }
                // Horn stool with moustache
                else if (HornRudderStoolType.Modified == _hornStoolType)
                {
                    hornfaces.Add(new List<int> { 10, 0, 11, 8 });
                }
            }

            // The horn mesh shares the rudder's full vertex list, so its face indices refer to the
            // same numbering.
            horn = new Mesh(rudder.Vertices, hornfaces);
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
            // A key that is absent keeps the current value. The stool points have no default set
            // in the constructor, so they keep the zero from deserialization.
            if (reader.ReadValue("StoolRootFwdPoint", out val))
                _stoolRootFwdPoint = val;
            if (reader.ReadValue("StoolRootAftPoint", out val))
                _stoolRootAftPoint = val;
            if (reader.ReadValue("RootFwdPoint", out val))
                _rootFwdPoint = val;
            if (reader.ReadValue("RootAftPoint", out val))
                _rootAftPoint = val;
            if (reader.ReadValue("TipFwdPoint", out val))
                _tipFwdPoint = val;
            if (reader.ReadValue("TipAftPoint", out val))
                _tipAftPoint = val;

            // double
            double val2;
            if (reader.ReadValue("HornLength", out val2))
                _hornLength = val2;
            if (reader.ReadValue("HornSpan", out val2))
                _hornSpan = val2;
            if (reader.ReadValue("HornBearingBlockLength", out val2))
                _hornBearingBlockLength = val2;
            if (reader.ReadValue("HornBearingBlockSpan", out val2))
                _hornBearingBlockSpan = val2;

            // HornRudderStoolType
            HornRudderStoolType val3;
            // The key is "HornRudderStoolType", not the property name, and it has to match the key
            // written in SerializeSimpleTypeMembers.
            if (reader.ReadValue<HornRudderStoolType>("HornRudderStoolType", out val3))
                _hornStoolType = val3;
        }

        /// <summary>
        /// Serialize a simple type from the member data.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Point3DVal
            writer.WriteValue("StoolRootFwdPoint", _stoolRootFwdPoint);
            writer.WriteValue("StoolRootAftPoint", _stoolRootAftPoint);
            writer.WriteValue("RootFwdPoint", _rootFwdPoint);
            writer.WriteValue("RootAftPoint", _rootAftPoint);
            writer.WriteValue("TipFwdPoint", _tipFwdPoint);
            writer.WriteValue("TipAftPoint", _tipAftPoint);

            // double
            writer.WriteValue("HornLength", _hornLength);
            writer.WriteValue("HornSpan", _hornSpan);
            writer.WriteValue("HornBearingBlockLength", _hornBearingBlockLength);
            writer.WriteValue("HornBearingBlockSpan", _hornBearingBlockSpan);

            // HornRudderStoolType
            writer.WriteValue("HornRudderStoolType", _hornStoolType);
        }
        #endregion

        #region IPersistable Implementation
        /// <summary>
        /// This function is called automatically after the object has been deserialized.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            // The base parameters have to be in place before CreateMesh, which recomputes every
            // stored point from them and overwrites what was just read.
            base.PostDeserialize();

            CreateMesh();
        }
        #endregion
    }
}
