/*
 * Shows the leaf descendants of a set of taxonomies in a read-only grid, one row per leaf, and
 * keeps the grid's row selection in step with the shared selection set of an IContext.
 * SetTaxonList fills a private list that the grid is bound to. Load binds that list, copies the
 * shared selection into the grid and subscribes to later changes. Two flags stop the two sides
 * from feeding back into each other: grid events are ignored while the grid is written from the
 * shared set, and shared-set events are ignored while the set is written from the grid.
 */
namespace FenleLio.ProductModel.Client.Winforms
{
    using System.Collections.Generic;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FenleLio.Framework;

    public class TaxonByIDView : UserControl
    {
        /// <summary>
        /// One grid row. Taxon is the object put into and looked up in the shared selection set;
        /// the three strings are display values.
        /// </summary>
        private class TaxonData
        {
            public ILeafTaxon Taxon { get; set; }
            public string Name { get; set; }
            public string TaxonGuid { get; set; }
            public string InstanceGuid { get; set; }
        }

        #region Private data
        List<TaxonData> _taxonData = new List<TaxonData>();
        /// <summary>
        /// True while _taxons_SelectionChanged rewrites the shared set, so the change events it
        /// raises do not make UpdateSelection rewrite the grid partway through the loop.
        /// </summary>
        bool _ignoreSSUpdates = false;
        /// <summary>
        /// Starts true so selection events raised while the grid is first bound do not clear the
        /// shared set; UpdateSelection turns it off on Load.
        /// </summary>
        bool _ignoreGVUpdates = true;
        #endregion

        #region Construction and initialization

        public TaxonByIDView ()
        {
            InitializeComponent ();
        }
        #endregion

        /// <summary>
        /// Must be set before the control loads, because Load reads its SelectionSet without a null
        /// check.
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        /// Binding happens here, so a list filled by SetTaxonList before the control is shown
        /// appears once it loads; later calls rebind on their own.
        /// </summary>
        private void TaxonByIDView_Load(object sender, EventArgs e)
        {
            if (_taxonData != null)
            {
                _taxons.DataSource = _taxonData;
                _taxons.AutoResizeColumns();
                UpdateSelection();
            }

            Context.SelectionSet.SelectionSetChanged += SelectionSet_SelectionSetChanged;
        }

        private void SelectionSet_SelectionSetChanged(object sender, Framework.SelectionSetChangedEventArgs<object> e)
        {
            UpdateSelection();
        }

        /// <summary>
        /// Copies the shared selection into the grid by selecting each row whose Taxon is in the
        /// set. Grid events are muted here, otherwise ClearSelection would empty the shared set
        /// before it was read. It returns at once when the change came from this grid.
        /// </summary>
        void UpdateSelection()
        {
            if (_ignoreSSUpdates)
                return;

            _ignoreGVUpdates = true;
            _taxons.ClearSelection();
            foreach (DataGridViewRow r in _taxons.Rows)
            {
                if (Context.SelectionSet.Contains(((TaxonData)r.DataBoundItem).Taxon))
                    r.Selected = true;
            }
            _ignoreGVUpdates = false;
        }

        public void SetTaxonList(IList<ITaxonomy> taxons)
        {
            // The same list object is kept because the grid is bound to this instance. The grid is
            // rebound once it has a data source, and its current selection is not restored from the shared set here.
            _taxonData.Clear();
            foreach (ITaxonomy t in taxons)
            {
                // Example: with a taxonomy named "Root" and a leaf named "Root.Part.Bolt", the
                // name starts with the prefix, so Substring(5) drops the prefix and the one
                // separator character after it, leaving "Part.Bolt".
                string namePrefix = t.Fullname;
                foreach (var l in t.GetLeafDescendents())
                {
                    var d = new TaxonData();
                    d.Taxon = l;
                    d.Name = l.Fullname;
                    if (d.Name.IndexOf(namePrefix) == 0)
                        d.Name = d.Name.Substring(namePrefix.Length+1);
                    // The "D" format gives the hex digits in hyphen-separated groups, and the GUID
                    // columns sort as these strings.
                    d.TaxonGuid = l.TaxonID.ToString("D");
                    // Leaves without a DataMoniker get placeholder text rather than null, so the
                    // InstanceGuid sort always compares strings.
                    if (l.DataMoniker != null)
                        d.InstanceGuid = l.DataMoniker.InstanceGuid.ToString("D");
                    else
                        d.InstanceGuid = "<not referenceable>";
                    _taxonData.Add(d);
                }
            }
            // The old flag value is restored rather than cleared. A call made before Load
            // therefore leaves grid events muted until UpdateSelection runs, and rebinding cannot
            // empty the shared set through the selection events it raises.
            bool ignoreGVUpdates = _ignoreGVUpdates;
            _ignoreGVUpdates = true;
            if (_taxons.DataSource != null)
            {
                // Setting the source to null first makes the grid rebuild its rows from the
                // refilled list, because assigning the same list instance again is not treated as
                // a change.
                _taxons.DataSource = null;
                _taxons.DataSource = _taxonData;
            }
            _taxons.Refresh();
            _ignoreGVUpdates = ignoreGVUpdates;
        }

