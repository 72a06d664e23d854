/*
 * Edits one stability criterion in a modal dialog: its description, its heeling arm type and its
 * list of limits. The indexed constructor takes the criterion and its set's source from
 * CriteriaManager, and Load copies every limit into m_limitlist, so all later edits touch copies
 * only. The Add, Edit and Delete buttons work on that list and set the m_lbLimitsEdit flag. OK
 * builds a new AcquiredStability or RequiredHeeling from the chosen type and the list, and the
 * caller reads it through the Criterion and Source properties after DialogResult.OK. Delete hands
 * back a null Criterion instead. Each button handler calls ValidateCriterion before ValidateLimit,
 * because the first one clears every error mark.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.Stability;
using Pritatia.Utilities;
using FenleLio.Framework;

namespace Pritatia
{
    /// <summary>
    /// Form whose result is read through its properties once ShowDialog returns OK; the two
    /// constructors differ only in whether a criterion is loaded.
    /// </summary>
    public class LimitsForm : Form
    {
        /// <summary>
        /// Source text of the criteria set. It is replaced by the source box text only when OK
        /// rebuilds the criterion.
        /// </summary>
        private string m_source;
        /// <summary>
        /// Criterion being edited. OK may replace it with a new object and Delete sets it to null,
        /// and the caller sees either through the Criterion property.
        /// </summary>
        private Criterion m_criterion;
        /// <summary>
        /// Scratch limit that ValidateLimit writes the limit controls into. After each Add or Done
        /// it is replaced by a fresh Limit, so it never aliases an entry already stored in the
        /// list.
        /// </summary>
        private Limit m_limit;
        /// <summary>
        /// Working copies of the criterion's limits. FillListBox keeps list box row i showing entry
        /// i, so _lb_Limits.SelectedIndex can index this list directly.
        /// </summary>
        private readonly List<Limit> m_limitlist;
        /// <summary>
        /// Unit settings taken once at construction. FillCTFields searches these for UnitBasis
        /// entries, while other code asks OrcaManager for the current units again.
        /// </summary>
        private readonly UnitSettings m_units;
        /// <summary>
        /// Dirty flag. Adding, deleting, a changed edit, description typing, a changed heeling type
        /// or a unit conversion sets it, and OK rebuilds the criterion only when it is true.
        /// </summary>
        private bool m_lbLimitsEdit;
        /// <summary>
        /// Two panel positions. m_newLoc is panel2's designer spot (285, 11) and m_oldLoc is
        /// panel1's (432, 11), so moving panel1 to m_newLoc pulls the requirement up next to the
        /// first angle.
        /// </summary>
        private readonly Point m_newLoc, m_oldLoc;

        /// <summary>
        /// Owns the ErrorProvider built in InitializeComponent; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox _cmbLimitType;
        private System.Windows.Forms.ComboBox _cmbModifier;
        private System.Windows.Forms.Label _lbl_ang1;
        private System.Windows.Forms.Label _lbl_ang2;
        private System.Windows.Forms.ComboBox _cmbOperator;
        private System.Windows.Forms.GroupBox DefineLimit;
        private System.Windows.Forms.Button _btnAddLimit;
        private System.Windows.Forms.Button _btn_OK;
        private System.Windows.Forms.Label _lbl_req;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox _cmbAngle1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox _cmbAngle2;
        private System.Windows.Forms.ListBox _lb_Limits;
        private System.Windows.Forms.Button _btnEditLimit;
        private System.Windows.Forms.Button _btnDeleteLimit;
        private System.Windows.Forms.GroupBox SetInfo;
        private System.Windows.Forms.Label DescriptionLabel;
        private System.Windows.Forms.Label SourceLabel;
        private System.Windows.Forms.TextBox _txt_Discription;
        private System.Windows.Forms.TextBox _txt_Source;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox _cbHmmtType;
        private System.Windows.Forms.Button _btn_Cancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button _btn_Delete;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ComboBox _cmbReq;
        private System.Windows.Forms.Label _lbl_LastMod;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Builds the form without a criterion, so m_criterion and m_source stay null.
        /// </summary>
        public LimitsForm()
            : base()
        {
            InitializeComponent();

            // The combos hold plain enum names, so later code turns the selected text back into a
            // value with Enum.Parse. _cmbReq also gets the LimitAngle names as ready-made choices.
            _cmbLimitType.Items.AddRange(Enum.GetNames(typeof(LimitType)));
            _cmbModifier.Items.AddRange(Enum.GetNames(typeof(LimitMod)));
            _cmbAngle1.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            _cmbAngle2.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            _cmbReq.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            // panel2 starts hidden in the designer, so panel1 starts in its place. This is the
            // single-angle layout that a From or Between modifier later undoes.
            m_newLoc = panel2.Location;
            m_oldLoc = panel1.Location;
            panel1.Location = m_newLoc;

            m_limit = new Limit();
            m_limitlist = new List<Limit>();
            m_units = OrcaManager.GetInstance().GetCurrentUnits();
        }

        /// <summary>
        /// Both indexes must be valid for CriteriaSetList and for that set's Criteria list, or the
        /// indexer throws before the form exists.
        /// </summary>
        public LimitsForm(int critsetindex, int critindex)
            : base()
        {
            InitializeComponent();

            _cmbLimitType.Items.AddRange(Enum.GetNames(typeof(LimitType)));
            _cmbModifier.Items.AddRange(Enum.GetNames(typeof(LimitMod)));
            _cmbAngle1.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            _cmbAngle2.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            _cmbReq.Items.AddRange(Enum.GetNames(typeof(LimitAngle)));
            m_newLoc = panel2.Location;
            m_oldLoc = panel1.Location;
            panel1.Location = m_newLoc;

            // Only the reference is kept. OK assigns a new object to this field instead of
            // changing the stored criterion.
            m_criterion = CriteriaManager.Instance.CriteriaSetList[critsetindex].Criteria[critindex];
            m_source = CriteriaManager.Instance.CriteriaSetList[critsetindex].Source;

            m_limit = new Limit();
            m_limitlist = new List<Limit>();
            m_units = OrcaManager.GetInstance().GetCurrentUnits();
        }

        #region Properties
        /// <summary>
        /// Null after Delete. Otherwise it is the loaded criterion, or the rebuilt one when OK saw
        /// changes.
        /// </summary>
        public Criterion Criterion
        {
            get { return m_criterion; }
        }

        /// <summary>
        /// Changes only when OK rebuilds the criterion from the source box.
        /// </summary>
        public string Source
        {
            get { return m_source; }
        }
        #endregion

        #region Form
        /// <summary>
        /// Runs once, before the form is shown, and needs m_criterion to be set.
        /// </summary>
        private void LimitsForm_Load(object sender, EventArgs e)
        {
            m_lbLimitsEdit = false;
            _txt_Discription.Text = m_criterion.Description;
            _txt_Source.Text = m_source;
            // The HaType names are added here rather than in the constructor. Selecting by
            // (int)HcType relies on the same declaration-order mapping that _btn_OK_Click reads
            // back.
            _cbHmmtType.Items.AddRange(Enum.GetNames(typeof(HaType)));
            _cbHmmtType.SelectedIndex = (int)m_criterion.HcType;
            // Each limit goes through the copy constructor, so the criterion's own limits stay
            // untouched until OK hands over a new list.
            m_limitlist.Clear();
            foreach (Limit limit in m_criterion.Limits)
            {
                m_limitlist.Add(new Limit(limit));
            }

            _lbl_req.Text = "";
            // The same abbreviation is stamped into LmtAngleUnit by ValidateLimit and compared
            // against it by FillCTFields and the area conversion.
            _lbl_ang1.Text = OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName("plane angle");
            _lbl_ang2.Text = OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName("plane angle");
            // The angle combos are still empty at this point, so both unit labels start hidden.
            if ((_cmbAngle1.Text != "" && _cmbAngle1.SelectedIndex < 0))
                _lbl_ang1.Visible = true;
            else
                _lbl_ang1.Visible = false;
            if ((_cmbAngle2.Text != "" && _cmbAngle2.SelectedIndex < 0))
                _lbl_ang2.Visible = true;
            else
                _lbl_ang2.Visible = false;

            _lbl_LastMod.Text = m_criterion.GetLastModified().ToString();

            // The list box is filled before FillCTFields runs, so the unit prompt appears after
            // every field already holds the loaded values.
            FillListBox();
            FillCTFields();
        }
        #endregion


        #region UI input methods
        /// <summary>
        /// Fired by the user, and also by the Edit handler when it sets SelectedItem.
        /// </summary>
        private void _cmbLimitType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Everything below depends on the chosen type: the requirement's unit label, the
            // allowed modifiers and the modifier's default.
            m_limit.LmtType = (LimitType)Enum.Parse(typeof(LimitType), _cmbLimitType.SelectedItem.ToString());
            // GetPattern gives the unit text for the requirement. ValidateLimit later stores that
            // same string as LmtPattern.
            _lbl_req.Text = Limit.GetPattern(m_limit.LmtType);

            // Remember the current modifier before the list is rebuilt, so that switching type
            // keeps it whenever the new type still allows it.
            string text = "";
            if (_cmbModifier.SelectedIndex >= 0)
                text = _cmbModifier.SelectedItem.ToString();

            _cmbModifier.Items.Clear();
            // The type box is a DropDownList, so Text is exactly the selected enum name.
            string limittype = _cmbLimitType.Text;
            switch (limittype)
            {
                case "ResGZ":
                case "RightingMom":
                case "GZ":
                case "FloodHt":
                case "Freeboard":
                    _cmbModifier.Items.Add("At");
                    _cmbModifier.Items.Add("From");
                    _cmbModifier.Items.Add("Between");
                    break;
                // GM and the default branch offer a single modifier, so it is preselected rather
                // than left blank.
                case "GM":
                    _cmbModifier.Items.Add("At");
                    // Setting Text selects the matching item, which runs
                    // _cmbModifier_SelectedIndexChanged and fixes the panel layout.
                    _cmbModifier.Text = "At";
                    break;
                case "Angle":
                    _cmbModifier.Items.Add("At");
                    _cmbModifier.Items.Add("Between");
                    break;
                // Types not listed above, such as Area and ResArea, get Between only.
                default:
                    _cmbModifier.Items.Add("Between");
                    _cmbModifier.Text = "Between";
                    break;
            }

            // A modifier the new type does not allow is dropped, which leaves the modifier box
            // empty.
            if (_cmbModifier.Items.Contains(text))
                _cmbModifier.SelectedItem = text;

            // Revalidating here clears any error marks left from the last button press.
            ValidateCriterion();
        }
        
        /// <summary>
        /// Fired when a modifier is picked, when the type handler preselects one, and when Edit
        /// restores one.
        /// </summary>
        private void _cmbModifier_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "At" needs one angle, so the requirement panel moves into the second angle's place.
            // "From" and "Between" show both angles and only change the joining word.
            switch (_cmbModifier.Text)
            {
                case "At":
                    panel1.Location = m_newLoc;
                    panel2.Visible = false;
                    // The hidden second angle is cleared so a stale value is not picked up by
                    // ValidateLimit.
                    _cmbAngle2.Text = "";
                    break;
                case "From":
                    panel1.Location = m_oldLoc;
                    label7.Text = "to";
                    panel2.Visible = true;
                    break;
                case "Between":
                    panel1.Location = m_oldLoc;
                    label7.Text = "and";
                    panel2.Visible = true;
                    break;
                // Empty text, after the list has been rebuilt without the old modifier, leaves the
                // layout as it is.
                default:
                    break;
            }

            ValidateCriterion();
        }

        /// <summary>
        /// The designer wires this to both TextChanged and SelectedIndexChanged, so typing and
        /// picking both revalidate.
        /// </summary>
        private void _cmbReq_TextChanged(object sender, EventArgs e)
        {
            ValidateCriterion();
        }

        private void _cmbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateCriterion();
        }

        /// <summary>
        /// The designer wires this to SelectedIndexChanged as well as LostFocus, so picking an item
        /// hides the label at once.
        /// </summary>
        private void _cmbAngle1_LostFocus(object sender, EventArgs e)
        {
            // The unit label is shown only for typed text. A picked LimitAngle name carries no
            // unit of its own.
            if (_cmbAngle1.SelectedIndex < 0)
                _lbl_ang1.Visible = true;
            else
                _lbl_ang1.Visible = false;
            ValidateCriterion();
        }

        /// <summary>
        /// Same rule as the first angle, for the second angle's label inside panel2.
        /// </summary>
        private void _cmbAngle2_LostFocus(object sender, EventArgs e)
        {
            if (_cmbAngle2.SelectedIndex < 0)
                _lbl_ang2.Visible = true;
            else
                _lbl_ang2.Visible = false;
            ValidateCriterion();
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Adds the limit described by the controls to the working list.
        /// </summary>
        private void _btnAddLimit_Click(object sender, EventArgs e)
        {
            // This runs first because it clears all error marks; the limit errors set next must
            // survive it.
            ValidateCriterion();
            // On success ValidateLimit has copied the controls into m_limit, and IsLimitComplete
            // reads that copy, so this order is required.
            if (!ValidateLimit()) return;

            if (!IsLimitComplete())
            {
                errorProvider.SetError(_btnAddLimit, "Limit Definition Incomplete");
                return;
            }

            // Duplicates are allowed once the user confirms; the loop stops at the first match so
            // the question is asked only once.
            foreach (Limit limit in m_limitlist)
            {
                if (limit.Equals(m_limit))
                {
                    if (MessageBox.Show("Limit already exists. \nAdd again?", "Warning", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No) return;
                    else break;
                }
            }
            // Record the units in force now, so FillCTFields can spot a mismatch when the
            // criterion is opened later.
            m_limit.LmtAngleUnit = _lbl_ang1.Text;
            // The same pattern text that ValidateLimit just stored, taken from the label set when
            // the type changed.
            m_limit.LmtPattern = _lbl_req.Text;
            // The m_limit object itself goes into the list; the next line detaches the field from
            // it.
            m_limitlist.Add(m_limit);
            
            // Start a fresh Limit so the next edit does not change the one just stored in the
            // list.
            m_limit = new Limit();

            FillListBox();
            // Set after the list changes, so OK knows to rebuild the criterion.
            m_lbLimitsEdit = true;
        }

        /// <summary>
        /// This one button toggles between starting an edit ("Edit Limit") and committing it
        /// ("Done").
        /// </summary>
        private void _btnEditLimit_Click(object sender, EventArgs e)
        {
            ValidateCriterion();
            // Read before the branch. While editing, the list box is disabled, so the index is
            // still the same at Done.
            int index = _lb_Limits.SelectedIndex;
            if (_btnEditLimit.Text == "Edit Limit")
            {
                // SelectedIndex is -1 when no row is selected.
                if (index == -1)
                {
                    errorProvider.SetError(_btnEditLimit, "Select a Limit");
                    return;
                }

                // Edit a copy, so Cancel or a failed check leaves the stored limit as it was.
                m_limit = new Limit(m_limitlist[index]);
                // The type is set before the modifier because the type handler rebuilds the
                // modifier list. The stored modifier can only be selected once that list contains
                // it.
                _cmbLimitType.SelectedItem = m_limit.LmtType.ToString();
                _cmbModifier.SelectedItem = m_limit.LmtModifier.ToString();
                // Angles and requirement are set as text, so typed numbers and expressions that
                // are not list items still appear.
                _cmbAngle1.Text = m_limit.LmtAngle1;
                if (m_limit.LmtAngle2 != null)
                    _cmbAngle2.Text = m_limit.LmtAngle2;
                // The operator box is a DropDownList, so setting Text selects the matching
                // operator.
                _cmbOperator.Text = m_limit.LmtOperator;
                _cmbReq.Text = m_limit.LmtRequirement;

                // The list, Add, Delete and OK stay locked while editing, so the selected index
                // still points at the same limit when "Done" is pressed.
                _lb_Limits.Enabled = false;
                _btnAddLimit.Enabled = false;
                _btnEditLimit.Text = "Done";
                _btnDeleteLimit.Enabled = false;
                _btn_OK.Enabled = false;
            }
            else if (_btnEditLimit.Text == "Done")
            {
                // ValidateLimit overwrites the copy in m_limit with the current control values.
                if (!ValidateLimit())
                    return;

                if (!IsLimitComplete())
                {
                    errorProvider.SetError(_btnEditLimit, "Limit Definition Incomplete");
                    return;
                }

                _lb_Limits.Enabled = true;
                _btnAddLimit.Enabled = true;
                _btnEditLimit.Text = "Edit Limit";
                _btnDeleteLimit.Enabled = true;
                _btn_OK.Enabled = true;

                // The limit is replaced in place to keep list order. The edit flag is set only on
                // a real change.
                if (!m_limitlist[index].Equals(m_limit))
                {
                    m_limitlist.RemoveAt(index);
                    m_limitlist.Insert(index, m_limit);
                    m_lbLimitsEdit = true;
                }
                // The edited copy now lives in the list, or was dropped as unchanged; a fresh
                // Limit keeps later edits away from it.
                m_limit = new Limit();
                FillListBox();
            }
        }

        /// <summary>
        /// Removes the selected limit from the working list; the criterion itself changes only on
        /// OK.
        /// </summary>
        private void _btnDeleteLimit_Click(object sender, EventArgs e)
        {
            ValidateCriterion();
            int index = _lb_Limits.SelectedIndex;
            if (index == -1)
                errorProvider.SetError(_btnDeleteLimit, "Select a Limit");
            else
            {
                // Since list box rows match list entries, the same index removes the right limit.
                m_limitlist.RemoveAt(index);
                m_lbLimitsEdit = true;
                FillListBox();
            }
        }

        private void _btn_OK_Click(object sender, EventArgs e)
        {
            // The combo items are filled from Enum.GetNames(HaType) in declaration order, so the
            // index maps straight to the enum value.
            HaType haType = (HaType)_cbHmmtType.SelectedIndex;
            // A different heeling type counts as an edit even when no limit changed, because it
            // decides the criterion's class.
            if (haType != m_criterion.HcType)
                m_lbLimitsEdit = true;

            // With nothing changed the dialog closes with OK and the criterion is handed back
            // untouched.
            if (!m_lbLimitsEdit && haType == m_criterion.HcType && _txt_Discription.Text == m_criterion.Description &&
                _txt_Source.Text == m_source)
                DialogResult = DialogResult.OK;

            if (!ValidateCriterion())
                return;
            // Past here the criterion is rebuilt, which happens only when something was edited.
            if (!m_lbLimitsEdit)
                return;

            // Check the heeling requirement on a clone so that answering No leaves m_criterion as
            // it was.
            Criterion test = m_criterion.Clone();
            // The clone refers to the working list only for this check and is then thrown away.
            test.Limits = m_limitlist;

            // Both branches ask only when the choice and the limits disagree. A No answer returns
            // with the dialog still open.
            if (haType == HaType.Undefined)
            {
                if (test.RequiresHeeling())
                    if (DialogResult.No == MessageBox.Show("Limits in this criterion suggest a heeling arm is required.\nProceed anyway?", "Warning", MessageBoxButtons.YesNo))
                        return;
            }
            else
            {
                if (!test.RequiresHeeling())
                    if (DialogResult.No == MessageBox.Show("Limits in this criterion will not be affected by a heeling arm.\nRequire one anyways?", "Warning", MessageBoxButtons.YesNo))
                        return;
            }

            // A new Criterion subtype is created because the heeling arm type decides the class.
            // Description, limits and source are copied over.
            if (haType == HaType.Undefined)
                m_criterion = new AcquiredStability();
            else
                m_criterion = new RequiredHeeling(haType);

            m_criterion.Description = _txt_Discription.Text;
            // The criterion gets its own copy of the list, so later changes in this dialog do not
            // reach it.
            m_criterion.Limits = new List<Limit>(m_limitlist);
            // The source is taken from the box, which the designer disables, so it keeps the text
            // loaded from the criteria set.
            m_source = _txt_Source.Text;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Deleting the whole criterion is left to the caller, after this confirmation.
        /// </summary>
        private void _btn_Delete_Click(object sender, EventArgs e)
        {
            // Any answer other than OK leaves the dialog open and the criterion unchanged.
            if (MessageBox.Show("Delete the current criterion?", "Confirm Delete", MessageBoxButtons.OKCancel) != DialogResult.OK) return;
            // A null Criterion with DialogResult.OK tells the caller to delete this criterion.
            m_criterion = null;
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Controls
        /// <summary>
        /// Any change marks the form dirty, even typing the original text back.
        /// </summary>
        private void _txt_Discription_TextChanged(object sender, EventArgs e)
        {
            m_lbLimitsEdit = true;
        }
        #endregion

        #region FormUpdates
        /// <summary>
        /// Rebuilds every row from scratch after each change to m_limitlist, so row i always shows
        /// entry i through Limit.ToString.
        /// </summary>
        private void FillListBox()
        {
            _lb_Limits.Items.Clear();
            for (int i = 0; i < m_limitlist.Count; i++)
            {
                string lmt = m_limitlist[i].ToString();
                _lb_Limits.Items.Add(lmt);
            }
        }
        
        /// <summary>
        /// Compares each limit's stored angle unit and requirement pattern with the current ones.
        /// If any differ, it offers to convert every limit in place; if the user declines, editing
        /// is locked.
        /// </summary>
        private void FillCTFields()
        {
            // One mismatch in any limit is enough to ask once for the whole list.
            bool mismatch = false;

            // Get current plane angle units
            string modeldeg = OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName("plane angle");

            foreach (Limit lmt in m_limitlist)
            {
                string pattern = Limit.GetPattern(lmt.LmtType);
                if (lmt.LmtAngleUnit != modeldeg || lmt.LmtPattern != pattern)
                    mismatch = true;
            }

            if (!mismatch)
                return;

            // Answering No locks editing instead of keeping limits whose numbers no longer match
            // the shown unit labels.
            if (DialogResult.No == MessageBox.Show("The units used to define these limits do not match the current units." +
                "\nTry to convert?", "Units Mismatch", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                // Go through each group box on this form and disable its controls
                foreach (Control c in this.Controls)
                {
                    // Every top-level control on this form is a GroupBox, so the cast holds. A
                    // control of another type added here would throw.
                    foreach (Control c2 in ((GroupBox)c).Controls)
                    {
                        c2.Enabled = false;
                    }
                }
                // Only OK and the list stay usable, so the user can still leave or view limits
                // without changing them.
                _btn_OK.Enabled = true;
                _lb_Limits.Enabled = true;
                return;
            }

            // A Yes answer counts as an edit, so OK stores the converted values.
            m_lbLimitsEdit = true;
            // Shared output for every Convert call, which overwrites it through ref before each
            // use.
            double temp = 0;
            foreach (Limit item in m_limitlist)
            {
                // Reset for each limit, so each warning lists only that limit's failures.
                string errors = "";
                string pattern = Limit.GetPattern(item.LmtType);

                // Convert angle parameters
                if (item.LmtAngleUnit != modeldeg)
                {
                    UnitBasis srcU = null;
                    UnitBasis destU = null;
                    // The preferred angle unit is the target. The source is matched by the symbol
                    // stored with the limit. Either one stays null if nothing matches, and then
                    // Convert fails into the catch.
                    foreach (UnitBasis unit in m_units.UnitsOf("Angle"))
                    {
                        // If more than one angle unit is marked preferred, the last one in the
                        // list wins.
                        if (unit.Preference)
                            destU = unit;
                        else if (unit.Symbol == item.LmtAngleUnit)
                            srcU = unit;
                    }

                    try
                    {
                        // Angles given as LimitAngle names are symbolic and are not converted.
                        if (!EnumHelper.IsDefined(typeof(LimitAngle), item.LmtAngle1, true))
                        {
                            // A numeric angle is parsed and rewritten in the current culture, so
                            // ValidateLimit, which parses with the same culture, will accept it.
                            UnitBasis.Convert(srcU, destU, double.Parse(item.LmtAngle1), ref temp);
                            item.LmtAngle1 = temp.ToString(Globalization.CurrentCulture);
                            _cmbAngle1.Text = item.LmtAngle1;
                        }
                    }
                    catch
                    {
                        // A failed conversion is collected, not thrown, so the other fields and
                        // limits still get converted.
                        errors += "\nFirst angle: " + item.LmtAngle1;
                    }

                    try
                    {
                        // At limits have no second angle, so an empty or null one is skipped
                        // rather than reported.
                        if (!string.IsNullOrEmpty(item.LmtAngle2) &&
                            !EnumHelper.IsDefined(typeof(LimitAngle), item.LmtAngle2, true))
                        {
                            UnitBasis.Convert(srcU, destU, double.Parse(item.LmtAngle2), ref temp);
                            item.LmtAngle2 = temp.ToString(Globalization.CurrentCulture);
                            _cmbAngle2.Text = item.LmtAngle2;
                        }
                    }
                    catch
                    {
                        errors += "\nSecond angle: " + item.LmtAngle2;
                    }
                }
                // Snapshot taken after the angle step. Comparing it with errors later shows
                // whether the requirement step added a failure.
                string angleErrors = errors;

                // Convert requirement
                if (item.LmtPattern != pattern)
                {
                    UnitBasis srcU = null;
                    UnitBasis destU = null;
                    string dimension = "";
                    // By default the whole pattern is the unit symbol. Only the area cases below
                    // cut it down.
                    string srcSymbol = item.LmtPattern;
                    string destSymbol = pattern;

                    // The limit type decides which dimension the requirement is measured in and
                    // which unit table to search.
                    switch (item.LmtType)
                    {
                        case LimitType.Angle:
                            dimension = "PlaneAngle";
                            break;
                        case LimitType.Area:
                        case LimitType.ResArea:
                            // Area patterns combine a length and an angle joined by '-'. Only the
                            // length part before the first '-' is converted here; the angle part
                            // is handled further down.
                            srcSymbol = item.LmtPattern.Split(new[] { '-' })[0];
                            // For example, a pattern "A-B" gives the symbol "A" for both source
                            // and destination.
                            destSymbol = destSymbol.Split(new[] { '-' })[0];
                            dimension = "Length";
                            break;
                        case LimitType.GM:
                        case LimitType.GZ:
                        case LimitType.ResGZ:
                        case LimitType.FloodHt:
                        case LimitType.Freeboard:
                            dimension = "Length";
                            break;
                        case LimitType.RightingMom:
                            dimension = "Moment";
                            break;
                        default:
                            break;
                    }

                    // The destination test comes first, so a symbol equal to both sets only destU.
                    foreach (UnitBasis unit in m_units.UnitsOf(dimension))
                    {
                        if (unit.Symbol == destSymbol)
                            destU = unit;
                        else if (unit.Symbol == srcSymbol)
                            srcU = unit;
                    }

                    try
                    {
                        // Only a plain number converts. An expression such as "0.05*2", which
                        // ValidateLimit accepts, throws here and is reported as not converted.
                        double parsedreq = double.Parse(item.LmtRequirement);
                        // Length is scaled with the OpenNURBS unit system named by the source
                        // symbol, against the active Rhino document's units. The symbol must parse
                        // as an IOn.unit_system name, or this throws into the catch.
                        if (dimension == "Length")
                        {
                            RMA.OpenNURBS.On3dmUnitsAndTolerances unitsTol = new RMA.OpenNURBS.On3dmUnitsAndTolerances();
                            unitsTol.m_unit_system = (RMA.OpenNURBS.OnUnitSystem)(RMA.OpenNURBS.IOn.unit_system)Enum.Parse(typeof(RMA.OpenNURBS.IOn.unit_system), srcSymbol);
                            temp = parsedreq / unitsTol.Scale(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().UnitSystem());
                        }
                        else
                            UnitBasis.Convert(srcU, destU, parsedreq, ref temp);

                        // An area in length times angle also changes with the angle unit. For
                        // example, 0.055 m·rad becomes 0.055 × 57.2958 ≈ 3.151 m·deg, and 3.151
                        // m·deg × 0.0174533 gives back 0.055 m·rad.
                        if ((item.LmtType == LimitType.Area || item.LmtType == LimitType.ResArea) && item.LmtAngleUnit != _lbl_ang1.Text)
                        {
                            // Any stored unit other than "deg" is treated as radians and
                            // multiplied by 180/π.
                            if (item.LmtAngleUnit == "deg")
                                temp *= 0.017453292519943295;
                            else
                                temp *= 57.29577951308232;
                        }

                        // The converted requirement is written back into the copy, which OK stores
                        // if the user confirms.
                        item.LmtRequirement = temp.ToString(Globalization.CurrentCulture);
                        _cmbReq.Text = item.LmtRequirement;
                    }
                    catch
                    {
                        errors += "\nRequirement: " + item.LmtRequirement;
                    }
                }

                // A part that converted is stamped with the current units, so it is not converted again.
                if (angleErrors == string.Empty)
                    item.LmtAngleUnit = modeldeg;
                // Equal strings mean the requirement step appended nothing, so it either converted
                // or needed no conversion.
                if (errors == angleErrors)
                    item.LmtPattern = pattern;

                // One warning per limit lists every field that could not be converted.
                if (errors != string.Empty)
                    MessageBox.Show("Could not convert all tokens in:\n" + item + ":" + errors, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Complementary Methods
        /// <summary>
        /// Whether every part of m_limit is filled; the second angle may only be empty when the
        /// modifier is At.
        /// </summary>
        private bool IsLimitComplete()
        {
            return m_limit.LmtAngle1 != "" && (m_limit.LmtAngle2 != "" || m_limit.LmtModifier == LimitMod.At) &&
                m_limit.LmtOperator != "" && m_limit.LmtRequirement != "";
        }

        /// <summary>
        /// Checks the limit controls and, if all pass, copies them into m_limit. Angles and
        /// requirement may be expressions; each token between the separators must be a number in
        /// the current culture, a LimitAngle name, or a public property name of Hydrostatics.
        /// </summary>
        private bool ValidateLimit()
        {
            // Every check runs even after one fails, so all bad fields get marked in a single
            // pass.
            bool valid = true;
            LimitType limitType = default(LimitType);
            LimitMod modifier = default(LimitMod);
            // Only the type is needed, for looking up property names that are allowed as tokens.
            Type hydroType = new Hydrostatics().GetType();
            double value;

            // Enum.Parse throws on empty text, which is the case when no type is selected, and the
            // catch marks it.
            try
            {
                limitType = (LimitType)Enum.Parse(typeof(LimitType), _cmbLimitType.Text);
            }
            catch
            {
                valid = false;
                errorProvider.SetError(_cmbLimitType, "Select a limit type.");
            }

            try
            {
                modifier = (LimitMod)Enum.Parse(typeof(LimitMod), _cmbModifier.Text);
            }
            catch
            {
                valid = false;
                errorProvider.SetError(_cmbModifier, "Select a limit modifier.");
            }

            // These are the operator and bracket characters allowed in an expression. Since '-'
            // splits tokens, a minus sign never reaches the number check.
            char[] separators = new[] { ' ', '*', '/', '+', '-', '(', ')', '^' };

            // Empty text gives no tokens and passes here. An empty angle is caught when the Add
            // and Edit "Done" steps check the stored fields.
            foreach (string token in _cmbAngle1.Text.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                // A name match is tried first and then a number, so a LimitAngle name is never
                // parsed as a number. Splitting "30 - 5" gives "30" and "5", both numbers; "1e-3"
                // gives "1e" and "3", and "1e" fails every test.
                if (EnumHelper.IsDefined(typeof(LimitAngle), token, true))
                    continue;
                if (double.TryParse(token, NumberStyles.Float, Globalization.CurrentCulture, out value))
                    continue;
                // GetProperty matches a public property by exact, case-sensitive name.
                if (hydroType.GetProperty(token) != null)
                    continue;
                valid = false;
                errorProvider.SetError(_cmbAngle1, "Not a valid Angle.");
            }

            // The operator box is a DropDownList, so its text is empty only when nothing is
            // selected.
            if (_cmbOperator.Text == "")
            {
                valid = false;
                errorProvider.SetError(_cmbOperator, "Select an operator.");
            }

            // A number is tried first here because requirements are mostly plain values.
            foreach (string token in _cmbReq.Text.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                if (double.TryParse(token, NumberStyles.Float, Globalization.CurrentCulture, out value))
                    continue;
                if (EnumHelper.IsDefined(typeof(LimitAngle), token, true))
                    continue;
                if (hydroType.GetProperty(token) != null)
                    continue;
                valid = false;
                errorProvider.SetError(_cmbReq, "Enter a valid requirement.");
            }

            // The second angle is checked only while its panel is shown, that is, for From and
            // Between.
            if (_cmbAngle2.Visible)
            {
                foreach (string token in _cmbAngle2.Text.Split(separators, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (EnumHelper.IsDefined(typeof(LimitAngle), token, true))
                        continue;
                    if (double.TryParse(token, NumberStyles.Float, Globalization.CurrentCulture, out value))
                        continue;
                    if (hydroType.GetProperty(token) != null)
                        continue;
                    valid = false;
                    errorProvider.SetError(_cmbAngle2, "Not a valid Angle.");
                }
            }

            // m_limit is written only when every field passes, so a failed check never leaves it
            // half updated.
            if (!valid)
                return false;

            m_limit.LmtType = limitType;
            m_limit.LmtModifier = modifier;
            m_limit.LmtAngle1 = _cmbAngle1.Text;
            // The second angle is copied even when hidden. The At handler has cleared it to "",
            // which IsLimitComplete accepts for At.
            m_limit.LmtAngle2 = _cmbAngle2.Text;
            // Stamp the current angle unit and pattern, so a limit saved now matches on the next
            // load.
            m_limit.LmtAngleUnit = OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName("plane angle");
            m_limit.LmtOperator = _cmbOperator.Text;
            m_limit.LmtRequirement = _cmbReq.Text;
            // Taken from the parsed type, not the label, so it matches what FillCTFields expects
            // for this type.
            m_limit.LmtPattern = Limit.GetPattern(limitType);
            return true;
        }

        /// <summary>
        /// Checks the criterion-level fields. It clears all error marks first, so it must run
        /// before ValidateLimit, or the limit errors would be wiped.
        /// </summary>
        private bool ValidateCriterion()
        {
            bool valid = true;
            errorProvider.Clear();

            // The source box is disabled in the designer, so this fails only when the loaded
            // source was empty.
            if (_txt_Source.Text == "")
            {
                errorProvider.SetError(_txt_Source, "Enter a source.");
                valid = false;
            }
            if (_txt_Discription.Text == "")
            {
                errorProvider.SetError(_txt_Discription, "Enter a description.");
                valid = false;
            }
            // The heeling type box is a DropDownList filled at Load, so -1 means nothing was
            // chosen.
            if (_cbHmmtType.SelectedIndex == -1)
            {
                errorProvider.SetError(_cbHmmtType, "Select a heeling arm type.");
                valid = false;
            }
            return valid;
        }
        #endregion

        #region UI protocols
        private void LimitsForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling stops the form from entering the "?" cursor mode; the help file opens
            // straight away instead.
            e.Cancel = true;
            // The help file path is built from the plug-in assembly's folder, not from the working
            // directory.
            string path = Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
            // The help file is looked up next to the plug-in assembly, so it must be installed in
            // a Help subfolder there.
            string helpfile = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", path);

            // Opens the fixed topic ID in the compiled help file.
            Help.ShowHelp(this, helpfile, HelpNavigator.TopicId, "1025");
        }

        /// <summary>
        /// Handles F1, showing the same file and topic as the title-bar button.
        /// </summary>
        private void LimitsForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string path = Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
            string helpfile = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", path);
            Help.ShowHelp(this, helpfile, HelpNavigator.TopicId, "1025");
        }
        #endregion

        #region Designer
        /// <summary>
        /// components holds the ErrorProvider, which is created with this container in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Type, modifier, operator and heeling type boxes are DropDownLists,
        /// while the angle and requirement boxes take typed text. The form's only top-level
        /// controls are the SetInfo and DefineLimit group boxes, which FillCTFields' cast relies
        /// on, and Cancel closes the dialog through its DialogResult without a handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._cmbLimitType = new System.Windows.Forms.ComboBox();
            this._cmbModifier = new System.Windows.Forms.ComboBox();
            this._lbl_ang1 = new System.Windows.Forms.Label();
            this._lbl_ang2 = new System.Windows.Forms.Label();
            this._cmbOperator = new System.Windows.Forms.ComboBox();
            this.DefineLimit = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this._cmbAngle2 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this._cmbAngle1 = new System.Windows.Forms.ComboBox();
            this._btnDeleteLimit = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this._cmbReq = new System.Windows.Forms.ComboBox();
            this._lbl_req = new System.Windows.Forms.Label();
            this._btnEditLimit = new System.Windows.Forms.Button();
            this._lb_Limits = new System.Windows.Forms.ListBox();
            this._btnAddLimit = new System.Windows.Forms.Button();
            this._btn_OK = new System.Windows.Forms.Button();
            this.SetInfo = new System.Windows.Forms.GroupBox();
            this._lbl_LastMod = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._btn_Delete = new System.Windows.Forms.Button();
            this._btn_Cancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this._cbHmmtType = new System.Windows.Forms.ComboBox();
            this.SourceLabel = new System.Windows.Forms.Label();
            this._txt_Discription = new System.Windows.Forms.TextBox();
            this._txt_Source = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.DefineLimit.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SetInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _cmbLimitType
            // 
            this._cmbLimitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbLimitType.FormattingEnabled = true;
            this._cmbLimitType.Location = new System.Drawing.Point(9, 19);
            this._cmbLimitType.MaxDropDownItems = 13;
            this._cmbLimitType.Name = "_cmbLimitType";
            this._cmbLimitType.Size = new System.Drawing.Size(90, 21);
            this._cmbLimitType.TabIndex = 0;
            this._cmbLimitType.SelectedIndexChanged += new System.EventHandler(this._cmbLimitType_SelectedIndexChanged);
            // 
            // _cmbModifier
            // 
            this._cmbModifier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbModifier.FormattingEnabled = true;
            this._cmbModifier.Location = new System.Drawing.Point(105, 19);
            this._cmbModifier.Name = "_cmbModifier";
            this._cmbModifier.Size = new System.Drawing.Size(70, 21);
            this._cmbModifier.TabIndex = 1;
            this._cmbModifier.SelectedIndexChanged += new System.EventHandler(this._cmbModifier_SelectedIndexChanged);
            // 
            // _lbl_ang1
            // 
            this._lbl_ang1.AutoSize = true;
            this._lbl_ang1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbl_ang1.Location = new System.Drawing.Point(246, 20);
            this._lbl_ang1.Name = "_lbl_ang1";
            this._lbl_ang1.Size = new System.Drawing.Size(33, 15);
            this._lbl_ang1.TabIndex = 3;
            this._lbl_ang1.Text = "units";
            this._lbl_ang1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _lbl_ang2
            // 
            this._lbl_ang2.AutoSize = true;
            this._lbl_ang2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbl_ang2.Location = new System.Drawing.Point(108, 9);
            this._lbl_ang2.Name = "_lbl_ang2";
            this._lbl_ang2.Size = new System.Drawing.Size(33, 15);
            this._lbl_ang2.TabIndex = 2;
            this._lbl_ang2.Text = "units";
            this._lbl_ang2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _cmbOperator
            // 
            this._cmbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbOperator.FormattingEnabled = true;
            this._cmbOperator.Items.AddRange(new object[] {
            "<",
            "=",
            ">",
            "<=",
            ">=",
            "!="});
            this._cmbOperator.Location = new System.Drawing.Point(3, 8);
            this._cmbOperator.Name = "_cmbOperator";
            this._cmbOperator.Size = new System.Drawing.Size(49, 21);
            this._cmbOperator.TabIndex = 0;
            this._cmbOperator.SelectedIndexChanged += new System.EventHandler(this._cmbOperator_SelectedIndexChanged);
            // 
            // DefineLimit
            // 
            this.DefineLimit.Controls.Add(this.groupBox1);
            this.DefineLimit.Controls.Add(this.panel2);
            this.DefineLimit.Controls.Add(this._cmbAngle1);
            this.DefineLimit.Controls.Add(this._btnDeleteLimit);
            this.DefineLimit.Controls.Add(this.panel1);
            this.DefineLimit.Controls.Add(this._btnEditLimit);
            this.DefineLimit.Controls.Add(this._lbl_ang1);
            this.DefineLimit.Controls.Add(this._lb_Limits);
            this.DefineLimit.Controls.Add(this._cmbModifier);
            this.DefineLimit.Controls.Add(this._btnAddLimit);
            this.DefineLimit.Controls.Add(this._cmbLimitType);
            this.DefineLimit.Location = new System.Drawing.Point(12, 144);
            this.DefineLimit.Name = "DefineLimit";
            this.DefineLimit.Size = new System.Drawing.Size(646, 159);
            this.DefineLimit.TabIndex = 1;
            this.DefineLimit.TabStop = false;
            this.DefineLimit.Text = "Define Limits";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(9, 42);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(630, 5);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._cmbAngle2);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this._lbl_ang2);
            this.panel2.Location = new System.Drawing.Point(285, 11);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(144, 31);
            this.panel2.TabIndex = 4;
            this.panel2.Visible = false;
            // 
            // _cmbAngle2
            // 
            this._cmbAngle2.FormattingEnabled = true;
            this._cmbAngle2.Location = new System.Drawing.Point(33, 8);
            this._cmbAngle2.Name = "_cmbAngle2";
            this._cmbAngle2.Size = new System.Drawing.Size(70, 21);
            this._cmbAngle2.TabIndex = 1;
            this._cmbAngle2.SelectedIndexChanged += new System.EventHandler(this._cmbAngle2_LostFocus);
            this._cmbAngle2.LostFocus += new System.EventHandler(this._cmbAngle2_LostFocus);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(3, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(28, 15);
            this.label7.TabIndex = 0;
            this.label7.Text = "and";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _cmbAngle1
            // 
            this._cmbAngle1.FormattingEnabled = true;
            this._cmbAngle1.Location = new System.Drawing.Point(181, 19);
            this._cmbAngle1.Name = "_cmbAngle1";
            this._cmbAngle1.Size = new System.Drawing.Size(60, 21);
            this._cmbAngle1.TabIndex = 2;
            this._cmbAngle1.SelectedIndexChanged += new System.EventHandler(this._cmbAngle1_LostFocus);
            this._cmbAngle1.LostFocus += new System.EventHandler(this._cmbAngle1_LostFocus);
            // 
            // _btnDeleteLimit
            // 
            this._btnDeleteLimit.Location = new System.Drawing.Point(560, 113);
            this._btnDeleteLimit.Name = "_btnDeleteLimit";
            this._btnDeleteLimit.Size = new System.Drawing.Size(80, 23);
            this._btnDeleteLimit.TabIndex = 10;
            this._btnDeleteLimit.Text = "Delete Limit";
            this._btnDeleteLimit.UseVisualStyleBackColor = true;
            this._btnDeleteLimit.Click += new System.EventHandler(this._btnDeleteLimit_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._cmbReq);
            this.panel1.Controls.Add(this._cmbOperator);
            this.panel1.Controls.Add(this._lbl_req);
            this.panel1.Location = new System.Drawing.Point(432, 11);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(199, 31);
            this.panel1.TabIndex = 5;
            // 
            // _cmbReq
            // 
            this._cmbReq.FormattingEnabled = true;
            this._cmbReq.Location = new System.Drawing.Point(58, 8);
            this._cmbReq.Name = "_cmbReq";
            this._cmbReq.Size = new System.Drawing.Size(70, 21);
            this._cmbReq.TabIndex = 3;
            this._cmbReq.SelectedIndexChanged += new System.EventHandler(this._cmbReq_TextChanged);
            this._cmbReq.TextChanged += new System.EventHandler(this._cmbReq_TextChanged);
            // 
            // _lbl_req
            // 
            this._lbl_req.AutoSize = true;
            this._lbl_req.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbl_req.Location = new System.Drawing.Point(132, 9);
            this._lbl_req.Name = "_lbl_req";
            this._lbl_req.Size = new System.Drawing.Size(33, 15);
            this._lbl_req.TabIndex = 2;
            this._lbl_req.Text = "units";
            this._lbl_req.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _btnEditLimit
            // 
            this._btnEditLimit.Location = new System.Drawing.Point(560, 84);
            this._btnEditLimit.Name = "_btnEditLimit";
            this._btnEditLimit.Size = new System.Drawing.Size(80, 23);
            this._btnEditLimit.TabIndex = 9;
            this._btnEditLimit.Text = "Edit Limit";
            this._btnEditLimit.UseVisualStyleBackColor = true;
            this._btnEditLimit.Click += new System.EventHandler(this._btnEditLimit_Click);
            // 
            // _lb_Limits
            // 
            this._lb_Limits.FormattingEnabled = true;
            this._lb_Limits.Location = new System.Drawing.Point(9, 55);
            this._lb_Limits.Name = "_lb_Limits";
            this._lb_Limits.Size = new System.Drawing.Size(545, 95);
            this._lb_Limits.TabIndex = 7;
            // 
            // _btnAddLimit
            // 
            this._btnAddLimit.Location = new System.Drawing.Point(560, 55);
            this._btnAddLimit.Name = "_btnAddLimit";
            this._btnAddLimit.Size = new System.Drawing.Size(80, 23);
            this._btnAddLimit.TabIndex = 8;
            this._btnAddLimit.Text = "Add Limit";
            this._btnAddLimit.UseVisualStyleBackColor = true;
            this._btnAddLimit.Click += new System.EventHandler(this._btnAddLimit_Click);
            // 
            // _btn_OK
            // 
            this._btn_OK.Location = new System.Drawing.Point(560, 19);
            this._btn_OK.Name = "_btn_OK";
            this._btn_OK.Size = new System.Drawing.Size(80, 23);
            this._btn_OK.TabIndex = 3;
            this._btn_OK.Text = "OK";
            this._btn_OK.UseVisualStyleBackColor = true;
            this._btn_OK.Click += new System.EventHandler(this._btn_OK_Click);
            // 
            // SetInfo
            // 
            this.SetInfo.Controls.Add(this._lbl_LastMod);
            this.SetInfo.Controls.Add(this.label1);
            this.SetInfo.Controls.Add(this._btn_Delete);
            this.SetInfo.Controls.Add(this._btn_Cancel);
            this.SetInfo.Controls.Add(this.label4);
            this.SetInfo.Controls.Add(this.DescriptionLabel);
            this.SetInfo.Controls.Add(this._btn_OK);
            this.SetInfo.Controls.Add(this._cbHmmtType);
            this.SetInfo.Controls.Add(this.SourceLabel);
            this.SetInfo.Controls.Add(this._txt_Discription);
            this.SetInfo.Controls.Add(this._txt_Source);
            this.SetInfo.Location = new System.Drawing.Point(12, 9);
            this.SetInfo.Name = "SetInfo";
            this.SetInfo.Size = new System.Drawing.Size(646, 129);
            this.SetInfo.TabIndex = 0;
            this.SetInfo.TabStop = false;
            this.SetInfo.Text = "Define Criterion";
            // 
            // _lbl_LastMod
            // 
            this._lbl_LastMod.AutoSize = true;
            this._lbl_LastMod.Location = new System.Drawing.Point(106, 104);
            this._lbl_LastMod.Name = "_lbl_LastMod";
            this._lbl_LastMod.Size = new System.Drawing.Size(58, 13);
            this._lbl_LastMod.TabIndex = 10;
            this._lbl_LastMod.Text = "Date/Time";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Last Modified:";
            // 
            // _btn_Delete
            // 
            this._btn_Delete.Location = new System.Drawing.Point(560, 72);
            this._btn_Delete.Name = "_btn_Delete";
            this._btn_Delete.Size = new System.Drawing.Size(80, 23);
            this._btn_Delete.TabIndex = 5;
            this._btn_Delete.Text = "Delete";
            this._btn_Delete.UseVisualStyleBackColor = true;
            this._btn_Delete.Click += new System.EventHandler(this._btn_Delete_Click);
            // 
            // _btn_Cancel
            // 
            this._btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btn_Cancel.Location = new System.Drawing.Point(560, 45);
            this._btn_Cancel.Name = "_btn_Cancel";
            this._btn_Cancel.Size = new System.Drawing.Size(80, 23);
            this._btn_Cancel.TabIndex = 4;
            this._btn_Cancel.Text = "Cancel";
            this._btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 77);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Heeling Arm Type:";
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.Location = new System.Drawing.Point(52, 51);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(48, 13);
            this.DescriptionLabel.TabIndex = 7;
            this.DescriptionLabel.Text = "Criterion:";
            // 
            // _cbHmmtType
            // 
            this._cbHmmtType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbHmmtType.FormattingEnabled = true;
            this._cbHmmtType.Location = new System.Drawing.Point(106, 74);
            this._cbHmmtType.Name = "_cbHmmtType";
            this._cbHmmtType.Size = new System.Drawing.Size(246, 21);
            this._cbHmmtType.TabIndex = 2;
            // 
            // SourceLabel
            // 
            this.SourceLabel.AutoSize = true;
            this.SourceLabel.Location = new System.Drawing.Point(39, 25);
            this.SourceLabel.Name = "SourceLabel";
            this.SourceLabel.Size = new System.Drawing.Size(61, 13);
            this.SourceLabel.TabIndex = 6;
            this.SourceLabel.Text = "Criteria Set:";
            // 
            // _txt_Discription
            // 
            this._txt_Discription.Location = new System.Drawing.Point(106, 48);
            this._txt_Discription.Name = "_txt_Discription";
            this._txt_Discription.Size = new System.Drawing.Size(448, 20);
            this._txt_Discription.TabIndex = 1;
            this._txt_Discription.TextChanged += new System.EventHandler(this._txt_Discription_TextChanged);
            // 
            // _txt_Source
            // 
            this._txt_Source.Enabled = false;
            this._txt_Source.Location = new System.Drawing.Point(106, 22);
            this._txt_Source.Name = "_txt_Source";
            this._txt_Source.Size = new System.Drawing.Size(448, 20);
            this._txt_Source.TabIndex = 0;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // LimitsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(670, 315);
            this.Controls.Add(this.SetInfo);
            this.Controls.Add(this.DefineLimit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LimitsForm";
            this.ShowIcon = false;
            this.Text = "Edit Criterion";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.LimitsForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.LimitsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LimitsForm_HelpRequested);
            this.DefineLimit.ResumeLayout(false);
            this.DefineLimit.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.SetInfo.ResumeLayout(false);
            this.SetInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
