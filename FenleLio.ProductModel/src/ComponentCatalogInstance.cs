/*
 * Catalog entry that stands in for a component. Nearly all geometry and mass members forward to
 * the IComponent held in the moniker, so reads and geometry operations act on the referenced
 * component itself, not on a copy. Mass and inertia setters throw NotSupportedException, and
 * CanTransform reports false even though Transform still forwards. The entry keeps its own
 * geometry ID with this instance as owner. That ID is persisted as "GeomID" after the catalog
 * data, and the clone's ID is notified through OnOwnerClone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A leaf node in the taxonomy that contains or otherwise refers to a component
    /// </summary>
    public class ComponentCatalogInstance : CatalogInstanceBase<IComponent>, IComponent
    {
        #region Constructors

        public ComponentCatalogInstance() :
            base()
        {
            // Both constructors create the geometry ID with this entry as owner. GeomID reads from
            // it, not from the referenced component.
            _geomID = new GeomIDImpl(this);
        }

        public ComponentCatalogInstance(IComponent data) :
            base(data)
        {
            _geomID = new GeomIDImpl(this);
        }

        #endregion // Constructors

        #region Properties

        [Browsable(false)]
        [FenleLio.Framework.DisplayName("Brep")]
        [Category("Concept Information")]
        [Description("The brep associated with this concept.")]
        [PropertyOrder(1)]
        public IBrep Brep
        {
            get
            {
                // Reads straight through the moniker. Unlike EnvironmentCatalogInstance, none of
                // these forwarders checks the moniker's data for null first.
                return _catalogData.Data.Brep;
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
                return _catalogData.Data.Controls;
            }
        }

        #endregion // Properties

        #region IGeometry implementation
        /// <summary>
        /// This and the other geometry operations change the shared referenced component, so every
        /// entry that refers to it sees the change.
        /// </summary>
        public void SetGeometry(IGeometry geometry)
        {
            _catalogData.Data.SetGeometry(geometry);
        }

        public virtual void AddGeometry(IGeometry geometry)
        {
            _catalogData.Data.AddGeometry(geometry);
        }

        public virtual void AddGeometryRange(IList<IGeometry> geometry)
        {
            _catalogData.Data.AddGeometryRange(geometry);
        }

        public void ClearGeometryList()
        {
            _catalogData.Data.ClearGeometryList();
        }

        public void Place(IAxis2Placement axis2Placement)
        {
            _catalogData.Data.Place(axis2Placement);
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            return _catalogData.Data.GetPlacedGeometry(axis2Placement);
        }

        /// <summary>
        /// Returns false for every transformation, while Transform below still forwards to the
        /// component.
        /// </summary>
        public bool CanTransform(ITransformation transformation)
        {
            return false;
        }

        public void Transform(ITransformation transformation)
        {
            _catalogData.Data.Transform(transformation);
        }

        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return _catalogData.Data.GetTransformedGeometry(transformation);
        }

        public event EventHandler GeometryChanged;
        /// <summary>
        /// Invokes GeometryChanged only when it has subscribers, then raises a property-changed
        /// notification named "Geometry".
        /// </summary>
        protected virtual void OnGeometryChanged()
        {
            if (null != GeometryChanged)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
            RaiseNotifyPropertyChanged("Geometry");
        }

        public bool IsValidGeometry
        {
            get { return _catalogData.Data.IsValidGeometry; }
        }

        #endregion IGeometry Implementation

        #region IGeometryID Implementation
        private GeomIDImpl _geomID;

        public Guid GeomID
        {
            get { return _geomID.GeomID; }
        }
        #endregion IGeometryID Implementation

        #region IMass implementation

        #region properties
        /// <summary>
        /// Read through to the component. Setting this, or any mass property below, throws
        /// NotSupportedException.
        /// </summary>
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Mass
        {
            get
            {
                return _catalogData.Data.Mass;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal CenterOfMass
        {
            get
            {
                return _catalogData.Data.CenterOfMass;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The six inertia terms follow the same read-only forwarding pattern as Mass.
        /// </summary>
        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixx
        {
            get
            {
                return _catalogData.Data.Ixx;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyy
        {
            get
            {
                return _catalogData.Data.Iyy;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Izz
        {
            get
            {
                return _catalogData.Data.Izz;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixy
        {
            get
            {
                return _catalogData.Data.Ixy;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixz
        {
            get
            {
                return _catalogData.Data.Ixz;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [Unit(DerivedDimension.MassMoment)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyz
        {
            get
            {
                return _catalogData.Data.Iyz;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion // properties

        #endregion // IMass Implementation

        #region IPersistable Implementation

        /// <summary>
        /// The geometry ID is written after the base's "catalogData" entry, and the reader below
        /// follows the same order.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Reads into the ID object created by the constructor instead of replacing it.
            reader.ReadSerializableInstance("GeomID", _geomID);
        }

        #endregion IPersistable Implementation

        #region ICloneable implemenation
        /// <summary>
        /// The as-cast yields null if base.Clone returns another type, and then the ID step is
        /// skipped. Otherwise the clone's geometry ID is told that its owner was cloned.
        /// </summary>
        public override object Clone()
        {
            object o = base.Clone();
            ComponentCatalogInstance c = o as ComponentCatalogInstance;
            if (null != c) c._geomID.OnOwnerClone();
            return o;
        }
        #endregion ICloneable Implementation
    }
}
