/*
 * Displays a STIX stability report in a local ReportViewer, fed by binding sources that hold the
 * results and their hydrostatics. The caller sets the results through SetDataSource, and
 * optionally AnalysisDescription, before the form loads. The Load handler then picks a user report
 * file or the embedded one, fills the header parameters and renders. Subreport requests are served
 * by name. The STIXDetail branch stores the matching result's hydrostatics in a shared binding
 * source, and the point-of-interest and rollover branches read whatever it last stored there.
 */
using System;
using System.Windows.Forms;
using Pritatia.Utilities;
using RMA.Rhino;
using Rhino;
using Rhino.DocObjects;
using Pritatia.Stability;
using System.Collections.Generic;
using Microsoft.Reporting.WinForms;
using FenleLio.Framework;
using System.Globalization;
using POI = Pritatia.IPointOfInterest;
using DisplacementData = Pritatia.Stability.DisplacerObject;

namespace Pritatia.Forms
{
    /// <summary>
    /// Shows the STIX stability report.
    /// </summary>
    public class STIXResultForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ReportViewer _rptViewer;
        private BindingSource bsHydroResult;
        private BindingSource bsIntactHydrostatics;
        private BindingSource bsDisplacerData;
        /// <summary>
        /// Sent to the report as the "Analysis" parameter only during Load, so it must be set
        /// before the form is shown.
        /// </summary>
        string _AnalysisDescription = "";

        public STIXResultForm()
        {
            _AnalysisDescription = "";
            InitializeComponent();
        }

        #region Events
        private void STIXResultForm_Load(object sender, EventArgs e)
        {
            this.ShowIcon = false;
            this._rptViewer.ProcessingMode = ProcessingMode.Local;
            this._rptViewer.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(SubReportProcessingEventHandler);
            this._rptViewer.LocalReport.EnableHyperlinks = true;
            this._rptViewer.LocalReport.EnableExternalImages = true;
            String logo_path = "file:///" + System.IO.Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/OrcaLogo.jpg";

            if (System.IO.File.Exists(OrcaManager.Instance.GetLogoFileName()))
            {
                logo_path = "file:///" + OrcaManager.Instance.GetLogoFileName();
            }
            // Each name must match a parameter declared in whichever report definition is chosen
            // below, including a user report.
            ReportParameter[] reportParameter = new ReportParameter[10];
            reportParameter[0] = new ReportParameter("Company", OrcaManager.Instance.GetCompanyName());
            reportParameter[1] = new ReportParameter("Project", OrcaManager.Instance.GetProjectTitle());
            reportParameter[2] = new ReportParameter("Analysis", _AnalysisDescription);
            // An unsaved document has no path, so the document title is used as the model name
            // instead.
            string _docPath = RhUtil.RhinoApp().ActiveDoc().GetPathName();
            if (string.IsNullOrEmpty(_docPath))
                _docPath = RhUtil.RhinoApp().ActiveDoc().GetTitle();
            reportParameter[3] = new ReportParameter("ModelName", _docPath);
            reportParameter[4] = new ReportParameter("OrcaLogo", logo_path);
            reportParameter[5] = new ReportParameter("Language", System.Globalization.CultureInfo.CurrentCulture.Name);
            reportParameter[6] = new ReportParameter("HeelThreshold", OrcaManager.Instance.GetHeelThreshold().ToString());
            reportParameter[7] = new ReportParameter("TrimThreshold", OrcaManager.Instance.GetTrimThreshold().ToString());
            reportParameter[8] = new ReportParameter("UpDirection", OrcaManager.Instance.GetUp().ToString());
            reportParameter[9] = new ReportParameter("FwdDirection", OrcaManager.Instance.GetForward().ToString());

            String sReportFile = OrcaManager.Instance.UserReportFile(MihStabilityEnum.STIX);
            // if the user defined report exists use it, otherwise use the standard report
            if (OrcaManager.Instance.HasUserReportFile(MihStabilityEnum.STIX) && !string.IsNullOrEmpty(sReportFile) && System.IO.File.Exists(sReportFile))
                this._rptViewer.LocalReport.ReportPath = sReportFile;
            else
                this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.STIXReport.rdlc";

            // Runs after the report source is chosen, because parameters are checked against the
            // loaded definition.
            _rptViewer.LocalReport.SetParameters(reportParameter);
            this._rptViewer.RefreshReport();
        }

        /// <summary>
        /// The subreport handler only uses this when it is an IEnumerable&lt;STIXResult&gt;. The
        /// designer's initial value, a Type, makes every subreport return no data.
        /// </summary>
        public void SetDataSource(IList<STIXResult> dataSource)
        {
            this.bsHydroResult.DataSource = dataSource;
        }

