/*
 * Runs a chosen set of dynamic simulations one after another and can save the document after each
 * one. Execute collects the Data of each selected leaf and attaches a shared completion handler
 * that publishes errors. For each simulation it starts recording, waits until the simulation
 * reaches Stopped, and reports the elapsed time. Any exception stops the remaining runs and is
 * rethrown wrapped. The finally block detaches the handler from every collected simulation. The
 * list of simulations is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	public class RunAllCommand : CommandBase
	{
		private LeafTaxonCollectionCommandArgument<IDynamicSimulation> _simulationsArg;
        private BooleanCommandArgument _saveDBArg;

		public RunAllCommand()
		{
			// Starts with an empty selection of leaves.
			_simulationsArg = new LeafTaxonCollectionCommandArgument<IDynamicSimulation>("Simulations", "Select the simulations to run:", new List<ILeafTaxon>());
            // Defaults to not saving between runs.
            _saveDBArg = new BooleanCommandArgument("Save Runs", "Save database after each simulation completes", false);
			base.AddArgument(_simulationsArg);
            base.AddArgument(_saveDBArg);
			_currentArgumentIndex = 0;
		}

		public override Object Execute()
		{
			// Don't allow execution if we aren't completely initialized
			if (!this.IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			// Populate the list of simulations to run
			List<IDynamicSimulation> sims = new List<IDynamicSimulation>();
			foreach (ILeafTaxon twig in _simulationsArg.Values)
			{
				// If a leaf's Data is not an IDynamicSimulation, the as-cast still adds an entry,
				// which is null.
				sims.Add(twig.Data as IDynamicSimulation);
			}

			// The count includes such null entries, so this check only rejects an empty selection.
			if (sims.Count == 0)
				throw new InvalidOperationException("No dynamic simulations were found in the selection set.");

			// Construct the handler
			SimulationCompletedEventHandler handler = delegate(object o, SimulationEventArgs args)
			{
				// Completion errors are published but not rethrown, so the loop moves on to the
				// next simulation.
				if (args.Error != null)
					ExceptionManager.Singleton.Publish(args.Error);
			};

			try
			{
                UnitScaleManager usm = UnitScaleManager.Current;
                UnitAttribute time = new UnitAttribute(BaseDimension.Time);

                _context.WriteLine(String.Format($"Start {sims.Count} Simulations"));
                int i = 1;
				foreach (IDynamicSimulation dynSim in sims)
				{
                    usm.GetDisplayedFormat("Time", dynSim.EndTime);

					// Add the handler to the simulation
					dynSim.SimulationCompleted += handler;
					// run the sim and subscribe to the completion event
                    Stopwatch timer = new Stopwatch();
                    timer.Start();
                    // On WindowsCE, Record(true) is called and the status loop is skipped. Every
                    // other window system calls Record(false) and then polls.
                    if (base._context.WindowSystem.Equals(WindowsSystemType.WindowsCE))
                    {
                        dynSim.Record(true);
                    } else 
                    { 
                        dynSim.Record(false);
                        _context.Write(String.Format($"\tStarting Simulation {i} of {sims.Count}"));
                        // Because tickCount starts at 0, the first status line prints as soon as
                        // Environment.TickCount exceeds 30000. For example, at TickCount 45000 the
                        // difference is 45000, which is over 30000, so it prints at once and then
                        // every 30 seconds after that.
                        int tickCount = 0;
                        while (dynSim.CurrentStatus != SimulationStatus.Stopped)
                        {
                            // Pumps events while waiting, so the simulation and UI keep being
                            // processed until the status becomes Stopped.
                            _context.DoEvents();
                            if ((Environment.TickCount - tickCount) > 30000)
                            {
                                // Reports element 0 of the first body's state vector, converted to
                                // displayed time units.
                                _context.Write((String.Format($"\r\n\t\tSimulation time = {usm.GetDisplayedValue(time, dynSim.Bodies[0].SystemOfEquations.StateVector[0])}")));
                                tickCount = Environment.TickCount;
                            }
                        }
                    }
                    timer.Stop();
                    _context.WriteLine((String.Format($"\r\n\tFinished elapsed Time = {timer.Elapsed}")));

                    // Saves after every completed simulation, not just once at the end.
                    if (this._saveDBArg.Value)
                    {
                        _context.Document.Save();
                        _context.WriteLine((String.Format($"\tDatabase Saved after Simulation: {i} completed.")));
                    }
                    i++;
				}
                _context.WriteLine((String.Format("Finished " + sims.Count.ToString() + " Simulations")));
			}
			catch (Exception x)
			{
				_context.WriteLines(new List<string> { "", "RunAllCommand failed to run one or more simulations, see error below:", 
					x.Message });
				// The original exception is kept as the inner exception.
				throw new InvalidOperationException("One or more simulations failed to run.", x);
			}
			finally
			{
				// Clean up by removing the events
				foreach (IDynamicSimulation dynSim in sims)
                {
                    // Each removal is wrapped on its own, so a failure on one simulation still
                    // lets the handler be detached from the rest.
                    try
                    {
                        dynSim.SimulationCompleted -= handler;
                    }
                    catch { }
                }

			}

			
			// Just return the simulations for now...
			return sims;
		}
	}
}
