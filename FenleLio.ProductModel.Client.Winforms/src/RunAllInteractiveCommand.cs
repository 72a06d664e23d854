/*
 * Opens a new tab in the main window that hosts a RunInteractiveForm. The form is loaded with the
 * selected dynamic simulations and the save-after-each-run choice. Execute requires an initialized
 * command and at least one selected simulation. A tab is built only on a Windows host with forms
 * enabled; otherwise Execute returns the current tab field, which is null for a fresh command. A
 * page-close handler disposes the hosted form when that command's own tab closes.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms.Controls;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Winforms;

namespace FenleLio.ProductModel.Client.Winforms
{
    public class RunAllInteractiveCommand : CommandBase
    {
        public RunAllInteractiveCommand()
        {
            // Starts with an empty selection that the user fills in.
            _simulationsArg = new LeafTaxonCollectionCommandArgument<IDynamicSimulation>("Simulations", "Select the simulations to run:", new List<ILeafTaxon>() );
            _saveDBArg = new BooleanCommandArgument("Save Runs", "Save database after each simulation completes", false);

            AddArgument(_simulationsArg);
            AddArgument(_saveDBArg);
            _currentArgumentIndex = 0;
            _tg1 =null;
            _tp = null;
        }

        public override object Execute()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");


            // Checked before any UI is created, so an empty selection leaves the window unchanged.
            if (_simulationsArg.Values.Count == 0)
                throw new InvalidOperationException("No dynamic simulations were found in the selection set.");

            if (_context.IsWindowsHost() && UseForms)
            {
                frmMain themainWin = _context as frmMain;
                TabbedGroups _tgs = themainWin.TabbedGroups;
                _tg1 = _tgs.ActiveLeaf as TabGroupLeaf;
                RunInteractiveForm rrFrm = new RunInteractiveForm(_context, _saveDBArg.Value);
                foreach (ILeafTaxon taxon in _simulationsArg.Values)
                {
                    // Only the first taxon's name becomes the tooltip title, and the field keeps
                    // it for later Executes of the same command.
                    if (string.IsNullOrEmpty(_dynamicTitle))
                    {
                        _dynamicTitle = taxon.Name;
                    }
                    rrFrm.SimulationTaxons.Add(taxon);
                }
                // The static counter is shared by all instances, so each tab gets its own number:
                // the first is "Run All View: 01", and the counter then moves to 2.
                _tp = new TabPage(string.Format("Run All View: {0:00}",_count++), rrFrm);
                MagicToolTipHandler toolTipHandler = new MagicToolTipHandler(_dynamicTitle, _tp);
                _tg1.GroupControl.MouseMove += toolTipHandler.OnMouseMove;
                // Each Execute adds another subscription; the handler compares against its own
                // tab, so it reacts only to that page.
                _tgs.PageCloseRequest += new Crownwood.Magic.Controls.TabbedGroups.PageCloseRequestHandler(TabbedGroups_PageCloseRequest);
                _tg1.TabPages.Add(_tp);
                _tp.Selected = true;
            }
            return _tp;
        }

        void TabbedGroups_PageCloseRequest(Crownwood.Magic.Controls.TabbedGroups tg, Crownwood.Magic.Controls.TGCloseRequestEventArgs e)
        {
            // Identity comparison, so closing any other tab in the group is ignored.
            if (System.Object.ReferenceEquals(e.TabPage, _tp))
            {
                if (_tp != null)
                {
                    _tp.Control.Dispose();
                }
            }
        }


        LeafTaxonCollectionCommandArgument<IDynamicSimulation> _simulationsArg;
        BooleanCommandArgument _saveDBArg;
        TabGroupLeaf _tg1;
        TabPage _tp;
        /// <summary>
        /// Static, so numbering continues across command instances for the life of the process.
        /// </summary>
        private static int _count = 1;
        string _dynamicTitle;
    }
}
