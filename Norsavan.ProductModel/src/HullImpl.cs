/*
 * Base for a hull component that keeps planar sections cut from its boundary representation and
 * serves as a displacer for hydrostatic integration. Sections live in two collections kept in
 * step: a dictionary keyed by section id for lookup and storage, and an observable list sorted by
 * plane constant for display. SafeAddSection and SafeRemoveSection do the paired updates and hook
 * or unhook section events. A geometry change recuts the contours of every non-user-defined
 * section unless _deferSectionUpdates is set. Each add and remove path sets that flag, so its own
 * geometry-change call leaves the other sections alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework.Business;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Geometry.Topology;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public abstract class HullImpl : ComponentBase, IHull, IDisplacer
    {
        #region fields

        [DecomposedList("Sections", null, "{0} ID={1}", new string[] { "DisplayName", "SectionId" }, true)]
        private ObservableList<ISection> _decomposedSections = new ObservableList<ISection>();

        /// <summary>
        /// Holds the registered sections. SectionCount, GetSection, UpdateSectionContours and
        /// serialization all read from this dictionary.
        /// </summary>
        private Dictionary<Guid, ISection> _sections;

        /// <summary>
        /// When true, OnGeometryChanged skips recutting every section. Each user sets it inside a
        /// try block and clears it in the finally block.
        /// </summary>
        private bool _deferSectionUpdates;

        #endregion

        #region constructors

        public HullImpl()
            : base()
        {
            _sections = new Dictionary<Guid, ISection>();
            _deferSectionUpdates = false;
            // Math.Sign of the difference orders sections by ascending plane constant. For
            // constants 2.0 and 5.5 the comparer gives -1, so the 2.0 section comes first.
            _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
            _decomposedSections.ObservableCollectionChanged += _decomposedSections_CollectionChanged;
        }

        /// <summary>
        /// A section removed straight from the observable list is also dropped from the dictionary
        /// and unhooked. When the removal starts in SafeRemoveSection, the dictionary entry is
        /// already gone, so this re-entry finds nothing and returns false.
        /// </summary>
        void _decomposedSections_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            if (e.Action == ObservableCollectionChangedAction.Remove ||
                e.Action == ObservableCollectionChangedAction.Clear)
            {
                foreach (object oldItem in e.OldItems)
                {
                    SafeRemoveSection(oldItem as ISection);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Recuts every section unless a section operation has deferred it. The base notification
        /// is raised in either case.
        /// </summary>
        protected override void OnGeometryChanged()
        {
            if (!_deferSectionUpdates)
            {
                UpdateAllSectionContours();
            }
            base.OnGeometryChanged();
        }

        /// <summary>
        /// Events are hooked first. A new id goes into both collections. An id that is already
        /// registered only replaces the dictionary entry, and the list keeps the object it already
        /// holds.
        /// </summary>
        private void SafeAddSection(ISection section)
        {
            section.GeometryChanged += SectionGeometryChanged;
            section.PersistableStateChanged += HullPersistableStateChanged;
            if (!_sections.ContainsKey(section.SectionId))
            {
                _sections.Add(section.SectionId, section);
                _decomposedSections.Add(section);
            }
            else
            {
                _sections[section.SectionId] = section;
            }
        }

        [Browsable(false)]
        [DisplayName("Sections")]
        [Category("Hull Parameters")]
        [Description("The actual sections curves cut against the hull surface.")]
        [PropertyOrder(0)]
        public IDictionary<Guid, ISection> Sections
        {
            get { return _sections; }
        }

        [DisplayName("Section Count")]
        [Category("Hull Parameters")]
        [Description("The number of sections defined for this hull.")]
        [PropertyOrder(0)]
        public int SectionCount
        {
            get
            {
                return _sections.Count;
            }
        }

        private void HullPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Cuts the brep with the plane to fill a new section. Contours are added only when the cut
        /// leaves no composite curves; otherwise the section is registered with no contours. The
        /// final geometry change runs while deferred, so the existing sections are not recut.
        /// </summary>
        public ISection AddSection(IPlane plane, double? joinTol = null)
        {
            ISection section = null;
            try
            {
                _deferSectionUpdates = true;
                section = new Section(this, plane);
                IList<ICurve> composite;
                IList<IContour> contours = _brep.ComputePlanarContours(plane, joinTol, out composite);
                if (composite.Count == 0)
                {
                    foreach (IContour contour in contours)
                    {
                        section.AddContour(contour);
                    }
                }
                SafeAddSection(section);
                _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
                RaiseNotifyPersistableStateChanged();
                OnGeometryChanged();
            }
            finally
            {
                _deferSectionUpdates = false;
            }
            return section;
        }

        /// <summary>
        /// Performs the same cut as AddSection but does not register the section: it is not in
        /// Sections and its events are not hooked. It can be registered later through
        /// AddSection(ISection).
        /// </summary>
        public ISection CreateSection(IPlane plane, double? joinTol = null)
        {
            ISection section = new Section(this, plane);
            IList<ICurve> composite;
            IList<IContour> contours = _brep.ComputePlanarContours(plane, joinTol, out composite);
            if (composite.Count == 0)
            {
                foreach (IContour contour in contours)
                {
                    section.AddContour(contour);
                }
            }
            return section;
        }

        /// <summary>
        /// The section must already name this hull as its Displacer, checked by reference;
        /// otherwise it throws, and the finally block still clears the flag. Registration must come
        /// before UpdateSectionContours, which throws for sections not in the dictionary.
        /// User-defined sections keep their own contours.
        /// </summary>
        public void AddSection(ISection section)
        {
            try
            {
                _deferSectionUpdates = true;
                if (!object.ReferenceEquals(section.Displacer, this))
                {
                    throw new InvalidOperationException("Section to be added must belong to this hull.");
                }
                SafeAddSection(section);
                if (!section.UserDefined)
                {
                    UpdateSectionContours(section);
                }
                _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
                RaiseNotifyPersistableStateChanged();
                OnGeometryChanged();
            }
            finally
            {
                _deferSectionUpdates = false;
            }
        }
        
        /// <summary>
        /// Builds a section from offset points rather than from a cut of the brep. It is registered
        /// and sorted like the other overloads.
        /// </summary>
        public ISection AddSection(IPolyline offsets)
        {
            ISection section = null;
            try
            {
                _deferSectionUpdates = true;
                section = new Section(this, offsets);
                SafeAddSection(section);
                _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
                RaiseNotifyPersistableStateChanged();
                OnGeometryChanged();
            }
            finally
            {
                _deferSectionUpdates = false;
            }
            return section;
        }

        /// <summary>
        /// Passes a section's own geometry change on as the hull's, while deferred. Recutting here
        /// would clear and rebuild the contours of every non-user-defined section.
        /// </summary>
        private void SectionGeometryChanged(object sender, EventArgs e)
        {
            try
            {
                _deferSectionUpdates = true;
                OnGeometryChanged();
            }
            finally
            {
                _deferSectionUpdates = false;
            }
        }

        /// <summary>
        /// Every plane is cut before any section is registered, so a cut that throws leaves the
        /// hull unchanged. The whole batch then gets one sort, one state notice and one geometry
        /// change.
        /// </summary>
        public IList<ISection> AddSectionRange(IList<IPlane> planes, double? joinTol = null)
        {
            IList<ISection> result = new List<ISection>();
            try
            {
                _deferSectionUpdates = true;
                foreach (IPlane plane in planes)
                {
                    ISection section = new Section(this, plane);
                    IList<ICurve> composite;
                    IList<IContour> contours = _brep.ComputePlanarContours(plane, joinTol, out composite);
                    if (composite.Count == 0)
                    {
                        foreach (IContour contour in contours)
                        {
                            section.AddContour(contour);
                        }
                    }
                    result.Add(section);
                }
                foreach (ISection section in result)
                {
                    SafeAddSection(section);
                }
                _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
                RaiseNotifyPersistableStateChanged();
                OnGeometryChanged();
            }
            finally
            {
                _deferSectionUpdates = false;
            }
            return result;
        }

        public void ClearSectionList()
        {
            // Iterates over a copy, because SafeRemoveSection removes entries from the dictionary.
            // Each removal raises its own geometry change and state notice.
            foreach (ISection section in new List<ISection>(_sections.Values))
            {
                SafeRemoveSection(section);
            }
            _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
        }

        /// <summary>
        /// Returns false, and changes nothing, for an id that is not registered. Removing from the
        /// dictionary first makes the re-entry from the list's change event harmless.
        /// </summary>
        private bool SafeRemoveSection(ISection section)
        {
            if (_sections.Remove(section.SectionId))
            {
                try
                {
                    _deferSectionUpdates = true;
                    section.PersistableStateChanged -= HullPersistableStateChanged;
                    section.GeometryChanged -= SectionGeometryChanged;
                    if (_decomposedSections.Contains(section))
                    {
                        _decomposedSections.Remove(section);
                    }
                    OnGeometryChanged();
                    RaiseNotifyPersistableStateChanged();
                }
                finally
                {
                    _deferSectionUpdates = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws for a section that is not registered, and leaves user-defined sections untouched.
        /// Contours are cleared before the cut, so a cut that yields composite curves leaves the
        /// section empty.
        /// </summary>
        public void UpdateSectionContours(ISection section, double? joinTol = null)
        {
            if (_sections.ContainsKey(section.SectionId))
            {
                if (!section.UserDefined)
                {
                    section.ClearContours();
                    IList<ICurve> composite;
                    IList<IContour> contours = _brep.ComputePlanarContours(section.Plane, joinTol, out composite);
                    if (composite.Count == 0)
                    {
                        foreach (IContour contour in contours)
                        {
                            section.AddContour(contour);
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException("Specified section is not in this hull's section list");
            }
        }

        public void UpdateAllSectionContours()
        {
            // UpdateSectionContours does not change the dictionary, so enumerating it directly is
            // allowed.
            foreach (KeyValuePair<Guid, ISection> kvp in _sections)
            { 
                UpdateSectionContours(kvp.Value);
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Extent3dConverter))]
        [DisplayName("Extents")]
        [Category("Hull Parameters")]
        [Description("The extents of geometry associated with the hull object.")]
        [PropertyOrder(0)]
        public virtual Extent3d Extents
        {
            get { return Brep.Extents; }
        }

        /// <summary>
        /// Returns null for an unknown id, including when no sections exist.
        /// </summary>
        public virtual ISection GetSection(Guid sectionId)
        {
            if (_sections.Count == 0)
            {
                return null;
            }
            if (_sections.ContainsKey(sectionId))
            {
                return _sections[sectionId];
            }
            return null;
        }

        [DisplayName("Mirror")]
        [Category("Hull Parameters")]
        [Description("The flag indicating whether the compartment is symmetric about the centerplane.")]
        [PropertyOrder(0)]
        public virtual bool Mirror
        {
            // Always false: the hull's brep already holds both halves. Setting the property always
            // throws.
            get
            {
                // a Hull object includes both halves of the underlying body
                return false;
            }
            set
            {
                throw new ArgumentException("Cannot set mirror property on Hull objects as they are explicitly mirrored.");
            }
        }

        #endregion

        #region IDisplacer

        /// <summary>
        /// Every output is zeroed or emptied first, so a failure returns false with those values. A
        /// mesh of the brep is placed by bodyToWorld and evaluated in the environment's current
        /// state. Wetted-surface and waterplane quantities are then integrated in the body-local
        /// frame.
        /// </summary>
        public bool ComputeDisplacedProperties(IAxis2Placement bodyToWorld,
                                               IWaveEnvironment environment,
                                               ILoadCase loadCase,
                                               out double volume,
                                               out Vector3DVal volumeMoment,
                                               out double wetArea,
                                               out double wpArea,
                                               out Vector3DVal wpAreaMoment,
                                               out Vector3DVal wpAreaInertia,
                                               out Extent3d wetExtents,
                                               out Extent3d wpExtents)
        {
            wetArea = 0.0;
            wpArea = 0.0;
            volume = 0.0;
            volumeMoment = Vector3DVal.Zero;
            wpAreaMoment = Vector3DVal.Zero;
            wpAreaInertia = Vector3DVal.Zero;
            wetExtents = new Extent3d();
            wpExtents = new Extent3d();

            try
            {
                AnalysisMesh mesh = new AnalysisMesh(Brep);
                mesh.WorldPlacement = bodyToWorld;
                var state = environment.GetStateful();
                mesh.ComputeAnalysisData(state, false, true);

                double wSrf;
                double wpSrf;
                double vol;
                Vector3DVal vm;
                Vector3DVal wpm;
                Vector3DVal wpb;

                mesh.IntegrateWetSurface(CoordinateFrame.BodyLocal, out wSrf, out vol, out vm);
                mesh.IntegrateWaterplane(CoordinateFrame.BodyLocal, out wpSrf, out wpm, out wpb);
                Extent3d wetExt = mesh.GetWetExtent(CoordinateFrame.BodyLocal);
                Extent3d fsExt = mesh.GetFreeSrfExtent(CoordinateFrame.BodyLocal);
                // An extent is copied only when it is valid. Otherwise the output stays an empty
                // Extent3d, for example when nothing is wetted.
                if (wetExt.IsValid)
                {
                    wetExtents.IncludePoint(wetExt.Max);
                    wetExtents.IncludePoint(wetExt.Min);
                }
                if (fsExt.IsValid)
                {
                    wpExtents.IncludePoint(fsExt.Max);
                    wpExtents.IncludePoint(fsExt.Min);
                }

                wetArea += wSrf;
                wpArea += wpSrf;
                wpAreaInertia += wpb;
                wpAreaMoment += wpm;
                volumeMoment += vm;
                volume += vol;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception during meshing or integration is written to the console and leads
                // to a false return.
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Reports the hull's own brep as the only displacing body, with no deducting bodies. A
        /// null Brep gives an empty list but still returns true.
        /// </summary>
        public bool GetDisplacerBreps(ILoadCase loadCase,
                                      out IList<IBrep> displacingBreps,
                                      out IList<Tuple<IBrep, double>> deductingBreps)
        {
            displacingBreps = null;
            deductingBreps = null;
            try
            {
                displacingBreps = new List<IBrep>();
                deductingBreps = new List<Tuple<IBrep, double>>();

                if (Brep != null)
                {
                    displacingBreps.Add(Brep);
                }
                return true;
            }
            catch
            {
                // punt...
            }
            return false;
        }

        #endregion

        #region ISerializableMixin

        /// <summary>
        /// Existing sections are cleared and unhooked before reading. Each stored section is
        /// re-pointed at this hull before registration, the same condition AddSection(ISection)
        /// checks. Contours are not recut here.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            Dictionary<Guid, ISection> sections = new Dictionary<Guid, ISection>();
            ClearSectionList();
            if (SerializationHelper.ReadGenericDictionary<Guid, ISection>(reader, "Sections", sections))
            {
                foreach (Guid guid in sections.Keys)
                {
                    ISection section = sections[guid];
                    section.Displacer = this;
                    SafeAddSection(section);
                }
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Only the dictionary is written. The display list is rebuilt from it when reading.
            SerializationHelper.WriteGenericDictionary(writer, "Sections", _sections);
        }

        public override void PreDeserialize()
        {
            base.PreDeserialize();
            ClearSectionList();
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // SafeAddSection appends without sorting, so the restored list is ordered by plane
            // constant here.
            _decomposedSections.Sort((a, b) => { return Math.Sign(a.PlaneConstant - b.PlaneConstant); });
        }

        #endregion
    }
}
