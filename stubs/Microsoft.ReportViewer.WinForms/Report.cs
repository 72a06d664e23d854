// A small stand-in for Microsoft.Reporting.WinForms, written from the project's calls: a local
// report with its parameters and named data sources. No report definition (.rdlc) is read or
// rendered; the viewer shows the data sources as tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Reporting.WinForms
{
	/// <summary>Where a report is processed; the stand-in only processes locally.</summary>
	public enum ProcessingMode
	{
		Local,
	}

	/// <summary>A parameter value passed to a report.</summary>
	public class ReportParameter
	{
		public ReportParameter(string name, string value)
		{
			Name = name;
			Values = new List<string> { value };
		}

		public string Name { get; }
		public IList<string> Values { get; }
	}

	/// <summary>A parameter as the report holds it.</summary>
	public class ReportParameterInfo
	{
		internal ReportParameterInfo(string name, IEnumerable<string> values)
		{
			Name = name;
			Values = new ReadOnlyCollection<string>(values.ToList());
		}

		public string Name { get; }
		public IList<string> Values { get; }
	}

	/// <summary>A report's parameters; the indexer gives null for a name the report lacks.</summary>
	public class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
	{
		internal ReportParameterInfoCollection(IList<ReportParameterInfo> parameters) : base(parameters)
		{
		}

		public ReportParameterInfo this[string name]
		{
			get { return this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
		}
	}

	/// <summary>Named data for a report: a BindingSource, a list or a table.</summary>
	public class ReportDataSource
	{
		public ReportDataSource()
		{
		}

		public ReportDataSource(string name, object dataSourceValue)
		{
			Name = name;
			Value = dataSourceValue;
		}

		public string Name { get; set; }
		public object Value { get; set; }
	}

	/// <summary>The data sources of a report.</summary>
	public class ReportDataSourceCollection : Collection<ReportDataSource>
	{
		/// <summary>The data source of that name, or null.</summary>
		public ReportDataSource this[string name] => this.FirstOrDefault(d => d.Name == name);
	}

	/// <summary>A report: a name, its parameters and its data.</summary>
	public abstract class Report
	{
		private readonly List<ReportParameterInfo> _parameters = new List<ReportParameterInfo>();

		public string DisplayName { get; set; }

		/// <summary>Sets (or replaces, by name) the given parameters.</summary>
		public void SetParameters(IEnumerable<ReportParameter> parameters)
		{
			foreach (ReportParameter parameter in parameters)
			{
				if (parameter == null)
					continue;
				_parameters.RemoveAll(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase));
				_parameters.Add(new ReportParameterInfo(parameter.Name, parameter.Values));
			}
		}

		public ReportParameterInfoCollection GetParameters()
		{
			return new ReportParameterInfoCollection(_parameters.ToList());
		}
	}

	/// <summary>A report processed on this machine from the data sources the program gives it.</summary>
	public class LocalReport : Report
	{
		public LocalReport()
		{
			DataSources = new ReportDataSourceCollection();
		}

		public ReportDataSourceCollection DataSources { get; }

		/// <summary>A report definition file; kept and shown, not read.</summary>
		public string ReportPath { get; set; }

		/// <summary>A report definition embedded in the program; kept and shown, not read.</summary>
		public string ReportEmbeddedResource { get; set; }

		public bool EnableHyperlinks { get; set; }

		public bool EnableExternalImages { get; set; }

		/// <summary>Asks the program for a subreport's data. Only a report definition names subreports,
		/// and the stand-in reads none, so it never raises this.</summary>
		public event SubreportProcessingEventHandler SubreportProcessing;
	}

	public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

	/// <summary>A subreport asking for its data: its name and parameters; the handler adds data sources.</summary>
	public class SubreportProcessingEventArgs : EventArgs
	{
		public SubreportProcessingEventArgs(string reportPath, ReportParameterInfoCollection parameters)
		{
			ReportPath = reportPath;
			Parameters = parameters;
			DataSources = new ReportDataSourceCollection();
		}

		public string ReportPath { get; }
		public ReportParameterInfoCollection Parameters { get; }
		public ReportDataSourceCollection DataSources { get; }
	}

	public delegate void DrillthroughEventHandler(object sender, DrillthroughEventArgs e);

	/// <summary>The user opened the detail of a row: Report is the detail report to fill.</summary>
	public class DrillthroughEventArgs : EventArgs
	{
		public DrillthroughEventArgs(Report report)
		{
			Report = report;
		}

		public Report Report { get; }

		/// <summary>Set to keep the detail report from being shown.</summary>
		public bool Cancel { get; set; }
	}
}
