using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This environment describes a disturbance applicable to a set of rigid bodies.
    /// </summary>
    /// <remarks>
    /// This is a placeholder class for such as a wind or stream field.
    /// </remarks>
    public class DisturbanceEnvironment : EntityBase, IEnvironment
    {
        int _nBodies;
        [NoAutoInitialize]
        IList<IEnvironment> _environments;
        [NoAutoInitialize]
        IList<IRigidBody> _bodies;

        public DisturbanceEnvironment()
        {
            // One expected body is the default when no count is given.
            _nBodies = 1;
            _environments = new List<IEnvironment>();
            _bodies = new List<IRigidBody>();
        }

        ///<summabstract>
        ///The number of bodies that is expected to be under the influence of this this disturbance.
        ///</summabstract>
        public DisturbanceEnvironment(int expectedBodies)
        {
            // The count is stored as given, without checks, and is not tied to how many bodies are
            // actually registered.
            _nBodies = expectedBodies;
            _environments = new List<IEnvironment>();
            _bodies = new List<IRigidBody>();
        }

        ///<summabstract>
        /// The number of bodies that is expected to be under the influence of this this disturbance
        ///</summabstract>
        public int ExpectedBodiesCount
        {
            get { return _nBodies; }
        }

        ///<summabstract>
        ///Registered bodies under the influence of this environment.
        ///</summabstract>
        public IList<IRigidBody> Bodies
        {
            get { return _bodies; }
        }

        /// <summabstract>
        /// Add a dependent body.
        /// </summabstract>
        public bool AddBody(IRigidBody body)
        {
            // Duplicates are rejected. False means the body was already present.
            if (!_bodies.Contains(body))
            {
                _bodies.Add(body);
                return true;
            }

            return false;
        }

        #region IEnvironment Members

        /// <inheritdoc/>
        public bool Initialize(IEnumerable<IEnvironment> environments)
        {
            // Replaces the previous environment list entirely. An empty sequence leaves it empty.
            _environments.Clear();
            foreach (IEnvironment env in environments)
                _environments.Add(env);

            return true;
        }

        /// <inheritdoc/>
        public bool Evaluate(IEnvironmentState state)
        {
            // Always reports success without looking at the state.
            return true;
        }

        #endregion

        #region IPersistable Members

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // Only the expected count is persisted; registered bodies and environments are not
            // written.
            writer.WriteValue("nBodies", _nBodies);
        }

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int value = 0;
            if (reader.ReadValue("nBodies", out value))
                _nBodies = value;
        }

        #endregion

    }
}
