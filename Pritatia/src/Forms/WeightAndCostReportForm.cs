/*
 * Shows a weight-and-cost report in a ReportViewer that runs in local mode. The caller fills the
 * two binding sources through SetDataSource and may set GroupItems before the form is shown. The
 * Load handler then picks a user layout file or the embedded one, builds seven report parameters
 * and renders the report. InitializeComponent links the binding sources to the report's named data
 * sources and hooks up the load and help handlers. Both help handlers open the same topic in a
 * help file that sits beside the plug-in assembly.
 */
#region Using

using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Microsoft.Reporting.WinForms;

using Pritatia.Utilities;

#endregion

namespace Pritatia.Forms
{
    /// <summary>
    ///   This form is to create a local report.
    /// </summary>
    public class WeightAndCostReportForm : Form
    {
        #region Data Member(s)

        /// <summary>
        /// The weight and cost items data source
        /// </summary>
        private BindingSource _itemsBindingSource;

        /// <summary>
        /// The material use DataSource
        /// </summary>
        private BindingSource _materialsBindingSource;

        /// <summary>
        /// Owns both binding sources and is disposed in Dispose.
        /// </summary>
        private IContainer components;

        private ReportViewer _rptViewer;

        /// <summary>
        /// Read only in the Load handler, so changing it after the form has loaded does not change
        /// the rendered report.
        /// </summary>
        private bool _groupItems = false;
  
        #endregion

        /// <summary>
        ///   Constructor
        /// </summary>
        public WeightAndCostReportForm()
        {
            InitializeComponent();
            this._groupItems = false;
        }

        /// <summary>
        ///   Sets the Report Data Soruce
        /// </summary>
        /// <param name="items">The items to report</param>
        /// <param name="materials">The material table data to report</param>
        public void SetDataSource(ICollection<WeightCostItemRow> items, ICollection<WeightCostMaterialRow> materials)
        {
            // The binding sources are already registered as report data sources in
            // InitializeComponent, so replacing their contents is enough for the next
            // RefreshReport in Load to pick up the rows.
            this._itemsBindingSource.DataSource = items;
            this._materialsBindingSource.DataSource = materials;
        }

        /// <summary>
        ///   Controls if grouping is done within the report layour
        /// </summary>
        public bool GroupItems
        {
            get { return this._groupItems; }
            set { this._groupItems = value; }
        }

        /// <summary>
        /// Load the report form.
        /// </summary>
        /// <param name="sender">The form object that sent the load event.</param>
        /// <param name="e">Thearguments associated with the event.</param>
        private void WeightAndCostReportForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.ShowIcon = false;
                this._rptViewer.ProcessingMode = ProcessingMode.Local;
                this._rptViewer.LocalReport.EnableHyperlinks = true;
                this._rptViewer.LocalReport.EnableExternalImages = true;
                // Falls back to a logo beside the plug-in assembly, passed as a file URI. That is
                // why external images are enabled. A logo file named by the manager replaces it
                // only when that file exists.
                string logoPath = "file:///" + Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/OrcaLogo.jpg";
                if(File.Exists(OrcaManager.Instance.GetLogoFileName()))
                    logoPath = "file:///" + OrcaManager.Instance.GetLogoFileName();

                // Each name must match a parameter declared in the chosen layout; any error from
                // SetParameters is reported through the catch below.
                ReportParameter[] parameters = new ReportParameter[7];
                parameters[0] = new ReportParameter("Company", OrcaManager.Instance.GetCompanyName());
                parameters[1] = new ReportParameter("Project", OrcaManager.Instance.GetProjectTitle());
                parameters[2] = new ReportParameter("Analysis", "MisaDex Weight and Cost Report");
                // An unsaved document has an empty path, so its title is used instead.
                string modelName = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetPathName();
                if (string.IsNullOrEmpty(modelName))
                    modelName = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetTitle();
                parameters[3] = new ReportParameter("ModelName", modelName);