        public string AnalysisDescription
        {
            get { return _AnalysisDescription; }
            set { _AnalysisDescription = value; }
        }

        /// <summary>
        /// Picks a branch by comparing e.ReportPath exactly and case-sensitively. Any early return
        /// leaves the subreport without a data source.
        /// </summary>
        private void SubReportProcessingEventHandler(object sender, SubreportProcessingEventArgs e)
        {
            ReportParameterInfo baseIDParam = e.Parameters["BaseID"];
            #region subreport STIXDetail
            if (string.Compare(e.ReportPath, "STIXDetail") == 0)
            {
                // STIX data
                if (bsHydroResult.DataSource == null) return;
                if (!(bsHydroResult.DataSource is IEnumerable<STIXResult>)) return;
                if (baseIDParam == null) return;
                if (baseIDParam.Values.Count != 1) return;
                string baseId = baseIDParam.Values[0];

                // The first result whose base ID matches wins. Its Results replace the shared
                // hydrostatics binding source, which the other subreport branches then filter.
                foreach (var hydroResult in bsHydroResult.DataSource as IEnumerable<STIXResult>)
                {
                    if (hydroResult.GetBaseId() != baseId) continue;
                    bsIntactHydrostatics.DataSource = hydroResult.Results;
                    // Wrapping the one result in a list limits the detail subreport to that
                    // result, not the whole set.
                    IEnumerable<STIXResult> stixResult = new List<STIXResult>(new STIXResult[] { hydroResult });
                    e.DataSources.Add(new ReportDataSource("Pritatia_Stability_STIX", stixResult));
                    break;
                }
                return;
            }
            #endregion

            #region subreport IntactHydrostaticsPOIatHeel
            if (string.Compare(e.ReportPath, "IntactHydrostaticsPOIatHeel") == 0)
            {
                // hydrostatic data
                if (bsIntactHydrostatics.DataSource == null) return;
                // POI data
                if (!(bsIntactHydrostatics.DataSource is IEnumerable<IHydrostatics>)) return;
                // Starts empty, so a request with no matching heel still gets an empty
                // point-of-interest source.
                IList<POI> lstPoi = new List<POI>();
                if (baseIDParam == null) return;
                if (baseIDParam.Values.Count != 1) return;
                ReportParameterInfo param = e.Parameters["List"];
                if (param == null) return;
                if (param.Values.Count != 1) return;
                string baseId = e.Parameters["BaseID"].Values[0];
                // The text is parsed with FenleLio's current culture, so decimal separators must
                // match it.
                double valueFromParameter = Convert.ToDouble(param.Values[0], FenleLio.Framework.Globalization.CurrentCulture);
                foreach (var h in bsIntactHydrostatics.DataSource as IEnumerable<IHydrostatics>)
                {
                    // The difference is tested with IsZero rather than equality, so a value that
                    // went through text, such as "10" against 10.0, still matches.
                    if (!FenleLio.Math.Utility.IsZero(h.List - valueFromParameter)) continue;
                    if (String.Compare(h.HydrostaticsBaseID, baseId) != 0) continue;
                    lstPoi = h.PointsOfInterest;
                    break;
                }

                e.DataSources.Add(new ReportDataSource("Pritatia_Stability_PointOfInterest", lstPoi));
            }
            #endregion

            #region subreport IntactHydrostaticsRollover
            if (string.Compare(e.ReportPath, "IntactHydrostaticsRollover") == 0)
            {
                if (bsIntactHydrostatics.DataSource == null) return;
                if (!(bsIntactHydrostatics.DataSource is IEnumerable<IHydrostatics>)) return;
                List<IHydrostatics> hydrostatics = new List<IHydrostatics>();
                ReportParameterInfo baseIDParam3 = e.Parameters["BaseID"];
                if (baseIDParam3 == null) return;
                if (baseIDParam3.Values.Count != 1) return;
                string baseId = e.Parameters["BaseID"].Values[0];

                foreach (IHydrostatics h in bsIntactHydrostatics.DataSource as IEnumerable<IHydrostatics>)
                {
                    if (String.Compare(h.HydrostaticsBaseID, baseId) != 0)
                        continue;
                    // The previous check already made the IDs equal, so this only drops rows when
                    // the BaseID parameter itself is empty.
                    if (!(h.HydrostaticsBaseID != String.Empty)) continue;
                    hydrostatics.Add(h);
                }
                // Every row for this base ID is passed to the rollover subreport, one for each
                // stored heel.
                e.DataSources.Add(new ReportDataSource("Pritatia_Stability_Hydrostatics", hydrostatics));
            }
            #endregion
        }

