using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A leaf of a component taxon
    /// </summary>
    public class ComponentLeafTaxon : LeafTaxon<IComponent>, IComponentTaxon
    {
        /// <summary>
        /// Construct an instance of a ComponentLeafTaxon
        /// </summary>
        public ComponentLeafTaxon()
        {
            // The placement is subscribed at construction so geometry changes are forwarded before
            // any explicit set.
            _toParentPlacement = new Axis2Placement();
            _toParentPlacement.GeometryChanged += new EventHandler(OnGeometryChanged);
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// Concept of this component
        /// </summary>
        [Browsable(false)]
        public IConcept Concept
        {
            get
            {
                // Root must implement IConceptContainable, or this cast throws.
                return ((IConceptContainable)Root).Concept;
            }
        }

        /// <summary>
        /// Placement of the origin relative to the parent
        /// </summary>
        public Axis2Placement ToParentPlacement
        {
            get
            {
                return _toParentPlacement;
            }
            set
            {
                // Unhook from the old placement before the swap so it no longer raises events
                // here. The value must not be null, or the next line throws.
                _toParentPlacement.GeometryChanged -= OnGeometryChanged;
                _toParentPlacement = value;
                _toParentPlacement.GeometryChanged += OnGeometryChanged;

                // Persistable state is raised before geometry so saved-state listeners see the
                // change first.
                RaiseNotifyPersistableStateChanged();
                RaiseGeometryChanged();
            }
        }

        /// <summary>
        /// Raised when the geometry has changed
        /// </summary>
        public event EventHandler GeometryChanged;

        /// <summary>
        /// Call back when any underlying geometry has changed
        /// </summary>
        /// <param name="sender">object that generated this message</param>
        /// <param name="e">changed event args to reflect which geometry type changed</param>
        public virtual void OnGeometryChanged(object sender, EventArgs e)
        {
            // Changes in the placement and in the bound component both arrive here and are
            // reported as a "Geometry" property change plus GeometryChanged.
            RaiseNotifyPropertyChanged("Geometry");
            RaiseGeometryChanged();
        }

        private void RaiseGeometryChanged()
        {
            if (GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The data that's contained in this leaf
        /// </summary>
        public override IComponent Data
        {
            get
            {
                return base.Data;
            }
            set
            {
                // Unsubscribes only when the old component is bound, so an unbound holder is never
                // dereferenced.
                if (_data != null && _data.IsBound)
                {
                    ((IComponent)_data.Data).GeometryChanged -= new EventHandler(OnGeometryChanged);
                }

                // A null value is stored, but no handler is attached to it.
                _data.Data = value;

                if (value != null)
                {
                    ((IComponent)_data.Data).GeometryChanged += new EventHandler(OnGeometryChanged);
                }
            }
        }

        /// <summary>
        /// Serialize compound type members of this object
        /// </summary>
        /// <param name="writer">Non-null writer to serialize onto.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("ToParentPlacement", _toParentPlacement);
            // GeomID is written with the flag false, unlike the placement.
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        /// <summary>
        /// Deserialize compound type members of this object
        /// </summary>
        /// <param name="reader">Non-null reader to deserialize from.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable o;
            if (reader.ReadAndCreateInstance("ToParentPlacement", out o))
            {
                // Goes through the setter, so the loaded placement is hooked up and events are
                // raised.
                ToParentPlacement = o as Axis2Placement;
            }

            // Read into the existing instance, which keeps its link to this owner.
            reader.ReadSerializableInstance("GeomID", _geomID);
        }

        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns>The clone</returns>
        public override object Clone()
        {
            IComponentTaxon ret = base.Clone() as IComponentTaxon;
            // The clone's GeomID helper is told about the clone, so it can diverge from the
            // original's ID.
            if (ret is ComponentLeafTaxon)
            {
                (ret as ComponentLeafTaxon)._geomID.OnOwnerClone();
            }
            return ret;
        }

        /// <summary>
        /// Translate and Rotate the Geometry's coordinate frame so that its placement becomes the one of the axis2Placement.
        /// In other words change the coordinates to the placement of the new holder.
        /// </summary>
        /// <param name="axis2Placement">the new placement</param>
        public void Place(IAxis2Placement axis2Placement)
        {
            _toParentPlacement.Place(axis2Placement);
        }

        /// <summary>
        /// Translate and Rotate a Geometry from its coordinate frame so that its placement
        /// becomes the one of the axis2Placement.
        /// In other words change the coordinates to the placement of the new
        /// holder. This method returns a new Geometry and leaves the original
        /// Geometry untouched.
        /// </summary>
        /// <param name="axis2Placement">the new placement</param>
        /// <returns>IGeometry that is the reuslt of the placement</returns>
        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            return _toParentPlacement.GetPlacedGeometry(axis2Placement);
        }

        /// <summary>
        /// Determines whether this geometry can be transformed.
        /// </summary>
        /// <param name="transformation">transformation to check</param>
        /// <returns>true if <paramref name="transformation"/> can transform <strong>this</strong>, false otherwise</returns>
        public bool CanTransform(ITransformation transformation)
        {
            return _toParentPlacement.CanTransform(transformation);
        }

        /// <summary>
        /// Transform a geometry.
        /// </summary>
        /// <param name="transformation">transformation to apply</param>
        public void Transform(ITransformation transformation)
        {
            _toParentPlacement.Transform(transformation);
        }

        /// <summary>
        /// Create a new geometry that is the transformation of this geometry.
        /// </summary>
        /// <param name="transformation">transformation to apply</param>
        /// <returns>A new transformed geometry</returns>
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return _toParentPlacement.GetTransformedGeometry(transformation);
        }

        /// <summary>
        /// This method determines whether a geometry is valid given its constraints.
        /// </summary>
        /// <returns>true if the geometry is valid</returns>
        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Determines whether an object geometry is a member of a subassembly, or whether it
        /// is geometry for the subassembly itself
        /// </summary>
        public Guid GeomID
        {
            get
            {
                return _geomID.GeomID;
            }
        }

        Axis2Placement _toParentPlacement;
        private GeomIDImpl _geomID;
    }
}
