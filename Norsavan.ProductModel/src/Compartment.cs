/*
 * Models a compartment as a named group of spaces with permeability, watertightness, an optional
 * default fluid and an optional sounding tube, and derives volume, area, centroid and extents by
 * summing over those spaces. Spaces can be known only by id after deserialization, so _spaceIds
 * caches the ids and SetOwningComponent later turns them into space objects from the owner's
 * Spaces. Space, name and capacity changes raise persistable change notifications from the base
 * class. Deserialization writes fields directly without going through the property setters, and it
 * must run between PreDeserialize and PostDeserialize so the collection-changed handler is
 * detached during loading and attached again afterwards. ComputeContainedPropertiesForLevel merges
 * the closed meshes of all spaces into one analysis mesh and integrates the wetted volume and
 * waterplane for a given placement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class Compartment : AttributedPersistableBase, ICompartment
    {
        #region Constructor

        /// <summary>
        /// Basic constructor must be included for serialization.
        /// </summary>
        public Compartment()
        {
        }

        /// <summary>
        /// A compartment built here already has an owner, so a later SetOwningComponent call on it
        /// always throws. The given spaces are copied into _spaces, but _spaceIds is left empty,
        /// which is harmless for saving because serialization reads the ids from _spaces.
        /// </summary>
        public Compartment(IManifoldComponent owningComponent, string name,
            IEnumerable<ISpace> spaces)
        {
            if (owningComponent == null)
            {
               throw new ArgumentNullException("Invalid component owner argument in compartment constructor.");
            }
            _name = name;
            _spaces = new ObservableList<ISpace>(spaces);
            _owningComponent = owningComponent;
            // The handler is attached only after _spaces has been replaced, so it listens to the
            // list that is actually used.
            SubscribeToEvents();
        }

        #endregion // Constructor

        #region Event Handling

        private void SubscribeToEvents()
        {
            this._spaces.ObservableCollectionChanged += OnSpacesCollectionChanged;
        }

        private void UnsubscribeFromEvents()
        {
            this._spaces.ObservableCollectionChanged -= OnSpacesCollectionChanged;
        }

        /// <summary>
        /// This is an empty hook that subclasses can override. It runs on every change to _spaces
        /// while subscribed, including AddRange, Remove and Clear from the methods below.
        /// </summary>
        protected virtual void OnSpacesCollectionChanged(object? sender,
            ObservableCollectionChangedEventArgs e)
        {
        }

        #endregion Event Handling

        #region ICompartment Implementation

        public IManifoldComponent OwningComponent
        {
            get { return _owningComponent; }
        }

        /// <summary>
        /// Ownership can be set only once. A non-null owner is final, while passing null leaves the
        /// compartment unowned but still raises the change notification. When an owner is set, the
        /// cached ids are resolved against its Spaces. For example, with _spaceIds = [A, B, A], an
        /// owner holding A and C, and an empty _spaces, only space A is added: B is not found, and
        /// the second A is skipped as a duplicate.
        /// </summary>
        public virtual void SetOwningComponent(IManifoldComponent component)
        {
            if (_owningComponent != null)
            {
                throw new InvalidOperationException("Cannot change ownership of this compartment.");
            }

            _owningComponent = component;
            if (_owningComponent != null)
            {
                // Gather up the spaceids after the compartment ownership is set.
                //  the spaceids are cached because at construction time we may
                //  not know the owning component.
                Dictionary<Guid, ISpace> spaceMap = new Dictionary<Guid, ISpace>();
                // Dictionary.Add throws if the owner lists two spaces with the same Id, which
                // aborts the method before the notification is raised.
                foreach (ISpace space in _owningComponent.Spaces)
                {
                    spaceMap.Add(space.Id, space);
                }

                List<ISpace> addCollection = new List<ISpace>();
                foreach (Guid spaceId in _spaceIds)
                {
                    // The check runs against both _spaces and addCollection, so a space already
                    // present or already queued is never added twice.
                    if (spaceMap.ContainsKey(spaceId) && !_spaces.Contains(spaceMap[spaceId])
                        && !addCollection.Contains(spaceMap[spaceId]))
                    {
                        addCollection.Add(spaceMap[spaceId]);
                    }
                }

                if (addCollection.Count > 0)
                {
                    // Queued spaces are added in one batch, so at most one AddRange call reaches
                    // the collection-changed handler.
                    _spaces.AddRange(addCollection);
                }
            }

            RaiseNotifyPersistablePropertyChanged("OwningComponent");
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // string.Compare treats two nulls as equal, so assigning the same value, including
                // null over null, raises no notification.
                if (string.Compare(_name, value) != 0)
                {
                    _name = value;
                    RaiseNotifyPersistablePropertyChanged("Name");
                }
            }
        }

        [Browsable(false)]
        public IEnumerable<ISpace> Spaces
        {
            // A new copy is returned on every call, so callers cannot change _spaces through this
            // list, and adding or removing spaces while iterating it is allowed.
            get { return new List<ISpace>(_spaces); }
        }

        public bool ContainsSpace(ISpace space)
        {
            return _spaces != null && _spaces.Contains(space);
        }

        /// <summary>
        /// Spaces already in the compartment are skipped. The id and the space are recorded
        /// together so _spaceIds stays in step for a later SetOwningComponent. A single
        /// state-changed notification is raised, and only if at least one space was added.
        /// </summary>
        public void AddSpaces(IEnumerable<ISpace> spaces)
        {
            List<ISpace> added = new List<ISpace>();
            foreach (var space in spaces)
            {
                if (!_spaces.Contains(space))
                {
                    added.Add(space);
                    _spaceIds.Add(space.Id);
                }
            }

            if (added.Count > 0)
            {
                _spaces.AddRange(added);
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// List.Remove drops only the first matching id and the first matching space. The state
        /// notification is raised once, and only if something was removed.
        /// </summary>
        public void RemoveSpaces(IEnumerable<ISpace> spaces)
        {
            bool sawRemoved = false;
            foreach (var space in spaces)
            {
                if (_spaces.Contains(space))
                {
                    _spaceIds.Remove(space.Id);
                    _spaces.Remove(space);
                    sawRemoved = true;
                }
            }

            if (sawRemoved)
            {
                RaiseNotifyPersistableStateChanged();
            }
        }

        public void ClearSpaces()
        {
            // The count is captured before clearing, so clearing an already empty compartment
            // raises no notification.
            bool sawRemove = _spaces.Count > 0;
            _spaces.Clear();
            _spaceIds.Clear();
            if (sawRemove)
            {
                RaiseNotifyPersistableStateChanged();
            }
        }

        #region Capacity Properties

        public double DefaultIntactPermeability
        {
            get { return _intactPermeability; }
            set
            {
                // A value equal to the current one returns early. Otherwise the value must lie in
                // the inclusive range 0 to 1: for example, 0.95 is stored, while 1.2 throws and
                // leaves the old value unchanged.
                if (value != _intactPermeability)
                {
                    if (value < 0.0 || value > 1.0)
                    {
                        throw new InvalidOperationException("Permeability must be between 0 and 1");
                    }
                    _intactPermeability = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(DefaultIntactPermeability));
                }
            }
        }
        public double DefaultDamagedPermeability
        {
            get { return _damagedPermeability; }
            set
            {
                // Same rule as the intact permeability: no-op on an equal value, and an
                // InvalidOperationException for anything outside 0 to 1, with the field unchanged.
                if (value != _damagedPermeability)
                {
                    if (value < 0.0 || value > 1.0)
                    {
                        throw new InvalidOperationException("Permeability must be between 0 and 1");
                    }
                    _damagedPermeability = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(DefaultDamagedPermeability));
                }
            }
        }

        [ReadOnly(true)]
        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        public ICorrectedProperties DefaultFluid
        {
            get { return _defaultFluid; }
            set 
            {
                if (value != _defaultFluid)
                {
                    // When the first fluid is assigned over a null, the compartment is forced to
                    // be watertight before the field is stored. From then on, IsWatertight refuses
                    // to become false. Replacing one fluid with another, or clearing it to null,
                    // leaves the watertight flag as it is.
                    if (_defaultFluid == null)
                    {
                        IsWatertight = true;
                    }
                    _defaultFluid = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(DefaultFluid));
                }
            }
        }

        [Description("IsWatertight is a flag indicating whether or not this compartment contributes " +
                     "to the buoyancy of the owning component.")]
        public bool IsWatertight
        {
            get { return _isWatertight; }
            set
            {
                if (value != _isWatertight)
                {
                    // Only a change to false is checked, so setting true is always allowed, and
                    // setting false is refused while a default fluid is present.
                    if (!value && _defaultFluid != null)
                    {
                        throw new InvalidOperationException("Cannot make a tank non-watertight (other than through load case damage).");
                    }
                    _isWatertight = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(IsWatertight));
                }
            }
        }

        [ReadOnly(true)]
        public SoundingTube SoundingTube
        {
            get { return _soundingTube; }
            set
            {
                if (value != _soundingTube)
                {
                    _soundingTube = value;
                    if (_soundingTube != null)
                    {
                        // The tube is given a back-reference to this compartment. A null tube is
                        // stored without any back-reference being set.
                        _soundingTube.OwningTank = this;
                    }
                    RaiseNotifyPersistablePropertyChanged(nameof(SoundingTube));
                }
            }
        }

        #endregion // Capacity Properties

        #region Geometric Properties

        [Unit(DerivedDimension.CubicLength)]
        [TypeConverter(typeof(UnitConverter))]
        [Description("The ideal volume is the total volume exclusive of the quantity of contents of the " +
            "compartment and includes both permeable and impermeable portions.")]
        public double IdealVolume
        {
            // This is the plain sum of the space volumes, with no permeability applied. With no
            // spaces the result is 0.
            get
            {
                double volume = 0.0;
                foreach (ISpace space in _spaces)
                {
                    volume += space.Volume;
                }
                return volume;
            }
        }

        public double Area
        {
            // This sums each space's TotalArea and gives 0 when there are no spaces.
            get
            {
                double area = 0.0;
                foreach (ISpace space in _spaces)
                {
                    area += space.TotalArea;
                }
                return area;
            }
        }

        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal Centroid
        {
            // This is a volume-weighted average of the space centroids. For example, volume 2 at
            // (0,0,0) and volume 6 at (4,0,0) give a weighted sum of (24,0,0), which divided by 8
            // yields (3,0,0).
            get
            {
                double volume = 0.0;
                Point3DVal weightedCentroid = new Point3DVal(0.0, 0.0, 0.0);
                foreach (ISpace space in _spaces)
                {
                    volume += space.Volume;
                    weightedCentroid = ((Point3DVal)space.Centroid).ScalarMultiply(space.Volume).Add(weightedCentroid);
                }

                // A total volume that is zero within MathUtil's tolerance, including the case of
                // no spaces, returns the origin instead of dividing by zero.
                if (MathUtil.IsZero(volume))
                {
                    return new Point3DVal(0.0, 0.0, 0.0);
                }
                return weightedCentroid.ScalarMultiply(1.0 / volume);
            }
        }

        public virtual Extent3d Extents
        {
            get
            {
                // Each space extent is merged into the running extent. With no spaces, the
                // default-constructed Extent3d is returned as it is.
                Extent3d extent = new Extent3d();
                foreach (ISpace space in _spaces)
                {
                    extent.IncludeExtent(space.Extents);
                }
                return extent;
            }
        }
        
        public virtual Extent3d GetOrientedExtents(Plane orientationPlane)
        {
            throw new NotImplementedException("This method is not yet implemented.");
        }

        public virtual bool ComputeContainedPropertiesForLevel(IAxis2Placement bodyToWorld, 
            out double volume, out Point3DVal centroid, out double wetArea, out double wpArea, out Point3DVal wpAreaCentroid, 
            out Vector3DVal wpAreaInertia)
        {
            // All outputs get zero or default values before the try block, so they are defined on
            // every return path, including the false return after a failure.
            wetArea = 0.0;
            wpArea = 0.0;
            volume = 0.0;
            centroid = new Point3DVal();
            wpAreaCentroid = new Point3DVal();
            wpAreaInertia = new Vector3DVal();
            Vector3DVal wetCentroidVector = new Vector3DVal();
            Vector3DVal wpCentroidVector = new Vector3DVal();
            CalmWaterEnvironment water = new CalmWaterEnvironment();
            try
            {
                // Build one combined mesh from the spatial data of all spaces.
                Mesh x = new Mesh();
                // Spaces without a BrepRegion are skipped. Every mesh that is created must be
                // non-null and closed, otherwise the whole computation fails. The cast to ISurface
                // can also throw, and that exception is caught below as well.
                foreach (ISpace space in Spaces)
                {
                    if (space.BrepRegion != null)
                    {
                        IMesh mesh = space.BrepRegion.CreateMesh();
                        if (mesh == null || ((ISurface)mesh).IsClosed == false)
                        {
                            throw new InvalidOperationException("Invalid mesh discretization for compartment.");
                        }
                        else
                        {
                            x.Append(mesh);
                        }
                    }
                }
                // If no space contributed any faces, for example because there are no spaces or
                // none has a BrepRegion, the result is treated as a failure.
                if (x.FaceListCount == 0)
                {
                    throw new InvalidOperationException("Invalid mesh discretization for compartment.");
                }
                AnalysisMesh mesh2 = new AnalysisMesh(x, null);
                if (mesh2 == null)
                {
                    throw new InvalidOperationException("Invalid mesh discretization for compartment.");
                }
                // The placement must be set before ComputeAnalysisData so the analysis uses the
                // given body-to-world transform.
                mesh2.WorldPlacement = bodyToWorld;

                // Ready to store analysis on the mesh...
                mesh2.ComputeAnalysisData(water.GetStateful(0.0), false, true);
                // Both integrals are taken in the local frame. The wet-surface call yields a first
                // moment of volume, and the waterplane call yields a first moment of area. Both
                // are turned into centroids by dividing below.
                mesh2.IntegrateWetSurface(CoordinateFrame.Local, out wetArea, out volume, out wetCentroidVector);
                mesh2.IntegrateWaterplane(CoordinateFrame.Local, out wpArea, out wpCentroidVector, out wpAreaInertia);
                if (MathUtil.IsNotZero(volume))
                {
                    // For example, a volume of 10 and a moment of (20,0,5) give a centroid of
                    // (2,0,0.5). A zero volume leaves the centroid at its default value.
                    centroid = new Point3DVal(wetCentroidVector / volume);
                }
                if (MathUtil.IsNotZero(wpArea))
                {
                    wpAreaCentroid = new Point3DVal(wpCentroidVector / wpArea);
                }

                return true;
            }
            catch (Exception exc)
            {
                // Any failure is reported only as a console message and a false return. The
                // outputs keep whatever was assigned before the exception.
                Console.WriteLine(exc.Message);
            }
            return false;
        }

        public virtual bool ComputeContainedPropertiesForQuantity(IAxis2Placement bodyToWorld, double idealFluidVolume,
            out Point3DVal centroid, out double wetArea, out double wpArea, out Point3DVal wpAreaCentroid, 
            out Vector3DVal wpAreaInertia, out double fluidHeight, bool singleStep = false, Point3DVal initialWpAreaCentroid = default(Point3DVal))
        {
            throw new NotImplementedException("This method is not yet implemented.");
        }

        public virtual Point3DVal GetLowestPoint(IPlane basePlane)
        {
            throw new NotImplementedException("This method is not yet implemented");
        }

        #endregion // Geometric Properties

        #region Sounding and Ullage Routines

        public virtual bool GetSoundingForLevel(IPlane fsPlane, out double sounding, out double ullage)
        {
            throw new NotImplementedException("This method is not yet implemented");
        }

        public virtual bool GetLevelForSounding(double measurement, bool isSounding, Vector3DVal fsNormal,
            out IPlane fsPlane, out double complement)
        {
            throw new NotImplementedException("This method is not yet implemented");
        }

        #endregion Sounding and Ullage Routines

        #endregion // ICompartment Implementation

        #region Serialization

        /// <summary>
        /// Space ids are taken from the current _spaces rather than from _spaceIds, so only spaces
        /// resolved at save time are written.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("Name", _name);
            writer.WriteValue("DefaultIntactPermeability", _intactPermeability);
            writer.WriteValue("DefaultDamagedPermeability", _damagedPermeability);
            writer.WriteValue("IsWatertight", _isWatertight);

            // Serialize the space ids
            List<Guid> spaceIds = new List<Guid>();
            foreach(ISpace space in _spaces)
            {
                spaceIds.Add(space.Id);
            }
            writer.WriteValueCollection("SpaceIds", spaceIds);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Both objects are written with their keys even when they are null. The fluid is cast
            // to IFenleLioSerializable, and that cast gives null for a fluid that does not
            // implement it.
            writer.WriteSerializableInstance("DefaultFluid", _defaultFluid as IFenleLioSerializable, true);
            writer.WriteSerializableInstance("SoundingTube", _soundingTube, true);
        }

        /// <summary>
        /// Values are written straight into fields, so the setters' range check, the watertight
        /// coupling and the change notifications are all bypassed. Any key that is missing leaves
        /// the field at its current value.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            string name;
            if (reader.ReadValue("Name", out name))
            {
                _name = name;
            }
            double permeability;
            // The single legacy value is read first so that the newer intact and damaged keys,
            // when present, overwrite it.
            if (reader.ReadValue("DefaultPermeability", out permeability))
            {
                // For old files
                _intactPermeability = _damagedPermeability = permeability;
            }
            if (reader.ReadValue("DefaultIntactPermeability", out permeability))
            {
                _intactPermeability = permeability;
            }
            if (reader.ReadValue("DefaultDamagedPermeability", out permeability))
            {
                _damagedPermeability = permeability;
            }
            bool isWatertight;
            if (reader.ReadValue("IsWatertight", out isWatertight))
            {
                _isWatertight = isWatertight;
            }

            // Only ids are restored here. The space objects are resolved later in
            // SetOwningComponent, once the owner is known.
            List<Guid> spaceIds = new List<Guid>();
            if (reader.ReadValueCollection("SpaceIds", spaceIds))
            {
                _spaceIds = spaceIds;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable theSer;
            if (reader.ReadAndCreateInstance("DefaultFluid", out theSer))
            {
                // A stored instance of another type becomes null through the as cast.
                _defaultFluid = theSer as ICorrectedProperties;
            }

            IFenleLioSerializable theSounding = null;
            if (reader.ReadAndCreateInstance("SoundingTube", out theSounding))
            {
                _soundingTube = theSounding as SoundingTube;
                if (_soundingTube != null)
                {
                    // The back-reference is restored at once, and PostDeserialize sets it again in
                    // case the tube was assigned some other way.
                    _soundingTube.OwningTank = this;
                }
            }
        }

        public override void PreDeserialize()
        {
            base.PreDeserialize();
            // The handler is detached before loading so that changes made during deserialization
            // do not reach OnSpacesCollectionChanged. PostDeserialize attaches it again.
            UnsubscribeFromEvents();
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            if (_soundingTube != null)
            {
                _soundingTube.OwningTank = this;
            }
            // If PostDeserialize ran twice without a PreDeserialize in between, the handler would
            // be attached twice.
            SubscribeToEvents();
        }

        #endregion // Serialization

        #region Member Data

        // Base Data
        protected string _name = string.Empty;  // to be constructed

        protected ICorrectedProperties? _defaultFluid; // To be constructed...
        protected double _intactPermeability = 1.0;
        protected double _damagedPermeability = 1.0;
        protected bool _isWatertight = true;

        // Loading data
        protected SoundingTube? _soundingTube; // may remain null...

        // Relationships
        protected IManifoldComponent? _owningComponent;

        // Aggregation of owned spaces, and non-owning references
        protected ObservableList<ISpace> _spaces = new ObservableList<ISpace>(); // to be constructed...
        /// <summary>
        /// This holds space ids from AddSpaces or from deserialization that may not match any space
        /// object yet. SetOwningComponent resolves them against the owner's spaces.
        /// </summary>
        protected List<Guid> _spaceIds = new List<Guid>();        // to be constructed...

        #endregion Member Data
    }
}
