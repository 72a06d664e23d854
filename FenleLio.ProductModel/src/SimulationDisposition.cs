/*
 * Records the outcome of one simulation run: completion status, start and end times, time per time
 * step, CPU load, and observable lists of errors and warnings. Status notifies a property change
 * only when its value differs, while the time and load setters notify on every assignment. Edits
 * to either list are routed through one shared handler that raises a persistable state change.
 * Scalar members are written and read by name as simple types, the two lists as compound
 * collections, and reading clears each list before refilling it.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	public class SimulationDisposition : PersistableBase, ISimulationDisposition
	{
		#region Private Members
		private double _timePerTimeStepSeconds = 0.0;
		private double _cpuLoad = 0.0;
		private SimulationCompletion _status = SimulationCompletion.Unknown;
		private ObservableList<ISimulationError> _errors = new ObservableList<ISimulationError>();
		private ObservableList<ISimulationWarning> _warnings = new ObservableList<ISimulationWarning>();
		/// <summary>
		/// Both times default to the clock reading at construction rather than to
		/// DateTime.MinValue.
		/// </summary>
		private DateTime _startTime = DateTime.Now;
		private DateTime _endTime = DateTime.Now;
		#endregion

		public SimulationDisposition() : base ()
		{
			// Warnings reuse the errors handler, so a change to either list raises the same
			// state-changed notification, with no indication of which list changed.
			this._errors.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(_errors_CollectionChanged);
			this._warnings.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(_errors_CollectionChanged);
		}

		void _errors_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
		{
			this.RaiseNotifyPersistableStateChanged();
		}

		public SimulationCompletion Status
		{
			get { return this._status; }
			set
			{
				// This equality guard means assigning the current status raises nothing; the other
				// setters below have no such guard.
				if (this._status != value)
				{
					this._status = value;
					this.RaiseNotifyPersistablePropertyChanged("Status");
				}
			}
		}

		public IList<ISimulationError> Errors
		{
			get { return this._errors; }
		}

		public IList<ISimulationWarning> Warnings
		{
			get { return this._warnings; }
		}

		public DateTime StartTime
		{
			get { return this._startTime; }
			set
			{
				this._startTime = value;
				this.RaiseNotifyPersistablePropertyChanged("StartTime");
			}
		}

		public DateTime EndTime
		{
			get { return this._endTime; }
			set
			{
				this._endTime = value;
				this.RaiseNotifyPersistablePropertyChanged("EndTime");
			}
		}

		public double TimePerTimeStepSeconds
		{
			get { return this._timePerTimeStepSeconds; }
			set
			{
				this._timePerTimeStepSeconds = value;
				this.RaiseNotifyPersistablePropertyChanged("TimePerTimeStepSeconds");
			}
		}

		public double CPULoad
		{
			get { return this._cpuLoad; }
			set
			{
				this._cpuLoad = value;
				this.RaiseNotifyPersistablePropertyChanged("CPULoad");
			}
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			writer.WriteValue<SimulationCompletion>("Status", this._status);
			writer.WriteValue<DateTime>("StartTime", this._startTime);
			writer.WriteValue<DateTime>("EndTime", this._endTime);
			writer.WriteValue<double>("TimePerTimeStepSeconds", this._timePerTimeStepSeconds);
			writer.WriteValue<double>("CPULoad", this._cpuLoad);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{

			base.DeserializeSimpleTypeMembers(reader);

			// Read simulation state
			reader.ReadValue<SimulationCompletion>("Status", out this._status);
			// These are out arguments, so each field takes whatever the reader assigns, even when
			// the name is absent from the stream; the constructor defaults are not kept.
			reader.ReadValue<DateTime>("StartTime", out this._startTime);
			reader.ReadValue<DateTime>("EndTime", out this._endTime);
			reader.ReadValue<double>("TimePerTimeStepSeconds", out  this._timePerTimeStepSeconds);
			reader.ReadValue<double>("CPULoad", out  this._cpuLoad);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			// The names SimulationErrors and SimulationWarnings must match those used by the
			// compound read below.
			base.SerializeCompoundTypeMembers(writer);

			// Write Simulation Errors
			SerializationHelper.WriteGenericCollection<ISimulationError>(writer, "SimulationErrors", this._errors);

			// Write Simulation Warnings
			SerializationHelper.WriteGenericCollection<ISimulationWarning>(writer, "SimulationWarnings", this._warnings);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			// Read Simulation Errors
			this._errors.Clear();
			// The list was cleared just before, so reading into an existing instance replaces its
			// errors instead of appending to them.
			SerializationHelper.ReadGenericCollection<ISimulationError>(reader, "SimulationErrors", this._errors);

			// Read Simulation Warnings
			this._warnings.Clear();
			// As with errors, the earlier Clear makes the read replace the warnings.
			SerializationHelper.ReadGenericCollection<ISimulationWarning>(reader, "SimulationWarnings", this._warnings);
		}
	}
}
