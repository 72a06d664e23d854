using System;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Implements a simple immutable <see cref="ISimulationRunID" />.
    /// </summary>
    /// <remarks>
    /// Use this type in conjunction with <see cref="ISimulationLogService.SimulationStart" />
    /// to allow a persistence service to distinguish one run from another.
    /// </remarks>
    public class SimulationRunID : PersistableBase, ISimulationRunID
    {
        private Guid _id;
        private string _description;
        private DateTime _startDate;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimulationRunID()
        {
            // The parameterless form leaves an empty id and default date for deserialization to
            // fill.
            _id = default(Guid);
            _description = string.Empty;
            _startDate = default(DateTime);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="id">Passed into the persistence service.</param>
        ///<param name="description"></param>
        ///<param name="startDate"></param>
        public SimulationRunID(Guid id, string description, DateTime startDate)
        {
            _id = id;
            _description = description;
            _startDate = startDate;
        }

        /// <summary>
        /// Implements the <see cref="ISimulationRunID.ID" /> property.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Implements the <see cref="ISimulationRunID.Description" /> property.
        /// </summary>
        public String Description
        {
            get 
            {
                if (!string.IsNullOrEmpty(_description))
                {
                    return _description;
                }
                // With no description set, a text is built from the start date in general
                // date/time format each time the property is read.
                return string.Format("Run started at {0}", _startDate.ToString("G"));
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaiseNotifyPersistablePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Implements the <see cref="ISimulationRunID.Date" /> property.
        /// </summary>
        public DateTime Date
        {
            get { return _startDate; }
        }

        /// <summary>
        /// Serializes the simple type members of the instance.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("RunID", _id);
            writer.WriteValue("Description", _description);
            // The raw field is saved, so a generated default description is never persisted.
            writer.WriteValue("StartDate", _startDate);
        }

        /// <summary>
        /// Deserializes the simple type members of the instance.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Id and date are read by ref and keep their current values if missing; description is
            // read by out and is always overwritten.
            reader.ReadValue("RunID", ref _id);
            reader.ReadValue("Description", out _description);
            reader.ReadValue("StartDate", ref _startDate);
        }
    }
}
