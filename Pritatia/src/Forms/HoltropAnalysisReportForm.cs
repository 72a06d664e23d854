/*
 * Displays Holtrop displacement-hull resistance results in a ReportViewer that runs a local
 * report. The caller builds the form with a number that goes to the report as the "OPC" parameter,
 * then passes an IHoltropResult to SetDataSource. SetDataSource fills seven binding sources, which
 * InitializeComponent registers as named report data sources. On Load the form sets the report
 * parameters, chooses a report definition file or the embedded layout, and renders the report. F1
 * and the title-bar help button both open one topic in a help file next to the plug-in assembly.
 */
using Microsoft.Reporting.WinForms;
using Pritatia.PlugIn;
using Pritatia.Resistance;
using Pritatia.Utilities;
using RMA.Rhino;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// Shows the Holtrop resistance analysis report.
    /// </summary>
    public class HoltropAnalysisReportForm : System.Windows.Forms.Form
    {
        #region data member

        /// <summary>
        /// Container that owns the seven binding sources and releases them in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Microsoft.Reporting.WinForms.ReportViewer ReportViewer;
        /// <summary>
        /// The field names of these binding sources do not match what they hold (for example,
        /// holtrop_ForceBindingSource holds ParameterCheck data); the pairing of each source with
        /// its report data set name is in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.BindingSource predictionParameterBindingSource;
        private System.Windows.Forms.BindingSource holtrop_ForceBindingSource;
        private System.Windows.Forms.BindingSource holtrop_InputDataBindingSource;
        private System.Windows.Forms.BindingSource dRT_CalculationDataBindingSource;
        private System.Windows.Forms.BindingSource dragForceSummaryBindingSource;
        private System.Windows.Forms.BindingSource dragSummaryBindingSource;
        private System.Windows.Forms.BindingSource outputNoteBindingSource;

        /// <summary>
        /// Goes to the report as the "OPC" parameter, formatted with the current culture. It stays
        /// 1 unless the constructor supplies another value.
        /// </summary>
        private double owner = 1d;

        #endregion data member

        public HoltropAnalysisReportForm(double owner)
        {
            this.owner = owner;
            InitializeComponent();
        }

        private void HoltropAnalysisReportForm_Load(object sender, EventArgs e)
        {
            ShowIcon = false;
            // Local mode makes the viewer render the report in process from the bound data,
            // without a report server.
            ReportViewer.ProcessingMode = ProcessingMode.Local;
            ReportViewer.LocalReport.EnableHyperlinks = true;
            ReportViewer.LocalReport.EnableExternalImages = true;

            // This has to be a URI. Thanks to MSDN. See here: http://msdn.microsoft.com/en-us/library/microsoft.reporting.webforms.localreport.enableexternalimages.aspx
            String logoUri = @"file:///" + Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/OrcaLogo.jpg";

            // A logo file set through OrcaManager replaces the default OrcaLogo.jpg from the
            // plug-in folder, but only when that file exists on disk.
            if (File.Exists(OrcaManager.Get().LogoFile()))
            {
                logoUri = @"file:///" + OrcaManager.Get().LogoFile();
            }

            // Seven parameters, all given to one SetParameters call; each name here has to match a
            // parameter declared in whichever report layout is used.
            ReportParameter[] param = new ReportParameter[7];
            param[0] = new ReportParameter("Company", OrcaManager.Get().Company());
            param[1] = new ReportParameter("Project", OrcaManager.Get().Project());
            param[2] = new ReportParameter("Analysis", "Displacement Hull Resistance");

            string fn = RhUtil.RhinoApp().ActiveDoc().GetPathName();
            // An unsaved document has no path, so the document title is used as the model name
            // instead.
            if (string.IsNullOrEmpty(fn))
            {
                fn = RhUtil.RhinoApp().ActiveDoc().GetTitle();
            }

            param[3] = new ReportParameter("ModelName", fn);
            param[4] = new ReportParameter("OrcaLogo", logoUri);
            param[5] = new ReportParameter("OPC", owner.ToString());
            // Culture name such as "en-US", passed so the report can format its values for the
            // user's locale.
            param[6] = new ReportParameter("Language", CultureInfo.CurrentCulture.Name);
            ReportViewer.LocalReport.SetParameters(param);
            String xmlFileName = OrcaManager.Get().ReportFile(ReportType.DisplacementResistance);

            // A custom layout file is used only when all three checks pass: the display option is
            // on, a file name is set, and the file exists.
            if (OrcaManager.Get().ReportDisplayOption(ReportType.DisplacementResistance)
                && !string.IsNullOrEmpty(xmlFileName)
                && File.Exists(xmlFileName))
            {
                ReportViewer.LocalReport.ReportPath = xmlFileName;
            }
            else
            {
                // Any other case goes back to the embedded layout, which clears a path that may be
                // left from before.
                ReportViewer.LocalReport.ReportEmbeddedResource = "Pritatia.HoltropAnalysisReport.rdlc";
            }

            // Within this class, this is the only call that renders the report, so the data has to
            // be set before Load runs.
            ReportViewer.RefreshReport();
        }

        /// <summary>
        /// Each binding source receives one accessor's result, replacing the type set at design
        /// time, and so supplies the report data set of the same name.
        /// </summary>
        public void SetDataSource(IHoltropResult holtropResult)
        {
            this.predictionParameterBindingSource.DataSource = holtropResult.PredictionParameter();
            this.holtrop_ForceBindingSource.DataSource = holtropResult.ParameterCheck();
            this.holtrop_InputDataBindingSource.DataSource = holtropResult.VesselData();
            this.outputNoteBindingSource.DataSource = holtropResult.DragReduction();
            this.dragSummaryBindingSource.DataSource = holtropResult.DisplacementDragResult();
            this.dragForceSummaryBindingSource.DataSource = holtropResult.PredictionNote();
            this.dRT_CalculationDataBindingSource.DataSource = holtropResult.CheckNote();
        }

        private void HoltropAnalysisReportForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Builds the help file path as the plug-in assembly folder plus "/Help/Misadex.chm".
            string helpFile = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

            System.Windows.Forms.Help.ShowHelp(this, helpFile, System.Windows.Forms.HelpNavigator.TopicId, "1684");
            // Cancelling stops the default help-button behaviour (the question-mark cursor mode),
            // so one click opens the help topic directly.
            e.Cancel = true;
        }

        /// <summary>
        /// F1 handler; it opens the same file and topic as the help button.
        /// </summary>
        private void HoltropAnalysisReportForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
        {
            string helpFile = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            System.Windows.Forms.Help.ShowHelp(this, helpFile, System.Windows.Forms.HelpNavigator.TopicId, "1684");
        }

        #region Standard

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The components container disposes the binding sources; the ReportViewer belongs
                // to Controls and is disposed by base.Dispose.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource3 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource4 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource5 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource6 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource7 = new Microsoft.Reporting.WinForms.ReportDataSource();
            this.predictionParameterBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.holtrop_ForceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.holtrop_InputDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.outputNoteBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dragForceSummaryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dragSummaryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dRT_CalculationDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ReportViewer = new Microsoft.Reporting.WinForms.ReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this.predictionParameterBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.holtrop_ForceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.holtrop_InputDataBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputNoteBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dragForceSummaryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dragSummaryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dRT_CalculationDataBindingSource)).BeginInit();
            this.SuspendLayout();
            //
            // predictionParameterBindingSource
            //
            this.predictionParameterBindingSource.DataSource = typeof(Pritatia.Resistance.PredictionParameter);
            //
            // holtrop_ForceBindingSource
            //
            this.holtrop_ForceBindingSource.DataSource = typeof(Pritatia.Resistance.ParameterCheck);
            //
            // holtrop_InputDataBindingSource
            //
            this.holtrop_InputDataBindingSource.DataSource = typeof(Pritatia.Resistance.VesselData);
            //
            // outputNoteBindingSource
            //
            this.outputNoteBindingSource.DataSource = typeof(Pritatia.Resistance.DragReduction);
            //
            // dragForceSummaryBindingSource
            //
            this.dragForceSummaryBindingSource.DataSource = typeof(Pritatia.Resistance.PredictionNote);
            //
            // dragSummaryBindingSource
            //
            this.dragSummaryBindingSource.DataSource = typeof(Pritatia.Resistance.DisplacementDragResult);
            //
            // dRT_CalculationDataBindingSource
            //
            this.dRT_CalculationDataBindingSource.DataSource = typeof(Pritatia.Resistance.CheckNote);
            //
            // ReportViewer
            //
            this.ReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            reportDataSource1.Name = "Pritatia_Resistance_PredictionParameter";
            reportDataSource1.Value = this.predictionParameterBindingSource;
            reportDataSource2.Name = "Pritatia_Resistance_ParameterCheck";
            reportDataSource2.Value = this.holtrop_ForceBindingSource;
            reportDataSource3.Name = "Pritatia_Resistance_VesselData";
            reportDataSource3.Value = this.holtrop_InputDataBindingSource;
            reportDataSource4.Name = "Pritatia_Resistance_DragReduction";
            reportDataSource4.Value = this.outputNoteBindingSource;
            reportDataSource5.Name = "Pritatia_Resistance_PredictionNote";
            reportDataSource5.Value = this.dragForceSummaryBindingSource;
            reportDataSource6.Name = "Pritatia_Resistance_DisplacementDragResult";
            reportDataSource6.Value = this.dragSummaryBindingSource;
            reportDataSource7.Name = "Pritatia_Resistance_CheckNote";
            reportDataSource7.Value = this.dRT_CalculationDataBindingSource;
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource1);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource2);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource3);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource4);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource5);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource6);
            this.ReportViewer.LocalReport.DataSources.Add(reportDataSource7);
            this.ReportViewer.LocalReport.DisplayName = "Holtrop Analysis Report";
            this.ReportViewer.LocalReport.EnableExternalImages = true;
            this.ReportViewer.LocalReport.EnableHyperlinks = true;
            this.ReportViewer.LocalReport.ReportEmbeddedResource = "Pritatia.HoltropAnalysisReport.rdlc";
            this.ReportViewer.Location = new System.Drawing.Point(0, 0);
            this.ReportViewer.Name = "ReportViewer";
            this.ReportViewer.Size = new System.Drawing.Size(699, 431);
            this.ReportViewer.TabIndex = 0;
            //
            // HoltropAnalysisReportForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(699, 431);
            this.Controls.Add(this.ReportViewer);
            this.Name = "HoltropAnalysisReportForm";
            this.Text = "Holtrop Analysis Report";
            this.Load += new System.EventHandler(this.HoltropAnalysisReportForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.predictionParameterBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.holtrop_ForceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.holtrop_InputDataBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputNoteBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dragForceSummaryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dragSummaryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dRT_CalculationDataBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.HelpButtonClicked += HoltropAnalysisReportForm_HelpButtonClicked;
            this.HelpRequested += HoltropAnalysisReportForm_HelpRequested;
        }

        #endregion Windows Form Designer generated code

        #endregion Standard
    }
}
