using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>Class that defines a manifold product model component.</summary>
    public class ManifoldComponent : EntityBase, IManifoldComponent
    {
        private ObservableList<ISpace> _spaces = new ObservableList<ISpace>();
        private ObservableList<ICompartment> _compartments = new ObservableList<ICompartment>();
        private IComponent _baseComponent = null;

        /// <summary>Constructor</summary>
        public ManifoldComponent()
        {
            // Only the collection handlers are attached here; with no base component, geometry and
            // persistable-state events from a base are not forwarded until PostDeserialize
            // attaches them.
            _spaces.ObservableCollectionChanged += new System.EventHandler<FenleLio.Framework.ObservableCollectionChangedEventArgs>(_spaces_ObservableCollectionChanged);
            _compartments.ObservableCollectionChanged += new System.EventHandler<FenleLio.Framework.ObservableCollectionChangedEventArgs>(_compartments_ObservableCollectionChanged);
        }

        /// <summary>Constructor</summary>
        public ManifoldComponent(System.Type componentType)
        {
            // These replace the lists set by the field initialisers, so the change handlers must
            // be attached after this point, as they are below.
            _spaces = new ObservableList<ISpace>();
            _compartments = new ObservableList<ICompartment>();

            if (null == componentType)
            {
                throw new ArgumentNullException("Null component type in ManifoldComponent constructor");
            }
            
            try
            {
                // The type must implement IComponent and also have a default instance that can be
                // created; either failure is reported as the same InvalidOperationException.
                if (null == componentType.GetInterface("FenleLio.ProductModel.IComponent") ||
                     !SerializationHelper.CreateDefaultInstance<IComponent>(ref _baseComponent, componentType))
                {
                    throw new InvalidOperationException(string.Format(Globalization.CurrentCulture, "Cannot create manifold component from the type {0}", componentType.ToStringGlobalized()));
                }
            }
            catch
            {
                // Any exception from the checks above, including the one thrown inside the try, is
                // replaced by this one, so the inner cause is not kept.
                throw new InvalidOperationException(string.Format(Globalization.CurrentCulture, "Cannot create manifold component from the type {0}", componentType.ToStringGlobalized()));
            }
            
            _spaces.ObservableCollectionChanged += new System.EventHandler<FenleLio.Framework.ObservableCollectionChangedEventArgs>(_spaces_ObservableCollectionChanged);
            _compartments.ObservableCollectionChanged += new System.EventHandler<FenleLio.Framework.ObservableCollectionChangedEventArgs>(_compartments_ObservableCollectionChanged);
            // Base component events are forwarded only once the base instance exists, which is why
            // they are wired after the try block.
            _baseComponent.GeometryChanged += OnGeometryChanged;
            _baseComponent.PersistableStateChanged += BaseComponentPersistableStateChanged;
        }

        /// <summary>Custom event for when compartment property changes occur</summary>
        public event System.EventHandler TopologyChanged;

        /// <summary>Custom event for when compartment property changes occur</summary>
        public event System.EventHandler CompartmentPropertyChanged;

        /// <summary>Spaces comprising the hull of the vessel.</summary>
        [DecomposedList("Spaces", unitsCategory: null, formatString: "{0}", propertyPaths: new[] { "Name" }, showMainItemListProperties: true)]
        public IEnumerable<ISpace> Spaces { get { return _spaces; } }

        /// <summary>Compartments of the vessel.</summary>
        [DecomposedList("Compartments", unitsCategory: null, formatString: "{0}", propertyPaths: new[] { "Name" }, showMainItemListProperties: false)]
        public IEnumerable<ICompartment> Compartments { get { return _compartments; } }

        /// <summary>Add a space</summary>
        public bool AddSpace(ISpace space)
        {
            // A space that already carries a region is refused, and Debug.Assert stops debug
            // builds here; release builds just return false.
            if (space.BrepRegion != null) // Since we have the region argument, this assumes we are 
            {                             // adding unattributed geometry
                System.Diagnostics.Debug.Assert(false);
                return false;
            }

            return InternalAddSpace(space);
        }

        /// <summary>Internal add space operation</summary>
        public bool InternalAddSpace(ISpace space)
        {
            // Null and duplicate spaces are refused, so each space is subscribed to at most once.
            if (null == space || _spaces.Contains(space))
            {
                return false;
            }

            // The handler is attached before the add, so the collection-changed notification sees
            // a fully wired space.
            space.PersistableStateChanged += SpacePersistableStateChanged;
            _spaces.Add(space);
            return true;
        }

        /// <summary>Internal remove space operation</summary>
        protected bool InternalRemoveSpace(ISpace space)
        {
            // Only spaces in the list are unsubscribed; detaching from one that was never added
            // would have no effect.
            if (null == space || !_spaces.Contains(space))
            {
                return false;
            }

            space.PersistableStateChanged -= SpacePersistableStateChanged;
            return _spaces.Remove(space);
        }

        /// <summary>Remove a space</summary>
        public bool RemoveSpace(ISpace space)
        {
            // Same rule as AddSpace: spaces bound to a region cannot be removed here.
            if (space.BrepRegion != null) // Since we have the region argument, this assumes we are 
            {                             // removing unattributed geometry
                System.Diagnostics.Debug.Assert(false);
                return false;
            }

            return InternalRemoveSpace(space);
        }

        /// <summary>True if the specified space is in the manifold component's list of spaces</summary>
        public bool ContainsSpace(ISpace space)
        {
            return _spaces.Contains(space);
        }

        /// <summary>Sort the compartment list using the supplied comparison</summary>
        protected void SortCompartments(Comparison<ICompartment> comparison)
        {
            _compartments.Sort(comparison);
        }

        /// <summary>Sort the space list using the supplied comparison</summary>
        protected void SortSpaces(Comparison<ISpace> comparison)
        {
            _spaces.Sort(comparison);
        }

        /// <summary>Internal add compartment operation</summary>
        protected bool InternalAddCompartment(ICompartment compartment)
        {
            // Compartments are matched by reference or by Equals; a repeat returns false and
            // nothing is changed.
            if (null == compartment || _compartments.Contains(compartment)) // The list cannot contain duplicates
            {
                return false;
            }

            // Loop through all of the spaces in the manifold component and make sure that there are
            // no compartment-space associations in the new compartment that duplicate existing
            // compartment-space associations in the manifold component that already exists.
            var allCmptSpaces = new List<ISpace>();
            // One pass both enforces unique case-insensitive names and gathers every space already
            // held by a compartment.
            foreach (var cmpt in Compartments)
            {
                if (string.Compare(cmpt.Name, compartment.Name, ignoreCase: true) == 0)
                {
                    // compartments must have different case-insensitive names
                    return false;
                }

                allCmptSpaces.AddRange(cmpt.Spaces);
            }

            foreach (var space in compartment.Spaces)
            {
                // Each space may belong to only one compartment; the first clash rejects the whole
                // compartment, even if some spaces were already added to the space list in earlier
                // passes of this loop.
                if (allCmptSpaces.Contains(space)) // if the new model allocates the same space to different compartments, then
                {                                  // this is not allowed
                    return false;
                }

                // Spaces not yet known are added through AddSpace, which refuses spaces that have
                // a region, so those stay out of the space list.
                if (!_spaces.Contains(space))
                {
                    AddSpace(space);
                }
            }

            AttachCompartmentHandlers(compartment);
            // The compartment is added last, after all checks pass and all handlers are attached.
            _compartments.Add(compartment);
            return true;
        }

        private void AttachCompartmentHandlers(ICompartment compartment)
        {
            (compartment as IPersistableEvents).PersistableStateChanged += CompartmentPersistableStateChanged;
            // Property change forwarding is optional and depends on the compartment implementing
            // INotifyPropertyChanged.
            if (compartment is System.ComponentModel.INotifyPropertyChanged)
            {
                (compartment as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += OnCompartmentPropertyChanged;
            }
        }

        /// <summary>Add a compartment</summary>
        public bool AddCompartment(ICompartment compartment)
        {
            return InternalAddCompartment(compartment);
        }

        /// <summary>Add a compartment to the ship</summary>
        public virtual ICompartment AddCompartment(string name, IEnumerable<ISpace> spaces, double defaultPermeability = 1.0, ICorrectedProperties defaultFluid = null)
        {
            // The same default permeability is used for both the intact and the damaged state.
            var compartment = new Compartment(this, name, spaces);
            compartment.DefaultIntactPermeability = compartment.DefaultDamagedPermeability = defaultPermeability;
            compartment.DefaultFluid = defaultFluid;

            var success = InternalAddCompartment(compartment);
            // Returns null when the name or spaces clash with existing compartments.
            return success ? compartment : null;
        }

        /// <summary>Remove a compartment</summary>
        public bool RemoveCompartment(ICompartment compartment)
        {            
            (compartment as IPersistableEvents).PersistableStateChanged -= CompartmentPersistableStateChanged;
            // Handlers are detached even if the compartment is not in the list; the result reports
            // only whether it was removed.
            if (compartment is System.ComponentModel.INotifyPropertyChanged)
            {
                (compartment as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= OnCompartmentPropertyChanged;
            }
            return _compartments.Remove(compartment);
        }

        /// <summary>True if the specified compartment is in the manifold component's list of compartments</summary>
        public bool ContainsCompartment(ICompartment compartment)
        {
            return _compartments.Contains(compartment);
        }

        /// <summary>Merge one compartment into another compartment</summary>
        public bool JoinCompartments(ICompartment baseCompt, ICompartment comptToJoin)
        {
            // Both compartments must already belong to this component.
            if (null == baseCompt || null == comptToJoin || !_compartments.Contains(baseCompt) || !_compartments.Contains(comptToJoin))
            {
                return false;
            }

            // The joined compartment's handlers stay attached, because it is removed from the list
            // directly and not through RemoveCompartment.
            baseCompt.AddSpaces(comptToJoin.Spaces);
            _compartments.Remove(comptToJoin);
            // TopologyChanged is raised for joins and for explodes.
            OnTopologyChanged(new EventArgs());
            return true;
        }

        /// <summary>Explode a compartment so that it has a separate compartment for each space it talks about. If the compartment has only one space in it, nothing is done.</summary>
        public bool ExplodeCompartment(ICompartment compt)
        {
            if (null == compt || !_compartments.Contains(compt))
            {
                return false;
            }

            // A single-space compartment counts as success with no change; an empty one runs the
            // loop with no new compartments and is then removed.
            if (compt.Spaces.Count() == 1)
            {
                return true; // already singular
            }

            int i = 0;
            foreach (var space in compt.Spaces)
            {
                // Each new compartment copies the original's settings, then gets one space. For a
                // compartment "A" with three spaces this gives "A-0", "A-1" and "A-2".
                var newCompt = (compt as ICloneable).Clone() as ICompartment;
                newCompt.SetOwningComponent(this);
                newCompt.Name = $"{compt.Name}-{i++}";
                newCompt.ClearSpaces();
                newCompt.AddSpaces(new List<ISpace>() { space });
                // New compartments skip InternalAddCompartment, so neither name nor space checks
                // run; the state and property handlers are attached here.
                AttachCompartmentHandlers(newCompt);
                _compartments.Add(newCompt);
            }
            _compartments.Remove(compt);
            OnTopologyChanged(new EventArgs());
            return true;
        }

        /// <summary>Handle space list change in complex component.</summary>
        protected virtual void UpdateTopology()
        {
            // Rebuilding drops all existing spaces and compartments, including their names and
            // settings, and the old ones keep their handlers.
            _spaces.Clear();
            _compartments.Clear();
            foreach (var region in Brep.Regions)
            {
                // The unbounded outer region has no finite volume, so it gets no space.
                if (region.IsInfiniteRegion == false)
                {
                    InternalAddSpace(new Space(this, $"Space {region.Index}", region));
                    // Each finite region gets one space and one compartment holding only that
                    // space, both named by region index.
                    InternalAddCompartment(new Compartment(this, $"Cmpt {region.Index}", new List<ISpace>() { _spaces[_spaces.Count - 1] }));
                }
            }
            OnTopologyChanged(new EventArgs());
        }

        /// <summary>Called when there is a change in the set of compartments in this component.</summary>
        protected virtual void OnTopologyChanged(EventArgs e)
        {
            TopologyChanged?.Invoke(this, e);
        }

        #region IComponent

        /// <inheritdoc />
        public virtual void SetGeometry(IGeometry geometry)
        {
            if (_baseComponent != null)
            {
                _baseComponent.SetGeometry(geometry);
                // Topology is rebuilt from the new Brep after each geometry change, so every user
                // change to compartments is lost.
                UpdateTopology();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <inheritdoc />
        public virtual void AddGeometry(IGeometry geometry)
        {
            if (_baseComponent != null)
            {
                _baseComponent.AddGeometry(geometry);
                UpdateTopology();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <inheritdoc />
        public virtual void AddGeometryRange(IList<IGeometry> geometry)
        {
            if (_baseComponent != null)
            {
                _baseComponent.AddGeometryRange(geometry);
                UpdateTopology();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <inheritdoc/>
        public virtual IBrep Brep
        {
            get
            {
                return _baseComponent?.Brep;
            }
        }

        /// <inheritdoc/>
        public virtual void ClearGeometryList()
        {
            if (_baseComponent != null)
            {
                // Unlike the other geometry setters, clearing does not rebuild topology, so spaces
                // may still point at regions that are gone.
                _baseComponent.ClearGeometryList();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <inheritdoc/>
        public virtual IDictionary<string, IControl> Controls
        {
            get
            {
                return _baseComponent?.Controls;
            }
        }

        #endregion

        #region IGeometry

        /// <inheritdoc/>
        public virtual  bool CanTransform(ITransformation transformation)
        {
            // These members dereference the base component without a null check, so they throw on
            // an instance built with the parameterless constructor.
            return _baseComponent.CanTransform(transformation);
        }

        /// <inheritdoc/>
        public event System.EventHandler GeometryChanged;

        /// <inheritdoc/>
        public virtual IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            return _baseComponent.GetPlacedGeometry(axis2Placement);
        }

        /// <inheritdoc/>
        public virtual IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return _baseComponent.GetTransformedGeometry(transformation);
        }

        /// <inheritdoc/>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get
            {
                return _baseComponent.IsValidGeometry;
            }
        }

        /// <inheritdoc/>
        public virtual void Place(IAxis2Placement axis2Placement)
        {
            _baseComponent.Place(axis2Placement);
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <inheritdoc/>
        public virtual void Transform(ITransformation transformation)
        {
            _baseComponent.Transform(transformation);
            this.RaiseNotifyPersistableStateChanged();
        }

        #endregion // IGeometry

        #region IMassProperties

        /// <summary>
        /// The location of the center of mass of the object. (x, y, z) → (Cx, Cy, Cz).
        /// </summary>
        /// <value>Returns NaN if mass properties are not available.</value>
        public Point3DVal CenterOfMass => _baseComponent.CenterOfMass;

        /// <summary>
        /// Moment of inertia with respect to the x-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Ixx => _baseComponent.Ixx;

        /// <summary>
        /// Moment of inertia with respect to the x- and y-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Ixy => _baseComponent.Ixy;

        /// <summary>
        /// Moment of inertia with respect to the x- and z-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Ixz => _baseComponent.Ixz;

        /// <summary>
        /// Moment of inertia with respect to the y-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Iyy => _baseComponent.Iyy;

        /// <summary>
        /// Moment of inertia with respect to the y- and z-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Iyz => _baseComponent.Iyz;

        /// <summary>
        /// Moment of inertia with respect to the z-axis.
        /// </summary>
        /// <value>Returns NaN if unavailable.</value>
        public double Izz => _baseComponent.Izz;

        /// <summary>
        /// The mass value.
        /// </summary>
        /// <value>Returns NaN if mass properties are not available.</value>
        public double Mass => _baseComponent.Mass;
        #endregion 

        #region IGeometryID

        /// <summary>
        /// A read-only property that returns a unique identification for this geometry object.
        /// </summary>
        /// <remarks>
        /// This property returns a Guid that acts as a Universal Unique Identifier (UUID).
        /// Two geometry objects that are bit-for-bit equal will have the same GUID. The GUID of a geometry object will
        /// be altered by:
        /// 1) arithmetic operations on the underlying data,
        /// 2) rigid transformations (translation, reflection, rotation),
        /// 3) scaling operations (scaling specifically, not 'x = s*x, y = s*y, z = s*z' which is regarded as a
        /// general linear transformation),
        /// 3) serialization and deserialization.
        /// </remarks>
        public System.Guid GeomID => _baseComponent.GeomID;

        #endregion // IGeometryID

        #region Serialization

        #region Compound-type members

        /// <inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // The existing _spaces and _compartments collections are filled in place,
            // so that the change handlers attached to them are kept.

            if (_baseComponent != null)
            {
                // The base component is read first so its geometry is there when spaces later
                // resolve their regions in PostDeserialize.
                _baseComponent.DeserializeCompoundTypeMembers(reader);
            }

            SerializationHelper.ReadGenericCollection<ISpace>(reader, "spaces", _spaces);
            SerializationHelper.ReadGenericCollection<ICompartment>(reader, "compartments", _compartments);
        }

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            Type baseCmptType = null;
            // The base type is read and instantiated here because the compound members that follow
            // need _baseComponent to exist.
            if (!reader.ReadValue("baseComponentType", ref baseCmptType))
            {
                throw new InvalidOperationException("Could not retrieve base component type");
            }
            if (null == baseCmptType)
            {
                throw new ArgumentNullException("Null component type in ManifoldComponent constructor");
            }

            if (null == baseCmptType.GetInterface("FenleLio.ProductModel.IComponent") ||
                             !SerializationHelper.CreateDefaultInstance<IComponent>(ref _baseComponent, baseCmptType))
            {
                throw new ArgumentException(string.Format(Globalization.CurrentCulture, "Cannot create manifold component from the type {0}", baseCmptType.ToStringGlobalized()));
            }

            if (_baseComponent != null)
            {
                _baseComponent.DeserializeSimpleTypeMembers(reader);
            }
        }

        /// <inheritdoc />
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            if (_baseComponent != null)
            {
                _baseComponent.SerializeCompoundTypeMembers(writer);
            }
            if (_spaces != null)
            {
                SerializationHelper.WriteGenericCollection<ISpace>(writer, "spaces", _spaces);
            }
            if (_compartments != null)
            {
                SerializationHelper.WriteGenericCollection<ICompartment>(writer, "compartments", _compartments);
            }
        }

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            if (_baseComponent != null)
            {
                // The concrete base type is written so that deserialisation can re-create the same
                // type.
                writer.WriteValue("baseComponentType", _baseComponent.GetType());
                _baseComponent.SerializeSimpleTypeMembers(writer);
            }
        }
        #endregion // Compound-type members

        /// <inheritdoc />
        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Owners and handlers are restored after all members are read; setting OwningComponent
            // also maps each stored region index back to a region.
            foreach (var space in _spaces)
            {
                space.OwningComponent = this;
                space.PersistableStateChanged += SpacePersistableStateChanged;
            }
            foreach (var cmpt in _compartments)
            {
                cmpt.SetOwningComponent(this);
                AttachCompartmentHandlers(cmpt);
            }

            // Base events are attached again here because a deserialized instance may be created
            // with no base component to wire.
            _baseComponent.GeometryChanged += OnGeometryChanged;
            _baseComponent.PersistableStateChanged += BaseComponentPersistableStateChanged;
        }

        #endregion // Serialization

        #region Event handling

        private void _compartments_ObservableCollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        private void _spaces_ObservableCollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        private void BaseComponentPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>Event handler for when the state of a space changes</summary>
        protected virtual void SpacePersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>Event handler for when compartment persistable changes</summary>
        protected virtual void CompartmentPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>Called when a compartment property value changes</summary>
        protected virtual void OnCompartmentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CompartmentPropertyChanged?.Invoke(sender, e);
        }

        /// <summary>Handle geometry change from base component</summary>
        protected virtual void OnGeometryChanged(object sender, EventArgs e)
        {
            // The event is re-raised with this component as sender, not the base component.
            GeometryChanged?.Invoke(this, new EventArgs());
        }
        #endregion
    } // class ManifoldComponent
} // namespace
