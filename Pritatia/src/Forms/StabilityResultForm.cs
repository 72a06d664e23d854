/*
 * Shows hydrostatics and stability results in a local-mode ReportViewer. Callers set the Report*
 * flags and AnalysisDescription and pass results to SetDataSource before the form loads.
 * SetDataSource fills the binding sources that the main report reads. The Load handler then turns
 * the settings and flags into sixteen report parameters, picks a custom or embedded report
 * definition and refreshes the viewer. Later the subreport and drillthrough handlers read the same
 * hydrostatics binding source and filter it by the BaseID or RowNumber parameter that the report
 * passes in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Microsoft.Reporting.WinForms;
using System.Globalization;
using Pritatia.Stability;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
	/// <summary>
	/// Has no result data of its own. The five binding sources are the state shared between
	/// SetDataSource, the main report and the subreport and drillthrough handlers.
	/// </summary>
	public class StabilityResultForm : Form
	{
		private string _analysisDescription = "";

		/// <summary>
		/// Each Report* flag reaches the report only as a "True"/"False" string parameter built in
		/// the Load handler. A change made after the form has loaded is not passed on.
		/// </summary>
		private bool _reportSections = false;

		private bool _reportRightingArms = false;

		private bool _reportRightingArmDetails = false;

		private bool _reportPointsOfInterest = false;

		private bool _reportStabilityCriteria = false;

		private bool _reportCrossCurves = false;

		private System.ComponentModel.IContainer components;

		private ReportViewer _rptViewer;

		private BindingSource _stabilityResultBindingSource;

		private BindingSource _hydrostaticsBindingSource;

		private BindingSource _displacerDataBindingSource;

		private BindingSource _stabilityCritsBindingSource;

		private BindingSource _heelingArmsBindingSource;

		public string AnalysisDescription
		{
			get
			{
				return this._analysisDescription;
			}
			set
			{
				this._analysisDescription = value;
			}
		}

		public bool ReportSections
		{
			get
			{
				return this._reportSections;
			}
			set
			{
				this._reportSections = value;
			}
		}

		public bool ReportPointsOfInterest
		{
			get
			{
				return this._reportPointsOfInterest;
			}
			set
			{
				this._reportPointsOfInterest = value;
			}
		}

		public bool ReportRightingArms
		{
			get
			{
				return this._reportRightingArms;
			}
			set
			{
				this._reportRightingArms = value;
			}
		}

		public bool ReportRightingArmDetails
		{
			get
			{
				return this._reportRightingArmDetails;
			}
			set
			{
				this._reportRightingArmDetails = value;
			}
		}

		public bool ReportStabilityCriteria
		{
			get
			{
				return this._reportStabilityCriteria;
			}
			set
			{
				this._reportStabilityCriteria = value;
			}
		}

		public bool ReportCrossCurves
		{
			get
			{
				return this._reportCrossCurves;
			}
			set
			{
				this._reportCrossCurves = value;
			}
		}

		public StabilityResultForm()
		{
			this._analysisDescription = "";
			this._reportSections = false;
			this._reportPointsOfInterest = false;
			this._reportRightingArms = false;
			this._reportRightingArmDetails = false;
			this._reportStabilityCriteria = false;
			this._reportCrossCurves = false;
			this.InitializeComponent();
		}

		/// <summary>
		/// Runs once when the form is first shown. Any exception here, such as a parameter name
		/// missing from the report definition, is shown in a message box instead of closing the
		/// form.
		/// </summary>
		private void StabilityResultForm_Load(object sender, EventArgs e)
		{
			try
			{
				this.ShowIcon = false;
				this._rptViewer.ProcessingMode = ProcessingMode.Local;
				// The handler is attached before RefreshReport, so every subreport asks this form
				// for its data while the main report is being processed.
				this._rptViewer.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(this.LocalReport_SubreportProcessing);
				this._rptViewer.LocalReport.EnableHyperlinks = true;
				this._rptViewer.LocalReport.EnableExternalImages = true;
				// Defaults to OrcaLogo.jpg in the plug-in assembly's folder. It is replaced by the
				// configured company logo only when that file exists, so a bad path falls back
				// quietly instead of failing.
				string logoUrl = "file:///" + Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/OrcaLogo.jpg";
				if (System.IO.File.Exists(Pritatia.Utilities.OrcaManager.GetSettings().CompanyLogo))
				{
					logoUrl = "file:///" + Pritatia.Utilities.OrcaManager.GetSettings().CompanyLogo;
				}
				// Only the parameter names are tied to the report definition. The array order does
				// not matter.
				ReportParameter[] parameters = new ReportParameter[16];
				parameters[0] = new ReportParameter("Company", Pritatia.Utilities.OrcaManager.GetSettings().CompanyName);
				parameters[1] = new ReportParameter("Project", Pritatia.Utilities.OrcaManager.GetSettings().ProjectName);
				parameters[2] = new ReportParameter("Analysis", this._analysisDescription);
				// An unsaved document has no path, so its title is used as the model name.
				string fullName = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetPathName();
				if (string.IsNullOrEmpty(fullName))
				{
					fullName = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetTitle();
				}
				parameters[3] = new ReportParameter("ModelName", fullName);
				parameters[4] = new ReportParameter("OrcaLogo", logoUrl);
				// bool.ToString gives "True" or "False", and the report has to compare against
				// those exact strings.
				parameters[5] = new ReportParameter("ReportSections", this._reportSections.ToString());
				parameters[6] = new ReportParameter("ReportRightingArms", this._reportRightingArms.ToString());
				parameters[7] = new ReportParameter("ReportRightingArmDetails", this._reportRightingArmDetails.ToString());
				parameters[8] = new ReportParameter("ReportPointsOfInterest", this._reportPointsOfInterest.ToString());
				parameters[9] = new ReportParameter("Language", CultureInfo.CurrentCulture.Name);
				// The thresholds are formatted with the current culture, whose name is also passed
				// as Language. This lets the report read numbers such as "2,5" consistently.
				parameters[10] = new ReportParameter("HeelThreshold", Pritatia.Utilities.OrcaManager.GetSettings().HeelingThreshold.ToString());
				parameters[11] = new ReportParameter("TrimThreshold", Pritatia.Utilities.OrcaManager.GetSettings().TrimThreshold.ToString());
				parameters[12] = new ReportParameter("UpDirection", Pritatia.Utilities.OrcaManager.GetSettings().StabilityUpDirection.ToString());
				parameters[13] = new ReportParameter("FwdDirection", Pritatia.Utilities.OrcaManager.GetSettings().StabilityForwardDirection.ToString());
				parameters[14] = new ReportParameter("ReportStabilityCriteria", this._reportStabilityCriteria.ToString());
				parameters[15] = new ReportParameter("ReportCrossCurves", this._reportCrossCurves.ToString());
				// With criteria not reported, the binding source gets an empty list. Any data
				// SetDataSource gave it is dropped, so the criteria dataset shows no rows.
				if (!this._reportStabilityCriteria)
				{
					this._stabilityCritsBindingSource.DataSource = new List<StabilityCrit>();
				}
				string reportPath = Pritatia.Utilities.OrcaManager.GetSettings().GetReportPath(OrcaReportType.IntactHydrostatics);
				// A custom report file is used only when the settings flag it and the file exists;
				// otherwise the embedded report definition is used.
				if (Pritatia.Utilities.OrcaManager.GetSettings().HasCustomReport(OrcaReportType.IntactHydrostatics) && !string.IsNullOrEmpty(reportPath) && System.IO.File.Exists(reportPath))
				{
					this._rptViewer.LocalReport.ReportPath = reportPath;
				}
				else
				{
					this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.IntactHydrostaticsReport.rdlc";
				}
				// Parameters are set after the report path is chosen; all sixteen must be filled,
				// since an unset array entry would pass null to SetParameters.
				this._rptViewer.LocalReport.SetParameters(parameters);
				this._rptViewer.RefreshReport();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "MisaDex Report Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Accepts three shapes of input: a list of stability results, one stability result, or a
		/// list of StabilityCrit. Any other object leaves every binding source unchanged. Call it
		/// before the form loads so that the first refresh sees the data.
		/// </summary>
		public void SetDataSource(object dataSource)
		{
			if (dataSource is System.Collections.Generic.IList<Pritatia.Stability.IStabilityResult>)
			{
				List<Pritatia.Stability.IHydrostatics> hydrostatics = new List<Pritatia.Stability.IHydrostatics>();
				// Flattens the Results of every stability result into one list. For example, two
				// results holding 3 and 2 hydrostatics give 5 rows, in the order the results
				// appear in the input.
				System.Collections.Generic.IEnumerator<Pritatia.Stability.IStabilityResult> enumerator = (dataSource as System.Collections.Generic.IList<Pritatia.Stability.IStabilityResult>).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Pritatia.Stability.IStabilityResult stabilityResult = enumerator.Current;
						hydrostatics.AddRange(stabilityResult.Results);
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				this._hydrostaticsBindingSource.DataSource = hydrostatics;
				// Displacer data is taken from the first hydrostatics row only. An empty list
				// leaves the displacer source as it was, which at first is just its type.
				if (hydrostatics.Count > 0)
				{
					this._displacerDataBindingSource.DataSource = hydrostatics[0].DisplacerData;
				}
			}
			// This is a separate check, not an else branch. An object that were both a list and a
			// result would be handled twice, and the second pass would replace the hydrostatics
			// from the first.
			if (dataSource is Pritatia.Stability.IStabilityResult)
			{
				List<Pritatia.Stability.IHydrostatics> hydrostatics = new List<Pritatia.Stability.IHydrostatics>();
				hydrostatics.AddRange((dataSource as Pritatia.Stability.IStabilityResult).Results);
				this._hydrostaticsBindingSource.DataSource = hydrostatics;
				if (hydrostatics.Count > 0)
				{
					this._displacerDataBindingSource.DataSource = hydrostatics[0].DisplacerData;
				}
			}
			// The criteria list itself is bound, not a copy. StabilityCriteria subreports later
			// index into it by row number.
			if (!(dataSource is System.Collections.Generic.IList<StabilityCrit>))
			{
				return;
			}
			this._stabilityCritsBindingSource.DataSource = dataSource;
		}

		/// <summary>
		/// Chooses a branch by the subreport name and adds the dataset that subreport expects.
		/// Every early return adds nothing, so that subreport renders without data. Parameter
		/// checks use the parameter definitions, and a null lookup or a count other than one stops
		/// the branch.
		/// </summary>
		private void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
		{
			try
			{
				if (string.Compare(e.ReportPath, "IntactHydrostaticsDetail") == 0)
				{
					IEnumerable<Pritatia.Stability.IHydrostatics> hydrostaticsList = this._hydrostaticsBindingSource.DataSource as IEnumerable<Pritatia.Stability.IHydrostatics>;
					if (hydrostaticsList == null)
					{
						return;
					}
					List<Pritatia.Stability.IHydrostatics> reportRows = new List<Pritatia.Stability.IHydrostatics>();
					// BaseID must carry exactly one value. A multi-valued or missing parameter
					// gives no row set instead of an index error.
					ReportParameterInfo baseIdParameter = e.Parameters["BaseID"];
					if (baseIdParameter == null || baseIdParameter.Values.Count != 1)
					{
						return;
					}
					string baseId = e.Parameters["BaseID"].Values[0];
					foreach (Pritatia.Stability.IHydrostatics hydrostatics in hydrostaticsList)
					{
						// The base row is put first and its derived rows are appended in source
						// order. For example, A(ID 1), B(Base 1) and C(Base 1) give [A, B, C] even
						// if A comes last in the source.
						if (string.Compare(hydrostatics.HydrostaticsID, baseId) == 0)
						{
							reportRows.Insert(0, hydrostatics);
						}
						else if (string.Compare(hydrostatics.HydrostaticsBaseID, baseId) == 0)
						{
							reportRows.Add(hydrostatics);
						}
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_Hydrostatics", reportRows));
				}
				else if (string.Compare(e.ReportPath, "IntactHydrostaticsRollover") == 0)
				{
					IEnumerable<Pritatia.Stability.IHydrostatics> hydrostaticsList = this._hydrostaticsBindingSource.DataSource as IEnumerable<Pritatia.Stability.IHydrostatics>;
					if (hydrostaticsList == null)
					{
						return;
					}
					List<Pritatia.Stability.IHydrostatics> reportRows = new List<Pritatia.Stability.IHydrostatics>();
					ReportParameterInfo baseIdParameter = e.Parameters["BaseID"];
					if (baseIdParameter == null || baseIdParameter.Values.Count != 1)
					{
						return;
					}
					string baseId = e.Parameters["BaseID"].Values[0];
					foreach (Pritatia.Stability.IHydrostatics hydrostatics in hydrostaticsList)
					{
						// Lists only rows derived from the base. The empty-string guard keeps rows
						// with no base ID out even when BaseID itself is empty.
						if ((hydrostatics.HydrostaticsBaseID != string.Empty) && string.Compare(hydrostatics.HydrostaticsBaseID, baseId) == 0)
						{
							reportRows.Add(hydrostatics);
						}
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_Hydrostatics", reportRows));
				}
				else if (string.Compare(e.ReportPath, "IntactHydrostaticsSections") == 0)
				{
					IEnumerable<Pritatia.Stability.IHydrostatics> hydrostaticsList = this._hydrostaticsBindingSource.DataSource as IEnumerable<Pritatia.Stability.IHydrostatics>;
					if (hydrostaticsList == null)
					{
						return;
					}
					IList<IStationData> stationData = new List<IStationData>();
					ReportParameterInfo baseIdParameter = e.Parameters["BaseID"];
					if (baseIdParameter == null || baseIdParameter.Values.Count != 1)
					{
						return;
					}
					string baseId = e.Parameters["BaseID"].Values[0];
					foreach (Pritatia.Stability.IHydrostatics hydrostatics in hydrostaticsList)
					{
						// The first row whose ID matches supplies the station data. With no match,
						// the subreport gets the empty list created above.
						if (string.Compare(hydrostatics.HydrostaticsID, baseId) == 0)
						{
							stationData = hydrostatics.StationData;
							break;
						}
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_StationData", stationData));
				}
				else if (string.Compare(e.ReportPath, "IntactHydrostaticsPOI") == 0)
				{
					IEnumerable<Pritatia.Stability.IHydrostatics> hydrostaticsList = this._hydrostaticsBindingSource.DataSource as IEnumerable<Pritatia.Stability.IHydrostatics>;
					if (hydrostaticsList == null)
					{
						return;
					}
					IList<IPointOfInterest> pointsOfInterest = new List<IPointOfInterest>();
					ReportParameterInfo baseIdParameter = e.Parameters["BaseID"];
					if (baseIdParameter == null || baseIdParameter.Values.Count != 1)
					{
						return;
					}
					string baseId = e.Parameters["BaseID"].Values[0];
					foreach (Pritatia.Stability.IHydrostatics hydrostatics in hydrostaticsList)
					{
						if (string.Compare(hydrostatics.HydrostaticsID, baseId) == 0)
						{
							pointsOfInterest = hydrostatics.PointsOfInterest;
							break;
						}
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_PointOfInterest", pointsOfInterest));
				}
				else if (string.Compare(e.ReportPath, "IntactHydrostaticsPOIatHeel") == 0 || string.Compare(e.ReportPath, "HeelingArmAtHeel") == 0)
				{
					IEnumerable<Pritatia.Stability.IHydrostatics> hydrostaticsList = this._hydrostaticsBindingSource.DataSource as IEnumerable<Pritatia.Stability.IHydrostatics>;
					if (hydrostaticsList == null)
					{
						return;
					}
					IList<IPointOfInterest> pointsOfInterest = new List<IPointOfInterest>();
					ReportParameterInfo baseIdParameter = e.Parameters["BaseID"];
					ReportParameterInfo listParameter = e.Parameters["List"];
					if (baseIdParameter == null || baseIdParameter.Values.Count != 1 || listParameter == null || listParameter.Values.Count != 1)
					{
						return;
					}
					string baseId = e.Parameters["BaseID"].Values[0];
					// The heel arrives as text and is parsed with the framework's current culture.
					// A value the culture cannot parse throws and is reported by the catch below.
					double heelAngle = Convert.ToDouble(listParameter.Values[0], FenleLio.Framework.Globalization.CurrentCulture);
					foreach (Pritatia.Stability.IHydrostatics hydrostatics in hydrostaticsList)
					{
						// Heels are compared through IsZero on their difference, not with ==. This
						// keeps a parsed 10.0 matching a stored List of 10.0 that was reached by
						// calculation.
						if (string.Compare(hydrostatics.HydrostaticsBaseID, baseId) == 0 && FenleLio.Math.Utility.IsZero(hydrostatics.List - heelAngle))
						{
							pointsOfInterest = hydrostatics.PointsOfInterest;
							break;
						}
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_PointOfInterest", pointsOfInterest));
				}
				else if (string.Compare(e.ReportPath, "StabilityCriteria") == 0)
				{
					if (!(this._stabilityCritsBindingSource.DataSource is IEnumerable<StabilityCrit>))
					{
						return;
					}
					List<StabilityLimit> limits = new List<StabilityLimit>();
					// RowNumber is one-based, so row 1 reads index 0. Convert.ToInt16 throws on
					// values outside the short range, and a missing parameter throws too. Both are
					// caught below.
					int rowNumber = Convert.ToInt16(e.Parameters["RowNumber"].Values[0], FenleLio.Framework.Globalization.CurrentCulture);
					foreach (StabilityLimit limit in ((IList<StabilityCrit>)this._stabilityCritsBindingSource.DataSource)[rowNumber - 1].GetLimits())
					{
						limits.Add(limit);
					}
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_StabilityLimit", limits));
					// The criteria-result dataset always gets one freshly created
					// StabilityCriteriaResult. None of the bound results is used.
					e.DataSources.Add(new ReportDataSource("Pritatia_Stability_StabilityCriteriaResult", new List<Pritatia.Stability.IStabilityResult>
					{
						new Pritatia.Stability.StabilityCriteriaResult()
					}));
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "MisaDex Subreport Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Gives a drillthrough report exactly one hydrostatics row, chosen by its one-based
		/// RowNumber parameter from the main report's hydrostatics binding source. Parse and index
		/// failures are shown in a message box.
		/// </summary>
		private void _rptViewer_Drillthrough(object sender, DrillthroughEventArgs e)
		{
			try
			{
				LocalReport localReport = e.Report as LocalReport;
				// Drillthrough data is only supplied while the main report has a hydrostatics data
				// source; without it this handler adds nothing.
				ReportDataSource hydrostatics = this._rptViewer.LocalReport.DataSources["Pritatia_Stability_Hydrostatics"];
				if (localReport != null && hydrostatics != null)
				{
					ReportParameterInfo reportParameterInfo = localReport.GetParameters()["RowNumber"];
					if (reportParameterInfo != null && reportParameterInfo.Values.Count == 1)
					{
						BindingSource bindingSource = hydrostatics.Value as BindingSource;
						// The bounds check compares Count with the zero-based index. For example,
						// RowNumber 3 with 3 rows gives 3 > 2, so bindingSource[2], the last row,
						// is used. RowNumber 4 is skipped.
						if (bindingSource != null && bindingSource.Count > int.Parse(reportParameterInfo.Values[0], FenleLio.Framework.Globalization.CurrentCulture) - 1)
						{
							Pritatia.Stability.IHydrostatics item = bindingSource[int.Parse(reportParameterInfo.Values[0], FenleLio.Framework.Globalization.CurrentCulture) - 1] as Pritatia.Stability.IHydrostatics;
							if (item != null)
							{
								IList<Pritatia.Stability.IHydrostatics> reportRows = new List<Pritatia.Stability.IHydrostatics>();
								reportRows.Add(item);
								localReport.DataSources.Add(new ReportDataSource("Pritatia_Stability_Hydrostatics", reportRows));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "MisaDex Drillthrough Report Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wraps each binding source in a report data source whose name must match a dataset in the
		/// report definition. The subreport and drillthrough handlers look up and add datasets
		/// under these same names. Until SetDataSource runs, each binding source holds only a type,
		/// so the report sees the schema with no rows. The embedded report set here is the same one
		/// Load falls back to.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var dataSource = new Microsoft.Reporting.WinForms.ReportDataSource();
			var dataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource();
			var dataSource3 = new Microsoft.Reporting.WinForms.ReportDataSource();
			var dataSource4 = new Microsoft.Reporting.WinForms.ReportDataSource();
			var dataSource5 = new Microsoft.Reporting.WinForms.ReportDataSource();
			this._stabilityResultBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._hydrostaticsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._displacerDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._stabilityCritsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._heelingArmsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._rptViewer = new Microsoft.Reporting.WinForms.ReportViewer();
			((System.ComponentModel.ISupportInitialize)(this._stabilityResultBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._hydrostaticsBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._displacerDataBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._stabilityCritsBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._heelingArmsBindingSource)).BeginInit();
			base.SuspendLayout();
			this._stabilityResultBindingSource.DataSource = typeof(Pritatia.Stability.IStabilityResult);
			this._hydrostaticsBindingSource.DataSource = typeof(Pritatia.Stability.Hydrostatics);
			this._displacerDataBindingSource.DataSource = typeof(IStabilityDisplacerData);
			this._stabilityCritsBindingSource.DataSource = typeof(IStabilityCrits);
			this._heelingArmsBindingSource.DataSource = typeof(IStabilityHeelingArms);
			this._rptViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			dataSource.Name = "Pritatia_Stability_StabilityCriteriaResult";
			dataSource.Value = this._stabilityResultBindingSource;
			dataSource2.Name = "Pritatia_Stability_Hydrostatics";
			dataSource2.Value = this._hydrostaticsBindingSource;
			dataSource3.Name = "Pritatia_Stability_DisplacerData";
			dataSource3.Value = this._displacerDataBindingSource;
			dataSource4.Name = "Pritatia_Stability_StabilityCrits";
			dataSource4.Value = this._stabilityCritsBindingSource;
			dataSource5.Name = "Pritatia_Stability_HeelingArms";
			dataSource5.Value = this._heelingArmsBindingSource;
			this._rptViewer.LocalReport.DataSources.Add(dataSource);
			this._rptViewer.LocalReport.DataSources.Add(dataSource2);
			this._rptViewer.LocalReport.DataSources.Add(dataSource3);
			this._rptViewer.LocalReport.DataSources.Add(dataSource4);
			this._rptViewer.LocalReport.DataSources.Add(dataSource5);
			this._rptViewer.LocalReport.DisplayName = "Hydrostatics & Stability Report";
			this._rptViewer.LocalReport.EnableExternalImages = true;
			this._rptViewer.LocalReport.EnableHyperlinks = true;
			this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.IntactHydrostaticsReport.rdlc";
			this._rptViewer.Location = new System.Drawing.Point(0, 0);
			this._rptViewer.Name = "_rptViewer";
			this._rptViewer.Size = new System.Drawing.Size(697, 696);
			this._rptViewer.TabIndex = 0;
			this._rptViewer.Drillthrough += new Microsoft.Reporting.WinForms.DrillthroughEventHandler(this._rptViewer_Drillthrough);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(697, 696);
			base.Controls.Add(this._rptViewer);
			base.Name = "StabilityResultForm";
			this.Text = "Hydrostatics & Stability Results";
			base.Load += new System.EventHandler(this.StabilityResultForm_Load);
			((System.ComponentModel.ISupportInitialize)(this._stabilityResultBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._hydrostaticsBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._displacerDataBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._stabilityCritsBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._heelingArmsBindingSource)).EndInit();
			base.ResumeLayout(false);
		}
	}
}
