using System;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// CrossFlowSectionBase is the base class for certain implementations of the
    /// ICrossFlowSection interface.
    /// </summary>
    public class CrossFlowSectionBase : ReferenceableBase, ICrossFlowSection
    {
        #region Protected Members
        /// <summary>
        /// Guid of the section this strip applies to.
        /// </summary>
        private Guid _sectionGuid;
        /// <summary>
        /// Scalar tuning coefficients for the section.  These values should be 
        /// overwritten only by a simulator visualization override.
        /// </summary>
        private Vector3d _forceTune;
        /// <summary>
        /// Tuning values start at the identity (1, 1, 1) and should stay there unless an override
        /// is deliberately applied.
        /// </summary>
        private Vector3d _momentTune;
        /// <summary>
        /// Extents of tensor collection variables.
        /// </summary>
        [NoAutoInitialize]
        protected Extent1d[] _stateExtents;
        #endregion

        #region Constructor(s)

        protected CrossFlowSectionBase()
            : base()
        {
            // Both tuning vectors start at the identity so that, by default, they leave forces and
            // moments unscaled.
            _forceTune = new Vector3d(1.0, 1.0, 1.0);
            _momentTune = new Vector3d(1.0, 1.0, 1.0);

            // Changes to either tuning vector are forwarded as a change of this section.
            _forceTune.PersistableStateChanged += new EventHandler(_forceTune_PersistableStateChanged);
            _momentTune.PersistableStateChanged += new EventHandler(_momentTune_PersistableStateChanged);

            // ClampState walks all four extents, so the state passed to it must support indices 0
            // to 3. An extent that no derived class fills stays a fresh Extent1d.
            _stateExtents = new Extent1d[4];

            for (int i = 0; i < _stateExtents.Length; i++)
            {
                _stateExtents[i] = new Extent1d();
            }
        }

        #endregion

        #region Protected Functions
        /// <summary>
        /// Clamps a state vector to appropriate range of evaluation mappings.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected CrossFlowSectionState ClampState(CrossFlowSectionState state)
        {
            // A new state is returned, so the caller's state is left unchanged.
            CrossFlowSectionState retVal = new CrossFlowSectionState();

            for (int i = 0; i < _stateExtents.Length; i++)
            {
                // Each component is bounded by the extent at the same index; derived classes must
                // fill the extents in the state's component order.
                retVal[i] = _stateExtents[i].ClampValue(state[i]);
            }

            return retVal;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Evaluation of non-dimensional crawl coefficient given some state.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual double EvaluateCz(CrossFlowSectionState state)
        {
            // Default for sections without tabled data: no crawl contribution.
            return 0;
        }
        public virtual double EvaluateCd(CrossFlowSectionState state)
        {
            // Default for sections without tabled data: no drag.
            return 0;
        }
        public virtual double EvaluateCk(CrossFlowSectionState state)
        {
            // Default for sections without tabled data: a moment coefficient of one half.
            return 0.5;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The guid of the section this object has cross-flow coefficients for.
        /// </summary>
        public Guid SectionGuid
        {
            get
            {
                return _sectionGuid;
            }
            set
            {
                // Rebuilding from the byte array stores an equal Guid value.
                _sectionGuid = new Guid(value.ToByteArray());
            }
        }
        /// <summary>
        /// Tuning coefficients for section lift force.  These coefficents should
        /// in general be set to the identity unless there is good reason for a force
        /// offset, e.g. from a visualization.
        /// </summary>
        public Vector3d ForceTuningCoefficients
        {
            get
            {
                return _forceTune;
            }
        }
        /// <summary>
        /// Tuning coefficients for section moment.  These coefficents should
        /// in general be set to the identity unless there is good reason for a moment
        /// offset, e.g. from a visualization.
        /// </summary>
        public Vector3d MomentTuningCoefficients
        {
            get
            {
                return _momentTune;
            }
        }
        #endregion

        #region Serialization Stuff
        /// <summary>
        /// Deserialization replaced the tuning vectors, so their handlers must be attached again.
        /// The extents are reset here and must be recomputed by derived classes after this call.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();

            _forceTune.PersistableStateChanged += _forceTune_PersistableStateChanged;
            _momentTune.PersistableStateChanged += _momentTune_PersistableStateChanged;

            _stateExtents = new Extent1d[4];

            for (int i = 0; i < _stateExtents.Length; i++)
            {
                _stateExtents[i] = new Extent1d();
            }
        }
        /// <summary>
        /// Moment tuning coefficient changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _momentTune_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Force tuning coefficient changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _forceTune_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Implementation of SerializeSimpleTypeMembers that adds CrossFlowSection members
        /// to a serialized output.
        /// </summary>
        /// <param name="writer">The writer for this instance</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            //  Satisfies obligation to call base implementation
            base.SerializeSimpleTypeMembers(writer);

            // The key written here must match the one read in DeserializeSimpleTypeMembers.
            writer.WriteValue("SectionGuid", _sectionGuid);
        }
        /// <summary>
        /// Implementation of SerializeCompoundTypeMembers that adds CrossFlowSection members
        /// to a serialized output.
        /// </summary>
        /// <param name="writer">The writer for this instance</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            //  Satisfies obligation to call base implementation
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("ForceTune", _forceTune);
            writer.WriteSerializableInstance("MomentTune", _momentTune);
        }
        /// <summary>
        /// Implementation of DeserializeSimpleTypeMembers that adds CrossFlowSection members
        /// from a serialized input.
        /// </summary>
        /// <param name="reader">The reader for this instance</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            //  Satisfies obligation to call base implementation
            base.DeserializeSimpleTypeMembers(reader);

            // If the value is absent from the stream, the current guid is kept.
            reader.ReadValue("SectionGuid", ref _sectionGuid);
        }

        /// <summary>
        /// Implementation of DeserializeCompoundTypeMembers that adds CrossFlowSection members
        /// from a serialized input.
        /// </summary>
        /// <param name="reader">The reader for this instance</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            //  Satisfies obligation to call base implementation
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable serializableTemp;

            if (reader.ReadAndCreateInstance("ForceTune", out serializableTemp))
            {
                // The "as" cast yields null if the stored instance is not a Vector3d.
                _forceTune = serializableTemp as Vector3d;
            }

            if (reader.ReadAndCreateInstance("MomentTune", out serializableTemp))
            {
                _momentTune = serializableTemp as Vector3d;
            }
        }
        #endregion
    }
}
