/*
 * Lets a set of weighted 3D metapoles drive control points held by other geometry, and lets its
 * own metapoles be driven by other collections in turn. Each driven point ("managed pole") is
 * stored as barycentric weights over the metapoles plus an offset, and its position is recomputed
 * from the current metapoles. After each metapole edit, placement or transform, the frame and
 * domain are rebuilt and RaiseNotifyGeometryChanged pushes every managed pole's new position into
 * its container. The reverse link is the _sourcePoles table, which blocks direct edits of
 * overridden indices. Both link tables are written out and restored through the serialization
 * overrides.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
    public abstract class MetapoleCollectionBase : GeometryImpl, IMetapoleCollection<HPoint>, IOverrideableControlPoints<HPoint>, IImmutable
    {
        #region Fields

        /// <summary>
        /// Metapole positions as weighted points; every constructor and setter in this class checks
        /// that positions have dimension 3.
        /// </summary>
        protected IList<HPoint> _metapoles;
        /// <summary>
        /// Frame set up by SetupFrameAndDomain in the derived class; here it is only serialized and
        /// restored.
        /// </summary>
        protected IAxis2Placement _frame;
        /// <summary>
        /// Domain built from the metapoles by SetupFrameAndDomain; it supplies the dimension and
        /// the barycentric coordinates of projected points.
        /// </summary>
        protected Domain<HPoint> _domain;

        /// <summary>
        /// Control points in other containers that this collection drives, keyed by the Guid that
        /// AddManagedPole returns.
        /// </summary>
        [NoAutoInitialize()]
        protected Dictionary<Guid, TargetPole> _targetPoles;

        /// <summary>
        /// Re-entry guard for RaiseNotifyGeometryChanged, which can come back here when a pushed
        /// update changes geometry that this collection depends on.
        /// </summary>
        [NoAutoInitialize()]
        protected bool _isUpdating;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves metapoles, domain and frame null, so MetapoleCount and Dimension report 0 until
        /// data is supplied or deserialized.
        /// </summary>
        public MetapoleCollectionBase()
        {
            _metapoles = null;
            _domain = null;
            _frame = null;
            _targetPoles = new Dictionary<Guid, TargetPole>();
        }

        /// <summary>
        /// Copies the points into a new list and fails on the first one whose dimension is not 3,
        /// before any frame or domain is built.
        /// </summary>
        public MetapoleCollectionBase(IList<HPoint> basisPts)
            : this()
        {
            _metapoles = new List<HPoint>(basisPts.Count);
            for (int i = 0; i < basisPts.Count; i++)
            {
                if (basisPts[i].Dimension != 3)
                {
                    throw new ArgumentException("All items in the 'basisPts' array must have a dimesion of 3.");
                }
                _metapoles.Add(basisPts[i]);
            }
            SetupFrameAndDomain();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Comes from the domain rather than from the metapole count, so it is 0 whenever no domain
        /// has been set up.
        /// </summary>
        public int Dimension
        {
            get
            {
                if (null != _domain)
                    return _domain.Dimension;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Runs only when no update is already in progress: the flag stops a managed container's
        /// change from recursing back into this method. Managed poles are pushed before
        /// OnGeometryChanged, so containers already hold their new positions when listeners run.
        /// </summary>
        public virtual void RaiseNotifyGeometryChanged()
        {
            if (!_isUpdating)
            {
                _isUpdating = true;
                UpdateManagedPoles();
                OnGeometryChanged();
                _isUpdating = false;
            }
        }

        public int MetapoleCount => _metapoles != null ? _metapoles.Count : 0;

        public int ManagedPoleCount => _targetPoles.Count;

        #endregion

        #region Abstract Functions

        protected abstract void SetupFrameAndDomain();

        protected abstract HPoint ProjectPoleOntoDomain(HPoint polePt, out HPoint offset);

        #endregion

        #region Internal overrideable container

        /// <summary>
        /// This collection's own metapole indices that another collection drives; the reverse of
        /// _targetPoles on the controller's side.
        /// </summary>
        [NoAutoInitialize()]
        private Dictionary<int, SourcePole<HPoint>> _sourcePoles = new Dictionary<int, SourcePole<HPoint>>();

        #endregion

        #region New functions that we need to be able to manage others

        /// <summary>
        /// Releases each managed control point in its container before clearing the table, so those
        /// containers no longer list this collection as their controller.
        /// </summary>
        public void ClearMetapoleData()
        {
            foreach (Guid id in _targetPoles.Keys)
            {
                _targetPoles[id].Updater.UnoverrideControlPoint();
            }
            _targetPoles.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Barycentric coordinates and offset are derived from the container's current control
        /// point; with project set, the offset is dropped and the point is moved onto the domain.
        /// </summary>
        public virtual Guid AddManagedPole(IOverrideableControlPoints<HPoint> container, int index, bool project = false)
        {
            Guid id = Guid.NewGuid();
            _targetPoles.Add(id, new TargetPole(this, container, index, project));
            RaiseNotifyPersistableStateChanged();
            return id;
        }

        /// <summary>
        /// Keeps the given coordinates and offset instead of deriving them, with the coordinates
        /// normalized to sum to 1 by TargetPole.
        /// </summary>
        public virtual Guid AddManagedPole
            (IOverrideableControlPoints<HPoint> container, int index, IList<double> barycentricCoords, HPoint offset)
        {
            Guid id = Guid.NewGuid();
            _targetPoles.Add(id, new TargetPole(this, container, barycentricCoords, offset, index));
            RaiseNotifyPersistableStateChanged();
            return id;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id, before anything is changed.
        /// </summary>
        public void RemoveManagedPole(Guid poleId)
        {
            _targetPoles[poleId].Updater.UnoverrideControlPoint();
            _targetPoles.Remove(poleId);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Builds a point from flavor 1 and zero coordinates, then folds in each domain element
        /// weighted by its coordinate; the coordinate count must equal the domain dimension.
        /// </summary>
        protected virtual HPoint ComputeDomainPoint(IList<double> domainCoords)
        {
            if (domainCoords.Count != _domain.Dimension)
            {
                throw new ArgumentException("Specified point's dimension does not match the domain's dimension");
            }
            double[] coords = new double[_domain.Dimension];
            coords.Initialize();
            HPoint result = new HPoint((IList<double>)coords, 1);
            for (int i = 0; i < _domain.Dimension; i++)
            {
                result = result.ScaleAndAdd(domainCoords[i], _domain[i]);
            }
            return result;
        }

        public virtual HPoint GetManagedPolePosition(Guid poleId)
        {
            return _targetPoles[poleId].GetManagedPolePosition();
        }

        /// <summary>
        /// Lazily yields id, barycentric coordinates, offset and the freshly computed position for
        /// each managed pole; the dictionary must not change while the caller enumerates.
        /// </summary>
        public IEnumerable<Tuple<Guid, IList<double>, HPoint, HPoint>> GetManagedPoles()
        {
            foreach (Guid id in _targetPoles.Keys)
            {
                HPoint pos = GetManagedPolePosition(id);
                IList<double> coords = _targetPoles[id].BarycentricCoords;
                HPoint offset = _targetPoles[id].Offset;
                yield return new Tuple<Guid, IList<double>, HPoint, HPoint>(id, coords, offset, pos);
            }
        }

        /// <summary>
        /// Zeroing the offset leaves the pole at the pure barycentric combination of the metapoles,
        /// and the notify call pushes that position to its container.
        /// </summary>
        public void ProjectPolePosition(Guid poleId)
        {
            TargetPole poleData = _targetPoles[poleId];
            poleData.Offset = HPoint.New3D(0, 0, 0, 0);
            RaiseNotifyGeometryChanged();
        }

        /// <summary>
        /// Takes the new flavor from the argument, unlike SetMetapolePosition, which keeps the
        /// current one.
        /// </summary>
        public virtual void SetMetapoleValues(int index, HPoint position, double flavor)
        {
            if (index < 0 || index >= _metapoles.Count)
            {
                throw new IndexOutOfRangeException();
            }
            if (position.Dimension != 3)
            {
                throw new ArgumentException("Metapoles require positions to be defined in 3 dimensions");
            }
            // Frame and domain are rebuilt before notification so the domain matches the edited
            // metapoles when managed poles are recomputed and listeners run.
            _metapoles[index] = _metapoles[index].SetRangeValues(position.GetRangeValues(), flavor);
            SetupFrameAndDomain();
            RaiseNotifyGeometryChanged();
        }

        public virtual void SetMetapolePosition(int index, HPoint newPosition)
        {
            if (index < 0 || index >= _metapoles.Count)
            {
                throw new IndexOutOfRangeException();
            }
            if (newPosition.Dimension != 3)
            {
                throw new ArgumentException("Metapoles require positions to be defined in 3 dimensions");
            }
            // Keeps the existing flavor, so only the position values change.
            _metapoles[index] = _metapoles[index].SetRangeValues(newPosition.GetRangeValues(), _metapoles[index].Flavor);
            SetupFrameAndDomain();
            RaiseNotifyGeometryChanged();
        }

        public HPoint GetMetapolePosition(int index)
        {
            return _metapoles[index];
        }

        /// <summary>
        /// Rescales the stored coordinates so each coordinate divided by flavor is unchanged.
        /// Example: stored (2, 4, 6) with flavor 2 and new weight 3 gives (3, 6, 9) with flavor 3;
        /// both divide to (1, 2, 3).
        /// </summary>
        public virtual void SetMetapoleWeight(int index, double weight)
        {
            HPoint prevPos = _metapoles[index];
            double flavor = prevPos.Flavor;
            double[] newCoords = new[]
            {
                prevPos[0] / flavor * weight, prevPos[1] / flavor * weight, prevPos[2] / flavor * weight
            };
            _metapoles[index] = new HPoint((IList<double>)newCoords, weight);
            SetupFrameAndDomain();
            RaiseNotifyGeometryChanged();
        }

        /// <summary>
        /// Assigning through each updater writes into the other container, which can raise that
        /// container's own change notification in turn.
        /// </summary>
        protected void UpdateManagedPoles()
        {
            foreach (Guid id in _targetPoles.Keys)
            {
                _targetPoles[id].Updater.ControlPoint = GetManagedPolePosition(id);
            }
        }

        #endregion

        #region IMetapole impl

        public HPoint this[int index]
        {
            get => _metapoles[index];
            // Public writes to an index another collection overrides are refused; the overriding
            // collection writes through ControlPointUpdater, which calls SetMetapolePosition
            // directly and so skips this check.
            set
            {
                if (_sourcePoles.ContainsKey(index))
                {
                    throw new InvalidOperationException("You cannot set a managed control point");
                }

                SetMetapolePosition(index, value);
            }
        }

        #endregion

        #region IGeometry Overrides

        /// <summary>
        /// Each metapole is moved as a 3D point and then multiplied by its prior flavor, so the
        /// weight carried before placement is applied again.
        /// </summary>
        public override void Place(IAxis2Placement axis2Placement)
        {
            for (int i = 0; i < _metapoles.Count; i++)
            {
                Point3DVal pt = HPointConverter.ToPoint3DVal(_metapoles[i]);
                _metapoles[i] = HPointConverter.FromPoint3DVal(axis2Placement.TransformPoint(pt)).ScalarMultiply(_metapoles[i].Flavor);
            }

            SetupFrameAndDomain();
            RaiseNotifyGeometryChanged();
        }

        /// <summary>
        /// Same per-pole steps as Place, with a general transformation instead of a placement.
        /// </summary>
        public override void Transform(ITransformation transformation)
        {
            for (int i = 0; i < _metapoles.Count; i++)
            {
                Point3DVal pt = HPointConverter.ToPoint3DVal(_metapoles[i]);
                _metapoles[i] = HPointConverter.FromPoint3DVal(transformation.TransformPoint(pt)).ScalarMultiply(_metapoles[i].Flavor);
            }

            SetupFrameAndDomain();
            RaiseNotifyGeometryChanged();
        }

        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // Managed-pole links are cleared on the copy first, so its Place finds no managed
            // poles and pushes no positions into other containers.
            MetapoleCollectionBase result = Clone() as MetapoleCollectionBase;
            result.ClearMetapoleData();
            result.Place(axis2Placement);
            return result;
        }

        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            MetapoleCollectionBase result = Clone() as MetapoleCollectionBase;
            result.ClearMetapoleData();
            result.Transform(transformation);
            return result;
        }

        #endregion

        /// <summary>
        /// One control point in another container driven by the owner; its position is the
        /// barycentric combination of the owner's metapoles plus Offset.
        /// </summary>
        protected class TargetPole : LightWeightPersistableBase
        {
            /// <summary>
            /// Kept separately from _container because it is the only container reference that is
            /// serialized; the container is found again from it after loading.
            /// </summary>
            private Guid _containerID = Guid.Empty;
            private IOverrideableControlPoints<HPoint> _container;
            private IControlPointOverrider<HPoint> _updater;
            private MetapoleCollectionBase _owner;

            /// <summary>
            /// Binds lazily: looks up the container by id if needed, then asks it for an override.
            /// Returns false while the owner or container is unknown, so Container and Updater may
            /// return null.
            /// </summary>
            private bool Bind()
            {
                if (_updater == null && _owner != null)
                {
                    if (_container == null)
                    {
                        _container = GeometryManager.Singleton.FindGeometry<IOverrideableControlPoints<HPoint>>(_containerID);
                    }

                    if (_container != null)
                    {
                        _updater = _container.OverrideControlPoint(_owner, ContainerIndex);
                    }
                }

                return _updater != null;
            }

            public IOverrideableControlPoints<HPoint> Container
            {
                get
                {
                    Bind();
                    return _container;
                }
            }

            public IControlPointOverrider<HPoint> Updater
            {
                get
                {
                    Bind();
                    return _updater;
                }
            }

            public IList<double> BarycentricCoords { get; protected set; }

            public HPoint Offset { get; set; }

            public int ContainerIndex { get; protected set; }

            /// <summary>
            /// Empty coordinates and a zero offset; GetManagedPolePosition then gives the zero
            /// point until real values are set.
            /// </summary>
            protected TargetPole()
            {
                BarycentricCoords = new List<double>();
                Offset = HPoint.New3D(0, 0, 0, 0);
            }

            /// <summary>
            /// Binds immediately, so the container must accept the override; the dimension check
            /// then reads the current control point through the new updater.
            /// </summary>
            protected TargetPole(MetapoleCollectionBase owner, IOverrideableControlPoints<HPoint> container, int index)
                : this()
            {
                _owner = owner;
                _container = container;
                _containerID = container.GeomID;
                ContainerIndex = index;
                Bind();

                if (_updater.ControlPoint.Dimension != 3)
                {
                    throw new InvalidCastException("Override control point must have a dimension of 3");
                }
            }

            public TargetPole
                (MetapoleCollectionBase owner, IOverrideableControlPoints<HPoint> container, int containerIndex,
                    bool project = false)
                : this(owner, container, containerIndex)
            {
                var offset = HPoint.New3D(0, 0, 0, 0);
                // Projects the container's current point; the out offset is the gap from the point
                // to its projection, kept unless project is set.
                var projectedPoint = _owner.ProjectPoleOntoDomain(_updater.ControlPoint, out offset);
                Offset = project ? HPoint.New3D(0, 0, 0, 0) : offset;
                BarycentricCoords = _owner.GetCoordinates(projectedPoint);
                // Pushes the computed position straight away, so the container holds the managed
                // value from creation.
                _updater.ControlPoint = GetManagedPolePosition();
            }

            public TargetPole
                (MetapoleCollectionBase owner, IOverrideableControlPoints<HPoint> container,
                    IList<double> barycentricCoords, HPoint offset, int containerIndex)
                : this(owner, container, containerIndex)
            {
                // A copy is taken so the caller's list is not changed by the normalization below.
                BarycentricCoords = new List<double>(barycentricCoords);
                Offset = offset;
                double sum = 0;
                foreach (var c in BarycentricCoords)
                {
                    sum += c;
                }

                // Coordinates are divided by their sum when it is not exactly 1. Example: (1, 1,
                // 2) sums to 4 and becomes (0.25, 0.25, 0.5).
                if (sum != 1)
                {
                    for (int i = 0; i < barycentricCoords.Count; i++)
                    {
                        BarycentricCoords[i] = BarycentricCoords[i] / sum;
                    }
                }

                _updater.ControlPoint = GetManagedPolePosition();
            }

            /// <summary>
            /// Adds each coordinate times the metapole at the same index, then the offset; the
            /// coordinate count must not exceed the owner's metapole count.
            /// </summary>
            public virtual HPoint GetManagedPolePosition()
            {
                HPoint result = HPoint.New3D(0, 0, 0, 0);
                for (int i = 0; i < BarycentricCoords.Count; i++)
                {
                    result = result.ScaleAndAdd(BarycentricCoords[i], _owner._metapoles[i]);
                }

                return result + Offset;
            }

            #region Serialization

            /// <summary>
            /// Container and owner are stored as ids only; after loading they are looked up again,
            /// the container lazily through Bind.
            /// </summary>
            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("ContainerGeomID", _containerID);
                writer.WriteValue("ContainerIndex", ContainerIndex);
                writer.WriteValueCollection("BarycentricCoords", BarycentricCoords);
                writer.WriteValue("Offset", Offset);
                writer.WriteValue("OwnerGeomID", _owner.GeomID);
            }

            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                base.DeserializeSimpleTypeMembers(reader);
                reader.ReadValue("ContainerGeomID", ref _containerID);
                reader.ReadValue("ContainerIndex", out int index);
                ContainerIndex = index;
                BarycentricCoords = new List<double>();
                reader.ReadValueCollection("BarycentricCoords", BarycentricCoords);
                reader.ReadValue("Offset", out HPoint offset);
                Offset = offset;
                Guid ownerID = default;
                reader.ReadValue("OwnerGeomID", ref ownerID);
                // Owner is resolved from the geometry registry, so it must be registered before
                // this pole is read for the link to bind.
                _owner = GeometryManager.Singleton.FindGeometry<MetapoleCollectionBase>(ownerID);
            }

            #endregion
        }

        #region Serialization

        /// <summary>
        /// Each link table has its own section: target poles as a dictionary, source poles grouped
        /// by controller.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericCollection(writer, "Metapoles", _metapoles);
            writer.WriteSerializableInstance("Frame", (IFenleLioSerializable)_frame);
            writer.WriteSerializableInstance("Domain", (IFenleLioSerializable)_domain);
            SerializationHelper.WriteGenericDictionary(writer, "PolesBeingManaged", _targetPoles);
            SerializePolesManagedByOthers(writer, _sourcePoles);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<HPoint> pts = new List<HPoint>();
            // Existing metapoles are replaced only when the section was read; otherwise the
            // current list is kept.
            if (SerializationHelper.ReadGenericCollection(reader, "Metapoles", pts))
            {
                _metapoles = pts;
            }

            if (reader.ReadAndCreateInstance("Frame", out IFenleLioSerializable result))
            {
                _frame = result as IAxis2Placement;
            }

            // Cleared so a failed domain read cannot leave the frame instance in result.
            result = null;
            if (reader.ReadAndCreateInstance("Domain", out result))
            {
                _domain = result as Domain<HPoint>;
            }

            SerializationHelper.ReadGenericDictionary(reader, "PolesBeingManaged", _targetPoles);
            // Restored source poles have no updater until their controller calls
            // OverrideControlPoint again.
            DeserializePolesManagedByOthers(reader, _sourcePoles);
        }

        #endregion

        #region IOverrideableCntrolPoints<HPoint> impl

        int IOverrideableControlPoints<HPoint>.Count => MetapoleCount;

        /// <summary>
        /// Private entry used only by ControlPointUpdater, so an override can move a metapole that
        /// the public indexer would refuse.
        /// </summary>
        private void InternalUpdateControlPoint(int index, HPoint newCP)
        {
            SetMetapolePosition(index, newCP);
        }

        public bool IsControlPointOverridden(int index)
        {
            return _sourcePoles.ContainsKey(index);
        }

        public bool CanOverrideControlPoint(int index)
        {
            return !_sourcePoles.ContainsKey(index);
        }

        /// <summary>
        /// An index can have one controller at a time. A stored entry is taken over only when it
        /// has no updater and the same controller id, which is the state left after
        /// deserialization; any other existing entry causes an exception.
        /// </summary>
        public IControlPointOverrider<HPoint> OverrideControlPoint(IMetapoleCollection<HPoint> collection, int index)
        {
            if (index < 0 || index >= _metapoles.Count)
            {
                throw new IndexOutOfRangeException();
            }

            // Our asking to override a pole that somebody else is managing!!!
            if (_sourcePoles.ContainsKey(index))
            {
                if (null != _sourcePoles[index].Updater ||
                    ((IGeometryID)collection).GeomID != _sourcePoles[index].ControllerID)
                {
                    throw new InvalidOperationException("Cannot override a control point that has already been overridden");
                }

                ControlPointUpdater updater = new ControlPointUpdater(this, index);
                _sourcePoles[index] = new SourcePole<HPoint>(collection, updater);
                return updater;
            }
            else
            {
                ((LightWeightPersistableBase)_metapoles[index]).MakeImmutable();
                ControlPointUpdater updater = new ControlPointUpdater(this, index);
                _sourcePoles.Add(index, new SourcePole<HPoint>(collection, updater));
                return updater;
            }
        }

        /// <summary>
        /// Reached only through ControlPointUpdater.UnoverrideControlPoint; throws when the index
        /// is out of range or has no override.
        /// </summary>
        private void UnoverrideControlPoint(int index)
        {
            if (index < 0 || index >= _metapoles.Count)
            {
                throw new IndexOutOfRangeException();
            }

            if (!_sourcePoles.ContainsKey(index))
            {
                throw new InvalidOperationException("Cannot remove an override for a control point that is not overridden");
            }
            _sourcePoles.Remove(index);

            // Force isolation
            _metapoles[index] = _metapoles[index].ScalarMultiply(1.0);
        }

        /// <summary>
        /// Lists each controlling collection once, however many indices it overrides, using the
        /// list's default equality.
        /// </summary>
        public IList<IMetapoleCollection<HPoint>> MetapoleCollections()
        {
            List<IMetapoleCollection<HPoint>> results = new List<IMetapoleCollection<HPoint>>();
            foreach (SourcePole<HPoint> sp in _sourcePoles.Values)
            {
                if (!results.Contains(sp.Controller))
                {
                    results.Add(sp.Controller);
                }
            }
            return results;
        }

        /// <summary>
        /// Returns null rather than throwing when the index has no override.
        /// </summary>
        public IMetapoleCollection<HPoint> WhoOverridesControlPoint(int index)
        {
            if (!_sourcePoles.ContainsKey(index))
            {
                return null;
            }

            return _sourcePoles[index].Controller;
        }

        #endregion

        /// <summary>
        /// Virtual so derived collections can compute coordinates other than the domain's
        /// barycentric ones for projected points.
        /// </summary>
        protected virtual double[] GetCoordinates(HPoint projectedPoint)
        {
            return _domain.GetBarycentricCoordinates(projectedPoint);
        }

        /// <summary>
        /// Handle given to a controlling collection; after UnoverrideControlPoint it is detached
        /// and any further write throws.
        /// </summary>
        private class ControlPointUpdater : IControlPointOverrider<HPoint>
        {
            private MetapoleCollectionBase _owner;
            private int _index;

            private ControlPointUpdater()
            {
                _owner = null;
                _index = -1;
            }

            public ControlPointUpdater(MetapoleCollectionBase owner, int index)
            {
                _owner = owner;
                _index = index;
            }

            /// <summary>
            /// A handle is live only while it holds an owner and a real index; the private
            /// constructor and unoverriding both leave it dead.
            /// </summary>
            public bool CanOverrideControlPoint => _owner != null && !(_index == -1);

            public HPoint ControlPoint
            {
                get => _owner[_index];
                set
                {
                    if (!CanOverrideControlPoint)
                        throw new InvalidOperationException("Invalid control point updater");
                    _owner.InternalUpdateControlPoint(_index, value);
                }
            }

            public void UnoverrideControlPoint()
            {
                _owner.UnoverrideControlPoint(_index);
                _owner = null;
                _index = -1;
            }
        }

        /// <summary>
        /// Records which collection controls one metapole index; the updater is not serialized, so
        /// restored entries hold null there.
        /// </summary>
        public class SourcePole<T> : LightWeightPersistableBase
            where T : FenleLio.Math.IControlPoint<T>, IImmutable, new()
        {
            public IMetapoleCollection<T> Controller { get; private set; }

            public Guid ControllerID { get; private set; }

            public IControlPointOverrider<T> Updater { get; private set; }

            public SourcePole(IMetapoleCollection<T> controller, IControlPointOverrider<T> updater)
            {
                Controller = controller;
                ControllerID = ((IGeometryID)controller).GeomID;
                Updater = updater;
            }

            private SourcePole()
            {
            }

            #region Serialization

            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("ControllerID", ControllerID);
            }

            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                base.DeserializeSimpleTypeMembers(reader);
                Guid id = default;
                reader.ReadValue("ControllerID", ref id);
                ControllerID = id;
            }

            public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
            {
                base.SerializeCompoundTypeMembers(writer);
                writer.WriteSerializableInstance("Controller", (IFenleLioSerializable)Controller);
            }

            /// <summary>
            /// The registry is tried first by id; the embedded instance is used only when the
            /// registry has no match.
            /// </summary>
            public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
            {
                base.DeserializeCompoundTypeMembers(reader);
                Controller = GeometryManager.Singleton.FindGeometry<IMetapoleCollection<T>>(ControllerID);
                if (null == Controller && reader.ReadAndCreateInstance("Controller", out var result))
                {
                    if (result is IMetapoleCollection<HPoint>)
                    {
                        Controller = (IMetapoleCollection<T>)result;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Groups indices by controller id, so each controller is written once. Example: indices 0
        /// and 3 controlled by A and 1 by B give A→[0, 3] and B→[1].
        /// </summary>
        public static void
            SerializePolesManagedByOthers<T>(IFenleLioCompoundTypeWriter writer,
                Dictionary<int, SourcePole<T>> pmbo)
            where T : FenleLio.Math.IControlPoint<T>, IImmutable, new()
        {
            Dictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>> sources =
                new Dictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>>();
            foreach (var kvp in pmbo)
            {
                if (sources.ContainsKey(kvp.Value.ControllerID))
                {
                    sources[kvp.Value.ControllerID].Item2.Add(kvp.Key);
                }
                else
                {
                    List<int> idx = new List<int>();
                    idx.Add(kvp.Key);
                    sources.Add(kvp.Value.ControllerID, new PersistableTuple<SourcePole<T>, IList<int>>(kvp.Value, idx));
                }
            }

            SerializationHelper.WriteGenericDictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>>(
                writer,
                "PolesManagedByOthers",
                sources);
        }

        /// <summary>
        /// Expands each grouped entry back into one SourcePole per index, keeping the controller
        /// and leaving the updater null; existing entries are cleared first.
        /// </summary>
        public static void DeserializePolesManagedByOthers<T>
            (IFenleLioCompoundTypeReader reader, Dictionary<int, SourcePole<T>> pmbo)
            where T : FenleLio.Math.IControlPoint<T>, IImmutable, new()
        {
            pmbo.Clear();
            Dictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>> items =
                new Dictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>>();
            if (SerializationHelper.ReadGenericDictionary<Guid, PersistableTuple<SourcePole<T>, IList<int>>>(
                    reader,
                    "PolesManagedByOthers",
                    items))
            {
                foreach (var item in items)
                {
                    foreach (int i in item.Value.Item2)
                    {
                        pmbo.Add(i, new SourcePole<T>(item.Value.Item1.Controller, null));
                    }
                }
            }
        }
    }
}
