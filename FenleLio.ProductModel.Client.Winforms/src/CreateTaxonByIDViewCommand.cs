/*
 * Opens a taxon-by-ID view as a new tab in the main form's active tab group, rooted at taxonomies
 * chosen by a RootType argument. Execute either gathers ITaxonomy items from the current selection
 * or, for Scenarios or Simulations, looks up the matching qualified leaf taxon under each study of
 * the ProductModel entry point, then hands the list to the view. A page-close handler disposes the
 * view when the tab this instance created is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Framework;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace FenleLio.ProductModel.Client.Winforms
{
    public class CreateTaxonByIDViewCommand : FenleLio.Framework.CommandBase
    {
        #region Fields
        private TabGroupLeaf _tg1;
        private TabPage _tp;
        EnumCommandArgument<RootType> _type;
        #endregion

        #region Constructors

        public CreateTaxonByIDViewCommand()
        {
            // Defaults to CurrentSelection, so without other input the view shows the selected
            // taxonomies.
            _type = new EnumCommandArgument<RootType>("RootType", "Enter the root taxon type for the view", RootType.CurrentSelection);
            AddArgumentRange(new ICommandArgument[] { _type });
            _currentArgumentIndex = 0;
        }

        #endregion

        #region Public Methods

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

                string startTaxonType = string.Empty;
                string tabTitle = "";

                List<ITaxonomy> taxons = new List<ITaxonomy>();

                TaxonByIDView taxonView = new TaxonByIDView();
                taxonView.Context = _context;

                RootType rt = _type.Value;
                switch (rt)
                {
                    case RootType.CurrentSelection:
                        // Selected objects that are not ITaxonomy are skipped; an empty selection
                        // yields an empty list.
                        foreach (object o in _context.SelectionSet)
                        {
                            if (o is ITaxonomy)
                            {
                                taxons.Add(o as ITaxonomy);
                            }
                        }
                        tabTitle = "Selected Taxons";
                        break;
                    case RootType.Scenarios:
                        startTaxonType = "Scenarios";
                        tabTitle = "Scenario Taxons";
                        break;
                    case RootType.Simulations:
                        startTaxonType = "Simulations";
                        tabTitle = "Simulation Taxons";
                        break;
                }

                // Stays empty for CurrentSelection, so the study walk runs only for Scenarios and
                // Simulations.
                if (!String.IsNullOrEmpty(startTaxonType))
                {
                    // Each leaf under "Studies" holds a study taxonomy in its Data; for
                    // Simulations, every study adds its own "Simulations" taxon, one list entry
                    // per study.
                    foreach (Framework.ILeafTaxon lt in (_context.Document.GetEntryPoint("ProductModel") as ITaxonomy)["Studies"] as ITaxonomy)
                    {
                        taxons.Add((ITaxonomy)TaxonomyHelper.FindQualifiedLeafTaxon((ITaxonomy)lt.Data, startTaxonType));
                    }
                }

                taxonView.SetTaxonList(taxons);

                _tp = new TabPage(tabTitle, taxonView, null);

                // Add event handler for closing the page
                clientForms.TabbedGroups.PageCloseRequest += this.TabbedGroups_PageCloseRequest;

                _tg1.TabPages.Add(_tp);
                _tp.Selected = true;
            }

            // Returns the new page, or, when no forms host is used, the page from an earlier run
            // or null.
            return _tp;
        }

        /// <summary>
        /// Handler for closing a taxon view
        /// </summary>
        /// <param name="tg">TabbedGroups</param>
        /// <param name="e">Tab closing event args</param>
        private void TabbedGroups_PageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
        {
            if (e.TabPage == _tp && _tp != null)
            {
                _tp.Control.Dispose();
            }
        }

        private enum RootType
        {
            CurrentSelection,
            Simulations,
            Scenarios
        }

        #endregion
    }
}