        /// <summary>
        /// Sorts by the clicked column. A glyph of None or Descending becomes Ascending with order
        /// 1, and a glyph of Ascending becomes Descending with order -1. Every other column is
        /// reset to None, so only one column shows a sort arrow.
        /// </summary>
        private void _taxons_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            for (int i = 0; _taxons.Columns.Count != i; i++)
            {
                if (i == e.ColumnIndex)
                {
                    // Save the selection
                    List<object> selected = new List<object>();
                    // Rows are remembered by their bound TaxonData objects rather than by index,
                    // because sorting moves those objects to other row positions.
                    foreach (DataGridViewRow sr in _taxons.SelectedRows)
                        selected.Add(sr.DataBoundItem);

                    int order = -1;
                    if (SortOrder.Ascending == _taxons.Columns[i].HeaderCell.SortGlyphDirection)
                        _taxons.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    else
                    {
                        _taxons.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        // The sign flips the comparison's result. When the glyph was Ascending,
                        // order stays -1 and the glyph changes to Descending. Otherwise the glyph
                        // becomes Ascending and order is 1.
                        order = 1;
                    }

                    // The bound list itself is reordered. Any DataPropertyName without a case
                    // leaves the order unchanged and only the glyph changes.
                    switch (_taxons.Columns[i].DataPropertyName)
                    {
                        case "Name":
                            _taxonData.Sort((TaxonData a, TaxonData b) =>
                                {
                                    // Multiplying by order keeps CompareTo's result for ascending
                                    // and negates it for descending.
                                    return order * a.Name.CompareTo(b.Name);
                                });
                            break;
                        case "TaxonGuid":
                            _taxonData.Sort((TaxonData a, TaxonData b) =>
                            {
                                return order * a.TaxonGuid.CompareTo(b.TaxonGuid);
                            });
                            break;
                        case "InstanceGuid":
                            _taxonData.Sort((TaxonData a, TaxonData b) =>
                            {
                                return order * a.InstanceGuid.CompareTo(b.InstanceGuid);
                            });
                            break;
                    }

                    // To get the sort actually applied
                    _taxons.Refresh();
                    
                    // Restore the selection
                    _taxons.ClearSelection();
                    // ClearSelection is not muted, so the shared set is emptied and then refilled
                    // as each saved item is reselected. It ends with the same items it held before
                    // the sort.
                    foreach (DataGridViewRow r in _taxons.Rows)
                    {
                        if (selected.Contains(r.DataBoundItem))
                            r.Selected = true;
                    }
                }
                else
                {
                    _taxons.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }
        }

        /// <summary>
        /// Mirrors the grid into the shared set by clearing the set and adding the Taxon of every
        /// selected row. It does nothing while UpdateSelection or SetTaxonList is changing the
        /// grid.
        /// </summary>
        private void _taxons_SelectionChanged(object sender, EventArgs e)
        {
            if (_ignoreGVUpdates)
                return;

            _ignoreSSUpdates = true;
            this.Context.SelectionSet.Clear();
            foreach (DataGridViewRow r in _taxons.SelectedRows)
            {
                Context.SelectionSet.Add(((TaxonData)r.DataBoundItem).Taxon);
            }
            _ignoreSSUpdates = false;
        }