                parameters[4] = new ReportParameter("OrcaLogo", logoPath);
                parameters[5] = new ReportParameter("Language", CultureInfo.CurrentCulture.Name);
                // Passed as the text "True" or "False", not as a bool.
                parameters[6] = new ReportParameter("Group", _groupItems ? "True" : "False");

                string reportPath = OrcaManager.Instance.UserReportFile(b1.b);
                // A custom layout is used only when the flag is on, the path is non-empty and the
                // file exists; otherwise the embedded
                // Pritatia.WeightAndCostReport.rdlc is used.
                if(OrcaManager.Instance.HasUserReportFile(b1.b) && !string.IsNullOrEmpty(reportPath) && File.Exists(reportPath))
                    this._rptViewer.LocalReport.ReportPath = reportPath;
                else
                    this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.WeightAndCostReport.rdlc";

                ((Report)this._rptViewer.LocalReport).SetParameters((IEnumerable<ReportParameter>)parameters);
                // Runs after the layout and parameters are set, so the first render uses them.
                this._rptViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                // Any failure during setup is only shown to the user, and the form stays open.
                MessageBox.Show(ex.Message, "MisaDex Report Error",  MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
          }

        /// <summary>
        /// Fires when help button clicked
        /// </summary>
        /// <param name="sender">The object source that sent the event.</param>
        /// <param name="e">Event Arguments associated with the event.</param>
        private void WeightAndCostReportForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            string exePath = Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);

            // Uses the invariant culture so the path format does not depend on the user's locale.
            string helpFile = string.Format(CultureInfo.InvariantCulture,
                                            "{0}/Help/Misadex.chm",
                                            exePath);
            Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1689");
            // Cancelling stops the form from entering its context-help cursor mode after the help
            // file has been opened.
            e.Cancel = true;
        }

        /// <summary>
        /// Fires when help is requested.
        /// </summary>
        /// <param name="sender">The object source that sent the event.</param>
        /// <param name="e">Event Arguments associated with the event.</param>
        private void WeightAndCostReportForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string exePath = Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);

            string helpFile = string.Format(CultureInfo.InvariantCulture,
                                            "{0}/Help/Misadex.chm",
                                            exePath);
            // Opens the same topic as the title-bar help button; the event is not marked handled.
            Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1689");
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the binding sources added to it.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The data source names set here must match the dataset names in the report layout. The
        /// embedded layout set here may be replaced by a user file in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource();
            _itemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            _materialsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._rptViewer = new Microsoft.Reporting.WinForms.ReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this._itemsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._materialsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _rptViewer
            // 
            this._rptViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            reportDataSource1.Name = "Pritatia_WeightAndCost_WeightCostReportItem";
            reportDataSource1.Value = this._itemsBindingSource;
            reportDataSource2.Name = "Pritatia_WeightAndCost_OrcaStockReportMaterial";
            reportDataSource2.Value = this._materialsBindingSource;
            this._rptViewer.LocalReport.DataSources.Add(reportDataSource1);
            this._rptViewer.LocalReport.DataSources.Add(reportDataSource2);
            this._rptViewer.LocalReport.DisplayName = "Weight And Cost Report";
            this._rptViewer.LocalReport.EnableExternalImages = true;
            this._rptViewer.LocalReport.EnableHyperlinks = true;
            this._rptViewer.Location = new System.Drawing.Point(0, 0);
            this._rptViewer.Name = "_rptViewer";
            this._rptViewer.Size = new System.Drawing.Size(1016, 480);
            this._rptViewer.TabIndex = 0;
            this._rptViewer.LocalReport.ReportEmbeddedResource = "Pritatia.WeightAndCostReport.rdlc";
            // 
            // WeightAndCostReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 480);
            this.Controls.Add(this._rptViewer);
            this.Name = "WeightAndCostReportForm";
            this.Text = "MisaDex Weight And Cost Report";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.WeightAndCostReportForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.WeightAndCostReportForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.WeightAndCostReportForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this._itemsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._materialsBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
