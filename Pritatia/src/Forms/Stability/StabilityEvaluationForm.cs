using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.PlugIn;

namespace Pritatia.Stability
{
    /// <summary>
    /// Chooses the criteria to check on the design condition: a tree of the criteria sets with a
    /// check box per criterion, and for a criterion that needs a heeling arm, the heeling arm to
    /// check it against. "Design Condition..." closes with Yes, "Points of Interest..." with No
    /// and "Deck Edges..." with Retry, so the command can run those and show the dialog again.
    /// </summary>
    public class StabilityEvaluationForm : Form
    {
        private readonly PritatiaPlugInData plugInData;
        /// <summary>
        /// Keyed by criterion, so a choice survives tree rebuilds and is shared when one criterion
        /// appears under two sets. A null value records "(none)".
        /// </summary>
        private readonly Dictionary<Criteria, heeling_arm> armChoice = new Dictionary<Criteria, heeling_arm>();
        private EvaluationCriteria evaluationCriteria = new EvaluationCriteria();

        private TreeView _tree;
        private ComboBox _cmbHeelingArm;
        private Label _lblHeelingArm;
        private Button _btnDesign;
        private Button _btnPoints;
        private Button _btnDeckEdges;
        private Button _btnOK;
        private Button _btnCancel;
        private ErrorProvider errorProvider;

        public StabilityEvaluationForm(PritatiaPlugInData plugInData)
        {
            this.plugInData = plugInData;
            InitializeComponent();
        }

        /// <summary>The criteria checked when the dialog closed with OK.</summary>
        public EvaluationCriteria EvaluationCriteria
        {
            get { return evaluationCriteria; }
        }

        private void StabilityEvaluationForm_Load(object sender, EventArgs e)
        {
            // Gathers the checks from any tree built before. Rebuilding from the criteria sets
            // would otherwise clear them, and criteria are matched with the HashSet's equality.
            HashSet<Criteria> wasChecked = new HashSet<Criteria>();
            foreach (TreeNode setNode in _tree.Nodes)
            {
                foreach (TreeNode node in setNode.Nodes)
                {
                    if (node.Checked && node.Tag is Criteria)
                        wasChecked.Add((Criteria)node.Tag);
                }
            }
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (CriteriaSet set in CriteriaSetManager.Instance().GetCriticsManager())
            {
                TreeNode setNode = new TreeNode(set.Name);
                setNode.Tag = set;
                foreach (Criteria criterion in set.CriteriaList)
                {
                    TreeNode node = new TreeNode(NodeText(criterion));
                    node.Tag = criterion;
                    node.Checked = wasChecked.Contains(criterion);
                    setNode.Nodes.Add(node);
                }
                _tree.Nodes.Add(setNode);
                setNode.Expand();
            }
            _tree.EndUpdate();
            UpdateHeelingArmChoice();
        }

        private string NodeText(Criteria criterion)
        {
            heeling_arm arm;
            if (armChoice.TryGetValue(criterion, out arm) && arm != null)
                return criterion.Description + " [" + arm.Name + "]";
            return criterion.Description;
        }

        private void _tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Unknown marks changes made in code, including the child loop below, so they don't
            // cascade further. Only a user's check on a set node spreads to its children, and
            // checking a child never changes its set node.
            if (e.Action == TreeViewAction.Unknown)
                return;
            if (e.Node.Tag is CriteriaSet)
            {
                foreach (TreeNode child in e.Node.Nodes)
                    child.Checked = e.Node.Checked;
            }
        }