        /// <summary>
        /// Detaches from the shared selection set so its events no longer reach this control; this
        /// happens whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Context != null &&
                Context.SelectionSet != null)
            {
                Context.SelectionSet.SelectionSetChanged -= SelectionSet_SelectionSetChanged;
            }

            if (disposing && (components != null))
                {
                    components.Dispose ();
                }

            base.Dispose (disposing);
        }

        void InitializeComponent ()
            {
            // BeginInit/EndInit and SuspendLayout/ResumeLayout hold back grid initialization and
            // layout until all properties and columns are set.
            this._taxons = new DataGridView ();
            this._taxon = new DataGridViewTextBoxColumn ();
            this._fullName = new DataGridViewTextBoxColumn ();
            this._taxonID = new DataGridViewTextBoxColumn ();
            this._instanceID = new DataGridViewTextBoxColumn ();
            ((ISupportInitialize)(this._taxons)).BeginInit ();
            this.SuspendLayout ();
            // 
            // _taxons
            // 
            this._taxons.AllowUserToAddRows = false;
            this._taxons.AllowUserToDeleteRows = false;
            this._taxons.AllowUserToOrderColumns = true;
            this._taxons.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._taxons.Columns.AddRange (new DataGridViewColumn[] {
            this._taxon,
            this._fullName,
            this._taxonID,
            this._instanceID});
            this._taxons.Dock = DockStyle.Fill;
            this._taxons.Location = new Point (0, 0);
            this._taxons.Name = "_taxons";
            this._taxons.ReadOnly = true;
            this._taxons.RowHeadersVisible = false;
            // Full-row selection makes SelectedRows hold every selected row, and both the
            // selection handler and the sort handler read that collection.
            this._taxons.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._taxons.Size = new Size (525, 345);
            this._taxons.TabIndex = 0;
            this._taxons.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler (this._taxons_ColumnHeaderMouseClick);
            this._taxons.SelectionChanged += this._taxons_SelectionChanged;
            // 
            // _taxon
            // 
            this._taxon.DataPropertyName = "Taxon";
            this._taxon.HeaderText = "Taxon";
            this._taxon.Name = "_taxon";
            this._taxon.ReadOnly = true;
            this._taxon.Visible = false;
            this._taxon.Width = 43;
            // 
            // _fullName
            // 
            this._fullName.DataPropertyName = "Name";
            this._fullName.HeaderText = "Full name";
            this._fullName.Name = "_fullName";
            this._fullName.ReadOnly = true;
            // The ColumnHeaderMouseClick handler reorders the bound list and sets the glyph
            // itself.
            this._fullName.SortMode = DataGridViewColumnSortMode.Automatic;
            this._fullName.Width = 77;
            // 
            // _taxonID
            // 
            this._taxonID.DataPropertyName = "TaxonGuid";
            this._taxonID.HeaderText = "Taxon ID";
            this._taxonID.Name = "_taxonID";
            this._taxonID.ReadOnly = true;
            this._taxonID.SortMode = DataGridViewColumnSortMode.Automatic;
            this._taxonID.Width = 76;
            // 
            // _instanceID
            // 
            this._instanceID.DataPropertyName = "InstanceGuid";
            this._instanceID.HeaderText = "Instance ID";
            this._instanceID.Name = "_instanceID";
            this._instanceID.ReadOnly = true;
            this._instanceID.SortMode = DataGridViewColumnSortMode.Automatic;
            this._instanceID.Width = 87;
            // 
            // TaxonByIDView
            // 
            this.AutoScaleDimensions = new SizeF (6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add (this._taxons);
            this.Name = "TaxonByIDView";
            this.Size = new Size (525, 345);
            // Binding and the selection subscription wait for Load, so SetTaxonList may be called
            // before the control is shown.
            this.Load += new EventHandler (this.TaxonByIDView_Load);
            ((ISupportInitialize)(this._taxons)).EndInit ();
            this.ResumeLayout (false);
            }

        DataGridView _taxons;
        IContainer components = null;
        DataGridViewTextBoxColumn _taxon;
        DataGridViewTextBoxColumn _fullName;
        DataGridViewTextBoxColumn _taxonID;
        DataGridViewTextBoxColumn _instanceID;
    }
}
