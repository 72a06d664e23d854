using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// An OperationalObjective links a qualified controlled object to a qualified controller object
    /// </summary>
    public class OperationalObjective : PersistableBase, IOperationalObjective
    {
        /// <summary>
        /// Construct a blank operational objective
        /// </summary>
        public OperationalObjective()
        {
            _target = null;
            _controllers = new List<ObjectQualifier>();
        }

        /// <summary>
        /// Construct an operational objective with a single target
        /// </summary>
        /// <param name="target"></param>
        public OperationalObjective(ObjectQualifier target)
        {
            // A target that is not an IConcept leaves both fields null, so later use of
            // Controllers or ControllerCount throws. The two-argument constructor throws instead.
            if (target.IsTypeOf(typeof(IConcept)))
            {
                _target = target;
                _controllers = new List<ObjectQualifier>();
            }
        }
        /// <summary>
        /// Construct an OperationalObjective manually
        /// </summary>
        /// <param name="target">qualified Concept (IConcept)</param>
        /// <param name="controllers">list of qualified Controllers (IController)</param>
        public OperationalObjective(ObjectQualifier target, IList<ObjectQualifier> controllers)
        {
            if (target.IsTypeOf(typeof(IConcept)))
            {
                _target = target;
                _controllers = new List<ObjectQualifier>();
                // Controllers that are not IController are silently dropped, and duplicates in the
                // input are kept.
                foreach (ObjectQualifier c in controllers)
                {
                    if (c.IsTypeOf(typeof(IController)))
                    {
                        _controllers.Add(c);
                    }
                }
            }
            else
            {
                throw new ArgumentException("Target's QualifiedType must derive from IConcept");
            }
        }

        /// <summary>
        /// The controlled object
        /// </summary>
        public ObjectQualifier Target
        {
            get
            {
                return _target;
            }
        }

        /// <summary>
        /// Collection of Controllers to achieve the desired result
        /// </summary>
        public IList<ObjectQualifier> Controllers
        {
            get
            {
                // Returns a copy, so edits to it don't change this objective; use the Add and
                // Remove methods instead.
                return _controllers.ToArray();
            }
        }

        /// <summary>
        /// Count of controllers
        /// </summary>
        public int ControllerCount
        {
            get
            {
                return _controllers.Count;
            }
        }

        /// <summary>
        /// Reset the controller list
        /// </summary>
        public void ClearControllers()
        {
            _controllers.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Add a qualified controller to this objective
        /// </summary>
        /// <param name="controller">controller descriptor that can accomplish the objective</param>
        /// <returns>true if the controller was added (otherwise it wasn't a valid qualified type category primitive, or it was a duplicate)</returns>
        public bool AddQualifiedController(ObjectQualifier controller)
        {
            // Adding is refused for non-IController types and for entries already present by
            // Equals, and no event is raised then.
            if (controller.IsTypeOf(typeof(IController)) && !_controllers.Contains(controller))
            {
                _controllers.Add(controller);
                RaiseNotifyPersistableStateChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove a controller from this objective
        /// </summary>
        /// <param name="controller">the controller to remove</param>
        /// <returns>true if it was removed</returns>
        public bool RemoveQualifiedController(ObjectQualifier controller)
        {
            // Raises state changed only when something was actually removed.
            bool ret = _controllers.Remove(controller);
            if (ret)
            {
                RaiseNotifyPersistableStateChanged();
            }
            return ret;
        }

        /// <summary>
        /// Remove a controller from this objective
        /// </summary>
        /// <param name="index">index of the controller to remove</param>
        public void RemoveQualifiedControllerAt(int index)
        {
            // An index that is out of range throws before any event is raised.
            _controllers.RemoveAt(index);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Deserialize compound type members of this object
        /// </summary>
        /// <param name="reader">Non-null reader to deserialize from.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable o;
            if (reader.ReadAndCreateInstance("Target", out o))
            {
                _target = o as ObjectQualifier;
            }
            List<ObjectQualifier> nl = new List<ObjectQualifier>();
            // The existing list is replaced only when "Controllers" is present, and loaded entries
            // skip the IController and duplicate checks.
            if (SerializationHelper.ReadGenericCollection(
              reader, "Controllers", nl))
            {
                _controllers.Clear();
                _controllers.AddRange(nl);
            }
        }

        /// <summary>
        /// Serialize compound type members of this object
        /// </summary>
        /// <param name="writer">Non-null writer to serialize onto.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Target", _target);
            SerializationHelper.WriteGenericCollection(writer, "Controllers", _controllers);
        }

        ObjectQualifier _target;
        List<ObjectQualifier> _controllers;
    }
}
