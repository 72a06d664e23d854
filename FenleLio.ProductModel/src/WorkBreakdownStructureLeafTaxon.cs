using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Leaf node. Its values come from its component item (Data), and its centre of mass is placed
    /// in the concept's coordinates through _toConceptPlacement.
    /// </summary>
    public class WorkBreakdownStructureLeafTaxon
        : LeafTaxon<IWorkBreakdownStructureComponentItem>,
          IWorkBreakdownStructureLeafTaxon
    {
        private WorkBreakdownImpl _wbsImpl = null;
        /// <summary>
        /// Maps the item's coordinates into the concept's coordinates. Moving or transforming this
        /// node changes only this placement.
        /// </summary>
        private Axis2Placement _toConceptPlacement;

        #region IGeometry Members

        public event EventHandler GeometryChanged;

        #endregion

        public WorkBreakdownStructureLeafTaxon()
            : base()
        {
            _wbsImpl = new WorkBreakdownImpl();
            _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
            _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);

            _toConceptPlacement = new Axis2Placement();
            // Any change to the placement is reported both as a "Geometry" property change and as
            // GeometryChanged.
            _toConceptPlacement.GeometryChanged += new EventHandler( OnGeometryChanged );

            // Created last, after the other members, and handed this node as its owner.
            _geomID = new GeomIDImpl(this);
        }

        public virtual void OnGeometryChanged(object sender, System.EventArgs e)
        {
            // The property notification is raised before the GeometryChanged event.
            RaiseNotifyPropertyChanged( "Geometry" );
            RaiseGeometryChanged();
        }

        private void RaiseGeometryChanged()
        {
            // With no subscribers the event is null, so the test avoids a NullReferenceException.
            if ( this.GeometryChanged != null )
            {
                this.GeometryChanged( this, EventArgs.Empty );
            }
        }


        void _wbsImpl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Expression edits surface as property changes of this leaf.
            RaiseNotifyPropertyChanged(e.PropertyName);
        }

        void _wbsImpl_PersistableStateChanged(object sender, EventArgs e)
        {
            // Expression edits mark this leaf as changed for saving.
            RaiseNotifyPersistableStateChanged();
        }
        
        #region IConceptContainable Members
        
        [Browsable(false)]
        public IConcept Concept
        {
            get
            {
                // Root must implement IConceptContainable, otherwise this cast throws.
                return ((IConceptContainable)Root).Concept;        
            }
        }

        #endregion

        #region WBS Estimating expressions

        /// <summary>
        /// Gets or sets the mass estimating expression.
        /// </summary>
        /// <value>The mass estimating expression.</value>
        [Category( "Estimating Expressions" )]
        public String MassEstimatingExpression
        {
            get
            {
                // The expression is stored and saved in _wbsImpl. The value getters below read
                // Data, not these expressions.
                return _wbsImpl.MassEstimatingExpression;
            }
            set
            {
                _wbsImpl.MassEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the X center of mass estimating expression.
        /// </summary>
        /// <value>The X center of mass estimating expression.</value>
        [Category("Estimating Expressions")]
        public String XCenterOfMassEstimatingExpression
        {
            get
            {
                return _wbsImpl.XCenterOfMassEstimatingExpression;
            }
            set
            {
                _wbsImpl.XCenterOfMassEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y center of mass estimating expression.
        /// </summary>
        /// <value>The Y center of mass estimating expression.</value>
        [Category("Estimating Expressions")]
        public String YCenterOfMassEstimatingExpression
        {
            get
            {
                return _wbsImpl.YCenterOfMassEstimatingExpression;
            }
            set
            {
                _wbsImpl.YCenterOfMassEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the Z center of mass estimating expression.
        /// </summary>
        /// <value>The Z center of mass estimating expression.</value>
        [Category("Estimating Expressions")]
        public String ZCenterOfMassEstimatingExpression
        {
            get
            {
                return _wbsImpl.ZCenterOfMassEstimatingExpression;
            }
            set
            {
                _wbsImpl.ZCenterOfMassEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the moment of inertia about the x axis estimating expression.
        /// </summary>
        /// <value>The moment inertia about the x axis estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IxxEstimatingExpression
        {
            get
            {
                return _wbsImpl.IxxEstimatingExpression;
            }
            set
            {
                _wbsImpl.IxxEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the moment of inertia about the y axis estimating expression.
        /// </summary>
        /// <value>The moment inertia about the y axis estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IyyEstimatingExpression
        {
            get
            {
                return _wbsImpl.IyyEstimatingExpression;
            }
            set
            {
                _wbsImpl.IyyEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the moment of inertia about the z axis estimating expression.
        /// </summary>
        /// <value>The moment inertia about the z axis estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IzzEstimatingExpression
        {
            get
            {
                return _wbsImpl.IzzEstimatingExpression;
            }
            set
            {
                _wbsImpl.IzzEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the product moment of inertia above the xy plane estimating expression.
        /// </summary>
        /// <value>The product moment inertia above the xy plane estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IxyEstimatingExpression
        {
            get
            {
                return _wbsImpl.IxyEstimatingExpression;
            }
            set
            {
                _wbsImpl.IxyEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the product moment of inertia above the xz plane estimating expression.
        /// </summary>
        /// <value>The product moment inertia above the xz plane estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IxzEstimatingExpression
        {
            get
            {
                return _wbsImpl.IxzEstimatingExpression;
            }
            set
            {
                _wbsImpl.IxzEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the product moment of inertia above the yz plane estimating expression.
        /// </summary>
        /// <value>The product moment inertia above the yz plane estimating expression.</value>
        [Category("Estimating Expressions")]
        public String IyzEstimatingExpression
        {
            get
            {
                return _wbsImpl.IyzEstimatingExpression;
            }
            set
            {
                _wbsImpl.IyzEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the material cost estimating expression.
        /// </summary>
        /// <value>The material cost estimating expression.</value>
        [Category("Estimating Expressions")]
        public String MaterialCostEstimatingExpression
        {
            get
            {
                return _wbsImpl.MaterialCostEstimatingExpression;
            }
            set
            {
                _wbsImpl.MaterialCostEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the labor cost estimating expression.
        /// </summary>
        /// <value>The labor cost estimating expression.</value>
        [Category("Estimating Expressions")]
        public String LaborCostEstimatingExpression
        {
            get
            {
                return _wbsImpl.LaborCostEstimatingExpression;
            }
            set
            {
                _wbsImpl.LaborCostEstimatingExpression = value;
            }
        }

        /// <summary>
        /// Gets the material cost.
        /// </summary>
        /// <value>The material cost.</value>
        [Unit( BaseDimension.Cost )]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category( "Cost" )]       
        public double MaterialCost
        {
            get
            {
                // Read straight from the item, with no placement applied.
                return Data.MaterialCost;
            }
            
        }

        /// <summary>
        /// Gets the labor cost.
        /// </summary>
        /// <value>The labor cost.</value>
        [Unit(BaseDimension.Cost)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Cost")]
        public double LaborCost
        {
            get
            {
                return Data.LaborCost;
            }

        }

        /// <summary>
        /// Gets the mass.
        /// </summary>
        /// <value>The mass.</value>
        [Unit( BaseDimension.Mass )]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category( "Mass Properties" )]       
        public double Mass
        {
            get
            {
                // Read from the item. A parent that rolls up mass adds this value.
                return Data.Mass;
            }
        }
        
        /// <summary>
        /// Gets the center of mass.
        /// </summary>
        /// <value>The center of mass.</value>
        [Unit( BaseDimension.Length )]
        [TypeConverterAttribute(typeof(FenleLio.Geometry.Point3dConverter))]
        [Category( "Mass Properties" )]       
        public Point3DVal CenterOfMass
        {
            get
            {
                // Only this point is mapped into concept coordinates. The inertia values below are
                // returned as Data holds them.
                return _toConceptPlacement.TransformPoint(Data.CenterOfMass);
            }
        }

        /// <summary>
        /// Gets the moment of inertia about the x axis.
        /// </summary>
        /// <value>The moment of inertia about the x axis.</value>
        [Unit( DerivedDimension.MomentOfInertia )]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category( "Mass Properties" )]       
        public double Ixx
        {
            get
            {
                // Returned as Data holds it, with no placement applied.
                return Data.Ixx;
            }
        }
        
        /// <summary>
        /// Gets the moment of inertia about the y axis.
        /// </summary>
        /// <value>The moment of inertia about the y axis.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Iyy
        {
            get
            {
                return Data.Iyy;
            }
        }

        /// <summary>
        /// Gets the moment of inertia about the z axis.
        /// </summary>
        /// <value>The moment of inertia about the z axis.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Izz
        {
            get
            {
                return Data.Izz;
            }
        }

        /// <summary>
        /// Gets the product of inertia above the xy plane.
        /// </summary>
        /// <value>The product of inertia above the xy plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Ixy
        {
            get
            {
                return Data.Ixy;
            }
        }

        /// <summary>
        /// Gets the product of inertia above the xz plane.
        /// </summary>
        /// <value>The product of inertia above the xz plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Ixz
        {
            get
            {
                return Data.Ixz;
            }
        }

        /// <summary>
        /// Gets the product of inertia above the yz plane.
        /// </summary>
        /// <value>The product of inertia above the yz plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Iyz
        {
            get
            {
                return Data.Iyz;
            }
        }

        #endregion

        #region IGeometry Members


        public void Place(IAxis2Placement axis2Placement)
        {
            // Every geometry operation acts on the placement, so moving the leaf moves the centre
            // of mass that CenterOfMass reports.
            _toConceptPlacement.Place(axis2Placement);
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // Answers for the placement alone, not for the item's own geometry.
            return _toConceptPlacement.GetPlacedGeometry(axis2Placement);
        }

        public bool CanTransform(ITransformation transformation)
        {
            return _toConceptPlacement.CanTransform(transformation);
        }

        public void Transform(ITransformation transformation)
        {
            // Changes the placement in place. The change reaches listeners through
            // OnGeometryChanged.
            _toConceptPlacement.Transform (transformation);
        }

        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return _toConceptPlacement.GetTransformedGeometry(transformation);
        }
        
        #endregion

        #region IGeometryItem Members

        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        #endregion
    
        #region WorkBreakdownStructureLeafTaxon Members

        private GeomIDImpl _geomID;

        public System.Guid GeomID
        {
            get
            {
                // The id is kept in _geomID, which is created in the constructor and saved with
                // the node.
                return _geomID.GeomID;
            }
        }

        #endregion

        #region overrides

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The keys must match the ones used in DeserializeCompoundTypeMembers.
            writer.WriteSerializableInstance("WBSImpl", _wbsImpl );
            writer.WriteSerializableInstance("ToConceptPlacement", _toConceptPlacement );
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);


            IFenleLioSerializable serializable;
            // If the read fails, the instance made by the constructor keeps its handlers.
            if ( reader.ReadAndCreateInstance("WBSImpl", out serializable ) )
            {
                // Have to undo the event handler first
                if (_wbsImpl != null)
                {
                    // Detaching from the old instance keeps it from raising events on this leaf
                    // after it has been replaced.
                    _wbsImpl.PersistableStateChanged -= new EventHandler(_wbsImpl_PersistableStateChanged);
                    _wbsImpl.PropertyChanged -= new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
                }
                // This cast is not always type safe, even though this should be the only class to create
                // instances of _wbsImpl, there's no guarantee this has all been written correctly.
                _wbsImpl = serializable as WorkBreakdownImpl;
                _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
                _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
            }

            // This can fail to read in previous implementations.
            if ( reader.ReadAndCreateInstance("ToConceptPlacement", out serializable ) )
            {
                // A direct cast, so a stored object of another type throws here.
                _toConceptPlacement = (Axis2Placement)serializable;
            }

            // Reads into the existing _geomID instead of creating a new one.
            reader.ReadSerializableInstance("GeomID", _geomID );
        }

        public override void PreDeserialize()
        {
            base.PreDeserialize();
            // Unhooks from the placement that exists before reading, which may be replaced during
            // the read. Without this step the old placement would keep raising events on this
            // leaf.
            _toConceptPlacement.GeometryChanged -= new EventHandler( OnGeometryChanged );
            
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Hooks whichever placement exists after reading, so a placement that was read in also
            // gets the handler. This must follow the unhook in PreDeserialize, or the handler
            // would be attached twice.
            _toConceptPlacement.GeometryChanged += new EventHandler( OnGeometryChanged );

        }


        public override object Clone()
        {
            object clone = base.Clone();
            
            WorkBreakdownStructureLeafTaxon clonedGeom = clone as WorkBreakdownStructureLeafTaxon;
            if (null != clonedGeom)
            {
                // Runs after base.Clone, so that the copy's id object can react to the copy.
                clonedGeom._geomID.OnOwnerClone();
            }

            return clone;
        }

	#endregion

    }



}
