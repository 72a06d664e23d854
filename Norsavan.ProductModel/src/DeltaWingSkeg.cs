/*
 * Models a skeg as a triangular delta wing given by three points, and derives its area, aspect
 * ratios, force coefficients and stall angle from the span and chord of that triangle.
 * SetCanonical stores the points and builds the original one-triangle mesh and its boundary
 * representation. It then flattens a twisted skeg into an equivalent planar triangle, cuts that
 * triangle into strips for an analysis mesh, and computes default coefficients. The analysis mesh
 * is shared state: EvaluateWetPanels places it and classifies its faces against waves, and it is
 * rebuilt when the segment count changes or after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    public class DeltaWingSkeg : ComponentBase
    {
        /// <summary>
        /// Triangle of the three points as they were passed to SetCanonical; it keeps the
        /// unflattened shape.
        /// </summary>
        IMesh _orignalSkeg;
        /// <summary>
        /// After SetCanonical, these hold the points used for segmentation. For a twisted skeg,
        /// SpanHull and ChordSpan are replaced by their flattened equivalents, and those replaced
        /// values are the ones that get serialized.
        /// </summary>
        Point3DVal _chordHull;
        Point3DVal _chordSpan;
        Point3DVal _spanHull;

        /// <summary>
        /// Planar triangle from which span and chord are measured; exposed through
        /// EquivalentDeltaWing.
        /// </summary>
        IMesh _deltaWing;

        /// <summary>
        /// Segmented wing used for wet-surface evaluation; it is not serialized, so PostDeserialize
        /// rebuilds it from the stored points and segment count.
        /// </summary>
        [NoAutoInitialize]
        AnalysisMesh _analysisMesh;

        /// <summary>
        /// Number of strips the wing is cut into; 5 by default, and the Nsegments setter keeps it
        /// above zero.
        /// </summary>
        int _nSegments;

        /// <summary>
        /// Set by UseEquivalentDeltaWing or by deserialization, and the basis of every derived
        /// area, aspect and coefficient property.
        /// </summary>
        double _span;
        double _chord;

        /// <summary>
        /// Linear and quadratic force coefficients; RecalculateDefaults derives them from geometry,
        /// and the override methods replace them until the next recalculation.
        /// </summary>
        double _cnl;
        double _cnn;

        /// <summary>
        /// Held in radians, as the default written by SetDefaultStallAngle shows.
        /// </summary>
        double _stallAngle;

        /// <summary>
        /// These two only cache the last values returned by SkegAreaCentroid and
        /// ClosestSegmentCentroid; each read recomputes them, and neither is serialized.
        /// </summary>
        [NoAutoInitialize]
        Point3DVal _skegCentroid;

        [NoAutoInitialize]
        Point3DVal _closestCentroid;

        /// <summary>
        /// Sets only the segment count; the geometry stays unset until SetCanonical or
        /// deserialization fills it.
        /// </summary>
        public DeltaWingSkeg()
        {
            _nSegments = 5;
        }

        public DeltaWingSkeg(Point3DVal chordHull, Point3DVal spanHull, Point3DVal chordSpan)
            : this()
        {
            SetCanonical(chordHull, spanHull, chordSpan);
        }

        /// <summary>
        /// Order matters here. The mesh and boundary representation take the points as given,
        /// UseEquivalentDeltaWing may then replace SpanHull and ChordSpan and sets span and chord,
        /// segmentation reads those replaced points, and the default coefficients need span and
        /// chord. Calling this again discards any overridden C_NL, C_NN and stall angle.
        /// </summary>
        public void SetCanonical(Point3DVal chordHull, Point3DVal spanHull, Point3DVal chordSpan)
        {
            IList<IList<int>> faceList = new List<IList<int>>();
            faceList.Add(new List<int>() { 0, 1, 2 });

            _chordSpan = chordSpan;
            _chordHull = chordHull;
            _spanHull = spanHull;
            _orignalSkeg = new Mesh(new List<Point3DVal>() { _chordHull, _spanHull, _chordSpan }, faceList);
            _brep.Destroy();
            _brep.CreateFaceFromSurface(_orignalSkeg);
            UseEquivalentDeltaWing(_chordHull, _spanHull, _chordSpan);
            SetSegmentedAnalysisMesh();
            RecalculateDefaults();

            RaiseNotifyPersistableStateChanged();
        }

        //Evaluates all the centroids that are wet and returns their coresponding areas.
        public void EvaluateWetPanels(IWaveSystem waveEnv, IAxis2Placement worldPlacement, out IList<Point3DVal> centroids, out IList<double> areas)
        {
            // The two outputs are parallel lists: entry k of areas belongs to entry k of
            // centroids, and both stay empty when no face is wet or mixed.
            centroids = new List<Point3DVal>();
            areas = new List<double>();
            // This moves the shared analysis mesh into the given placement, and the placement
            // stays on _analysisMesh after the call until the mesh is rebuilt.
            _analysisMesh.WorldPlacement = worldPlacement;
            _analysisMesh.ComputeAnalysisData(waveEnv, false, true);
            double area, momentum;
            Vector3DVal volume;
            _analysisMesh.IntegrateWetSurface(CoordinateFrame.World, false, out area, out momentum, out volume);

            // Wet faces report their own centroid and area, mixed faces report the entry at the
            // same index in MixedFaces, and any other classification adds nothing.
            for (int i = 0; i < _analysisMesh.AnalysisFaces.Count; i++)
            {
                if (_analysisMesh.AnalysisFaces[i].Classification == AnalysisClassification.Wet)
                {
                    centroids.Add(_analysisMesh.AnalysisFaces[i].Centroid);
                    areas.Add(_analysisMesh.AnalysisFaces[i].Area);
                }
                else if (_analysisMesh.AnalysisFaces[i].Classification == AnalysisClassification.Mixed)
                {
                    //this line assumes that the analysis face in AnalysisFaces is a wet triangle derived from
                    //the boolean operations performed on the mesh faces in MixedFaces
                    centroids.Add(_analysisMesh.MixedFaces[i].Centroid);
                    areas.Add(_analysisMesh.MixedFaces[i].Area);
                }
            }
        }

        /// <summary>
        /// Replaces the analysis mesh with one over the current segmentation; the three points must
        /// already be set, since segmentation reads them.
        /// </summary>
        void SetSegmentedAnalysisMesh()
        {
            //delta wing should have level planes already due to UseEquivalentDeltaWing call
            _analysisMesh = new AnalysisMesh(SegmentDeltaWing(_nSegments));
        }

        /// <summary>
        /// When SpanHull and ChordSpan differ in Z, builds a flat triangle: both moved points sit
        /// at the X midway between the originals with Y = 0. ChordSpan takes ChordHull's Z, and
        /// SpanHull takes the Z found by interpolating linearly between ChordHull and SpanHull at
        /// that X. Example: ChordHull (0,0,0), SpanHull (4,0,-3) and ChordSpan (4,0,-1) give
        /// midpoint (4,0,-2), mapped ChordSpan (4,0,0), mapped SpanHull (4,0,-3), span 3 and chord
        /// 4.
        /// </summary>
        void UseEquivalentDeltaWing(Point3DVal chordHull, Point3DVal spanHull, Point3DVal chordSpan)
        {
            if (spanHull.Z != chordSpan.Z) //Must be equivalent
            {
                //create a mesh from a triangular shape representation of the skeg
                // i.e., isolate the effects of skeg twist to the max chord point and the max span point
                var midpoint = Point3DVal.Blend(chordSpan, spanHull, 0.5);

                var spanHullZequiv = FenleLio.Math.Interpolators.Linear(chordHull.X, spanHull.X, midpoint.X, chordHull.Z, spanHull.Z);

                Point3DVal chordSpanMapped = new Point3DVal(midpoint.X, 0.0, chordHull.Z);
                Point3DVal spanHullMapped = new Point3DVal(midpoint.X, 0.0, spanHullZequiv);

                //create a new skeg mesh with all panels at the same plane
                List<Point3DVal> planarSkegPoints = new List<Point3DVal>();
                planarSkegPoints.Add(chordHull);
                planarSkegPoints.Add(spanHullMapped);
                planarSkegPoints.Add(chordSpanMapped);

                //set the new hull points so that segmentation occurs between those points
                // the user wont know the difference since this class handles the calculations       
                _spanHull = spanHullMapped;
                _chordSpan = chordSpanMapped;
                _deltaWing = new Mesh(planarSkegPoints, new List<IList<int>> { new List<int>() { 0, 1, 2 } });
                _analysisMesh = new AnalysisMesh(_deltaWing);
                // Both mapped points share X and Y, so span is their Z difference, and chord is
                // the X distance from the tip to the midpoint.
                _span = (chordSpanMapped - spanHullMapped).Length;
                _chord = Math.Abs(midpoint.X - chordHull.X);

            }
            else //the original skeg can be used as is
            {
                // With equal Z, the given triangle is used: span is the straight distance between
                // SpanHull and ChordSpan, and chord is the X offset of ChordSpan from the tip.
                _span = (chordSpan - spanHull).Length;
                _chord = Math.Abs(chordSpan.X - chordHull.X);
                //delta wing is an exact copy of the skeg (same as using triangular representation)
                _deltaWing = new Mesh(_orignalSkeg);
                _analysisMesh = new AnalysisMesh(_deltaWing);
            }
        }

        /// <summary>
        /// Cuts the triangle into n strips between two polylines created with n+1 points each: one
        /// along the hull edge from ChordHull to SpanHull, and one along the chord edge from
        /// ChordHull to ChordSpan. The first strip is the tip triangle, and each later strip is a
        /// quad joining the previous pair of edge points to the next pair. For example, n = 5
        /// yields 11 vertices and 5 faces (1 triangle, 4 quads), while n = 0 or less runs no
        /// iterations and yields an empty mesh.
        /// </summary>
        public IMesh SegmentDeltaWing(int n)
        {
            Polyline normalTrace = Polyline.CreatePolyline(ChordHull, SpanHull, n + 1);
            Polyline centerTrace = Polyline.CreatePolyline(ChordHull, ChordSpan, n + 1);

            //create a new mesh
            IMesh deltaWing = new Mesh();
            // bot0 and top0 hold the latest hull-edge and chord-edge vertex indices, and the next
            // quad starts from them.
            int top0 = -1, bot0 = -1;

            //evenly segment the delta wing mesh to mimic partial lifting sections
            for (int i = 0; i < n; i++)
            {
                // Tested first, so with n = 1 the single strip is the tip triangle and no closing
                // quad is added.
                if (i == 0)
                {
                    deltaWing.AddVertex(_chordHull);
                    deltaWing.AddVertex(normalTrace[i + 1]);
                    deltaWing.AddVertex(centerTrace[i + 1]);

                    deltaWing.AddFaceList(new List<int>() { 0, 1, 2 });

                    bot0 = 1;
                    top0 = 2;
                }
                else if (i == n - 1)
                {
                    // Closes the strip on the stored corner points rather than on the last
                    // polyline samples.
                    deltaWing.AddVertex(_spanHull);
                    int top = deltaWing.VertexCount - 1;
                    deltaWing.AddVertex(_chordSpan);
                    int bot = deltaWing.VertexCount - 1;

                    // Listed as chord-previous, hull-previous, hull-new, chord-new, which walks
                    // the quad's boundary in order.
                    deltaWing.AddFaceList(new List<int>() { top0, bot0, top, bot });
                }
                else
                {
                    //BL-BR-TL-TR
                    deltaWing.AddVertex(normalTrace[i + 1]);
                    // Here top receives the hull-edge vertex and bot the chord-edge vertex, which
                    // is why the reassignment below sets bot0 from top.
                    int top = deltaWing.VertexCount - 1;
                    deltaWing.AddVertex(centerTrace[i + 1]);
                    int bot = deltaWing.VertexCount - 1;

                    //new points and last two points
                    deltaWing.AddFaceList(new List<int>() { top0, bot0, top, bot });

                    //set last two indices to new values
                    bot0 = top;
                    top0 = bot;
                }
            }
            return deltaWing;
        }

        /// <summary>
        /// Overwrites any values set through the override methods.
        /// </summary>
        public void RecalculateDefaults()
        {
            SetDefaultCoeffs();
            SetDefaultStallAngle();
        }

        void SetDefaultCoeffs()
        {
            // Example: span 3 and chord 4 give area 6, geometric aspect 1.5, effective aspect 3
            // and a half base angle of 0.4636 rad with tangent 0.5. So C_NL is the constant factor
            // times 1.5, about 3.665, and C_NN = 2/(1+3) = 0.5.
            _cnl = 2.443460952792061 * EffectiveAspect * Math.Tan(HalfBaseAngle);
            _cnn = 2.0 / (1.0 + EffectiveAspect);
        }

        void SetDefaultStallAngle()
        {
            // Below effective aspect 3 a quadratic is used; for example, 2 gives 1.05 − 0.89 +
            // 0.30 = 0.46 rad. At 3 the quadratic gives 1.05 − 1.335 + 0.675 = 0.39, so the fixed
            // value above it meets the curve without a jump.
            if (EffectiveAspect < 3)
            {
                _stallAngle = 1.05 - 0.445 * EffectiveAspect + 0.075 * Math.Pow(EffectiveAspect, 2);
            }
            else
            {
                _stallAngle = .39; //radians
            }
        }

        [Browsable(false)]
        public IMesh EquivalentDeltaWing
        {
            // Each read constructs a new Mesh from the delta wing, while OriginalSkeg hands out
            // the stored instance itself.
            get { return new Mesh(_deltaWing); }
        }

        [Browsable(false)]
        public IMesh OriginalSkeg
        {
            get
            {
                return _orignalSkeg;
            }
        }

        [Browsable(false)]
        public AnalysisMesh AnalysisMesh
        {
            // The same instance that EvaluateWetPanels works on; it is replaced rather than
            // updated when segmentation changes, so references taken earlier keep pointing at the
            // previous mesh.
            get { return _analysisMesh; }
        }

        [Unit(BaseDimension.Length)]
        [DisplayName("Chord Hull")]
        [Category("Skeg Parameters")]
        [Description("Skeg tip. Intersection of foremost point on skeg and hull.")]
        [PropertyOrder(4)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal ChordHull
        {
            // Read-only; the points change only through SetCanonical or deserialization, and for a
            // twisted skeg SpanHull and ChordSpan report the flattened values.
            get { return _chordHull; }
        }

        [Unit(BaseDimension.Length)]
        [DisplayName("Span Hull")]
        [Category("Skeg Parameters")]
        [Description("Skeg span intersection with hull.")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal SpanHull
        {
            get { return _spanHull; }
        }

        [Unit(BaseDimension.Length)]
        [DisplayName("Chord Span")]
        [Category("Skeg Parameters")]
        [Description("Intersection of chord and span edges.")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal ChordSpan
        {
            get { return _chordSpan; }
        }

        [Browsable(false)]
        [DisplayName("Segments")]
        [Category("Skeg Parameters")]
        [Description("Contains tuples of the skeg's segment centroids and their areas.")]
        [PropertyOrder(100)]
        public IList<PersistableTuple<Point3DVal, double>> Segments
        {
            get
            {
                var segCenAreaList = new List<PersistableTuple<Point3DVal, double>>();
                // A fresh AnalysisMesh over the segmented wing for the current _nSegments is built
                // on every read.
                var segMesh = new AnalysisMesh(SegmentDeltaWing(_nSegments));
                // Each analysis face of the segmented mesh contributes one centroid and area pair.
                foreach (var af in segMesh.AnalysisFaces)
                {
                    segCenAreaList.Add(new PersistableTuple<Point3DVal, double>(af.Centroid, af.Area));
                }
                return segCenAreaList;
            }
        }

        [Unit(BaseDimension.Length)]
        [DisplayName("Skeg Area Centroid")]
        [Category("Skeg Parameters")]
        [Description("Skeg area centroid based on given segment centroids.")]
        [PropertyOrder(7)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal SkegAreaCentroid
        {
            get
            {
                // Point3DVal.WeightedSum combines the segment centroids with each segment's area
                // as its weight.
                _skegCentroid = Point3DVal.WeightedSum(Segments);
                return _skegCentroid;
            }
        }

        [Unit(BaseDimension.Length)]
        [DisplayName("Closest Segment Centroid")]
        [Category("Skeg Parameters")]
        [Description("The closest segment centroid to the skeg centroid.")]
        [PropertyOrder(8)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal ClosestSegmentCentroid
        {
            get
            {
                // Distances run from each segment centroid to the area centroid; MathUtil.Min
                // returns the smallest distance and its index, and that index selects the segment
                // whose centroid is returned.
                var proximities = new List<double>();
                foreach (var seg in Segments)
                {
                    proximities.Add(seg.Item1.DistanceTo(SkegAreaCentroid));
                }
                double min;
                int minIndex;
                min = MathUtil.Min(proximities, out minIndex);
                _closestCentroid = Segments[minIndex].Item1;

                return _closestCentroid;
            }
        }

        [DisplayName("Number of Segments")]
        [Category("Skeg Parameters")]
        [Description("Number of segments.")]
        [PropertyOrder(1)]
        public int Nsegments
        {
            get { return _nSegments; }
            set
            {
                // Zero or negative counts throw before any state changes, and an unchanged count
                // returns without notification or rebuild.
                if (value <= 0)
                {
                    throw new ArgumentException("Number of specified segments must be greater than 0");
                }
                if (value != _nSegments)
                {
                    _nSegments = value;
                    // The notified name matches the serialization key NSegments rather than the
                    // property name Nsegments.
                    RaiseNotifyPersistablePropertyChanged("NSegments");
                    // Rebuilds the analysis mesh from the current points using the new count.
                    SetSegmentedAnalysisMesh();
                }
            }
        }

        [DisplayName("C_NL")]
        [Category("Skeg Parameters")]
        [Description("Linear Component of force coefficient.")]
        [PropertyOrder(3)]
        public double C_NL
        {
            get { return _cnl; }
            set { OverrideC_NL(value); }
        }

        /// <summary>
        /// Stores the value as given and notifies; nothing else is recalculated, and a later
        /// RecalculateDefaults or SetCanonical replaces it.
        /// </summary>
        public void OverrideC_NL(double value)
        {
            _cnl = value;
            RaiseNotifyPersistablePropertyChanged("C_NL");
        }

        [DisplayName("C_NN")]
        [Category("Skeg Parameters")]
        [Description("Quadratic component of force coefficient.")]
        [PropertyOrder(4)]
        public double C_NN
        {
            get { return _cnn; }
            set { OverrideC_NN(value); }
        }
        /// <summary>
        /// Same pattern as OverrideC_NL, for the quadratic coefficient.
        /// </summary>
        public void OverrideC_NN(double value)
        {
            _cnn = value;
            RaiseNotifyPersistablePropertyChanged("C_NN");
        }

        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Stall Angle")]
        [Category("Skeg Parameters")]
        [Description("Angle of attack at which stall occurs on the skeg.")]
        [PropertyOrder(2)]
        public double StallAngle
        {
            get { return _stallAngle; }
            set { OverrideStallAngle(value); }
        }
        /// <summary>
        /// Takes radians, the unit the stored stall angle uses.
        /// </summary>
        public void OverrideStallAngle(double angle)
        {
            _stallAngle = angle;
            RaiseNotifyPersistablePropertyChanged("StallAngle");
        }

        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Half Base Angle")]
        [Category("Skeg Parameters")]
        [Description("Half of the base angle of skeg planform.")]
        [PropertyOrder(10)]
        public double HalfBaseAngle
        {
            get
            {
                // Half of the angle whose tangent is chord over span; span 3 and chord 4 give 0.5
                // · atan2(4, 3) ≈ 0.4636 rad.
                return 0.5 * Math.Atan2(Chord, Span);
            }
        }

        [DisplayName("Effective Aspect")]
        [Category("Skeg Parameters")]
        [Description("Effective aspect ratio a_e.")]
        [PropertyOrder(11)]
        public double EffectiveAspect
        {
            // Twice the geometric aspect, which works out to 4 · span / chord.
            get { return 2.0 * GeometricAspect; }
        }

        [DisplayName("Geometric Aspect")]
        [Category("Skeg Parameters")]
        [Description("Aspect ratio a.")]
        [PropertyOrder(12)]
        public double GeometricAspect
        {
            // Span squared over 0.5 · span · chord reduces to 2 · span / chord. Under double
            // arithmetic, a zero chord with nonzero span gives infinity, and a zero span gives
            // NaN.
            get { return (Span * Span) / (Atotal); }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Span")]
        [Category("Skeg Parameters")]
        [Description("Span of the skeg at the aft end of the skeg.")]
        [PropertyOrder(13)]
        public double Span
        {
            get { return _span; }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Chord")]
        [Category("Skeg Parameters")]
        [Description("Chord of the skeg.")]
        [PropertyOrder(14)]
        public double Chord
        {
            get { return _chord; }
        }

        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Area Total")]
        [Category("Skeg Parameters")]
        [Description("Total area of delta wing representation.")]
        [PropertyOrder(15)]
        public double Atotal
        {
            get
            {
                // Half of span times chord: the triangle area when span is the base and chord the
                // height.
                return 0.5 * Span * Chord;
            }
        }

        /// <summary>
        /// Each value is read into a local and assigned only when ReadValue reports success, so
        /// absent keys keep the constructor's values (5 segments, zeros elsewhere). The points read
        /// here are the ones that were written, possibly flattened, and PostDeserialize segments
        /// them without calling UseEquivalentDeltaWing.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            int nSegments;
            if (reader.ReadValue("NSegments", out nSegments))
                _nSegments = (int)nSegments;
            double cnl;
            if (reader.ReadValue("C_NL", out cnl))
                _cnl = cnl;
            double cnn;
            if (reader.ReadValue("C_NN", out cnn))
                _cnn = cnn;
            double stallANgle;
            if (reader.ReadValue("StallAngle", out stallANgle))
                _stallAngle = stallANgle;

            //added for backward compatibility (span mapping changed: 4/4/2017)
            double span;
            if (reader.ReadValue("Span", out span))
                _span = span;

            //added for backward compatibility (taper ratio changed: 4/19/2017)
            double chord;
            if (reader.ReadValue("Chord", out chord))
                _chord = chord;

            //added to store skeg points at creation (4/21/2017)
            Point3DVal chordHull;
            if(reader.ReadValue("ChordHullPoint", out chordHull))
                _chordHull = chordHull;
            Point3DVal spanHull;
            if(reader.ReadValue("SpanHullPoint", out spanHull))
                _spanHull = spanHull;
            Point3DVal chordSpan;
            if (reader.ReadValue("ChordSpanPoint", out chordSpan))
                _chordSpan = chordSpan;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Coefficients are written as they stand, so overridden values survive a save and
            // reload.
            writer.WriteValue("NSegments", _nSegments);
            writer.WriteValue("C_NL", _cnl);
            writer.WriteValue("C_NN", _cnn);
            writer.WriteValue("StallAngle", _stallAngle);

            writer.WriteValue("Span", _span);
            //added for backward compatibility (taper ratio changed: 4/19/2017)
            writer.WriteValue("Chord", _chord);
            //added to store skeg points at creation (4/21/2017)
            writer.WriteValue("ChordHullPoint", _chordHull);
            writer.WriteValue("SpanHullPoint", _spanHull);
            writer.WriteValue("ChordSpanPoint", _chordSpan);
        }

        /// <summary>
        /// Both meshes are optional; a stored instance that is not an IMesh becomes null through
        /// the as cast.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable a;
            if (reader.ReadAndCreateInstance("OriginalMesh", out a))
                _orignalSkeg = a as IMesh;
            if (reader.ReadAndCreateInstance("DeltaWing", out a))
                _deltaWing = a as IMesh;
        }

        /// <summary>
        /// Runs after the members are read; the analysis mesh is not stored, so it is rebuilt here
        /// from the restored points and segment count.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            SetSegmentedAnalysisMesh();
        }

        /// <summary>
        /// Writes the unflattened original mesh and the planar delta wing alongside the simple
        /// members written above.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("OriginalMesh", _orignalSkeg);
            writer.WriteSerializableInstance("DeltaWing", _deltaWing);
        }
    }
}
