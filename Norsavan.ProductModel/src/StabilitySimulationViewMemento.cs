using System;

using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>Implementation of the view memento for a stability simulation.</summary>
    /// <remarks>A stability simulation is "stateless" in that it does not model the behavior of the body over time. Instead every result is a response to 
    /// some combination of inputs. In particular, such a simulation models <b>a body at equilibrium</b> with some
    /// set of forces acting on it. This class holds the data to define equilibrium for a particular body, namely the
    /// concept for the body itself and the models for the forces acting on it.</remarks>
    public class StabilitySimulationViewMemento
        : AttributedPersistableBase, ISimulationViewMemento
    {
        #region --- Constructors (public) ---
        public StabilitySimulationViewMemento()
        {
            // The owning view is left unset here so the one-time setter on OwningView can accept
            // it later.
            _owningView = null;
            _bodyConceptMoniker = new LateBoundMoniker<IConcept>();
            _forceModelConfiguration = new ForceModelConfiguration();

            // Load default behaviors.
            _forceModelConfiguration.AddForceModel("Weight Force Model", "Norsavan.ProductModel.WeightForceModel, Norsavan.ProductModel", null, true);
            _forceModelConfiguration.AddForceModel("Hydrostatics Force Model", "Norsavan.ProductModel.HydrostaticForceModel, Norsavan.ProductModel", null, true);
            
            // Subscribing last means the default force models added above do not raise change
            // notifications while the memento is being built.
            SubscribeEvents();
        }

        /// <summary>
        /// Forwards change notifications from the force model configuration and the body moniker so
        /// that edits to either mark this memento as changed.
        /// </summary>
        protected void SubscribeEvents()
        {
            if (_forceModelConfiguration != null)
            {
                _forceModelConfiguration.PersistableStateChanged += OnPersistableStateChanged;
            }
            if (_bodyConceptMoniker != null)
            {
                _bodyConceptMoniker.PersistableStateChanged += OnPersistableStateChanged;
            }
        }

        /// <summary>
        /// Must run before either field is replaced, or the old instance keeps a handler on this
        /// memento and its changes would still be forwarded.
        /// </summary>
        protected void UnsubscribeEvents()
        {
            if (_forceModelConfiguration != null)
            {
                _forceModelConfiguration.PersistableStateChanged -= OnPersistableStateChanged;
            }
            if (_bodyConceptMoniker != null)
            {
                _bodyConceptMoniker.PersistableStateChanged -= OnPersistableStateChanged;
            }
        }

        protected void OnPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>Construct with a <see cref="IConcept">body concept</see>.</summary>
        /// <param name="bodyConcept"><see cref="IConcept">Concept</see> for simulation.</param>
        /// <exception cref="ArgumentException">Concept must represent a single body</exception>
        public StabilitySimulationViewMemento(IConcept bodyConcept)
        {
            _owningView = null;
            // Only a concept that represents a single body can be studied; a null concept fails
            // here with a null reference rather than ArgumentException.
            if (!bodyConcept.IsBody)
            {
                throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Concept must represent a single body"));
            }

            _bodyConceptMoniker = new LateBoundMoniker<IConcept>(bodyConcept);
            _forceModelConfiguration = new ForceModelConfiguration();

            // Load default behaviors.
            _forceModelConfiguration.AddForceModel("Weight Force Model", "Norsavan.ProductModel.WeightForceModel, Norsavan.ProductModel", null, true);
            _forceModelConfiguration.AddForceModel("Hydrostatics Force Model", "Norsavan.ProductModel.HydrostaticForceModel, Norsavan.ProductModel", null, true);
            
            // As in the default constructor, subscribe only after the defaults are in place.
            SubscribeEvents();
        }
        #endregion

        #region ISimulationViewMemento Members
        /// <summary>Gets the concept associated with this view.</summary>
        /// <remarks> This may be <b>null</b>. If the simulation cannot run without a concept reference, client code that
        /// is setting this object up can provide a guarantee.</remarks>
        /// <value>If bound, the underlying IConcept; otherwise null.</value>
        [System.ComponentModel.Browsable(false)]
        public virtual IConcept BodyConcept => _bodyConceptMoniker.Data;

        /// <summary>Gets the currently selected force models for this simulation.</summary>
        public virtual ForceModelConfiguration ForceModelConfiguration => _forceModelConfiguration;

        /// <summary>Gets the view that contains this memento.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual ISimulationView OwningView
        {
            get
            {
                return _owningView;
            }
            set
            {
                // The first non-null assignment wins and later assignments are silently ignored;
                // assigning null leaves the view unset, so a later call can still set it.
                if (_owningView == null)
                {
                    _owningView = value;    // One time only.
                }
            }
        }
        #endregion

        #region FenleLioBase<T> Members
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            // Detaches from the current moniker and configuration because deserialization may
            // replace both fields.
            UnsubscribeEvents();
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Reattaches to whatever instances deserialization left in the fields, which may be
            // new ones.
            SubscribeEvents();
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        
            // If an entry is absent, the field keeps the instance made by the constructor,
            // including the default weight and hydrostatics models.
            if (reader.ReadAndCreateInstance<LateBoundMoniker<IConcept>>("BodyConceptMoniker", out IFenleLioSerializable inst))
            {
                _bodyConceptMoniker = inst as LateBoundMoniker<IConcept>;
            }

            if (reader.ReadAndCreateInstance<ForceModelConfiguration>("ForceModelConfiguration", out IFenleLioSerializable inst2))
            {
                _forceModelConfiguration = inst2 as ForceModelConfiguration;
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // The entry names must match those read in DeserializeCompoundTypeMembers, or saved
            // projects will not reload these members.
            writer.WriteSerializableInstance("BodyConceptMoniker", _bodyConceptMoniker);
            writer.WriteSerializableInstance("ForceModelConfiguration", _forceModelConfiguration);
        }

        #endregion

        #region --- Data members ---
        protected ForceModelConfiguration _forceModelConfiguration;
        protected LateBoundMoniker<IConcept> _bodyConceptMoniker;
        /// <summary>
        /// The owning view is excluded from automatic initialization and is not written out, so
        /// after reload it stays unset until a view claims it.
        /// </summary>
        [NoAutoInitialize]
        protected ISimulationView _owningView;
        #endregion
    }
}