        /// <summary>
        /// Gives the drillthrough target report only the single hydrostatics row that the user
        /// clicked.
        /// </summary>
        private void _rptViewer_Drillthrough(object sender, DrillthroughEventArgs e)
        {
            LocalReport report = e.Report as LocalReport;

            // The data source's Value is the bsIntactHydrostatics binding source assigned in
            // InitializeComponent. It holds whatever the STIXDetail branch last stored.
            ReportDataSource hydrostaticsSource = this._rptViewer.LocalReport.DataSources["Pritatia_Stability_Hydrostatics"];
            if (hydrostaticsSource == null) return;

            if (report == null) return;

            ReportParameterInfo rowNrInfo = report.GetParameters()["RowNumber"];
            if (rowNrInfo == null) return;
            if (rowNrInfo.Values.Count != 1) return;

            BindingSource bs = hydrostaticsSource.Value as BindingSource;

            // RowNumber is 1-based in the report, so "3" maps to index 2. Non-numeric text makes
            // int.Parse throw.
            int rowNr = int.Parse(rowNrInfo.Values[0], FenleLio.Framework.Globalization.CurrentCulture) - 1;
            if (bs == null) return;
            // A row number past the end of the binding source ends the drillthrough without data.
            if (bs.Count <= rowNr) return;

            IHydrostatics a = bs[rowNr] as IHydrostatics;
            if (a == null) return;

            List<IHydrostatics> list = new List<IHydrostatics>();
            list.Add(a);
            report.DataSources.Add(new ReportDataSource("Pritatia_Stability_Hydrostatics", list));
        }
        #endregion

        #region Misc.
        /// <summary>
        /// The binding sources were created in the components container, so disposing it releases
        /// them along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Links the three binding sources to report datasets by name, and those names must match
        /// the rdlc. Each binding source starts with a Type, so the report knows the fields before
        /// any data is bound.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ReportDataSource reportDataSource1 = new ReportDataSource();
            ReportDataSource reportDataSource2 = new ReportDataSource();
            ReportDataSource reportDataSource3 = new ReportDataSource();
            this.bsHydroResult = new System.Windows.Forms.BindingSource(this.components);
            this.bsIntactHydrostatics = new System.Windows.Forms.BindingSource(this.components);
            this.bsDisplacerData = new System.Windows.Forms.BindingSource(this.components);
            this._rptViewer = new ReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this.bsHydroResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsIntactHydrostatics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDisplacerData)).BeginInit();
            this.SuspendLayout();
            // 
            // bsHydroResult
            // 
            this.bsHydroResult.DataSource = typeof(Pritatia.Stability.STIXResult);
            // 
            // bsIntactHydrostatics
            // 
            this.bsIntactHydrostatics.DataSource = typeof(Pritatia.Stability.Hydrostatics);
            // 
            // bsDisplacerData
            // 
            this.bsDisplacerData.DataSource = typeof(DisplacementData);
            // 
            // _rptViewer
            // 
            this._rptViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            reportDataSource1.Name = "Pritatia_Stability_STIX";
            reportDataSource1.Value = this.bsHydroResult;
            reportDataSource2.Name = "Pritatia_Stability_Hydrostatics";
            reportDataSource2.Value = this.bsIntactHydrostatics;
            reportDataSource3.Name = "Pritatia_Stability_DisplacerData";
            reportDataSource3.Value = this.bsDisplacerData;
            this._rptViewer.LocalReport.DataSources.Add(reportDataSource1);
            this._rptViewer.LocalReport.DataSources.Add(reportDataSource2);
            this._rptViewer.LocalReport.DataSources.Add(reportDataSource3);
            this._rptViewer.LocalReport.DisplayName = "Hydrostatics & Stability Report";
            this._rptViewer.LocalReport.EnableExternalImages = true;
            this._rptViewer.LocalReport.EnableHyperlinks = true;
            this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.STIXReport.rdlc";
            this._rptViewer.Location = new System.Drawing.Point(0, 0);
            this._rptViewer.Name = "_rptViewer";
            this._rptViewer.Size = new System.Drawing.Size(718, 627);
            this._rptViewer.TabIndex = 0;
            this._rptViewer.Drillthrough += new DrillthroughEventHandler(this._rptViewer_Drillthrough);
            // 
            // STIXResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(718, 627);
            this.Controls.Add(this._rptViewer);
            this.Name = "STIXResultForm";
            this.Text = "STIXResultForm";
            this.Load += new System.EventHandler(this.STIXResultForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bsHydroResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsIntactHydrostatics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDisplacerData)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
