using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// The recording of a body's histories: one history per run, one record per consistent state
	/// of the body's equations.
	/// </summary>
	public abstract partial class RigidBodyBase<TSOE>
	{
		/// <summary>
		/// Adds a record of the body's current state to the running history: the state and rate
		/// variables of the system of equations, then, as HistoryOptions asks, the force model and
		/// data service elements, the world positions of the concept's points of interest and the
		/// calculation diagnostics. The first record of a run starts that run's history, which takes
		/// the metadata gathered for the run (its run ID first).
		/// </summary>
		protected virtual void AddRecordToHistory()
		{
			// Outside a run nothing is recorded.
			if (_owningSimulation == null || _owningSimulation.CurrentSimulationRun == null)
				return;

			IState state = _systemOfEquations.CopyState();

			if ((_historyOptions & (HistoryOptions.ForceModels | HistoryOptions.DataServices)) != 0 && _forceModelElements != null)
			{
				foreach (PersistableTuple<IStateVariableDescriptor[], IElement> element in _forceModelElements)
					AddElementToRecord(element, state);
			}

			if ((_historyOptions & HistoryOptions.PointsOfInterest) != 0 && Concept != null)
			{
				IStaticState staticState = state as IStaticState;
				if (staticState != null)
				{
					for (int i = 0; i < Concept.PointsOfInterestCount; i++)
					{
						IPointOfInterest poi = Concept.GetPointOfInterest(i);
						IVariable variable = state.FindVariable(new VariableDescriptor("POI " + poi.Name), true);
						variable.Value = poi.Location * staticState.BodyToWorld;
					}
				}
			}

			if ((_historyOptions & HistoryOptions.Diagnostics) != 0)
			{
				state.FindVariable(UpdateCalcTime, true).Value = _timeSinceLastRecord.Elapsed.TotalSeconds;
				Process process = Process.GetCurrentProcess();
				TimeSpan processorTime = process.TotalProcessorTime;
				double wallSeconds = _timeSinceLastRecord.Elapsed.TotalSeconds;
				state.FindVariable(TotalProcessorTime, true).Value = processorTime.TotalSeconds;
				state.FindVariable(TotalProcessorLoad, true).Value = wallSeconds > 0.0
					? System.Math.Min(1.0, System.Math.Max(0.0, (processorTime - _lastProcessorTime).TotalSeconds / wallSeconds / Environment.ProcessorCount))
					: 0.0;
				state.FindVariable(WorkingSetSize, true).Value = (double)process.WorkingSet64;
				_lastProcessorTime = processorTime;
			}
			_timeSinceLastRecord.Reset();
			_timeSinceLastRecord.Start();

			if (_runningHistory == null)
			{
				RecordDescriptor descriptor = new RecordDescriptor();
				descriptor.Name = _owningSimulation.CurrentSimulationRun.Description ?? Name;
				IHistory history = CreateHistory(descriptor);

				// The metadata gathered for this run moves into its history, so the next run
				// starts with its own.
				foreach (IVariable variable in _cachedMetadata)
					history.Metadata.Add(variable);
				_cachedMetadata.Clear();
				if (_oqeMetadata != null)
					history.Metadata.Add(_oqeMetadata);
				if (_errsWarnsLog != null)
					history.Metadata.Add(_errsWarnsLog);

				// The body keeps its histories by moniker, so a history is stored in the database of
				// the body (or of its simulation, or the active document's) before it is listed.
				// Outside any document the run is still recorded in CurrentRunningHistory.
				IDatabase database = FindDatabase(Moniker) ?? FindDatabase(_owningSimulation.Moniker);
				if (database != null)
					database.CreateInstanceData(history);
				else if (DocumentMgr.ActiveDoc != null)
					DocumentMgr.ActiveDoc.AddInstance(history);
				if (history.Moniker != null && history.Moniker.IsValid)
					_histories.Add(history);
				CurrentRunningHistory = history;
			}

			_runningHistory.AddRecord(new IState[] { state });
		}

		private static IDatabase FindDatabase(IFenleLioMoniker moniker)
		{
			return (moniker != null && moniker.IsValid) ? DocumentMgr.SearchForDatabase(moniker.DatabaseGuid) : null;
		}
	}
}