        private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateHeelingArmChoice();
        }

        private void UpdateHeelingArmChoice()
        {
            Criteria criterion = _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as Criteria;
            // Rebuilt from the manager on each selection, with "(none)" always at index 0.
            _cmbHeelingArm.Items.Clear();
            _cmbHeelingArm.Items.Add("(none)");
            foreach (heeling_arm arm in CriteriaSetManager.Instance().HeelingArms)
                _cmbHeelingArm.Items.Add(arm.Name);
            // Disabled for set nodes and when nothing is selected.
            _cmbHeelingArm.Enabled = criterion != null;
            heeling_arm chosen;
            if (criterion != null && armChoice.TryGetValue(criterion, out chosen) && chosen != null)
                _cmbHeelingArm.SelectedItem = chosen.Name;
            else
                _cmbHeelingArm.SelectedIndex = 0;
        }

        private void _cmbHeelingArm_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Criteria criterion = _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as Criteria;
            if (criterion == null)
                return;
            heeling_arm arm = null;
            foreach (heeling_arm item in CriteriaSetManager.Instance().HeelingArms)
            {
                // Matched by name. "(none)" matches no arm, so null is stored, and with duplicate
                // names the last one wins.
                if (item.Name == (_cmbHeelingArm.SelectedItem as string))
                    arm = item;
            }
            armChoice[criterion] = arm;
            _tree.SelectedNode.Text = NodeText(criterion);
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            errorProvider.Clear();
            EvaluationCriteria criteria = new EvaluationCriteria();
            foreach (TreeNode setNode in _tree.Nodes)
            {
                foreach (TreeNode node in setNode.Nodes)
                {
                    Criteria criterion = node.Tag as Criteria;
                    if (!node.Checked || criterion == null)
                        continue;
                    heeling_arm arm;
                    // Leaves arm null when no choice was ever made.
                    armChoice.TryGetValue(criterion, out arm);
                    if (arm == null && criterion.RequiresHeeling())
                    {
                        // Selecting the node shows its heeling arm in the combo, next to the
                        // error.
                        _tree.SelectedNode = node;
                        errorProvider.SetError(_cmbHeelingArm, "\"" + criterion.Description + "\" needs a heeling arm.");
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // Criteria that need no heeling arm are evaluated with a null arm. The label
                    // carries the set name, e.g. "SetA: Criterion".
                    criteria.EvaluatorList.Add(new CriterionEvaluator(setNode.Text + ": " + criterion.Description, criterion.Limits, arm));
                }
            }
            if (criteria.EvaluatorList.Count == 0)
            {
                errorProvider.SetError(_tree, "Check at least one criterion.");
                DialogResult = DialogResult.None;
                return;
            }
            // Replaced only on a valid OK. Yes, No, Retry and Cancel keep the previous criteria.
            evaluationCriteria = criteria;
        }

        private void InitializeComponent()
        {
            _tree = new TreeView();
            _cmbHeelingArm = new ComboBox();
            _lblHeelingArm = new Label();
            _btnDesign = new Button();
            _btnPoints = new Button();
            _btnDeckEdges = new Button();
            _btnOK = new Button();
            _btnCancel = new Button();
            errorProvider = new ErrorProvider();
            errorProvider.ContainerControl = this;

            _tree.CheckBoxes = true;
            _tree.HideSelection = false;
            _tree.Location = new Point(12, 12);
            _tree.Size = new Size(360, 260);
            _tree.Name = "_tree";
            _tree.AfterCheck += new TreeViewEventHandler(_tree_AfterCheck);
            _tree.AfterSelect += new TreeViewEventHandler(_tree_AfterSelect);
            _lblHeelingArm.AutoSize = true;
            _lblHeelingArm.Location = new Point(12, 285);
            _lblHeelingArm.Text = "Heeling arm:";
            _cmbHeelingArm.DropDownStyle = ComboBoxStyle.DropDownList;
            _cmbHeelingArm.Location = new Point(100, 282);
            _cmbHeelingArm.Size = new Size(200, 21);
            _cmbHeelingArm.Name = "_cmbHeelingArm";
            _cmbHeelingArm.SelectionChangeCommitted += new EventHandler(_cmbHeelingArm_SelectionChangeCommitted);
            _btnDesign.Location = new Point(384, 12);
            _btnDesign.Size = new Size(130, 23);
            _btnDesign.Name = "_btnDesign";
            _btnDesign.Text = "Design Condition...";
            _btnDesign.DialogResult = DialogResult.Yes;
            _btnPoints.Location = new Point(384, 41);
            _btnPoints.Size = new Size(130, 23);
            _btnPoints.Name = "_btnPoints";
            _btnPoints.Text = "Points of Interest...";
            _btnPoints.DialogResult = DialogResult.No;
            _btnDeckEdges.Location = new Point(384, 70);
            _btnDeckEdges.Size = new Size(130, 23);
            _btnDeckEdges.Name = "_btnDeckEdges";
            _btnDeckEdges.Text = "Deck Edges...";
            _btnDeckEdges.DialogResult = DialogResult.Retry;
            _btnOK.Location = new Point(358, 318);
            _btnOK.Size = new Size(75, 23);
            _btnOK.Name = "_btnOK";
            _btnOK.Text = "OK";
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Click += new EventHandler(_btnOK_Click);
            _btnCancel.Location = new Point(439, 318);
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Text = "Cancel";
            _btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(526, 353);
            Controls.Add(_tree);
            Controls.Add(_lblHeelingArm);
            Controls.Add(_cmbHeelingArm);
            Controls.Add(_btnDesign);
            Controls.Add(_btnPoints);
            Controls.Add(_btnDeckEdges);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "StabilityEvaluationForm";
            Text = "Stability Criteria";
            Load += new EventHandler(StabilityEvaluationForm_Load);
        }
    }
}
