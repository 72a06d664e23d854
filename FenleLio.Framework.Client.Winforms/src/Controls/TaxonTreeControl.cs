using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// Hosts a taxonomy tree and reports the taxa selected in it, e.g. for picking the taxon
	/// arguments of a command.
	/// </summary>
	public class TaxonTreeControl : UserControl
	{
		private TaxonomyTreeView _treeView;

		public TaxonTreeControl(TaxonomyTreeView treeView)
		{
			if (treeView == null)
			{
				throw new ArgumentNullException("treeView");
			}
			_treeView = treeView;
			_treeView.Dock = DockStyle.Fill;
			_treeView.SelectionChanged += OnTreeSelectionChanged;
			Controls.Add(_treeView);
		}

		/// <summary>
		/// Raised when the tree's selection changed, with the selected taxa.
		/// </summary>
		public event EventHandler<TaxonTreeControlEventArgs> TreeSelectChanged;

		public TaxonomyTreeView TreeView
		{
			get { return _treeView; }
		}

		/// <summary>
		/// The selected nodes that are taxa, in the order they were selected.
		/// </summary>
		public IEnumerable<ITaxon> SelectedTaxons
		{
			get
			{
				List<ITaxon> taxa = new List<ITaxon>();
				foreach (TreeNodeAdv node in _treeView.SelectedNodes)
				{
					ITaxon taxon = node.Tag as ITaxon;
					if (taxon != null)
					{
						taxa.Add(taxon);
					}
				}
				return taxa;
			}
		}

		private void OnTreeSelectionChanged(object sender, EventArgs e)
		{
			if (TreeSelectChanged != null)
			{
				TreeSelectChanged(this, new TaxonTreeControlEventArgs(SelectedTaxons));
			}
		}
	}
}
