using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A ComponentBase is the base class for all components in the ProductModel.
    /// </summary>
    /// 
    /// The ComponentBase class is meant to be an abstract base class from which all other
    /// Component classes will derive.
    /// 
    /// Different concrete Components will represent different Component types, as well,
    /// different families of Components will be representable by a single implemenation
    /// class, derived from ComponentBase.
    /// 
    /// A key aspect of the Component interface, is that the geometry of a Component, can be represented by
    /// a IGeometry interface.  This allows implementations of ComponentBase (or other classes which implement
    /// the IComponent interface) to represent geomety using any combination of concrete types which
    /// implement IGeometry.  Users of Components are able to use a component purely on the basis of
    /// the IGeometry interface enabling them to perform such things as transform, place, query, etc.
    /// the component.  All without knowning the specifics of how the particular type of Component has
    /// chosen to represent it's geometry.
    /// 
    /// At the same time, the API of a Component implementation can provide access to the more specialized
    /// and implementation specific representation of the Component geometry.
    /// 
    public abstract class ComponentBase : EntityBase, IComponent
    {
        #region fields

        /// <summary>
        /// The component's whole geometry; SetGeometry may replace it with a caller's instance, so
        /// handlers must follow whichever object is current.
        /// </summary>
        protected IBrep _brep;
        protected MassMatrix _massMatrix;
        private GeomIDImpl _geomID;
        #endregion

        #region constructor
        /// <summary>
        /// An abstract constructor to provide some common initializations.
        /// </summary>
        public ComponentBase()
        {
            // Every component starts with an empty Brep rather than null, so Append and Destroy
            // can be called before any geometry is set.
            _brep = new Brep();
            _brep.PersistableStateChanged += BrepPersistableStateChanged;

            _massMatrix = new MassMatrix();
            // Mass-matrix changes only mark the component dirty; they do not raise
            // GeometryChanged.
            _massMatrix.PersistableStateChanged += ComponentPersistableStateChanged;
            // NaN marks the centre of mass as not yet known, as distinct from a real point at the
            // origin.
            _massMatrix.CenterOfMass = new Point3DVal(double.NaN, double.NaN, double.NaN);

            _geomID = new GeomIDImpl(this);
        }
        #endregion

        /// <summary>
        /// Cleared while a geometry method edits the Brep, so that each call raises GeometryChanged
        /// once at the end instead of once per Brep edit.
        /// </summary>
        bool _brepNotifications = true;
        /// <summary>
        /// The persistable-state notification still passes through while suppressed; only
        /// GeometryChanged is held back.
        /// </summary>
        private void BrepPersistableStateChanged(object sender, EventArgs e)
        {
            ComponentPersistableStateChanged(sender, e);
            if (_brepNotifications)
                OnGeometryChanged();
        }

        private void ComponentPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region IComponent Members
        /// <summary>
        /// Get access to the underlying Brep for this component.
        /// </summary>
        [Browsable(false)]
        virtual public IBrep Brep
        {
            get { return _brep; }
        }

        [Browsable(false)]
        virtual public IDictionary<string, IControl> Controls
        {
            // A fresh empty dictionary on every read, so entries added by a caller are not kept.
            get { return new Dictionary<string, IControl>(); }
        }

        /// <summary>
        /// The specified IGeometry is used to set the geometry of the component.
        /// </summary>
        /// <param name="geometry">The IGeometry to copy.</param>
        /// 
        /// In this implementation the supported geometries are IBrep and ISurface.
        /// 
        public void SetGeometry(IGeometry geometry)
        {
            if (geometry == null)
                throw new ArgumentNullException("geometry");
            try
            {
                // Suppress per-edit Brep notifications; the finally block restores them even if
                // face creation or attribute cloning throws.
                _brepNotifications = false;
                if (geometry is IBrep)
                {
                    // The caller's Brep is taken as is, not copied; the handler moves from the
                    // previous Brep to the new one.
                    _brep.PersistableStateChanged -= BrepPersistableStateChanged;
                    _brep = geometry as IBrep;
                    _brep.PersistableStateChanged += BrepPersistableStateChanged;
                }
                else if (geometry is ISurface)
                {
                    // A surface is wrapped as a single-face Brep so the component keeps one
                    // uniform representation.
                    IBrep brep = new Brep();
                    IFace face = brep.CreateFaceFromSurface(geometry as ISurface);

                    // Propogate instance attributes from geometry to face.
                    if (geometry.HasAttributes)
                    {
                        foreach (IInstanceAttribute ia in geometry.GetInstanceAttributes())
                        {
                            // Attributes are cloned so the face does not share instances with the
                            // source geometry; an attribute that is not ICloneable gives a null
                            // here.
                            face.AddAttribute((ia as ICloneable).Clone() as IInstanceAttribute);
                        }
                    }
                    // Geometry of any other type is silently ignored, but the change events below
                    // are raised anyway.
                    _brep.PersistableStateChanged -= BrepPersistableStateChanged;
                    _brep = brep;
                    _brep.PersistableStateChanged += BrepPersistableStateChanged;
                }
            }
            finally
            {
                _brepNotifications = true;
            }
            // Raised once, after notifications are back on, covering the whole replacement.
            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged();
        }

        /// <summary>
        /// Add the specified IGeometry to the geometry of the component.
        /// </summary>
        /// <param name="geometry">The IGeometry to append.</param>
        /// 
        /// In this implementation the supported geometries are IBrep and ISurface.
        /// 
        virtual public void AddGeometry(IGeometry geometry)
        {
            if (geometry == null)
                throw new System.ArgumentNullException("geometry");
            try
            {
                _brepNotifications = false;
                if (geometry is IBrep)
                {
                    // Appends into the existing Brep, so the registered handler stays attached.
                    _brep.Append(geometry as IBrep);
                }
                else if (geometry is ISurface)
                {
                    IBrep brep = new Brep();
                    IFace face = brep.CreateFaceFromSurface(geometry as ISurface);

                    // Propogate instance attributes from geometry to face.
                    if (geometry.HasAttributes)
                    {
                        foreach (IInstanceAttribute ia in geometry.GetInstanceAttributes())
                        {
                            face.AddAttribute((ia as ICloneable).Clone() as IInstanceAttribute);
                        }
                    }
                    _brep.Append(brep);
                }
            }
            finally
            {
                _brepNotifications = true;
            }
            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged();
        }

        /// <summary>
        /// Add a range of geometry (provided as IList of IGeometry) to the component.
        /// </summary>
        /// <param name="geometry">The IGeometry in the list to append.</param>
        /// 
        /// In this implementation the supported geometries are IBrep and ISurface.
        /// 
        virtual public void AddGeometryRange(IList<IGeometry> geometry)
        {
            if (geometry == null)
                throw new System.ArgumentNullException("geometry");

            try
            {
                _brepNotifications = false;
                // Elements that are neither IBrep nor ISurface are skipped; a null element is
                // skipped too, since the type tests fail for null.
                foreach (IGeometry geo in geometry)
                {
                    if (geo is IBrep)
                    {
                        _brep.Append(geo as IBrep);
                    }
                    else if (geo is ISurface)
                    {
                        IBrep brep = new Brep();
                        IFace face = brep.CreateFaceFromSurface(geo as ISurface);

                        // Propogate instance attributes from geometry to face.
                        if (geo.HasAttributes)
                        {
                            foreach (IInstanceAttribute ia in geo.GetInstanceAttributes())
                            {
                                face.AddAttribute((ia as ICloneable).Clone() as IInstanceAttribute);
                            }
                        }
                        _brep.Append(brep);
                    }
                }
            }
            finally
            {
                _brepNotifications = true;
            }
            // One pair of events for the whole list, however many items were appended.
            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged();
        }

        /// <summary>
        /// Clear the geometry list, to set component to have no geometry.
        /// </summary>
        virtual public void ClearGeometryList()
        {
            try
            {
                _brepNotifications = false;
                // Destroy keeps the same Brep object, so handlers stay attached and later
                // AddGeometry calls append into it.
                _brep.Destroy();
            }
            finally
            {
                _brepNotifications = true;
            }
            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged();
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>
        virtual public void Place(IAxis2Placement axis2Placement)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>      
        virtual public bool CanTransform(ITransformation transformation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>      
        virtual public void Transform(ITransformation transformation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>     
        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>        
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");            
        }

        /// <summary>
        /// The method in not implemented yet.
        /// </summary>
        /// <include file='trcomments.xml' path='//comment[@name="nyimpl_exception_comment"]/*'/>       
        [Browsable(false)]
        virtual public bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }


        /// <summary>
        /// Raised after geometry edits; taxonomies subscribe to it to propagate changes up the
        /// tree.
        /// </summary>
        public event EventHandler GeometryChanged;

        public Guid GeomID { get { return _geomID.GeomID; } }

        virtual protected void OnGeometryChanged()
        {
            if (GeometryChanged != null)
                GeometryChanged(this, new EventArgs());
        }

        #endregion

        #region IMass members
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Mass
        {
            get
            {
                return _massMatrix.Mass;
            }

            set
            {
                // The equality check avoids marking the document dirty when the same mass is
                // assigned again.
                if (_massMatrix.Mass != value)
                {
                    _massMatrix.Mass = value;
                    RaiseNotifyPersistableStateChanged();
                }
            }
        }
        
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [Category("Mass Properties")]
        virtual public Point3DVal CenterOfMass
        {
            get
            {
                return _massMatrix.CenterOfMass;
            }
                
            set
            {
                // No equality check here, so any assignment, even of the same point, marks the
                // state changed.
                _massMatrix.CenterOfMass = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Ixx
        {
            get
            {
                return _massMatrix.Ixx;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Iyy
        {
            get
            {
                return _massMatrix.Iyy;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Izz
        {
            get
            {
                return _massMatrix.Izz;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }


        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Ixy
        {
            get
            {
                return _massMatrix.Ixy;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }


        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Ixz
        {
            get
            {
                return _massMatrix.Ixz;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        [Unit(DerivedDimension.MassMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        virtual public double Iyz
        {
            get
            {
                return _massMatrix.Iyz;
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        #endregion

        #region IPersistable Members

        /// <summary>
        /// Deserialize CompoundType representations of IPersistable implementation members.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // The base class is read first so that entity state is restored before the component
            // members.
            base.DeserializeCompoundTypeMembers(reader);

            // The old Brep is emptied and unhooked before being replaced, so it no longer raises
            // events for this component.
            _brep.Destroy();
            _brep.PersistableStateChanged -= BrepPersistableStateChanged;

            // If no Brep was stored, _brep stays as the emptied old instance with its handler
            // removed, so later edits to it raise no notifications.
            if (reader.ReadAndCreateInstance("Brep", out IFenleLioSerializable b))
            {
                _brep = b as Brep;
                _brep.PersistableStateChanged += BrepPersistableStateChanged;
            }

            // A new mass matrix is created without the state-changed handler used by the
            // constructor, so later edits to it do not mark the component dirty.
            _massMatrix = new MassMatrix();
            reader.ReadSerializableInstance("MassMatrix", _massMatrix);

            // The identifier is read into the existing GeomIDImpl so its link to this owner is
            // kept.
            reader.ReadSerializableInstance("GeomID", _geomID);
        }

        /// <summary>
        /// Serialize CompoundType representations of IPersistable implementation members.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Brep", _brep);
            writer.WriteSerializableInstance("MassMatrix", _massMatrix);
            // The final false is passed for the geometry ID only, unlike Brep and MassMatrix.
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // Lets the clone's geometry ID react to the copy, so it is not treated as the same
            // geometry as the source.
            object clone = base.Clone();
            (clone as ComponentBase)?._geomID.OnOwnerClone();
            return clone;
        }
        #endregion
    }
}
