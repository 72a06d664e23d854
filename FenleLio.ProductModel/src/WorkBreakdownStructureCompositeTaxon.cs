using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Group node of the work breakdown structure. Each value either adds up the children or
    /// evaluates this node's own expressions, depending on the UseRollUp flags.
    /// </summary>
    public class WorkBreakdownStructureCompositeTaxon
        : CompositeTaxon,
          IWorkBreakdownStructureTaxonomy
    {
        /// <summary>
        /// Holds the estimating expressions and evaluates them. Its events are re-raised as this
        /// node's own events, so it must be subscribed whenever it is replaced.
        /// </summary>
        protected WorkBreakdownImpl _wbsImpl = null;
        /// <summary>
        /// Bit flags. Each rolled-up quantity is tested on its own, so a node can roll up mass
        /// while it evaluates cost from its expressions.
        /// </summary>
        protected WorkBreakdownStructureRollUpType _useRollUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkBreakdownStructureCompositeTaxon"/> class.
        /// </summary>
        public WorkBreakdownStructureCompositeTaxon()
            : base()
        {
            // Both constructors must wire the same two handlers. Without them, editing an
            // expression would not mark this node as changed and would not refresh bound views.
            _wbsImpl = new WorkBreakdownImpl();
            _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
            _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);

            // With no flags set, every value comes from this node's expressions.
            _useRollUp = WorkBreakdownStructureRollUpType.RollUpNone;
        }

        /// <summary>
        /// Same setup as the default constructor, plus the name and restriction passed to the base.
        /// </summary>
        public WorkBreakdownStructureCompositeTaxon(string name, IRestriction restriction )
            : base( name, restriction )
        {
            _wbsImpl = new WorkBreakdownImpl();
            _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
            _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);

            _useRollUp = WorkBreakdownStructureRollUpType.RollUpNone;
        }

        #region IConceptContainable Members

        [Browsable(false)]
        public IConcept Concept
        {
            get
            {
                // Root must implement IConceptContainable; any other root makes this cast throw.
                return ((IConceptContainable)Root).Concept;
            }
        }

        #endregion

        void _wbsImpl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the property name unchanged, so listeners see expression edits as changes
            // to this node.
            RaiseNotifyPropertyChanged(e.PropertyName);
        }

        void _wbsImpl_PersistableStateChanged(object sender, EventArgs e)
        {
            // Makes an expression edit count as a persistable change of this node.
            RaiseNotifyPersistableStateChanged();
        }
        
        public WorkBreakdownStructureRollUpType UseRollUp
        {
            get 
            { 
                return _useRollUp; 
            }  
            set
            {
                // Raises only on a real change, so setting the same value again does not mark the
                // node as modified.
                if ( _useRollUp != value )
                {
                    _useRollUp = value;
                    RaiseNotifyPersistablePropertyChanged( "UseRollUp" );
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the mass estimating expression.
        /// </summary>
        /// <value>The mass estimating expression.</value>
        [Category( "Estimating Expressions" )]
        public String MassEstimatingExpression
        {
            get
            {
                // The value is stored in _wbsImpl. Its change events reach listeners through the
                // handlers hooked in the constructor.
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
        [Category( "Estimating Expressions" )]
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
        [Category( "Estimating Expressions" )]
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
                // Tested with a mask, not equality. For example, RollUpMass | RollUpCost still
                // rolls up cost.
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCost)== WorkBreakdownStructureRollUpType.RollUpCost)
                {
                    double cost = 0;
                    // Only direct children are visited. Each child applies its own flags, so the
                    // sum recurses as far as rolled-up nodes go. With no children the result is 0.
                    foreach ( IWorkBreakdownStructureTaxon childTaxon in this)
                    {
                        cost += childTaxon.MaterialCost;
                    }
                    return cost;
                }
                else if ( this.Root is IWorkBreakdownStructure )
                {
                    // Cost evaluation also gets this node, while the mass and inertia calls get
                    // only the concept.
                    return _wbsImpl.GetMaterialCost((this.Root as IWorkBreakdownStructure).Concept, this );
                }
            
                // Reached only when cost is not rolled up and Root is not an
                // IWorkBreakdownStructure.
                throw new InvalidOperationException( "Could not retrieve work breakdown structure root.");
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
                // Uses the same RollUpCost flag as MaterialCost, so both costs always switch
                // together.
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCost) == WorkBreakdownStructureRollUpType.RollUpCost)
                {
                    double cost = 0;
                    foreach (IWorkBreakdownStructureTaxon childTaxon in this)
                    {
                        cost += childTaxon.LaborCost;
                    }
                    return cost;
                }
                else if (this.Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetLaborCost((this.Root as IWorkBreakdownStructure).Concept, this);
                }

                throw new System.InvalidOperationException("Could not retrieve work breakdown structure root.");
            }

        }
        
        /// <summary>
        /// Gets or sets the mass.
        /// </summary>
        /// <value>The mass.</value>
        [Unit( BaseDimension.Mass )]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category( "Mass Properties" )]       
        public double Mass
        {
            get
            {
                // A sum over direct children, as for cost. With no children the result is 0.
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpMass) == WorkBreakdownStructureRollUpType.RollUpMass)
                {
                    double mass = 0;
                    foreach ( IWorkBreakdownStructureTaxon childTaxon in this)
                    {
                        mass += childTaxon.Mass;
                    }
                    return mass;
                }
                else if ( Root is IWorkBreakdownStructure )
                {
                    // Evaluates the mass expression against the concept owned by the structure
                    // root.
                    return _wbsImpl.GetMass( (Root as IWorkBreakdownStructure).Concept );
                }

                throw new InvalidOperationException( "Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// Gets or sets the center of mass.
        /// </summary>
        /// <value>The center of mass.</value>
        [Unit( BaseDimension.Length )]
        [TypeConverterAttribute(typeof(FenleLio.Geometry.Point3dConverter))]
        [Category( "Mass Properties" )]       
        public Point3DVal CenterOfMass
        {
            get
            {
                // Mass-weighted mean of the children's centres. For example, mass 2 at (0,0,0) and
                // mass 6 at (4,0,0) give a moment of (24,0,0) over a mass of 8, so (3,0,0). Each
                // child's Mass follows that child's own flags, whatever this node's RollUpMass is.
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCenterOfMass) == WorkBreakdownStructureRollUpType.RollUpCenterOfMass )
                {
                    double mass = 0;
                    Vector3DVal moment = new Vector3DVal();
                    
                    foreach ( IWorkBreakdownStructureTaxon childTaxon in this)
                    {
                        mass += childTaxon.Mass;
                        moment += new Vector3DVal(childTaxon.CenterOfMass ) * childTaxon.Mass;
                    }
                    
                    // A total mass of zero, including masses that cancel out, returns the origin
                    // instead of dividing by zero.
                    if ( !MathUtil.IsZero( mass ) )
                    {
                        return new Point3DVal(moment / mass);
                    }
                    else
                    {
                        return new Point3DVal();
                    }


                }
                else if ( this.Root is IWorkBreakdownStructure )
                {
                    // Evaluates the three centre-of-mass expressions against the concept.
                    return _wbsImpl.GetCenterOfMass( (this.Root as IWorkBreakdownStructure).Concept );
                }

                throw new InvalidOperationException( "Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Gets or sets the moment of inertia about the x axis.
        /// </summary>
        /// <value>The moment of inertia about the x axis.</value>
        [Unit( DerivedDimension.MomentOfInertia )]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category( "Mass Properties" )]       
        public double Ixx
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if ( Root is IWorkBreakdownStructure )
                {
                    // Inertia values come from the expressions, evaluated against the concept of
                    // the structure root.
                    return _wbsImpl.GetIxx( (Root as IWorkBreakdownStructure).Concept );
                }

                throw new InvalidOperationException( "Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// Gets or sets the moment of inertia about the y axis.
        /// </summary>
        /// <value>The moment of inertia about the y axis.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Iyy
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if (Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetIyy((Root as IWorkBreakdownStructure).Concept);
                }

                throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets or sets the moment of inertia about the z axis.
        /// </summary>
        /// <value>The moment of inertia about the z axis.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Izz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if (Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetIzz((Root as IWorkBreakdownStructure).Concept);
                }

                throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets or sets the product of inertia above the xy plane.
        /// </summary>
        /// <value>The product of inertia above the xy plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Ixy
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if (Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetIxy((Root as IWorkBreakdownStructure).Concept);
                }

                throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets or sets the product of inertia above the xz plane.
        /// </summary>
        /// <value>The product of inertia above the xz plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Ixz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if (Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetIxz((Root as IWorkBreakdownStructure).Concept);
                }

                throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets or sets the product of inertia above the yz plane.
        /// </summary>
        /// <value>The product of inertia above the yz plane.</value>
        [Unit(DerivedDimension.MomentOfInertia)]
        [TypeConverterAttribute(typeof(FenleLio.Framework.UnitConverter))]
        [Category("Mass Properties")]
        public double Iyz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) == WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0;

                }
                else if (Root is IWorkBreakdownStructure)
                {
                    return _wbsImpl.GetIyz((Root as IWorkBreakdownStructure).Concept);
                }

                throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #region ITaxonomy Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
        public new System.Collections.IEnumerator GetEnumerator()
        {
            // Hides the base member with the same result. foreach over this yields the child taxa
            // that the roll-ups sum.
            return base.GetEnumerator();
        }

        #endregion


        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Stored under the key "RollUpType", not the property name. The reader below must use
            // the same key.
            writer.WriteValue( "RollUpType" , _useRollUp );
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The key "WBSImpl" must match the one in DeserializeCompoundTypeMembers.
            writer.WriteSerializableInstance("WBSImpl", _wbsImpl);
        }
        
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            WorkBreakdownStructureRollUpType rollupType;
            // When the key is absent, the value set by the constructor stays, which is RollUpNone.
            if ( reader.ReadValue<WorkBreakdownStructureRollUpType>( "RollUpType", out rollupType ) )
            {
                _useRollUp = rollupType;
            }
        }


        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // The base members are read before the node's own members.
            base.DeserializeCompoundTypeMembers(reader);

            // If the read fails, the instance made by the constructor stays, together with its
            // handlers.
            IFenleLioSerializable serializable;

            // This can fail to read in previous implementations.
            if ( reader.ReadAndCreateInstance("WBSImpl", out serializable ) )
            {
                // Have to undo the event handler first
                if (_wbsImpl != null)
                {
                    // Detaching from the old instance keeps it from raising change events on this
                    // node after it has been replaced.
                    _wbsImpl.PersistableStateChanged -= new EventHandler(_wbsImpl_PersistableStateChanged);
                    _wbsImpl.PropertyChanged -= new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
                }
                // This cast is not always type safe, even though this should be the only class to create
                // instances of _wbsImpl, there's no guarantee this has all been written correctly.
                _wbsImpl = serializable as WorkBreakdownImpl;
                // The new instance is hooked up the same way the constructors do it.
                _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
                _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
            }

        }
    }
}
