/*
 * Extends DataGridView with three features: a numeric two-dimensional array view of its cells,
 * optional per-column conversion through a property's TypeConverter, and a context menu plus a
 * Ctrl+V handler for editing rows. SetData writes each double as a string cell, and GetData parses
 * the cells back with double.TryParse into a rows-by-columns array. SetColumnSource links a column
 * to a property of a source object. OnCellFormatting, OnCellParsing and OnCellValidating then pass
 * that column's values through the property's converter, while OnColumnAdded and OnColumnRemoved
 * keep the column map in step with Columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using FenleLio.Math;
using static FenleLio.Framework.Globalization;

namespace FenleLio.Framework.Client.Winforms.Controls;

/// <summary>
/// Represents a control that can display tabular data
/// </summary>
public class GridViewControl : DataGridView
{
    #region - Construction -

    /// <summary>
    /// Maps every column in Columns to its (source object, property name) pair, or to null when the
    /// column has no converter; the three cell handlers skip null entries.
    /// </summary>
    private Dictionary<DataGridViewColumn, PersistableTuple<object, string>> _columnSources;
    /// <summary>
    /// Constructor
    /// </summary>
    public GridViewControl()
    {
        // The map is created after InitializeComponent, so nothing there may add columns:
        // OnColumnAdded writes into the map and would find it unset.
        InitializeComponent();
        _columnSources = new Dictionary<DataGridViewColumn, PersistableTuple<object, string>>();
    }

    /// <summary>
    /// OnPaint override
    /// </summary>
    /// <param name="pe"></param>
    protected override void OnPaint(PaintEventArgs pe)
    {
        base.OnPaint(pe);
    }

    /// <summary>
    /// Event handler for new column to the control
    /// </summary>
    /// <param name="e"></param>
    protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
    {
        base.OnColumnAdded(e);
        // Add throws if the column is already a key; the entry stays null until SetColumnSource
        // fills it.
        _columnSources.Add(e.Column, null);
    }

    /// <summary>
    /// Event handler for removing column from the control
    /// </summary>
    /// <param name="e"></param>
    protected override void OnColumnRemoved(DataGridViewColumnEventArgs e)
    {
        base.OnColumnRemoved(e);
        // Keeps the map from holding a column the grid no longer has.
        _columnSources.Remove(e.Column);
    }

    #endregion - Construction -

    #region - Public Methods -
    /// <summary>
    /// Returns the contents of the grid as a 2D array
    /// </summary>
    /// <returns></returns>
    public double[,] GetData()
    {
        int cols = ColumnCount;
        // When the grid shows its row for new entries, RowCount counts that row even though it
        // holds no data, hence the minus one; its cells are null, so the loop below writes nothing
        // for it.
        int rows = RowCount - 1; // Accounts for hidden final row
        if (rows == 0)
        {
            return null;
        }
        // Example: three data rows and two columns give a 3x2 array, and a cell holding "2.5" at
        // row 1, column 0 lands in d[1,0].
        double[,] d = new double[rows, cols];
        int rowIdx = 0;
        int colIdx = 0;
        foreach (DataGridViewRow r in Rows)
        {
            colIdx = 0;
            foreach (DataGridViewCell c in r.Cells)
            {
                // A null cell leaves its array slot at the default of 0, and later values in that
                // row stay in their own columns.
                if (c.Value == null)
                {
                    colIdx++;
                }
                else
                {
                    double cellValue = 0;
                    if (!double.TryParse(c.Value.ToString(), out cellValue))
                    {
                        // The first cell that does not parse stops the scan, and after the message
                        // the caller gets null, the same result as for an empty grid.
                        MessageBox.Show("Non-numeric data in grid cell");
                        return null;
                    }
                    else
                    {
                        d[rowIdx, colIdx++] = cellValue;
                    }
                }
            }
            rowIdx++;
        }
        return d;
    }

    /// <summary>
    /// Sets the contents of the grid from a 2d array
    /// </summary>
    /// <param name="data"></param>
    public void SetData(double[,] data)
    {
        if (data.Rank != 2)
        {
            throw new System.InvalidCastException("Array mut be or rank 2");
        }
        // Existing rows are dropped first, so afterwards the grid holds exactly the array's rows;
        // no columns are created here.
        Rows.Clear();
        int rows = data.GetLength(0);
        int cols = data.GetLength(1);
        for (int r = 0; r < rows; r++)
        {
            string[] rowValues = new string[cols];
            for (int c = 0; c < cols; c++ )
            {
                // Each number is stored as its current-culture string, which GetData parses back
                // under the same culture; for example, 1.5 becomes "1.5" and returns as 1.5.
                rowValues[c] = data[r, c].ToString();
            }
            // The string array is passed as the params object array, so each element becomes one
            // cell.
            Rows.Add(rowValues);
        }
    }
    #endregion - Public Methods -

    #region - Helpers -
    /// <summary>
    /// Links a column to the named property of source, so its cells go through that property's
    /// TypeConverter; this replaces any earlier link for the column.
    /// </summary>
    public void SetColumnSource(int columnIndex, object source, string property)
    {
        if (columnIndex < 0 || columnIndex >= Columns.Count)
        {
            throw new ArgumentOutOfRangeException("Specified column index is outside the range of columns");
        }
        _columnSources[Columns[columnIndex]] = new PersistableTuple<object, string>(source, property);
    }
    #endregion - Helpers -

    #region - Events -
    /// <summary>
    /// Event handler for cell editor validating
    /// </summary>
    /// <param name="e"></param>
    protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
    {
        base.OnCellValidating(e);
        try
        {
            // Basic data validation only, no validation of associated source data
            if (e.FormattedValue != null &&
                _columnSources[Columns[e.ColumnIndex]] != null)
            {

                object source = _columnSources[Columns[e.ColumnIndex]].Item1;
                string property = _columnSources[Columns[e.ColumnIndex]].Item2;
                // If source has no property of that name, the indexer yields null, the next line
                // throws, and the outer catch reports the error in a message box.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(source)[property];
                TypeConverter converter = pd.Converter;
                if (converter != null)
                {
                    // The converter sees the grid's DataSource as the context instance; source
                    // only supplies the property descriptor.
                    TypeDescriptorContext tdc = new TypeDescriptorContext(pd, DataSource);
                    try
                    {
                        object o = converter.ConvertFrom(tdc, CurrentCulture, e.FormattedValue);
                        e.Cancel = o == null;
                    }
                    catch
                    {
                        e.Cancel = true;
                    }
                }
                if (e.Cancel)
                {
                    Rows[e.RowIndex].ErrorText = string.Format(CurrentCulture, "Cell data is not in the correct format.");
                }
            }
        }
        catch (Exception exc)
        {
            // Any failure outside the conversion itself, such as a missing property, is shown to
            // the user and leaves the edit uncancelled.
            MessageBox.Show(string.Format(CurrentCulture, "Error validating cell data. {0}", exc.Message), "GridView Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Event handler for end cell editing
    /// </summary>
    /// <param name="e"></param>
    protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
    {
        base.OnCellEndEdit(e);
        // Removes what OnCellValidating may have set, so a corrected or abandoned edit leaves no
        // stale error mark on the row.
        Rows[e.RowIndex].ErrorText = String.Empty;
    }

    /// <summary>
    /// Event handler for cell formatting
    /// </summary>
    /// <param name="e"></param>
    protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
    {
        base.OnCellFormatting(e);
        try
        {
            if (e.Value != null &&
                _columnSources[Columns[e.ColumnIndex]] != null)
            {
                object source = _columnSources[Columns[e.ColumnIndex]].Item1;
                string property = _columnSources[Columns[e.ColumnIndex]].Item2;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(source)[property];
                TypeConverter converter = pd.Converter;
                if (converter != null)
                {
                    TypeDescriptorContext tdc = new TypeDescriptorContext(pd, DataSource);
                    // Converts the stored value to the display type the grid asks for; setting
                    // FormattingApplied tells the grid not to format the result again.
                    e.Value = converter.ConvertTo(tdc, CurrentCulture, e.Value, e.DesiredType);
                    e.FormattingApplied = true;
                }
            }
        }
        catch (Exception exc)
        {
            // If ConvertTo throws, e.Value keeps its unconverted value and FormattingApplied stays
            // unset.
            MessageBox.Show(string.Format(CurrentCulture, "Error formatting cell data. {0}", exc.Message), "GridView Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Event handler for cell parsing (unformatting)
    /// </summary>
    /// <param name="e"></param>
    protected override void OnCellParsing(DataGridViewCellParsingEventArgs e)
    {
        base.OnCellParsing(e);
        try
        {
            if (e.Value != null && _columnSources[Columns[e.ColumnIndex]] != null)
            {
                object source = _columnSources[Columns[e.ColumnIndex]].Item1;
                string property = _columnSources[Columns[e.ColumnIndex]].Item2;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(source)[property];
                TypeConverter converter = pd.Converter;
                if (converter != null)
                {
                    TypeDescriptorContext tdc = new TypeDescriptorContext(pd, DataSource);
                    // Works in reverse of OnCellFormatting: it turns the edited display value into
                    // the property's type before the value is stored, and ParsingApplied stops the
                    // grid's own parsing.
                    e.Value = converter.ConvertFrom(tdc, CurrentCulture, e.Value);
                    e.ParsingApplied = true;
                }
            }
        }
        catch (Exception exc)
        {
            MessageBox.Show(string.Format(CurrentCulture, "Error parsing cell data. {0}", exc.Message), "GridView Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Minimal context handed to the converters. It exposes only the property descriptor and an
    /// instance, has no container or services, and its change notifications do nothing.
    /// </summary>
    private class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
    {
        private PropertyDescriptor _pd;
        private object _instance;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pd"></param>
        /// <param name="instance"></param>
        public TypeDescriptorContext(PropertyDescriptor pd, object instance)
        {
            _pd = pd;
            _instance = instance;

        }

        /// <summary>
        /// ContainerProperty
        /// </summary>
        public IContainer Container
        {
            get { return null; }
        }

        /// <summary>
        /// InstanceProperty
        /// </summary>
        public object Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// OnComponentChanged
        /// </summary>
        public void OnComponentChanged()
        {
        }

        /// <summary>
        /// OnComponentChanging
        /// </summary>
        /// <returns></returns>
        public bool OnComponentChanging()
        {
            // Reports to any converter that asks that the change is not allowed.
            return false;
        }

        /// <summary>
        /// Property descriptor property
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get { return _pd; }
        }

        /// <summary>
        /// GetService method of IServiceProvider
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            return null;
        }
    }
    /// <summary>
    /// Event handler for pressing key down
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GridView_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+V always appends the pasted rows at the end of the grid, while the menu paste
        // inserts them at the selection.
        if (e.Control && e.KeyCode == Keys.V)
        {
            // Line breaks become ':' and the text is split there with empty pieces dropped, so
            // blank lines vanish and any ':' already in the text also ends a row. For example,
            // "1\t2\r\n3\t4\r\n" becomes "1\t2:3\t4:" and yields the rows "1\t2" and "3\t4".
            string s = Clipboard.GetText().Replace("\r\n", ":");
            string[] rows = s.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string row in rows)
            {
                // Leading tabs are trimmed and tabs separate the cells; an empty piece from a
                // doubled or trailing tab fails the parse below.
                string[] values = row.TrimStart('\t').TrimStart(':').Split('\t');
                foreach (string value in values)
                {
                    double d = 0;
                    if (!double.TryParse(value, out d))
                    {
                        MessageBox.Show("Non-numeric data found, can not paste.");
                        // Rows added before the bad one stay in the grid.
                        return;
                    }
                }
                Rows.Add(values);
            }
        }
    }

    #endregion - Events -

    #region - Handlers -
    /// <summary>
    /// Event handler for copy click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Places the selected cells on the clipboard in the formats the grid itself produces.
        Clipboard.SetDataObject(GetClipboardContent());
    }

    /// <summary>
    /// Event handler for paste click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        string s = Clipboard.GetText().Replace("\r\n", ":");
        string[] rows = s.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        // With rows selected, the pasted rows go in starting at SelectedRows[0].Index, each one
        // below the previous; with none selected they are appended and insertPoint is not used.
        int rowCount = SelectedRows.Count;
        int insertPoint = int.MaxValue;
        if (rowCount > 0)
        {
            insertPoint = SelectedRows[0].Index;
        }
        foreach (string row in rows)
        {
            string[] values = row.TrimStart('\t').TrimStart(':').Split('\t');
            foreach (string value in values)
            {
                double d = 0;
                if (!double.TryParse(value, out d))
                {
                    // Rows inserted before the bad one stay in the grid.
                    MessageBox.Show("Non-numeric data found, can not paste.");
                    return;
                }
            }
            if (rowCount == 0)
            {
                Rows.Add(values);
            }
            else
            {
                Rows.Insert(insertPoint++, values);
            }
        }
    }

    /// <summary>
    /// Event handler for insert blank click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void insertBlankToolStripMenuItem_Click(object sender, EventArgs e)
    {
        int rowsSelected = SelectedRows.Count;
        int firstSelectedRow = int.MaxValue;
        if (rowsSelected > 0)
        {
            foreach (DataGridViewRow r in SelectedRows)
            {
                if (r.Index < firstSelectedRow)
                {
                    firstSelectedRow = r.Index;
                }
            }
            // Inserts as many blank rows as are selected, at the lowest selected index; for
            // example, with rows 3 and 5 selected, two blank rows go in at index 3, pushing both
            // selected rows down.
            Rows.Insert(firstSelectedRow, rowsSelected);
        }
    }

    /// <summary>
    /// Event handler for delete row click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void deleteRowsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (SelectedRows.Count > 0)
        {
            foreach (DataGridViewRow r in SelectedRows)
            {
                // The placeholder row for new entries is skipped because it cannot be removed.
                if (!r.IsNewRow)
                {
                    Rows.Remove(r);
                }
            }
        }
    }

    /// <summary>
    /// Event handler for clear grid click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void clearGridToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Removes every row, but the columns and their entries in _columnSources stay.
        Rows.Clear();
    }

    #endregion - Handlers -

    #region Designer Code
    /// <summary>
    /// Owns gvMenu, which is created with it, so disposing it in Dispose also disposes the menu.
    /// </summary>
    private IContainer components;
    private ContextMenuStrip gvMenu;
    private ToolStripMenuItem copyToolStripMenuItem;
    private ToolStripMenuItem pasteToolStripMenuItem;
    private ToolStripMenuItem insertBlankToolStripMenuItem;
    private ToolStripMenuItem deleteRowsToolStripMenuItem;
    private ToolStripMenuItem clearGridToolStripMenuItem;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the five-item context menu, wires each item to its handler, attaches the menu as the
    /// grid's ContextMenuStrip and hooks KeyDown for Ctrl+V; BeginInit and EndInit bracket the
    /// grid's own settings.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            this.gvMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertBlankToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteRowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // gvMenu
            // 
            this.gvMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.insertBlankToolStripMenuItem,
            this.deleteRowsToolStripMenuItem,
            this.clearGridToolStripMenuItem});
            this.gvMenu.Name = "gvMenu";
            this.gvMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // insertBlankToolStripMenuItem
            // 
            this.insertBlankToolStripMenuItem.Name = "insertBlankToolStripMenuItem";
            this.insertBlankToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.insertBlankToolStripMenuItem.Text = "Insert Blank";
            this.insertBlankToolStripMenuItem.Click += new System.EventHandler(this.insertBlankToolStripMenuItem_Click);
            // 
            // deleteRowsToolStripMenuItem
            // 
            this.deleteRowsToolStripMenuItem.Name = "deleteRowsToolStripMenuItem";
            this.deleteRowsToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.deleteRowsToolStripMenuItem.Text = "Delete Row(s)";
            this.deleteRowsToolStripMenuItem.Click += new System.EventHandler(this.deleteRowsToolStripMenuItem_Click);
            // 
            // clearGridToolStripMenuItem
            // 
            this.clearGridToolStripMenuItem.Name = "clearGridToolStripMenuItem";
            this.clearGridToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.clearGridToolStripMenuItem.Text = "Clear Grid";
            this.clearGridToolStripMenuItem.Click += new System.EventHandler(this.clearGridToolStripMenuItem_Click);
            this.ContextMenuStrip = this.gvMenu;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridView_KeyDown);
            this.RowTemplate.Height = 24;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion Designer Code

}
