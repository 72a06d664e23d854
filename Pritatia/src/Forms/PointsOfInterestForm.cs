/*
 * Shows a list of points of interest in an editable grid and hands back edited copies of them. Row
 * 0 of the grid holds column headers. Each later row shows one point and keeps a private copy of
 * it in its Tag. The constructor and AddPoint fill rows, showing coordinates through the "length"
 * unit conversion. The ValueChanged handler writes each cell edit back into that row's Tag,
 * converting coordinates back first. PointsOfInterest then collects the Tags, so the caller's own
 * objects are never changed by editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Controllers;
using FenleLio.Math;
using FenleLio.Geometry;
using static FenleLio.Framework.Globalization;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
    public partial class PointsOfInterestForm : Form
    {
        /// <summary>
        /// Set by the Place New button and cleared on each Load. Because that button's DialogResult
        /// is Retry, clicking it also ends a modal ShowDialog, and a caller can read InAddPoints
        /// afterwards to tell this case apart.
        /// </summary>
        bool inAddPoints;

        public bool InAddPoints
        {
            get { return inAddPoints; }
        }

        /// <summary>
        /// Added to the grid's controller in the constructor; its ValueChanged event is how cell
        /// edits reach the Tag objects.
        /// </summary>
        readonly CustomEvents eventEditCell = new CustomEvents();

        // columns
        const int active = 0;
        /// <summary>
        /// These indexes must match the column order the header and row cells are built in, because
        /// the ValueChanged switch chooses the property to update by them.
        /// </summary>
        const int name = 1;
        const int isDownflood = 2;
        const int x = 3;
        const int y = 4;
        const int z = 5;

        /// <summary>
        /// Each editor is shared by every row's cells of its kind, so a change to one applies to
        /// the whole column.
        /// </summary>
        EditorBase doubleEditor;
        EditorBase nameEditor;

        public IList<IPointOfInterest> PointsOfInterest
        {
            get
            {
                // Starts at row 1 to skip the header, so a grid of 3 rows gives 2 points and a
                // grid with only the header gives an empty list. The returned objects are the live
                // Tags, so later edits in the grid also show in them.
                IList<IPointOfInterest> list = new List<IPointOfInterest>();
                for (int i = 1; i < this._gridPOI.RowsCount; ++i)
                {
                    list.Add((IPointOfInterest)_gridPOI.Rows[i].Tag);
                }
                return list;
            }
        }

        #region sourceGrid support
        private class POIInformation : IPointOfInterest
        {
            public POIInformation(IPointOfInterest poi)
            {
                Calculate = poi.Calculate;
                Name = poi.Name;
                // The location is copied into a new Point3d, so coordinate edits land on this copy
                // and not on the point passed in.
                BodyLocation = new Point3d(poi.BodyLocation.X, poi.BodyLocation.Y, poi.BodyLocation.Z);
                IsDownflood = poi.IsDownflood;
            }

            public POIInformation(string name, IPoint3d bodyLocation, bool calculate, bool isDownflood)
            {
                Name = name;
                BodyLocation = bodyLocation;
                Calculate = calculate;
                IsDownflood = isDownflood;
            }

            #region IPointOfInterest Members

            public bool Calculate { get; set; }

            public string Name { get; set; }

            public IPoint3d BodyLocation { get; set; }

            public bool IsDownflood
            {
                get;
                set;
            }

            public System.ComponentModel.BindingList<FenleLio.ProductModel.I2dCurveSegment> DownfloodOpenings
            {
                get { return null; }
            }

            #endregion
        }
        #endregion

        public PointsOfInterestForm(IList<IPointOfInterest> pointsOfInterest)
        {
            InitializeComponent();
            // ** SourceGrid support
            this._gridPOI.ColumnsCount = 6;
            this._gridPOI.RowsCount = 1;
            this._gridPOI.FixedRows = 1;
            this._gridPOI.FixedColumns = 0;
            this._gridPOI.SelectionMode = GridSelectionMode.Row;
            this._gridPOI.AutoStretchColumnsToFitWidth = true;
            this._gridPOI.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;
            this.nameEditor = SourceGrid.Cells.Editors.Factory.Create(typeof(string));
            // Editing starts when a cell gains focus, on a single click, or on any key press.
            this.nameEditor.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey;
            this.doubleEditor = new SourceGrid.Cells.Editors.TextBoxNumeric(typeof(double));
            this.doubleEditor.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), CurrentCulture);
            this.doubleEditor.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey;

            this._gridPOI[0, 0] = new SourceGrid.Cells.ColumnHeader("Active");
            this._gridPOI[0, 1] = new SourceGrid.Cells.ColumnHeader("Name");
            this._gridPOI[0, 2] = new SourceGrid.Cells.ColumnHeader("IsDownflood");
            this._gridPOI[0, 3] = new SourceGrid.Cells.ColumnHeader("X");
            this._gridPOI[0, 4] = new SourceGrid.Cells.ColumnHeader("Y");
            this._gridPOI[0, 5] = new SourceGrid.Cells.ColumnHeader("Z");

            if (pointsOfInterest != null)
            {
                foreach (IPointOfInterest info in pointsOfInterest)
                {
                    // Each point goes onto a new row appended at the end. Coordinates are shown as
                    // Convert("length", ...) of the stored value, and the Tag gets a copy of the
                    // point.
                    int newPoint = this._gridPOI.RowsCount;
                    this._gridPOI.Rows.Insert(newPoint);
                    this._gridPOI[newPoint, 0] = new SourceGrid.Cells.CheckBox("", info.Calculate);

                    this._gridPOI[newPoint, 1] = new SourceGrid.Cells.Cell(info.Name, nameEditor);

                    this._gridPOI[newPoint, 2] = new SourceGrid.Cells.CheckBox("", info.IsDownflood);

                    this._gridPOI[newPoint, 3] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.X), doubleEditor);

                    this._gridPOI[newPoint, 4] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.Y), doubleEditor);

                    this._gridPOI[newPoint, 5] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.Z), doubleEditor);
                    this._gridPOI.Rows[newPoint].Tag = new POIInformation(info);
                }
            }

            this._gridPOI.AutoSizeCells();
            // Attached after the rows are filled, so building the initial cells does not go
            // through the ValueChanged handler.
            this._gridPOI.Controller.AddController(this.eventEditCell);

            this.eventEditCell.ValueChanged += new System.EventHandler(this.customEvents1_ValueChanged);
            // **SourceGrid support
        }

        private void PointsOfInterestForm_Load(object sender, EventArgs e)
        {
            inAddPoints = false;
        }

        private void customEvents1_ValueChanged(object sender, System.EventArgs e)
        {
            // The sender is the CellContext of the edited cell. The row's Tag gives the point, and
            // the column index picks which property to set.
            SourceGrid.Cells.Cell cell = ((SourceGrid.CellContext)sender).Cell as SourceGrid.Cells.Cell;
            IPointOfInterest poi = (IPointOfInterest)cell.Row.Tag;
            switch (cell.Column.Index)
            {
                case active:
                    poi.Calculate = Convert.ToBoolean(cell.Value, CurrentCulture);
                    break;
                case name:
                    poi.Name = Convert.ToString(cell.Value, CurrentCulture);
                    break;
                case isDownflood:
                    poi.IsDownflood = Convert.ToBoolean(cell.Value, CurrentCulture);
                    break;
                case x:
                    // The grid shows converted lengths, so ConvertBack turns the typed value into
                    // the stored unit before it is assigned.
                    poi.BodyLocation.X = OrcaManager.Instance.Units.ConvertBack("length", Convert.ToDouble(cell.Value, CurrentCulture));
                    break;
                case y:
                    poi.BodyLocation.Y = OrcaManager.Instance.Units.ConvertBack("length", Convert.ToDouble(cell.Value, CurrentCulture));
                    break;
                case z:
                    poi.BodyLocation.Z = OrcaManager.Instance.Units.ConvertBack("length", Convert.ToDouble(cell.Value, CurrentCulture));
                    break;
            }
        }

        private void PointsOfInterestForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The help file is found in a Help folder beside the plug-in assembly and opened at
            // topic id "1180". The same lookup is done for F1 in HelpRequested.
            string helpFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}/Help/Misadex.chm",
                System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            System.Windows.Forms.Help.ShowHelp(this, helpFile, System.Windows.Forms.HelpNavigator.TopicId,
                "1180");
            // Cancelling stops Windows Forms from switching the cursor into context-help mode
            // after the title-bar help button is clicked.
            e.Cancel = true;
        }

        private void PointsOfInterestForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
        {
            string helpFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}/Help/Misadex.chm",
                System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            System.Windows.Forms.Help.ShowHelp(this, helpFile, System.Windows.Forms.HelpNavigator.TopicId,
                "1180");
        }

        private void _btnPlace_Click(object sender, EventArgs e)
        {
            inAddPoints = true;
        }

        private void _btnDelete_Click(object sender, EventArgs e)
        {
            SourceGrid.Selection.SelectionBase currentSelection = this._gridPOI.Selection;
            // Walks from the last row down to row 1, so removing a row never shifts a row not yet
            // checked, and the header row is never removed. With 4 rows and rows 1 and 3 selected,
            // i=3 removes row 3, i=2 is kept, and i=1 removes row 1.
            for (int i = _gridPOI.RowsCount - 1; i > 0; --i)
            {
                if (currentSelection.IsSelectedRow(i))
                {
                    this._gridPOI.Rows.Remove(i);
                }
            }
            currentSelection.FocusFirstCell(true);
        }

        /// <summary>
        /// Adds one row for a picked point. The point's coordinates are passed through ConvertBack
        /// before they are stored, then shown again through Convert. The new point is named "New
        /// POI", is active, and is not a downflood point.
        /// </summary>
        public void AddPoint(RMA.OpenNURBS.On3dPoint pointToAdd)
        {
            POIInformation info = new POIInformation("New POI",
                new FenleLio.Geometry.Point3d(OrcaManager.Instance.Units.ConvertBack("length", pointToAdd.x),
                    OrcaManager.Instance.Units.ConvertBack("length", pointToAdd.y),
                    OrcaManager.Instance.Units.ConvertBack("length", pointToAdd.z)), true, false);
            int newPoint = this._gridPOI.RowsCount;
            this._gridPOI.Rows.Insert(newPoint);
            this._gridPOI[newPoint, 0] = new SourceGrid.Cells.CheckBox("", info.Calculate);

            this._gridPOI[newPoint, 1] = new SourceGrid.Cells.Cell(info.Name, nameEditor);

            this._gridPOI[newPoint, 2] = new SourceGrid.Cells.CheckBox("", info.IsDownflood);

            this._gridPOI[newPoint, 3] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.X), doubleEditor);

            this._gridPOI[newPoint, 4] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.Y), doubleEditor);

            this._gridPOI[newPoint, 5] = new SourceGrid.Cells.Cell(OrcaManager.Instance.Units.Convert("length", info.BodyLocation.Z), doubleEditor);
            this._gridPOI.Rows[newPoint].Tag = info;
            // Moves focus to the new row's Name cell. Since that editor opens on focus, the user
            // can type a name straight away.
            this._gridPOI.Selection.Focus(new Position(newPoint, name), true);
        }

        private void _btnAdd_Click(object sender, EventArgs e)
        {
            // Builds a point from ConvertBack of 0 on each axis and passes it to AddPoint, which
            // gives it the same defaults as a picked point.
            RMA.OpenNURBS.On3dPoint newPoint = new RMA.OpenNURBS.On3dPoint(OrcaManager.Instance.Units.ConvertBack("length", 0), OrcaManager.Instance.Units.ConvertBack("length", 0), OrcaManager.Instance.Units.ConvertBack("length", 0));
            this.AddPoint(newPoint);
        }

    }
}
