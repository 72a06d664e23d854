namespace Norsavan.ProductModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Troschuetz.Random.Generators;
    using FenleLio.Framework;
    using FenleLio.Framework.Business;
    using FenleLio.ProductModel;
    using FenleLio.Math;
    using FenleLio.Framework.Utilities;

    /// <summary>
    /// This resistance model is either a user-defined value, or some resistance curve (e.g. ITTC).
    /// </summary>
    public abstract class ResistanceModel : EntityBase, IResistanceModel
    {
        /// <summary>
        /// Order of insertion is kept, and the same component may appear more than once because Add
        /// does not check for duplicates.
        /// </summary>
        private List<IDragComponent> _dragComponents;

        /// <summary>
        /// Default constructor, starting with an empty list of drag components
        /// </summary>
        public ResistanceModel()
        {
            // Starts empty, so a new model has no drag components until Add or AddRange is called.
            _dragComponents = new List<IDragComponent>();
        }

        /// <summary>
        /// Get resistance components at a specific ship speed
        /// </summary>
        /// <returns>Dictionary of resistance components</returns>
        public virtual IDictionary<string, double> ComputeResistance(double speed)
        {
            // Every overload here throws unless a subclass overrides it; the base offers no
            // default computation.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get resistance components at a specific ship speed and instantanious wettted surface
        /// for total resistance calculation
        /// </summary>
        /// <returns>Dictionary of resistance components</returns>
        public virtual IDictionary<string, double> ComputeResistance(double speed, double instantWettedSurface)
        {
            // Throws unless overridden.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subclasses override this overload; the base throws.
        /// </summary>
        public virtual IDictionary<string, double> ComputeResistance(double speed, FluidProperties fluid)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Get resistance components at a specific ship speed and instantanious wettted surface
        /// for total resistance calculation
        /// </summary>
        /// <returns>Dictionary of resistance components</returns>
        public virtual IDictionary<string, double> ComputeResistance(double speed, 
                                                                     double instantWettedSurface, 
                                                                     FluidProperties fluid, 
                                                                     Boolean extrapolateLinear = false, IDynamicState state = null)
        {
            // Throws unless overridden; extrapolateLinear and state are passed through for models
            // that handle out-of-range speeds.
            throw new NotImplementedException();
        }

        /* ********* PROPERTIES/METHODS ********* */
        /// <summary>
        /// Returns list of child components which describe resistance components, e.g. SHIPFLOW, CK releated
        /// drag components, residury, margin, etc. Note that these components are accessed based on the
        /// drag component name.
        /// </summary>
        /// <returns>Component list</returns>
        [TypeConverter(typeof(ResistanceComponentsConverter))]
        public List<IDragComponent> DragComponents
        {
            // Returns the live list, not a copy, so changes made through it do not raise the
            // state-changed notification.
            get { return _dragComponents; }
        }


        /// <summary>
        /// Add existing drag component to list
        /// </summary>
        public virtual void Add(IDragComponent dragComponent)
        {
            // No duplicate or null check; the item is appended as given.
            _dragComponents.Add(dragComponent);
            // Raised after the change so listeners see the new list and the model is marked for
            // saving.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Specify existing list of drag components to use
        /// </summary>
        public virtual void AddRange(List<IDragComponent> dragComponents)
        {
            // Replaces rather than appends: the old contents are cleared first. Passing this
            // model's own list would empty it before copying.
            _dragComponents.Clear();
            _dragComponents.AddRange(dragComponents);
            // One notification for the whole replacement.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Clear list of drag components
        /// </summary>
        public void Clear()
        {
            // Raises the notification even when the list was already empty.
            _dragComponents.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Remove given drag component from list of components
        /// </summary>
        public void Remove(IDragComponent dragComponent)
        {
            // Checked first so that no notification is raised when nothing is removed.
            if (_dragComponents.Contains(dragComponent))
            {
                // Only the first matching occurrence is removed if the component was added twice.
                _dragComponents.Remove(dragComponent);
                RaiseNotifyPersistableStateChanged();
            }
        }

        #region Serialization

        /// <summary>
        /// This member function recreates this Complex's value members
        /// from the saved representation.
        /// </summary>
        /// <param name="reader">
        /// An object implementing the IFenleLioSimpleTypeReader interface,
        /// which holds the fields for this object (as SerializationEntry objects)
        /// somewhere.
        /// </param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // No simple members of its own.
            base.DeserializeSimpleTypeMembers(reader);
        }

        /// <summary>
        /// This member function recreates this Complex's complex type members
        /// from the saved representation.
        /// </summary>
        /// <param name="reader">
        /// An object implementing the IFenleLioCompoundTypeReader interface,
        /// which holds the fields for this object (as IPersistable objects)
        /// somewhere.
        /// </param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Base members are read first, matching the order they are written.
            base.DeserializeCompoundTypeMembers(reader);

            // Read into a temporary list so that a failed read leaves the existing components
            // untouched.
            IList<IDragComponent> dragComponents = new List<IDragComponent>();
            // Only on a successful read is the current list replaced; no state-changed
            // notification is raised while loading.
            if (SerializationHelper.ReadGenericCollection(reader, "Components", dragComponents))
            {
                _dragComponents.Clear();
                _dragComponents.AddRange(dragComponents);
            }
        }


        /// <summary>
        /// This member function saves the value type members of this object
        /// to the given object
        /// </summary>
        /// <param name="writer">
        /// An object implementing the IFenleLioSimpleTypeWriter interface,
        /// to which the simple type fields for this object will be saved as SerializationEntry objects.
        /// </param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // No simple members of its own.
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <summary>
        /// This member function saves the complex type members of this object
        /// to the given object
        /// </summary>
        /// <param name="writer">
        /// An object implementing the IFenleLioCompoundTypeWriter interface,
        /// to which the compound type fields for this object will be saved as IPersistable objects.
        /// </param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer) 
        {
            // Base members first, in the same order as loading.
            base.SerializeCompoundTypeMembers(writer);

            // Saved under "Components"; this name must match the one used when loading.
            SerializationHelper.WriteGenericCollection(writer, "Components", _dragComponents);
        }

        #endregion // Serialization    
    }
}
