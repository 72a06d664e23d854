using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Encapsulates gravitational field environment settings.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GravitationalFieldEnvironment : EntityBase, IGravitationalFieldEnvironment
    {
        Gravity _gravityNominal;

        /// <summary>
        /// @date 4/8/2013 - removed GravityReference
        /// </summary>
        public GravitationalFieldEnvironment()
        {
            // The handler is attached to the nominal gravity so its persistable changes mark this
            // entity dirty.
            _gravityNominal = new Gravity();
            _gravityNominal.PersistableStateChanged += this.GravitationalFieldPersistableStateChanged;
        }

        private void GravitationalFieldPersistableStateChanged(object sender, EventArgs e)
        {
            MarkDirty();
        }        

        /// <summary>
        /// @date 4/8/2013 - gravity environment now contains gravity data object.
        /// </summary>
        public GravitationalFieldEnvironment(double referenceConstant, double referenceRadius)
        {
            _gravityNominal = new Gravity(referenceConstant,referenceRadius);
            _gravityNominal.PersistableStateChanged += this.GravitationalFieldPersistableStateChanged;
        }

        /// <summary>
        /// @date 7/12/2012 Created
        /// </summary>
        public GravitationalFieldEnvironment(Gravity gravityNominal)
        {
            if (gravityNominal is null)
            {
                throw new ArgumentNullException(ExceptionStringHelper.FormatExceptionString(this,"Nominal gravity cannot be null."));
            }
            // Stores a copy, so later changes to the caller's instance do not reach this
            // environment.
            _gravityNominal = new Gravity(gravityNominal);
            _gravityNominal.PersistableStateChanged += this.GravitationalFieldPersistableStateChanged;
        }

        /// <summary>
        /// The list descriptor for per-position vertical gravity values. The Guid identifies the
        /// state variable, so changing it breaks lookup.
        /// </summary>
        public static readonly IStateVariableDescriptor GravityDescriptor = new StateVariableListDescriptor(
            new Guid("{EFE9330A-2D7C-4fdf-B44E-B4D30DE1A0ED}"), 
            "Gravity Z", 
            null, 
            new UnitAttribute(DerivedDimension.None), 
            null);
        
        /// <summary>
        /// Vertical force per unit mass exerted by the environment.
        /// </summary>
        [FenleLio.Framework.DisplayName("Gravity")]
        [Category("Environment Parameters")]
        [Description("Gravity used in this environment.")]
        [PropertyOrder(21)]
        public Gravity Gravity
        {
            get
            {
                return _gravityNominal;
            }

            set
            {
                // Assignment is ignored when the entity is not mutable. The new instance is
                // subscribed to PersistableStateChanged, so its own changes mark this entity dirty.
                if (_mutability.IsMutable)
                {
                    if (_gravityNominal != null)
                    {
                        _gravityNominal.PersistableStateChanged -= this.GravitationalFieldPersistableStateChanged;
                    }
                    _gravityNominal = value;
                    if (_gravityNominal != null)
                    {
                        _gravityNominal.PersistableStateChanged += this.GravitationalFieldPersistableStateChanged;
                    }
                    RaiseNotifyPersistablePropertyChanged("Gravity");
                }
            }
        }

        /// <summary>
        /// Allow this environment to compute values that depend on other environments.
        /// </summary>
        /// <param name="environments">The complete collection of environments being used in this mission.</param>
        public bool Initialize(IEnumerable<IEnvironment> environments)
        {
            // Gravity does not depend on other environments.
            return true;
        }

        /// <summary>
        /// Return the corrected gravity value (dependent on the position).
        /// </summary>
        public Vector3DVal EvaluateCorrectedGravity(Point3DVal position)
        {
            return _gravityNominal.CorrectedGravity(position);
        }

        /// <summary>
        /// Evaluate the environment given a state entity.
        /// </summary>
        public bool Evaluate(IEnvironmentState state)
        {
            // Gravity varies according to position.
            List<double> gravity = new List<double>();
            foreach (var position in state.Where) 
            {
                // Only the Z component is stored, one entry per position in state.Where, in the
                // same order.
                gravity.Add(this.EvaluateCorrectedGravity(position.Value).Z);
            }

            IVariable var = state.FindVariable(GravityDescriptor, false);
            if (var is null)
            {
                // When the variable is missing, a clone is named after the position list and
                // created; passing true to FindVariable requests creation.
                StateVariableListDescriptor shallowDescriptor = (StateVariableListDescriptor)GravityDescriptor.Clone();
                shallowDescriptor.ItemNames = state.WhereListDescriptor.ItemNames;
                var = state.FindVariable(shallowDescriptor, true);
            }

            var.Value = gravity;

            return true;
        }

        #region Serialization
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable gravity;
            if (reader.ReadAndCreateInstance("GravityNominal", out gravity))
            {
                // The deserialized instance replaces the one subscribed in the constructor, and it
                // is subscribed itself.
                if (_gravityNominal != null)
                {
                    _gravityNominal.PersistableStateChanged -= this.GravitationalFieldPersistableStateChanged;
                }
                _gravityNominal = (Gravity)gravity;
                if (_gravityNominal != null)
                {
                    _gravityNominal.PersistableStateChanged += this.GravitationalFieldPersistableStateChanged;
                }
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("GravityNominal", _gravityNominal);            
        }
        #endregion Serialization        
    }
}
