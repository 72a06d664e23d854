using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a data service that reports the relative position and velocity of points on two rigid bodies.
    /// </summary>
    /// <remarks>
    /// 	<para>Each instance contains a dictionary of <see cref="RelativeMotionElement" /> instances
    ///     that provide the pair of parameters for each pair of points in the simulation that need to have their
    ///     relative motion calculated.</para>
    /// </remarks>
    public partial class RelativeMotionSimulationDataService : PersistableBase, ISimulationDataService
    {
        /// <summary>
        /// The simulation is attached only between Initialize and Cleanup, so it is null outside a
        /// run and is left out of automatic initialization.
        /// </summary>
        [NoAutoInitialize]
        private ISimulation _simulation;
        /// <summary>
        /// Keys name each tracked pair of points; the dictionary raises change events so edits mark
        /// the service as changed.
        /// </summary>
        private ObservableDictionary<string, RelativeMotionElement> _elements = new ObservableDictionary<string, RelativeMotionElement>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public RelativeMotionSimulationDataService()
        {
            // Subscribing here ties every add, remove or replace in the dictionary to the
            // persistable state notification of the service.
            _elements.ObservableCollectionChanged += new System.EventHandler<ObservableCollectionChangedEventArgs>(_elements_ObservableCollectionChanged);
        }

        private void _elements_ObservableCollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Any change to the set of tracked pairs counts as a change of persisted state, since
            // the dictionary is serialized.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Implements the <see cref="IDataService.Initialize" /> operation.
        /// </summary>
        ///<param name="sim"></param>
        public bool Initialize(ISimulation sim)
        {
            // Only a reference is kept; it is cleared again in Cleanup so a finished simulation is
            // not held alive by this service.
            _simulation = sim;
            // Initialization never fails here, so callers always get true.
            return true;
        }

        /// <summary>
        /// Implements the <see cref="IDataService.PreStep" /> operation.
        /// </summary>
        public void PreStep() { }

        /// <summary>
        /// Implements the <see cref="IDataService.Cleanup" /> operation.
        /// </summary>
        public void Cleanup()
        {
            // Dropping the reference lets a later Initialize attach a different simulation.
            _simulation = null;
        }

        /// <summary>
        /// Gets the underlying data dictionary of points.
        /// </summary>
        public IDictionary<string, RelativeMotionElement> RelativeMotionPoints
        {
            get
            {
                // The observable dictionary itself is returned, so callers that add or remove
                // pairs through this property still raise the change notification.
                return _elements;
            }
        }

        /// <summary>
        /// Implements the <see cref="IDataService.MediatorService" /> property.
        /// </summary>
        [Browsable(false)]
        public IDataService MediatorService { get; set; }

        /// <summary>
        /// Serializes the compound type members of the data service.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericDictionary<string, RelativeMotionElement>("Elements", _elements);
        }

        /// <summary>
        /// Deserializes the compound type members of the data service.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            var tmp = new Dictionary<string, RelativeMotionElement>();
            // Entries are read into a temporary dictionary first, so a missing "Elements" entry
            // leaves the current contents untouched.
            if (reader.ReadGenericDictionary<string, RelativeMotionElement>("Elements", tmp))
            {
                // Entries are appended to whatever the dictionary already holds, and each one
                // raises a change notification; a key that is already present is not cleared
                // first.
                _elements.AddRange(tmp);
            }
        }

        /// <summary>
        /// Provides an instance of a relative motion element record.
        /// </summary>
        /// <remarks>
        /// 	<para>Each instance can be constructed to record the relative motion of a pair of points,
        ///     one on each body in a pair of bodies.</para>
        /// </remarks>
        public class RelativeMotionElement : LightWeightPersistableBase, IElement
        {
            private string _rb1;
            private string _poi1;
            private string _rb2;
            private string _poi2;
            /// <summary>
            /// The last position and velocity are run-time results, so they are neither
            /// auto-initialized nor serialized and stay at their default until computed.
            /// </summary>
            [NoAutoInitialize]
            protected Vector3DVal _lastPosition;
            [NoAutoInitialize]
            protected Vector3DVal _lastVelocity;
            
            /// <summary>
            /// Each element gets fresh channel ids when created; deserialization overwrites them so
            /// saved channels keep the same identity across loads.
            /// </summary>
            private Guid _posGuid = Guid.NewGuid();
            private Guid _velGuid = Guid.NewGuid();

            /// <summary>
            /// Gets or sets the name of the first rigid body.
            /// </summary>
            public string RigidBodyName1
            {
                get
                {
                    return _rb1;
                }
                set
                {
                    if (_rb1 != value)
                    {
                        _rb1 = value;
                        // Notification fires only on a real change, so setting the same name again
                        // does not mark the model as changed.
                        RaiseNotifyPersistableStateChanged();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the name of the first point.
            /// </summary>
            public string PointName1
            {
                get
                {
                    return _poi1;
                }
                set
                {
                    if (_poi1 != value)
                    {
                        _poi1 = value;
                        RaiseNotifyPersistableStateChanged();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the name of the second rigid body.
            /// </summary>
            public string RigidBodyName2
            {
                get
                {
                    return _rb2;
                }
                set
                {
                    if (_rb2 != value)
                    {
                        _rb2 = value;
                        RaiseNotifyPersistableStateChanged();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the name of the second point.
            /// </summary>
            public string PointName2
            {
                get
                {
                    return _poi2;
                }
                set
                {
                    if (_poi2 != value)
                    {
                        _poi2 = value;
                        RaiseNotifyPersistableStateChanged();
                    }
                }
            }

            /// <summary>
            /// Gets the most recently calculated relative position between a pair of points.
            /// </summary>
            public Vector3DVal LastRelativePosition
            {
                get
                {
                    return _lastPosition;
                }
            }

            /// <summary>
            /// Gets the most recently calculated relative velocity between a pair of points.
            /// </summary>
            public Vector3DVal LastRelativeVelocity
            {
                get
                {
                    return _lastVelocity;
                }
            }

            /// <summary>
            /// Indicates whether the value of the element is time dependent.
            /// </summary>
            public bool IsTimeDependent
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Indicates whether the value of the element is position dependent,
            /// that is to say, whether (through numerical operations, if necessary)
            /// the element calculations can reconstruct the state of the underlying
            /// system.
            /// </summary>
            public bool IsPositionDependent
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Indicates whether the value of the element is a constant.
            /// Always false for this type.
            /// </summary>
            public bool IsConstant
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Exposes the object content of the relative motion element.
            /// </summary>
            public Object Value
            {
                get
                {
                    // A new two-item array is built on every read, position first and velocity
                    // second, matching the order of the descriptors.
                    return new Vector3DVal[] { _lastPosition, _lastVelocity };
                }
            }

            /// <summary>
            /// Gets the <see cref="Guid" /> of the position channel of the element.
            /// </summary>
            public Guid PositionChannelGuid
            {
                get
                {
                    return _posGuid;
                }
            }

            /// <summary>
            /// Gets the <see cref="Guid" /> of the velocity channel of the element.
            /// </summary>
            public Guid VelocityChannelGuid
            {
                get
                {
                    return _velGuid;
                }
            }

            /// <summary>
            /// Returns an array of descriptors for the position and velocity channels that the relative
            /// motion data element makes available.
            /// </summary>
            ///<param name="prefix"></param>
            public IStateVariableDescriptor[] GetDescriptor(string prefix)
            {
                // The two descriptors reuse the element's channel ids, so logged values line up
                // with PositionChannelGuid and VelocityChannelGuid. With prefix "Run" and names
                // A.p to B.q the first label reads "Run.Relative position A.p to B.q"; a null or
                // empty prefix adds no leading dot.
                return new StateVariableDescriptor[]
                {
                    new StateVariableDescriptor(
                        _posGuid,
                        string.Format("{0}Relative position {1}.{2} to {3}.{4}", string.IsNullOrEmpty(prefix) ? "" : prefix + ".", _rb1, _poi1, _rb2, _poi2),
                        Extent1d.Open,
                        new UnitAttribute(BaseDimension.Length),
                        null),
                    new StateVariableDescriptor(
                        _velGuid,
                        string.Format("{0}Relative velocity {1}.{2} to {3}.{4}", string.IsNullOrEmpty(prefix) ? "" : prefix + ".", _rb1, _poi1, _rb2, _poi2),
                        Extent1d.Open,
                        new UnitAttribute(DerivedDimension.Velocity),
                        null)
                };
            }

            /// <summary>
            /// Override to assist in the serialization of the simple type members of the element.
            /// </summary>
            ///<param name="writer"></param>
            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("RB1", _rb1);
                writer.WriteValue("POI1", _poi1);
                writer.WriteValue("RB2", _rb2);
                writer.WriteValue("POI2", _poi2);
                // The channel ids are saved so recorded data can still be matched to this element
                // after a reload.
                writer.WriteValue("PositionGUID", _posGuid);
                writer.WriteValue("VelocityGUID", _velGuid);
            }

            /// <summary>
            /// Override to assist in the deserialization of the simple type aspects of the element.
            /// </summary>
            ///<param name="reader"></param>
            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                base.DeserializeSimpleTypeMembers(reader);
                reader.ReadValue("RB1", out _rb1);
                reader.ReadValue("POI1", out _poi1);
                reader.ReadValue("RB2", out _rb2);
                reader.ReadValue("POI2", out _poi2);
                // The ids are read by ref, so a missing entry leaves the id generated at
                // construction in place.
                reader.ReadValue("PositionGUID", ref _posGuid);
                reader.ReadValue("VelocityGUID", ref _velGuid);
            }
        }
    }

}
