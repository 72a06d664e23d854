/*
 * Represents one work breakdown item that wraps a prototype component through a LateBoundMoniker
 * and keeps its own material and labor costs. Geometry operations, Brep, Controls and all mass
 * properties are forwarded to the prototype. When no prototype is set, these members do nothing or
 * return zero, null, false or a default point. The item subscribes to the prototype's
 * GeometryChanged and re-raises it with itself as sender, attaching whenever the prototype is
 * assigned or restored in PostDeserialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class WorkBreakdownStructureComponentItem : EntityBase, IWorkBreakdownStructureComponentItem
    {
        /// <summary>
        /// Late-bound reference to the prototype. It is null only until a prototype is first
        /// assigned, because the setter always creates a moniker, even for a null value.
        /// </summary>
        private LateBoundMoniker<IComponent> _prototype;
        private double _materialCost;
        private double _laborCost;
        /// <summary>
        /// Supplies GeomID. It is created with this item as owner, read in place during
        /// deserialization, and notified through OnOwnerClone when the item is cloned.
        /// </summary>
        private GeomIDImpl _geomID;
        /// <summary>
        /// Leaves _prototype null, so Prototype reads null and every forwarded member takes its
        /// no-prototype branch until a prototype is assigned.
        /// </summary>
        public WorkBreakdownStructureComponentItem()
            : base()
        {
            _materialCost = 0.0;
            _laborCost = 0.0;
            _prototype = null;
            _geomID = new GeomIDImpl(this);
        }
        /// <summary>
        /// Creates a new item given the prototype of the item.
        /// </summary>
        /// <param name="component">The prototype of the item.</param>
        public WorkBreakdownStructureComponentItem(IComponent component)
            : base()
        {
            _materialCost = 0.0;
            _laborCost = 0.0;
            Prototype = component;
            _geomID = new GeomIDImpl(this);
        }
        /// <summary>
        /// The parameters are in the order labor, then material. Chaining to the one-argument
        /// constructor assigns the prototype and zero costs first; these values then overwrite the
        /// zeros.
        /// </summary>
        public WorkBreakdownStructureComponentItem(IComponent component, double laborCost, double materialCost)
            : this(component)
        {
            _materialCost = materialCost;
            _laborCost = laborCost;
        }
        #region	Costing Support
        [Unit(BaseDimension.Currency)]
        [TypeConverter(typeof(UnitConverter))]
        public double MaterialCost
        {
            get
            {
                return _materialCost;
            }
            // Raises the persistable change on every assignment, even when the value is unchanged,
            // so assigning the same cost still marks the item as modified.
            set
            {
                _materialCost = value;
                RaiseNotifyPersistablePropertyChanged("MaterialCost");
            }
        }
        [Unit(BaseDimension.Currency)]
        [TypeConverter(typeof(UnitConverter))]
        public double LaborCost
        {
            get
            {
                return _laborCost;
            }
            // Like MaterialCost, this notifies on every assignment.
            set
            {
                _laborCost = value;
                RaiseNotifyPersistablePropertyChanged("LaborCost");
            }
        }
        #endregion	Costing Support
        /// <summary>
        /// Gets or sets the device
        /// </summary>
        /// <value>The device which this component item represents.</value>
        public IComponent Prototype
        {
            get
            {
                if (_prototype != null)
                    return _prototype.Data;
                else
                    return null;
            }
            // The handler is removed from the old prototype before the moniker is replaced, so the
            // old component stops driving this item's GeometryChanged. The new handler is attached
            // only if the new moniker resolves to a non-null component. The notification fires
            // even when the same component is assigned again.
            set
            {
                if (_prototype != null && _prototype.Data != null)
                {
                    _prototype.Data.GeometryChanged -=
                        new EventHandler(PrototypeGeometryChanged);
                }
                _prototype = new LateBoundMoniker<IComponent>(value);
                if (_prototype.Data != null)
                {
                    _prototype.Data.GeometryChanged +=
                        new EventHandler(PrototypeGeometryChanged);
                }
                RaiseNotifyPersistablePropertyChanged("Prototype");
            }
        }
        [Browsable(false)]
        [FenleLio.Framework.DisplayName("Brep")]
        [Category("Concept Information")]
        [Description("The brep associated with this concept.")]
        [PropertyOrder(1)]
        public IBrep Brep
        {
            get
            {
                if (Prototype != null)
                {
                    return Prototype.Brep;
                }
                return null;
            }
        }
        [Browsable(false)]
        [FenleLio.Framework.DisplayName("Controls")]
        [Category("Concept Information")]
        [Description("The dictionary of aggregated controls within concept taxonomy.")]
        [PropertyOrder(1)]
        public IDictionary<string, IControl> Controls
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Controls;
                return null;
            }
        }

        #region IGeometry Members

        /// <summary>
        /// Geometry members forward to the prototype. With no prototype, the void members return
        /// without effect and the queries return null or false.
        /// </summary>
        public void SetGeometry(IGeometry geometry)
        {
            if (Prototype != null)
            {
                Prototype.SetGeometry(geometry);
            }
        }

        public virtual void AddGeometry(IGeometry geometry)
        {
            if (Prototype != null)
            {
                Prototype.AddGeometry(geometry);
            }
        }

        public virtual void AddGeometryRange(IList<IGeometry> geometry)
        {
            if (Prototype != null)
            {
                Prototype.AddGeometryRange(geometry);
            }
        }

        public void ClearGeometryList()
        {
            if (Prototype != null)
            {
                Prototype.ClearGeometryList();
            }
        }

        public void Place(IAxis2Placement axis2Placement)
        {
            if (Prototype != null)
            {
                Prototype.Place(axis2Placement);
            }
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (Prototype != null)
            { return Prototype.GetPlacedGeometry(axis2Placement); }
            return null;
        }

        public bool CanTransform(ITransformation transformation)
        {
            if (null == Prototype) return false;
            return Prototype.CanTransform(transformation);
        }

        public void Transform(ITransformation transformation)
        {
            if (Prototype != null)
            {
                Prototype.Transform(transformation);
            }
        }

        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (null == Prototype) return null;
            return Prototype.GetTransformedGeometry(transformation);
        }

        /// <summary>
        /// True only when a prototype exists and reports valid geometry.
        /// </summary>
        public bool IsValidGeometry
        {
            get
            {
                return (Prototype != null && Prototype.IsValidGeometry);
            }
        }

        public event EventHandler GeometryChanged;

        #endregion

        /// <summary>
        /// Re-raises the prototype's change with this item as sender and empty arguments, so
        /// listeners see the item rather than the component. If there are no subscribers, nothing
        /// is raised.
        /// </summary>
        private void PrototypeGeometryChanged(object sender, EventArgs e)
        {
            if (GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }

        #region IGeometryID Members

        /// <summary>
        /// Delegates to the GeomIDImpl created in the constructor.
        /// </summary>
        public Guid GeomID
        {
            get
            {
                return _geomID.GeomID;
            }
        }

        #endregion


        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("MaterialCost", _materialCost);
            writer.WriteValue("LaborCost", _laborCost);
        }
        /// <summary>
        /// Writes the prototype moniker and the GeomID, which DeserializeCompoundTypeMembers reads
        /// back under the same keys.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Prototype", _prototype);
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }
        /// <summary>
        /// Each cost keeps its current value if its key is missing. Values are written to the
        /// fields directly, so loading raises no change notification.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            if (reader.ReadValue("MaterialCost", out double materialCost))
            {
                _materialCost = materialCost;
            }
            if (reader.ReadValue("LaborCost", out double laborCost))
            {
                _laborCost = laborCost;
            }
        }
        /// <summary>
        /// The moniker is cast directly, so a stored instance of another type throws
        /// InvalidCastException. GeomID is read into the existing GeomIDImpl instead of a new one
        /// being created.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            if (reader.ReadAndCreateInstance("Prototype", out IFenleLioSerializable moniker))
            {
                _prototype = (LateBoundMoniker<IComponent>)moniker;
            }
            reader.ReadSerializableInstance("GeomID", _geomID);
        }
        /// <summary>
        /// After the base clone, the copy's GeomIDImpl is notified through OnOwnerClone that its
        /// owner was cloned.
        /// </summary>
        public override object Clone()
        {
            object clone = base.Clone();
            if (clone is WorkBreakdownStructureComponentItem componentItem)
            {
                componentItem._geomID.OnOwnerClone();
            }
            return clone;
        }
        #region IDeserializationCallback Members
        /// <summary>
        /// Attaches to the restored prototype's GeometryChanged. This is needed because
        /// deserialization sets _prototype directly and so bypasses the Prototype setter that
        /// normally subscribes.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            if (null != _prototype && _prototype.Data != null)
            {
                _prototype.Data.GeometryChanged +=
                    new EventHandler(PrototypeGeometryChanged);
            }
        }
        #endregion
        #region IMass Members

        /// <summary>
        /// The mass properties read through to the prototype. Without one, they return 0.0, or a
        /// default-constructed point for CenterOfMass, so an item with no prototype reports zero
        /// mass.
        /// </summary>
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Mass
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Mass;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal CenterOfMass
        {
            get
            {
                if (Prototype != null)
                    return Prototype.CenterOfMass;
                return new Point3DVal();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixx
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Ixx;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyy
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Iyy;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Izz
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Izz;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixy
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Ixy;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixz
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Ixz;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyz
        {
            get
            {
                if (Prototype != null)
                    return Prototype.Iyz;
                return 0.0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion
    }
}
