/*
 * Plays one chosen simulation: it starts recording and keeps the UI message loop running until the
 * simulation's status is back to Ready. On a Windows host, Execute shows a progress form. That
 * form's Cancel button stops the simulation, and the simulation's progress events update its
 * percentage. The finally block unsubscribes both handlers and hides the form whether recording
 * ends normally or throws.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms.Controls;
using Crownwood.Magic.Controls;
using FenleLio.ProductModel.Client;
using System.Windows.Forms;
using FenleLio.Framework.Client;
namespace FenleLio.ProductModel.Client.Winforms
{
    public class PlaySimulationCommand : CommandBase
    {
        public PlaySimulationCommand()
        {
            _simulationArg = new LeafTaxonCommandArgument<ISimulation>("Simulation", "Select the simulation to play");            
            AddArgumentRange(new ICommandArgument[] { _simulationArg });
            // Argument collection starts at the only argument, the simulation.
            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // Subscribed before Record is called, so progress raised from the start of recording
            // reaches the form.
            _simulationArg.BoundData.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(simulation_ProgressChanged);
            try
            {
                if (_context.IsWindowsHost())
                {
                    Application.UseWaitCursor = true;
                    _frmProgress = new ProgressForm();
                    _frmProgress.CancelClicked += new EventHandler<EventArgs>(_frmProgress_CancelClicked);
                    _frmProgress.Show();
                }

                _simulationArg.BoundData.Record(false);

                // Busy-waits while pumping the message loop, so the progress form repaints and its
                // Cancel click is handled on this same thread while recording runs.
                while (_simulationArg.BoundData.CurrentStatus != SimulationStatus.Ready)
                {
                    Application.DoEvents();
                }

                if (_context.IsWindowsHost())
                {
                    Application.UseWaitCursor = false;
                }
                Application.DoEvents();
            }
            finally
            {
                // Removing a freshly built delegate works because delegates with the same target
                // and method compare equal.
                _simulationArg.BoundData.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(simulation_ProgressChanged);
                if (_frmProgress != null && _frmProgress.Visible)
                {
                    _frmProgress.CancelClicked -= new EventHandler<EventArgs>(_frmProgress_CancelClicked);
                    _frmProgress.Hide();                   
                }
            }
            return null;
        }

        void _frmProgress_CancelClicked(object sender, EventArgs e)
        {
            if (_simulationArg.Value != null)
            {
                _simulationArg.BoundData.Stop();
            }
        }

        void simulation_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Progress is shown only when forms are in use and the form exists and is visible, so
            // a non-Windows host ignores progress events.
            if (_context.IsWindowsHost() && UseForms && _frmProgress != null && _frmProgress.Visible)
            {
                _frmProgress.ProgressPercentage = e.ProgressPercentage;
            }
        }

        LeafTaxonCommandArgument<ISimulation> _simulationArg;
        ProgressForm _frmProgress;
    }
}
