/*
 * Opens a dynamic simulation view as a new tab in the main form's active tab group. The
 * constructor registers one taxon-collection argument, ValidateArguments drops a selected taxon
 * whose data is not an IDynamicSimulation, and Execute loads the remaining taxa into the view's
 * presenter, numbers the tab from a counter shared by all instances, and attaches a tooltip and a
 * close handler that disposes the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Winforms;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Framework;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace FenleLio.ProductModel.Client.Winforms
{
    public class CreateDynamicSimulationViewCommand : FenleLio.Framework.CommandBase
    {
        #region Fields
        private LeafTaxonCollectionCommandArgument<FenleLio.ProductModel.ISimulation> _simulationTaxonArg = null;
        private TabGroupLeaf _tg1;
        private TabPage _tp;
        /// <summary>
        /// Name of the first selected taxon with a non-empty name, shown as the tab's tooltip text.
        /// </summary>
        private string _dynamicTitle;
        /// <summary>
        /// Shared by every instance to number tab titles; each constructor call resets it to 1, so
        /// numbering restarts whenever a new command object is built.
        /// </summary>
        private static int _count;
        #endregion

        #region Constructors

        public CreateDynamicSimulationViewCommand()
        {
            _count = 1;

            // Define the taxon argument
            _simulationTaxonArg = new LeafTaxonCollectionCommandArgument<ISimulation>("Simulation Taxons", "Select the simulations to show");
            AddArgumentRange(new ICommandArgument[] { _simulationTaxonArg });
            _currentArgumentIndex = 0;

            _tg1 = null;
            _tp = null;
        }

        #endregion

        #region Public Methods

        public override ArgumentValidationResultCollection ValidateArguments( )
        {
	        ArgumentValidationResultCollection avrs = base.ValidateArguments( );
	        if( avrs[ _simulationTaxonArg.Name ].IsValid )
	        {
		        foreach( ILeafTaxon ilt in _simulationTaxonArg.Values )
		        {
			        // Only the first taxon that is not a dynamic simulation is flagged and removed
			        // per call; the loop stops right after Remove so enumeration does not continue
			        // over the collection it just changed.
			        if( ilt.Data as IDynamicSimulation == null )
			        {
				        avrs[ _simulationTaxonArg.Name ].SetCanonical( false , "Selected Taxon does not contain a Dynamic Simulation." );
				        _simulationTaxonArg.Values.Remove( ilt );
				        break;
			        }
		        }	
	        }
	        return( avrs );
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }

            if (_context.IsWindowsHost() && UseForms)
            {
                frmMain clientForms = _context as frmMain;

                _tg1 = clientForms.TabbedGroups.ActiveLeaf;
                DynamicSimulationView view = new DynamicSimulationView();
                
                _dynamicTitle = "";

                foreach (ILeafTaxon ilt in _simulationTaxonArg.Values)
                {
                    if (string.IsNullOrEmpty(_dynamicTitle))
                    {
                        _dynamicTitle = ilt.Name;
                    }
                    view.Presenter.Simulations.Add(ilt);
                }

                // The {0:00} format pads to two digits: a count of 3 gives "Simulation View: 03"
                // and 120 gives "Simulation View: 120"; the post-increment gives the next tab the
                // following number.
                _tp = new TabPage(string.Format("Simulation View: {0:00}", _count++), view, null);

                MagicToolTipHandler tth = new MagicToolTipHandler(_dynamicTitle, _tp);

                _tg1.GroupControl.MouseMove += new MouseEventHandler(tth.OnMouseMove);

                // Add event handler for closing the page
                clientForms.TabbedGroups.PageCloseRequest += this.TabbedGroups_PageCloseRequest;

                _tg1.TabPages.Add(_tp);
                _tp.Selected = true;
            }

            // When the host is not Windows or forms are off, nothing is built and the page from an
            // earlier run on this instance, or null, is returned.
            return _tp;
        }

        /// <summary>
        /// Handler for closing a dynamic simulation view
        /// </summary>
        /// <param name="tg">TabbedGroups</param>
        /// <param name="e">Tab closing event args</param>
        private void TabbedGroups_PageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
        {
            // Only the page this instance last created is matched; close requests for other pages
            // pass through untouched.
            if (e.TabPage == _tp && _tp != null)
            {
                _tp.Control.Dispose();
            }
        }
        #endregion
    }
}
