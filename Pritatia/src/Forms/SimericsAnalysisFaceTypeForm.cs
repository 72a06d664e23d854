/*
 * A Windows Forms dialog lists the face types held by a SimericsParameters object and lets the
 * user add, delete, recolor and reclassify them. UpdateFaceTypeList rebuilds the whole list from
 * GetFaceTypes on load and after each successful change, storing color and classification in
 * sub-item Tags so the mouse handler can tell which column was clicked. Two handlers sharing a
 * guard flag keep each row's check mark and selection in step. The FaceType property reads the one
 * selected row's name, and every context-menu action targets that row; recolor and reclassify also
 * redraw the active Rhino document's views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Pritatia.Resistance;

namespace Pritatia.Forms
{
    public class SimericsAnalysisFaceTypeForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ListView _lstFaceTypes;
        private ColumnHeader nameColumnHeader;
        private ColumnHeader colorColumnHeader;
        private ColumnHeader classificationColumnHeader;

        /// <summary>
        /// Returns an empty string unless exactly one row is selected; since MultiSelect is off,
        /// that means when nothing is selected.
        /// </summary>
        public string FaceType
        {
            get { return _lstFaceTypes.SelectedItems.Count != 1 ? String.Empty : _lstFaceTypes.SelectedItems[0].Text; }
        }

        /// <summary>
        /// Guards against re-entry, because setting Checked in one handler raises ItemChecked and
        /// setting Selected in the other raises ItemSelectionChanged, which would otherwise bounce
        /// between them.
        /// </summary>
        private bool _selectingItem = false;

        private SimericsParameters SimericsParameters { get; set; }

        public SimericsAnalysisFaceTypeForm(SimericsParameters simericsParameters)
        {
            InitializeComponent();

            // Checked after InitializeComponent, so the controls already exist when this throws.
            if (null == simericsParameters)
                throw new InvalidOperationException("Could not create Face Type Form due to invalid Simerics Parameters argument");

            SimericsParameters = simericsParameters;
        }

        private void SimericsAnalysisFaceTypeForm_Load(object sender, EventArgs e)
        {
            UpdateFaceTypeList();
        }

        private void UpdateFaceTypeList()
        {
            _lstFaceTypes.Items.Clear();

            foreach (Tuple<string, System.Drawing.Color, SimericsParameters.SimericsFaceType> faceType in SimericsParameters.GetFaceTypes())
            {
                // Entries classified eNone are never shown.
                if (faceType.Item3 == SimericsParameters.SimericsFaceType.eNone)
                    continue;

                // Columns are name, a blank cell painted with the color, and the classification
                // enum's name.
                ListViewItem item = _lstFaceTypes.Items.Add(new ListViewItem(new string[]{faceType.Item1, string.Empty, faceType.Item3.ToString()}));
                // Without this the row's own style overrides the sub-item BackColor and the color
                // cell would not show its color.
                item.UseItemStyleForSubItems = false;
                item.SubItems[1].BackColor = faceType.Item2;
                // The Tag types let the mouse handler recognise the color and classification
                // cells; the name cell has no Tag, so clicks on it change nothing beyond the usual
                // selection.
                item.SubItems[1].Tag = faceType.Item2;
                item.SubItems[2].Tag = faceType.Item3;
            }
            _lstFaceTypes.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            // Sized to its header because the color cell has no text to measure.
            _lstFaceTypes.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
            _lstFaceTypes.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void _lstFaceTypes_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_selectingItem) return;
            _selectingItem = true;
            foreach(ListViewItem item in _lstFaceTypes.Items)
            {
                // Only the row that just became selected is checked, and a deselection clears
                // every check mark.
                item.Checked = (e.IsSelected && (e.Item == item));
            }
            _selectingItem = false;
        }

        private void _lstFaceTypes_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_selectingItem) return;
            _selectingItem = true;
            foreach (ListViewItem item in _lstFaceTypes.Items)
            {
                // The row that raised the event ends up checked and selected even if the user just
                // unchecked it, and all other rows are cleared.
                item.Selected = item.Checked = (e.Item == item);
            }
            _selectingItem = false;
        }

        private void OnAdd(object sender, EventArgs e)
        {
            string faceTypeName = "newfacetype";
            int i = 1;
            // Finds the first unused default name; e.g. if "newfacetype" and "newfacetype1" exist,
            // it tries newfacetype1 and then proposes "newfacetype2".
            while (SimericsParameters.Contains(faceTypeName))
            {
                faceTypeName = string.Format("newfacetype{0}", i++);
            }

            // The user may edit the proposed name; cancelling returns without adding anything.
            if (!Rhino.UI.Dialogs.ShowEditBox("Create New Face Type", "Specify a unique face type name", faceTypeName, false, out faceTypeName))
                return;

            if (faceTypeName.Any(char.IsWhiteSpace))
            {
                MessageBox.Show("Face type name cannot contain whitespace.");
                return;
            }

            // Retries Add up to 100 times with a new random opaque color, classifying the new type
            // as hull. On success at the first try count is 1; if every try fails, the final test
            // raises count from 100 to 101, which triggers the message below.
            Random rnd = new Random();
            int count = 0;
            while (count++ < 100)
            {
                if (SimericsParameters.Add(faceTypeName, System.Drawing.Color.FromArgb(255, rnd.Next(256), rnd.Next(256), rnd.Next(256)), SimericsParameters.SimericsFaceType.eHull))
                {
                    UpdateFaceTypeList();
                    break;
                }
            }

            if (count > 100)
            {
                MessageBox.Show("New face type could not be added. The face type name and color must be unique.");
            }
        }

        private void OnRemove(object sender, EventArgs e)
        {

            // The confirmation appears before the selection is checked, so with nothing selected
            // the prompt names an empty face type.
            if (MessageBox.Show(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Are you sure you wish to delete the face type {0}?", FaceType.ToString()), "Delete Face Type?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            if (!SimericsParameters.Remove(FaceType))
                MessageBox.Show("Selected face type could not be removed. There must be a selected face type");
            else
                UpdateFaceTypeList();

            
        }

        private void OnHull(object sender, EventArgs e)
        {
            // Keeps the type's current color (Item1 of GetFaceType) and changes only the
            // classification; OnDeck and OnAppendage follow the same pattern.
            if (!SimericsParameters.UpdateType(FaceType, SimericsParameters.GetFaceType(FaceType).Item1,
                    SimericsParameters.SimericsFaceType.eHull))
            {
                MessageBox.Show("Failed to update face type");
            }
            else
            {
                UpdateFaceTypeList();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        private void OnDeck(object sender, EventArgs e)
        {
            if (!SimericsParameters.UpdateType(FaceType, SimericsParameters.GetFaceType(FaceType).Item1, SimericsParameters.SimericsFaceType.eDeck))
            {
                MessageBox.Show("Failed to update face type");
            }
            else
            {
                UpdateFaceTypeList();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        private void OnAppendage(object sender, EventArgs e)
        {
            if (!SimericsParameters.UpdateType(FaceType, SimericsParameters.GetFaceType(FaceType).Item1, SimericsParameters.SimericsFaceType.eAppendages))
            {
                MessageBox.Show("Failed to update face type");
            }
            else
            {
                UpdateFaceTypeList();
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        private void _lstFaceTypes_MouseDown(object sender, MouseEventArgs e)
        {
            // Both the row and the cell under the cursor come from the same hit test point.
            ListViewItem item = _lstFaceTypes.HitTest(e.Location).Item;
            ListViewItem.ListViewSubItem subItem = _lstFaceTypes.HitTest(e.Location).SubItem;

            if (e.Button == MouseButtons.Right)
            {
                ContextMenu contextMenu = new ContextMenu(new MenuItem[] { new MenuItem("Add", OnAdd) });
                if (item != null)
                {
                    contextMenu.MenuItems.Add(new MenuItem("Delete", OnRemove));
                    // Checking the row also selects it through ItemChecked, so Delete acts on the
                    // right-clicked row via FaceType.
                    item.Checked = true;
                }
                contextMenu.Show(_lstFaceTypes, e.Location);
                return;
            }
            else if (e.Button == MouseButtons.Left)
            {
                // A click on empty space would otherwise clear the selection; this keeps the
                // single selected row selected.
                if (item == null && _lstFaceTypes.SelectedItems.Count == 1)
                {
                    _lstFaceTypes.SelectedItems[0].Selected = true;
                    return;
                }
                if (subItem == null)
                    return;
                if (subItem.Tag == null)
                    return;

                // Checking selects the row so that FaceType, used by the classification menu
                // handlers, refers to it.
                item.Checked = true;

                if (subItem.Tag.GetType() == typeof(System.Drawing.Color))
                {
                    // Opens the color dialog on the current color and, on OK, keeps the
                    // classification (Item2) while changing the color.
                    System.Drawing.Color c = subItem.BackColor;
                    if (!Rhino.UI.Dialogs.ShowColorDialog(ref c, true, "Select Face Type Color"))
                        return;


                    if (!SimericsParameters.UpdateType(item.Text, c, SimericsParameters.GetFaceType(item.Text).Item2))
                    {
                        MessageBox.Show("Failed to update face type color");
                        return;
                    }
                    else
                    {
                        UpdateFaceTypeList();
                        Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                    }
                    return;
                }

                // The classification cell opens a menu whose handlers reclassify the selected row.
                if (subItem.Tag.GetType() == typeof(SimericsParameters.SimericsFaceType))
                {
                    ContextMenu subContextMenu = new ContextMenu(new MenuItem[]
                    {
                        new MenuItem("Hull", OnHull),
                        new MenuItem("Deck", OnDeck),
                        new MenuItem("Appendage", OnAppendage),
                    });
                    subContextMenu.Show(_lstFaceTypes, e.Location);
                    return;
                }
                return;

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the label and a checkbox list in details view with single selection and wires its
        /// events; the Load handler fills the list once the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this._lstFaceTypes = new ListView();
            this.nameColumnHeader = new ColumnHeader();
            this.colorColumnHeader = new ColumnHeader();
            this.classificationColumnHeader = new ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Select Body Face Type To Assign";
            // 
            // _lstFaceTypes
            // 
            this._lstFaceTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._lstFaceTypes.CheckBoxes = true;
            this._lstFaceTypes.Columns.AddRange(new ColumnHeader[] { this.nameColumnHeader, this.colorColumnHeader, this.classificationColumnHeader });
            this._lstFaceTypes.FullRowSelect = true;
            this._lstFaceTypes.GridLines = true;
            this._lstFaceTypes.Location = new System.Drawing.Point(13, 23);
            this._lstFaceTypes.MultiSelect = false;
            this._lstFaceTypes.Name = "_lstFaceTypes";
            this._lstFaceTypes.Size = new System.Drawing.Size(226, 165);
            this._lstFaceTypes.TabIndex = 7;
            this._lstFaceTypes.UseCompatibleStateImageBehavior = false;
            this._lstFaceTypes.View = View.Details;
            this._lstFaceTypes.ItemChecked += new ItemCheckedEventHandler(this._lstFaceTypes_ItemChecked);
            this._lstFaceTypes.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this._lstFaceTypes_ItemSelectionChanged);
            this._lstFaceTypes.MouseDown += new MouseEventHandler(this._lstFaceTypes_MouseDown);
            // 
            // nameColumnHeader
            // 
            this.nameColumnHeader.Text = "Name";
            // 
            // colorColumnHeader
            // 
            this.colorColumnHeader.Text = "Color";
            // 
            // classificationColumnHeader
            // 
            this.classificationColumnHeader.Text = "Classification";
            this.classificationColumnHeader.Width = 88;
            // 
            // SimericsAnalysisFaceTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(251, 200);
            this.ControlBox = false;
            this.Controls.Add(this._lstFaceTypes);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimericsAnalysisFaceTypeForm";
            this.ShowInTaskbar = false;
            this.Text = "Simerics Face Type";
            this.Load += new EventHandler(this.SimericsAnalysisFaceTypeForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
