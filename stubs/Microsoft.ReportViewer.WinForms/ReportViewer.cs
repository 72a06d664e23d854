// A small stand-in for Microsoft.Reporting.WinForms, written from the project's calls: the report
// viewer control. It renders no report definition: RefreshReport shows the report's name and
// parameters, then one table per data source. Double-clicking a row opens its detail (a
// drill-through): a new local report with a RowNumber parameter (1 for the first row) is passed to
// the Drillthrough handlers, and the data sources they add are shown as further tables.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
	/// <summary>Shows a local report's data.</summary>
	public class ReportViewer : UserControl
	{
		private readonly Label _title;
		private readonly TabControl _pages;

		public ReportViewer()
		{
			LocalReport = new LocalReport();
			ProcessingMode = ProcessingMode.Local;
			_pages = new TabControl { Dock = DockStyle.Fill };
			_title = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(Font, FontStyle.Bold) };
			Controls.Add(_pages);
			Controls.Add(_title);
		}

		public ProcessingMode ProcessingMode { get; set; }

		public LocalReport LocalReport { get; }

		/// <summary>Raised when the user opens the detail of a row.</summary>
		public event DrillthroughEventHandler Drillthrough;

		/// <summary>Shows the report's current parameters and data.</summary>
		public void RefreshReport()
		{
			string definition = !string.IsNullOrEmpty(LocalReport.ReportPath) ? LocalReport.ReportPath : LocalReport.ReportEmbeddedResource;
			_title.Text = string.IsNullOrEmpty(definition) ? LocalReport.DisplayName : LocalReport.DisplayName + "  (" + definition + ")";
			_pages.TabPages.Clear();
			AddParametersPage(LocalReport, "Parameters");
			foreach (ReportDataSource source in LocalReport.DataSources)
				AddDataPage(source, source.Name, true);
		}

		private void AddParametersPage(Report report, string title)
		{
			DataGridView table = NewTable();
			table.Columns.Add("Name", "Name");
			table.Columns.Add("Value", "Value");
			foreach (ReportParameterInfo parameter in report.GetParameters())
				table.Rows.Add(parameter.Name, string.Join(", ", parameter.Values));
			AddPage(title, table);
		}

		private void AddDataPage(ReportDataSource source, string title, bool allowDrillthrough)
		{
			DataGridView table = NewTable();
			object data = source.Value;
			if (data != null && !(data is IList) && !(data is IListSource) && !(data is Type))
				data = data is IEnumerable && !(data is string) ? ToList((IEnumerable)data) : new ArrayList { data };
			try
			{
				table.DataSource = data;
			}
			catch (Exception ex)
			{
				table.DataSource = null;
				table.Columns.Add("Error", "Error");
				table.Rows.Add(ex.Message);
			}
			if (allowDrillthrough)
				table.CellDoubleClick += (sender, e) =>
				{
					if (e.RowIndex >= 0)
						OnRowDrillthrough(title, e.RowIndex);
				};
			AddPage(string.IsNullOrEmpty(title) ? "Data" : title, table);
		}

		private void OnRowDrillthrough(string sourceName, int rowIndex)
		{
			LocalReport detail = new LocalReport { DisplayName = sourceName };
			detail.SetParameters(new[] { new ReportParameter("RowNumber", (rowIndex + 1).ToString(CultureInfo.CurrentCulture)) });
			DrillthroughEventArgs e = new DrillthroughEventArgs(detail);
			Drillthrough?.Invoke(this, e);
			if (e.Cancel || detail.DataSources.Count == 0)
				return;
			int first = _pages.TabPages.Count;
			foreach (ReportDataSource source in detail.DataSources)
				AddDataPage(source, source.Name + " #" + (rowIndex + 1).ToString(CultureInfo.CurrentCulture), false);
			_pages.SelectedIndex = first;
		}

		private static ArrayList ToList(IEnumerable items)
		{
			ArrayList list = new ArrayList();
			foreach (object item in items)
				list.Add(item);
			return list;
		}

		private static DataGridView NewTable()
		{
			return new DataGridView
			{
				Dock = DockStyle.Fill,
				ReadOnly = true,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
				SelectionMode = DataGridViewSelectionMode.FullRowSelect,
				BackgroundColor = SystemColors.Window,
			};
		}

		private void AddPage(string title, Control content)
		{
			TabPage page = new TabPage(title);
			page.Controls.Add(content);
			_pages.TabPages.Add(page);
		}
	}
}
