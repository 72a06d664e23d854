/*
 * Represents a work breakdown structure node that is itself a taxonomy of composite and leaf taxa.
 * It answers cost and mass-property queries in one of two ways: by summing over its own child
 * taxa, or by handing the query to a WorkBreakdownImpl helper along with the Concept of the tree's
 * root. The UseRollUp bit flags choose the path separately for each quantity. The helper also
 * stores the estimating expressions, and its PropertyChanged and PersistableStateChanged events
 * are re-raised as this object's own. The deserialization hooks detach and reattach those
 * forwarding handlers around the point where the helper may be replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
    public class WorkBreakdownStructure : ConceptTaxonomy<WorkBreakdownStructureCompositeTaxon, WorkBreakdownStructureLeafTaxon>, IWorkBreakdownStructure
    {
        #region	initialization methods
        /// <summary>
        /// Holds the estimating expressions and computes the values that are not rolled up.
        /// Deserialization can replace this instance, which is why the forwarding handlers are
        /// detached in PreDeserialize and attached again in PostDeserialize.
        /// </summary>
        protected WorkBreakdownImpl _wbsImpl;
        /// <summary>
        /// Bit flags tested as (UseRollUp &amp; flag) == flag. Each getter checks only its own
        /// flag, so cost, mass, center of mass and inertia can each be rolled up or not
        /// independently.
        /// </summary>
        protected WorkBreakdownStructureRollUpType _useRollUp;
        /// <summary>
        /// Creates the helper, wires its two events to this object's notifications, and starts with
        /// RollUpAll. A fresh structure therefore sums over its children for every quantity whose
        /// flag RollUpAll includes.
        /// </summary>
        public WorkBreakdownStructure() : base()
        {
            _wbsImpl = new WorkBreakdownImpl();
            _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
            _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
            _useRollUp = WorkBreakdownStructureRollUpType.RollUpAll;
        }
        /// <summary>
        /// Re-raises the helper's property change under the same property name, so bindings on this
        /// object see changes to expressions held in the helper.
        /// </summary>
        private void _wbsImpl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseNotifyPropertyChanged(e.PropertyName);
        }
        /// <summary>
        /// Forwards the helper's persistable-state change, so a change inside the helper counts as
        /// a change to this structure when saving.
        /// </summary>
        private void _wbsImpl_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        [Browsable(false)]
        public ITaxonomy AccountsTaxonomy
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        [Browsable(false)]
        public IEnumerable<IAccount> Accounts
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        #endregion	initialization methods

        #region IEnumerable<IWorkBreakdownStructureTaxon> Members

        /// <summary>
        /// Hides the base enumerator. Because foreach over this object binds to this non-generic
        /// method, each roll-up loop casts every child to IWorkBreakdownStructureTaxon, and an
        /// element of another type throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        new public System.Collections.IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }
        #endregion IEnumerable<IWorkBreakdownStructureTaxon> Members

        #region properties
        #region public properties
        /// <summary>
        /// The setter raises a persistable property change only when the value actually differs, so
        /// assigning the current flags does not mark the structure as modified.
        /// </summary>
        public WorkBreakdownStructureRollUpType UseRollUp
        {
            get
            {
                return _useRollUp;
            }
            set
            {
                if (_useRollUp != value)
                {
                    _useRollUp = value;
                    RaiseNotifyPersistablePropertyChanged("UseRollUp");
                }
            }
        }
        #region ExpressionsSupport

        /// <summary>
        /// None of the estimating-expression properties store anything locally; get and set pass
        /// straight to the helper. Listeners hear of a change only through the forwarded
        /// PropertyChanged event.
        /// </summary>
        [Category("Estimating Expressions")]
        public string MassEstimatingExpression
        {
            get
            {
                return _wbsImpl.MassEstimatingExpression;
            }
            set
            {
                _wbsImpl.MassEstimatingExpression = value;
            }
        }
        [Category("Estimating Expressions")]
        public string XCenterOfMassEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string YCenterOfMassEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string ZCenterOfMassEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IxxEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IyyEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IzzEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IxyEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IxzEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string IyzEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string MaterialCostEstimatingExpression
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
        [Category("Estimating Expressions")]
        public string LaborCostEstimatingExpression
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
        #endregion ExpressionsSupport
        #endregion public properties
        #region	Costing Support
        /// <summary>
        /// With RollUpCost set, this sums MaterialCost over the direct children, so a structure
        /// with no children yields 0.0. Otherwise the helper computes the cost from the root's
        /// Concept and this node.
        /// </summary>
        [Category("Cost")]
        [Unit(BaseDimension.Currency)]
        [TypeConverter(typeof(UnitConverter))]
        public double MaterialCost
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCost) ==
                    WorkBreakdownStructureRollUpType.RollUpCost)
                {
                    double materialCost = 0.0;
                    foreach (IWorkBreakdownStructureTaxon taxon in this)
                    {
                        materialCost += taxon.MaterialCost;
                    }
                    return materialCost;
                }
                else
                {
                    // On this path the tree's root must itself be a work breakdown structure,
                    // because the helper needs its Concept. A root of any other type makes the
                    // getter throw instead of returning a value.
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetMaterialCost(wbsRoot.Concept, this);
                }
            }
        }
        /// <summary>
        /// Uses the same two paths as MaterialCost and is keyed on the same RollUpCost flag, so
        /// both cost figures always come from the same source.
        /// </summary>
        [Category("Cost")]
        [Unit(BaseDimension.Currency)]
        [TypeConverter(typeof(UnitConverter))]
        public double LaborCost
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCost) ==
                    WorkBreakdownStructureRollUpType.RollUpCost)
                {
                    double laborCost = 0.0;
                    foreach (IWorkBreakdownStructureTaxon taxon in this)
                    {
                        laborCost += taxon.LaborCost;
                    }
                    return laborCost;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetLaborCost(wbsRoot.Concept, this);
                }
            }
        }
        #endregion	Costing Support
        #region MassPropertyInterface
        /// <summary>
        /// When RollUpMass is set, this sums the child masses. Otherwise it asks the helper,
        /// passing only the root's Concept; unlike the cost getters, it does not also pass this
        /// node.
        /// </summary>
        [Category("Mass Properties")]
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Mass
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpMass) ==
                    WorkBreakdownStructureRollUpType.RollUpMass)
                {
                    double mass = 0.0;
                    foreach (IWorkBreakdownStructureTaxon taxon in this)
                    {
                        mass += taxon.Mass;
                    }
                    return mass;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetMass(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// With RollUpCenterOfMass set, this returns the mass-weighted average of the children's
        /// centers. Example: masses 2 at (0,0,0) and 6 at (4,0,0) give a weighted sum of (24,0,0)
        /// and a total mass of 8, so the result is (3,0,0).
        /// </summary>
        [Category("Mass Properties")]
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal CenterOfMass
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpCenterOfMass) ==
                    WorkBreakdownStructureRollUpType.RollUpCenterOfMass)
                {
                    // Total mass is accumulated in this loop rather than read from Mass. The
                    // weights therefore match the child masses in the summed vector even when
                    // RollUpMass is not set.
                    double mass = 0.0;
                    Vector3DVal centerOfMass = new Vector3DVal();
                    foreach (IWorkBreakdownStructureTaxon taxon in this)
                    {
                        mass += taxon.Mass;
                        centerOfMass += new Vector3DVal(taxon.CenterOfMass) * taxon.Mass;
                    }
                    // If MathUtil.IsZero reports the total mass as zero, as with no children or
                    // only massless children, a default-constructed point is returned instead of
                    // dividing by that mass.
                    if (MathUtil.IsZero(mass))
                    {
                        return new Point3DVal();
                    }
                    else
                    {
                        return new Point3DVal(centerOfMass / mass);
                    }
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetCenterOfMass(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// When RollUpInertia is set, this getter returns 0.0 without visiting any children; only
        /// the other path asks the helper, passing the root's Concept. Iyy, Izz, Ixy, Ixz and Iyz
        /// follow the same pattern.
        /// </summary>
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixx
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                      WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIxx(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyy
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                       WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIyy(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Izz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                        WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIzz(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixy
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                         WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIxy(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Ixz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                         WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIxz(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        [Category("Mass Properties")]
        [Unit(DerivedDimension.MomentOfMass)]
        [TypeConverter(typeof(UnitConverter))]
        public double Iyz
        {
            get
            {
                if ((UseRollUp & WorkBreakdownStructureRollUpType.RollUpInertia) ==
                         WorkBreakdownStructureRollUpType.RollUpInertia)
                {
                    return 0.0;
                }
                else
                {
                    IWorkBreakdownStructure wbsRoot = Root as IWorkBreakdownStructure;
                    if (wbsRoot == null) throw new InvalidOperationException("Could not retrieve work breakdown structure root.");
                    return _wbsImpl.GetIyz(wbsRoot.Concept);
                }
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion MassPropertyInterface
        #endregion properties
        #region FenleLioPersistableInterface
        /// <summary>
        /// Detaches the forwarding handlers from the current helper before members are read,
        /// because DeserializeCompoundTypeMembers may replace it. Removing with a new delegate
        /// works because delegates compare equal by target and method.
        /// </summary>
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            if (_wbsImpl != null)
            {
                _wbsImpl.PersistableStateChanged -= new EventHandler(_wbsImpl_PersistableStateChanged);
                _wbsImpl.PropertyChanged -= new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
            }
        }
        /// <summary>
        /// Writes the roll-up flags under the key RollUpType, which DeserializeSimpleTypeMembers
        /// reads back.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("RollUpType", _useRollUp);
        }
        /// <summary>
        /// Writes the helper as a nested serializable instance under WBSImpl, so the estimating
        /// expressions are saved with it.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("WBSImpl", _wbsImpl);
        }
        /// <summary>
        /// If RollUpType is absent, the flags keep their current value, which is RollUpAll for a
        /// freshly constructed object. The field is written directly, so no property-change
        /// notification fires while loading.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            if (reader.ReadValue("RollUpType", out WorkBreakdownStructureRollUpType rollUpType))
            {
                _useRollUp = rollUpType;
            }
        }
        /// <summary>
        /// Replaces the helper only when an instance was read. The as-cast leaves the field null if
        /// the instance read is not a WorkBreakdownImpl.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            if (reader.ReadAndCreateInstance("WBSImpl", out IFenleLioSerializable wbsImpl))
            {
                _wbsImpl = wbsImpl as WorkBreakdownImpl;
            }
        }
        /// <summary>
        /// Reattaches the forwarding handlers to whichever helper is now held: the newly read one,
        /// or the original from the constructor if none was read. This restores the single
        /// subscription dropped in PreDeserialize.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            if (_wbsImpl != null)
            {
                _wbsImpl.PersistableStateChanged += new EventHandler(_wbsImpl_PersistableStateChanged);
                _wbsImpl.PropertyChanged += new PropertyChangedEventHandler(_wbsImpl_PropertyChanged);
            }
        }
        #endregion FenleLioPersistableInterface
    }
}
