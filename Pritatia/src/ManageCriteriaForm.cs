/*
 * Shows criteria sets as a three-level tree (set, criterion, limit) in a dialog where the user can
 * add, edit, rename, delete, import and export them. The form works on a list taken from the
 * CriteriaSetManager singleton, and every change edits that list and then rebuilds the tree from
 * scratch, so node Tags and Indexes match positions in the list. updateDisplay enables the
 * set-level buttons only when the selected node belongs to a non-default set. Adds, edits and
 * imports call PersistCriteriaSet with an empty string right away, export passes the chosen file
 * name, and closing hands the list back to the manager and persists it, which also saves renames
 * and deletions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Pritatia.PlugIn;

namespace Pritatia
{
    public partial class ManageCriteriaForm : Form
    {

        /// <summary>
        /// Null until Load fetches it from the manager; import replaces it with a fresh list.
        /// </summary>
        private List<CriteriaSet> _critSetList = null;

        public ManageCriteriaForm(PritatiaPlugInData pritatiaPlugIn)
        {
            this.InitializeComponent();

            // Multiselect is turned off because import reads only the single FileName.
            this.openFileDialog.Filter = "XML files|*.xml|All files|*.*";
            this.openFileDialog.Title = "Import Criteria";
            this.openFileDialog.Multiselect = false;
            this.saveFileDialog.Filter = "XML files|*.xml|All files|*.*";
            this.saveFileDialog.Title = "Export Criteria";
        }

        private void ManageCriteriaForm_Load(object sender, EventArgs e)
        {
            // Fetched only when not already set, so a list that is already loaded is kept if Load
            // runs again.
            if (_critSetList == null)
            {
                _critSetList = CriteriaSetManager.Instance().GetCriticsManager();
            }

            // Both a null and an empty list put the same error icon on the tree; populateTree
            // still runs afterwards.
            if (_critSetList == null)
            {
                errorProvider.SetError(_tree, "No Criteria Found");
            }
            else if (_critSetList.Count == 0)
            {
                errorProvider.SetError(_tree, "No Criteria Found");
            }

            populateTree();
            updateDisplay();
        }

        private void populateTree()
        {
            _tree.BeginUpdate();

            _tree.Nodes.Clear();
            // Child nodes are attached directly to their parent node, so duplicate names still
            // keep each child under its own parent.
            foreach( CriteriaSet critSet in _critSetList)
            {
                // Tag holds the model object, and the handlers test its type to tell which level a
                // node is on. Nodes are added in list order, so a node's Index equals its item's
                // position in the parent list.
                TreeNode critSetNode = new TreeNode(critSet.Name);
                critSetNode.Name = critSet.Name;
                critSetNode.Tag = critSet;

                _tree.Nodes.Add(critSetNode);

                foreach (Criteria crit in critSet.CriteriaList)
                {
                    TreeNode critNode = new TreeNode(crit.Description);
                    critNode.Tag = crit;
                    critNode.Name = crit.Description;

                    critSetNode.Nodes.Add(critNode);

                    foreach (Limit limit in crit.Limits)
                    {
                        // Limits use ToString as both display text and node key.
                        TreeNode limitNode = new TreeNode(limit.ToString());
                        limitNode.Tag = limit;
                        limitNode.Name = limit.ToString();

                        critNode.Nodes.Add(limitNode);
                    }
                }

            }

            // Paired with BeginUpdate so the tree repaints once after the whole rebuild.
            _tree.EndUpdate();
        }

        private void updateDisplay()
        {
            bool enable = false;

            if( _tree.SelectedNode != null )
            {
                CriteriaSet critSet = null;

                // A criterion's set is its parent node and a limit's set is its grandparent, so a
                // selection at any level resolves to its set.
                if( _tree.SelectedNode.Tag is Criteria)
                {
                    critSet = _tree.SelectedNode.Parent.Tag as CriteriaSet;
                }
                else if( _tree.SelectedNode.Tag is Limit)
                {
                    critSet = _tree.SelectedNode.Parent.Parent.Tag as CriteriaSet;
                }
                else if( _tree.SelectedNode.Tag is CriteriaSet)
                {
                    critSet = _tree.SelectedNode.Tag as CriteriaSet;
                }

                if( critSet != null)
                {
                    // Default sets are read-only here: selecting a limit under a set whose Default
                    // is true leaves New Criterion, Edit and Delete all disabled.
                    enable = _tree.SelectedNode != null && !critSet.Default;
                }
            }

            this._btn_NewCrit.Enabled = enable;
            this._btn_EditCrit.Enabled = enable;
            this._btn_Delete.Enabled = enable;
        }

        /// <summary>
        /// Opens LimitsForm for one criterion. Cancel changes nothing. On OK the criterion is
        /// replaced at the same index with the form's result and source, then persisted; a null
        /// result leaves it removed.
        /// </summary>
        private void edit(int critSetIndex, int criteriaIndex)
        {
            LimitsForm form;
            Criteria crit;
            
            form = new LimitsForm(critSetIndex, criteriaIndex);

            form.Name = "Edit Criterion";

            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            crit = form.Criterion;

            // Removal comes before the null check, so an OK with a null Criterion deletes the
            // criterion, and an emptied set prompts for deletion of the whole set.
            _critSetList[critSetIndex].RemoveCriteriaAt(criteriaIndex);

            if (crit != null)
            {
                _critSetList[critSetIndex].SetCriteria(criteriaIndex, crit);
                _critSetList[critSetIndex].SetSource(form.Source);

                CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);
            }
            else if (_critSetList[critSetIndex].CriteriaList.Count == 0)
            {
                if (DialogResult.Yes == MessageBox.Show("Delete empty CriteriaSet?", "Empty Set", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                {
                    _critSetList.RemoveAt(critSetIndex);

                    CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);
                }
            }

            populateTree();
            updateDisplay();
        }

        /// <summary>
        /// The new set goes at index critSetCount: with 3 sets it becomes index 3, and its first
        /// criterion is opened with edit(3, 0).
        /// </summary>
        private void _btn_add_Click(object sender, EventArgs e)
        {
            int critSetCount = _critSetList.Count;

            NewCriterionForm form = new NewCriterionForm(critSetCount);
            form.Name = "New Criteria Set";

            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _critSetList.Add(new CriteriaSet());

            _critSetList[critSetCount].CreateCriteria(form.Criterion);
            _critSetList[critSetCount].SetSource(form.Source);

            // edit may remove the new set again if its criterion comes back null and the user
            // agrees to delete the empty set.
            edit(critSetCount, 0);

            CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);

            populateTree();
            updateDisplay();
        }
        private void _btn_NewCrit_Click(object sender, EventArgs e)
        {
            NewCriterionForm form;
            int critSetIndex;

            TreeNode node = _tree.SelectedNode;
            // Climbs from the selected node up to its set node; the button is enabled only while a
            // node under a non-default set is selected.
            while (!(node.Tag is CriteriaSet))
            {
                node = node.Parent;
            }
            // A root node's Index equals the set's position in _critSetList because the tree is
            // built in list order.
            critSetIndex = node.Index;

            form = new NewCriterionForm(critSetIndex);
            form.Name = "New Criterion";

            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _critSetList[critSetIndex].CreateCriteria(form.Criterion);
            _critSetList[critSetIndex].SetSource(form.Source);

            // CreateCriteria appends, so the new criterion sits at Count-1.
            edit(critSetIndex, _critSetList[critSetIndex].CriteriaList.Count-1);

            CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);

            populateTree();
            updateDisplay();
        }


        /// <summary>
        /// Sets are renamed through RenameForm, while criteria and limits go to edit using node
        /// indexes as list positions.
        /// </summary>
        private void _btn_EditCrit_Click(object sender, EventArgs e)
        {
            RenameForm form = null;
            CriteriaSet critSet = null;

            if (_tree.SelectedNode == null)
            {
                return;
            }
            else if (_tree.SelectedNode.Tag is CriteriaSet)
            {
                critSet = _tree.SelectedNode.Tag as CriteriaSet;

                form = new RenameForm();
                form.Rename = critSet.Name;
            }
            else if (_tree.SelectedNode.Tag is Criteria)
            {
                edit(_tree.SelectedNode.Parent.Index, _tree.SelectedNode.Index);
                return;
            }
            else if (_tree.SelectedNode.Tag is Limit)
            {
                edit(_tree.SelectedNode.Parent.Parent.Index, _tree.SelectedNode.Parent.Index);
                return;
            }
            else
            {
                return;
            }

            if (form.ShowDialog() == DialogResult.OK)
            {
                // Rename is not persisted here; it is saved when the form closes.
                critSet.Rename(form.Rename);
            }
            
            populateTree();
            updateDisplay();
        }
    
        private void _btn_Import_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The tree is cleared first so nodes tagged with the old objects are not left showing,
            // even when the import yields no sets.
            this._tree.Nodes.Clear();

            CriteriaSetManager.Instance().Import(this.openFileDialog.FileName, false);
            _critSetList = CriteriaSetManager.Instance().GetCriticsManager();
            // Removes any earlier error icon before the new list is checked.
            errorProvider.Clear();

            if (_critSetList == null || _critSetList.Count == 0)
            {
                errorProvider.SetError(_tree, "No CriteriaSets Found");
            }
            else
            {
                populateTree();
                updateDisplay();

                CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);
            }
        }

        private void _btn_Export_Click(object sender, EventArgs e)
        {
            if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The form's list is handed to the manager first so the exported file holds the
            // current edits.
            CriteriaSetManager.Instance().SetCriticsManager(_critSetList);

            CriteriaSetManager.Instance().PersistCriteriaSet(this.saveFileDialog.FileName);
        }

        /// <summary>
        /// Deletes the item at the selected node's level after a Yes/No confirmation; the change is
        /// only persisted when the form closes.
        /// </summary>
        private void _btn_Delete_Click(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
            {
                return;
            }
            else if (_tree.SelectedNode.Tag is CriteriaSet)
            {
                if (DialogResult.No == MessageBox.Show("Delete CriteriaSet?", "Delete", MessageBoxButtons.YesNo))
                {
                    return;
                }

                CriteriaSet selectedCritSet = _tree.SelectedNode.Tag as CriteriaSet;
                    
                _critSetList.Remove(selectedCritSet);
                
                populateTree();
                updateDisplay();
            }
            else if (_tree.SelectedNode.Tag is Criteria)
            {
                if (DialogResult.Yes == MessageBox.Show("Delete Criterion?", "Delete", MessageBoxButtons.YesNo))
                {
                    CriteriaSet critSet = _tree.SelectedNode.Parent.Tag as CriteriaSet;
                    Criteria crit = _tree.SelectedNode.Tag as Criteria;

                    // IndexOf finds the parent set by reference.
                    _critSetList[_critSetList.IndexOf(critSet)].RemoveCriteria(crit);
                    
                    populateTree();
                    updateDisplay();
                }
            }
            else if (_tree.SelectedNode.Tag is Limit)
            {
                if (DialogResult.Yes == MessageBox.Show("Delete Limit?", "Delete", MessageBoxButtons.YesNo))
                {
                    CriteriaSet critSet = _tree.SelectedNode.Parent.Parent.Tag as CriteriaSet;
                    int critSetIndex = _critSetList.IndexOf(critSet);

                    Criteria crit = _tree.SelectedNode.Parent.Tag as Criteria;
                    int critIndex = _critSetList[critSetIndex].CriteriaList.IndexOf(crit);

                    Limit limit = _tree.SelectedNode.Tag as Limit;

                    // The limits are reached through the list indexes, the limit is removed by
                    // reference, and the list is then assigned back with SetLimits.
                    IList<Limit> limits = _critSetList[critSetIndex].CriteriaList[critIndex].Limits;

                    limits.Remove(limit);

                    crit.SetLimits(limits);

                    populateTree();
                    updateDisplay();
                }
            }
        }

        /// <summary>
        /// Re-checks button state on every selection change.
        /// </summary>
        private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            updateDisplay();
        }

        /// <summary>
        /// Runs however the form is closed: the list is handed back to the manager and persisted,
        /// which saves renames and deletions made here.
        /// </summary>
        private void ManageCriteriaForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            CriteriaSetManager.Instance().SetCriticsManager(_critSetList);
            CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);
        }

    }
}
