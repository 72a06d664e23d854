/*
 * A modal Windows Forms dialog that gathers mass, geometry, speed-range and efficiency inputs for
 * a planing-hull resistance calculation and passes them to the PlaningAnalysisDragLibraryHelper
 * given to the constructor. Each input lives in a private field exposed as a property. Load copies
 * the fields into text boxes, and Validate parses the text boxes back into the same fields, so
 * callers set properties before showing the form and read them after it closes. Calculate runs the
 * helper's SetPlaningHull, SetMassAndGeometry and CalculatePlaningResistance in that order, shows
 * a report and can also write a CSV file. The Place... buttons and the design-condition prompt set
 * read-only flags and end with DialogResult.Retry, so a caller can tell why the dialog closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;

using RMA.Rhino;

using Rhino;
using Rhino.UI;


namespace Pritatia.Forms
{
	public class PlaningAnalysisForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Validate resets this to true on every call and any failed check clears it; _btnOK_Click
		/// reads it straight after calling Validate.
		/// </summary>
		private bool m_fFormValid = true;

		#region Input Properties

		/// <summary>
		/// Validate writes these fields through TryParse out parameters, so a field whose text
		/// fails to parse becomes 0, not its previous value.
		/// </summary>
		double m_dDisplacement;
		public double Displacement
		{
			get { return m_dDisplacement; }
			set { m_dDisplacement = value; }
		}

		double m_dLCG;
		public double LCG
		{
			get { return m_dLCG; }
			set { m_dLCG = value; }
		}

		double m_dVCG;
		public double VCG
		{
			get { return m_dVCG; }
			set { m_dVCG = value; }
		}

		double m_dLCE;
		public double LCE
		{
			get { return m_dLCE; }
			set { m_dLCE = value; }
		}

		double m_dVCE;
		public double VCE
		{
			get { return m_dVCE; }
			set { m_dVCE = value; }
		}

		double m_dShaftAngle;
		public double ShaftAngle
		{
			get { return m_dShaftAngle; }
			set { m_dShaftAngle = value; }
		}

		double m_dDesignMargin;
		public double DesignMargin
		{
			get { return m_dDesignMargin; }
			set { m_dDesignMargin = value; }
		}

		/// <summary>
		/// Stored as a percent. The report form receives it divided by 100, so the default 50
		/// becomes 0.5.
		/// </summary>
		double m_dOPC = 50;
		public double OPC
		{
			get { return m_dOPC; }
			set { m_dOPC = value; }
		}

		double m_dMinSpeed;
		public double MinSpeed
		{
			get { return m_dMinSpeed; }
			set { m_dMinSpeed = value; }
		}

		double m_dMaxSpeed;
		public double MaxSpeed
		{
			get { return m_dMaxSpeed; }
			set { m_dMaxSpeed = value; }
		}

		/// <summary>
		/// Validate rejects any value less than or equal to zero.
		/// </summary>
		double m_dSpeedIncr = 1;
		public double SpeedIncr
		{
			get { return m_dSpeedIncr; }
			set { m_dSpeedIncr = value; }
		}
		#endregion

		/// <summary>
		/// A null value makes _btnFromDesignCondition_Click offer to define a design condition
		/// instead of running hydrostatics.
		/// </summary>
		IStabilitySimulation m_istabilitySimulation = null;
		public IStabilitySimulation DesignCondition
		{
			get { return m_istabilitySimulation; }
			set { m_istabilitySimulation = value; }
		}

		/// <summary>
		/// Set true when the user clicks the propeller location Place... button
		/// </summary>
		bool m_fInSelectPropLoc = false;
		/// <summary>
		/// Only the propeller Place... click sets this to true, and Load resets it, so it describes
		/// the most recent showing of the form.
		/// </summary>
		public bool InSelectPropLoc
		{
			get { return m_fInSelectPropLoc; }
		}

		bool m_fInSelectShaftAngle = false;
		public bool InSelectShaftAngle
		{
			get { return m_fInSelectShaftAngle; }
		}

		/// <summary>
		/// Set true when no Design Condition was found and the user chooses to define one.
		/// </summary>
		bool m_fInDesignCondition = false;
		public bool InDesignCondition
		{
			get { return m_fInDesignCondition; }
		}

		/// <summary>
		/// Lets the owner disable the From Design Condition button, for example when no simulation
		/// can be supplied.
		/// </summary>
		public void EnableFromDesignCondition(bool enable)
		{
			_btnFromDesignCondition.Enabled = enable;
		}

		/// <summary>
		/// Write-only. When it is null, _btnOK_Click returns without calculating or showing any
		/// message.
		/// </summary>
		IRhinoObject m_irhinoObject = null;
		public IRhinoObject PlaningSurface
		{
			set
			{
				m_irhinoObject = value;
			}
		}

		bool m_fWriteToCSV = false;
		public bool WriteToCSV
		{
			get { return m_fWriteToCSV; }
			set { m_fWriteToCSV = value; }
		}

		string m_sCsvFilename = "SavitskyAnalysis.csv";
		public string CsvFilename
		{
			get { return m_sCsvFilename; }
			set { m_sCsvFilename = value; }
		}

		/// <summary>
		/// Set once by the constructor, which rejects null. Every calculation and export goes
		/// through this helper.
		/// </summary>
		PlaningAnalysisDragLibraryHelper dragLibraryHelper;

		/// <summary>
		/// Every check runs even after an earlier one fails, so all bad fields show an error icon
		/// at once. Parsing uses the framework culture, so decimal separators follow that culture.
		/// When two checks mark the same control, the later SetError text replaces the earlier one.
		/// </summary>
		void Validate()
		{
			m_fFormValid = true;
			errorProvider.Clear();

			if (false == double.TryParse(_txtDisplacement.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dDisplacement))
			{
				errorProvider.SetError(_txtDisplacement, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtLCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dLCG))
			{
				errorProvider.SetError(_txtLCG, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dVCG))
			{
				errorProvider.SetError(_txtVCG, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtLCE.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dLCE))
			{
				errorProvider.SetError(_txtLCE, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtVCE.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dVCE))
			{
				errorProvider.SetError(_txtVCE, "Invalid floating point value.");
				m_fFormValid = false;
			}

			if (false == double.TryParse(_txtShaftAngle.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dShaftAngle))
			{
				errorProvider.SetError(_txtShaftAngle, "Invalid floating point value.");
				m_fFormValid = false;
			}

			if (false == double.TryParse(_txtSpeedMin.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dMinSpeed))
			{
				errorProvider.SetError(_txtSpeedMin, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtSpeedMax.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dMaxSpeed))
			{
				errorProvider.SetError(_txtSpeedMax, "Invalid floating point value.");
				m_fFormValid = false;
			}

			// If the text did not parse, m_dMinSpeed is already 0, so this check also fails and
			// its message replaces the parse error on the same control.
			if (m_dMinSpeed <= 0)
			{
				errorProvider.SetError(_txtSpeedMin, "Min speed must be greater than zero.");
				m_fFormValid = false;
			}

			// Equal values pass, giving a single speed. Min 20 with max 10 fails and marks both
			// boxes.
			if (m_dMinSpeed > m_dMaxSpeed)
			{
				errorProvider.SetError(_txtSpeedMin, "Max speed must be greater than or equal to min speed.");
				errorProvider.SetError(_txtSpeedMax, "Max speed must be greater than or equal to min speed.");
				m_fFormValid = false;
			}
			
			if (false == double.TryParse(_txtSpeedIncr.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dSpeedIncr))
			{
				errorProvider.SetError(_txtSpeedIncr, "Invalid floating point value.");
				m_fFormValid = false;
			}

			// A parse failure leaves 0 here, so this check also fires.
			if (m_dSpeedIncr <= 0)
			{
				errorProvider.SetError(_txtSpeedIncr, "Speed increment must be greater than zero.");
				m_fFormValid = false;
			}

			if (false == double.TryParse(_txtMargin.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dDesignMargin))
			{
				errorProvider.SetError(_txtMargin, "Invalid floating point value.");
				m_fFormValid = false;
			}
			
			// No range check is applied; values above 100 or at most 0 are accepted as they are.
			if (false == double.TryParse(_txtOPC.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out m_dOPC))
			{
				errorProvider.SetError(_txtOPC, "Invalid floating point value.");
				m_fFormValid = false;
			}
		}

		#region Validated event handlers
		/// <summary>
		/// InitializeComponent wires this handler to the Leave event of every input text box, not
		/// only _txtSpeedIncr, so leaving any field revalidates the whole form.
		/// </summary>
		private void _txtSpeedIncr_Leave(object sender, System.EventArgs e)
		{
			Validate();
		}
		#endregion


		#region Click from Design Condition button
		/// <summary>
		/// The flag is cleared first, so it is true only when the user has just agreed to define a
		/// condition.
		/// </summary>
		private void _btnFromDesignCondition_Click(object sender, System.EventArgs e)
		{
			m_fInDesignCondition = false;

			if (null == m_istabilitySimulation)
			{
				if (DialogResult.Yes == MessageBox.Show("No Design Condition was found. Do you want to define a Design Condition now?",
					"MisaDex Message",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question))
				{
					m_fInDesignCondition = true;
					// Setting DialogResult to Retry closes a modal dialog so the condition can be
					// defined. None keeps the form open.
					DialogResult = DialogResult.Retry;
				}
				else
				{
					DialogResult = DialogResult.None;
				}

				return;
			}

			// The loop pumps window messages until IsBusy goes false, and one more DoEvents lets
			// any queued UI updates finish before the results are read.
			m_istabilitySimulation.PlaySynchronously();

			while (true == m_istabilitySimulation.IsBusy)
			{
				System.Windows.Forms.Application.DoEvents();
			}

			System.Windows.Forms.Application.DoEvents();

			// A failure only warns. The checks below still decide whether any fields are filled.
			if (false == m_istabilitySimulation.Succeeded)
			{
				MessageBox.Show("Design hydrostatics computations failed.\nCheck your design condition and selected planing surfaces.",
					"Hydrostatics Warning",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}

			// Results must hold exactly one entry whose own Results holds exactly one
			// Hydrostatics. Otherwise the method returns and leaves the text boxes untouched.
			if (1 != m_istabilitySimulation.Results.Count)
			{
				return;
			}

			if (1 != m_istabilitySimulation.Results[0].Results.Count)
			{
				return;
			}

			Hydrostatics hydrostatics = m_istabilitySimulation.Results[0].Results[0] as Hydrostatics;

			if (null == hydrostatics)
			{
				return;
			}

			#region Fill the fields from design condition
			// HydrostaticsOnly copies the displacement and LCB but keeps the current VCG.
			// Successful uses the heave and trim boundary values and parses VCG from text with
			// CultureInfo.CurrentCulture. If that parse fails, the previous VCG stays. Any other
			// result type changes no fields, but the boxes below are still rewritten from them.
			if (StabilityResultType.HydrostaticsOnly == hydrostatics.ResultType)
			{
				m_dDisplacement = hydrostatics.Displacement;
				m_dLCG = hydrostatics.LCB;

				MessageBox.Show("No VCG is defined in Design Condition.\nYou will need to enter the VCG manually.",
					"MisaDex Warning",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			else if (StabilityResultType.Successful == hydrostatics.ResultType)
			{
				m_dDisplacement = hydrostatics.HeaveBoundaryConditionValue;
				m_dLCG = hydrostatics.TrimBoundaryConditionValue;

				double tryVCG;

				if (double.TryParse(hydrostatics.VCG, NumberStyles.Float, CultureInfo.CurrentCulture, out tryVCG))
				{
					m_dVCG = tryVCG;
				}
			}

			// The values are shown with three decimals, so 1234.56789 appears as 1234.568. The
			// next Validate reads the rounded text back into the fields.
			_txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dDisplacement);
			_txtLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dLCG);
			_txtVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dVCG);
			#endregion
		}
		#endregion

		#region Select click from Rhino
		/// <summary>
		/// Validate runs first so the typed values reach the fields before the button's Retry
		/// result closes the form. The flag is set whether or not the inputs are valid.
		/// </summary>
		private void _btnSelectPropLoc_Click(object sender, System.EventArgs e)
		{
			Validate();

			m_fInSelectPropLoc = true;
		}

		private void _btnSelectShaftAngle_Click(object sender, System.EventArgs e)
		{
			Validate();

			m_fInSelectShaftAngle = true;
		}
		#endregion

		#region Help Button Handling
		/// <summary>
		/// Opens the compiled help file in the Help folder beside the plug-in assembly, at a fixed
		/// topic id. The path is built with the invariant culture.
		/// </summary>
		private void PlaningAnalysisForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Show Help
			// Set topic ID and navigator type accordingly

			string assemblyLocation = System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);

			string helpLocation = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", assemblyLocation);

			Help.ShowHelp(this, helpLocation, HelpNavigator.TopicId, "1678");

			// Set to true to prevent help popup form appearing within application
			// Do not otherwise perform action that interferes with normal default help system

			e.Cancel = true;
		}

		/// <summary>
		/// Handles F1 the same way as the title-bar help button: same file, same topic.
		/// </summary>
		private void PlaningAnalysisForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
		{
			// Show Help
			// Set topic ID and navigator type accordingly

			string assemblyLocation = System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);

			string helpLocation = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", assemblyLocation);

			Help.ShowHelp(this, helpLocation, HelpNavigator.TopicId, "1678");

		}
		#endregion

		#region OK click event handler
		/// <summary>
		/// Returns silently when the inputs are invalid (error icons are already showing), when
		/// there is no helper, or when no planing surface is set. Each helper step returns a bool,
		/// and a false result becomes an InvalidOperationException carrying GetLastError. The catch
		/// at the end turns every such failure into one error box.
		/// </summary>
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			Validate();

			if (false == m_fFormValid)
			{
				return;
			}

			if (null == dragLibraryHelper)
			{
				return;
			}

			if (null == m_irhinoObject)
			{
				return;
			}

			try 
			{
				if (true == dragLibraryHelper.SetPlaningHull(m_irhinoObject))
				{
					// SetMassAndGeometry sets this through ref. When it comes back true, the user
					// may stop before any resistance is calculated.
					bool fPlungingForceOutOfRange = false;

					if (true == dragLibraryHelper.SetMassAndGeometry(m_dDisplacement, m_dLCG, m_dVCG, m_dLCE, m_dVCE,
						m_dShaftAngle, m_dDesignMargin, m_dMinSpeed, m_dMaxSpeed, m_dSpeedIncr, ref fPlungingForceOutOfRange))
					{
						if (true == fPlungingForceOutOfRange)
						{
							if (DialogResult.No == MessageBox.Show("MisaDex planing analysis detected one or more sections\nin the selected planing surface which might contain a chine.\nTypically the planing surface extent ends below the first chine\nalthough this may not be the case for all surface models.\nDo you wish to continue with the planing analysis?",
								"MisaDex Warning",
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Warning))
							{
								return;
							}
						}

						DragLibraryResult dragLibraryResult = null;

						if (true == dragLibraryHelper.CalculatePlaningResistance(ref dragLibraryResult))
						{
							// This note is added to the result's messages before the report form
							// receives the data, so it appears in the report.
							dragLibraryResult.Messages.Add(new XMLMessage("PPtotal represents the total propulsive power. Its precise definition depends on how the user specified the propulsive efficiency. If the user input the quasi-propulsive efficiency, then PPtotal is the total delivered power. If the user specified overall propulsive efficiency then PPtotal is the brake power."));

							// The percent is converted to a fraction: an OPC of 65 passes 0.65.
							// The report opens modelessly, so execution continues to the CSV step
							// while the report is still open.
							PlaningAnalysisReportForm reportForm = new PlaningAnalysisReportForm(m_dOPC / 100.0);

							reportForm.SetDataSource(dragLibraryResult);

							reportForm.Show();

							StreamWriter csvFile = null;

							// CSV output happens only when the box is checked and a path is
							// entered. Declining the overwrite prompt returns here, after the
							// report is already showing. csvSaveFileDialog has OverwritePrompt
							// off, so this prompt is the only overwrite question.
							if (true == _chkWriteToCSV.Checked && false == string.IsNullOrEmpty(_txtCSVFile.Text))
							{
								try
								{
									if (true == File.Exists(_txtCSVFile.Text))
									{
										if (DialogResult.Yes != MessageBox.Show("The specified output CSV file exists.\nDo you wish to overwrite this file?",
											"MisaDex Question",
											MessageBoxButtons.YesNo,
											MessageBoxIcon.Question))
										{
											return;
										}
									}

									// File.CreateText truncates an existing file or creates a new
									// one.
									csvFile = File.CreateText(_txtCSVFile.Text);
								}
								catch (Exception ex)
								{
									// When opening the file fails, csvFile stays null, the write
									// step is skipped and the report remains open.
									MessageBox.Show("Error occurred trying to create/open specified CSV file.\n\n" + ex.Message,
										"MisaDex Error",
										MessageBoxButtons.OK,
										MessageBoxIcon.Error);
									csvFile = null;
								}

								if (null != csvFile)
								{
									try
									{
                                        // Passes the OPC property, which is the percent value, not
                                        // the fraction given to the report form.
                                        if (! dragLibraryHelper.WriteToCSV(csvFile, dragLibraryResult, OPC))
                                        {
                                            MessageBox.Show("Error occurred while writing output to CSV file.",                
                                                "MisaDex Error",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                        }
									}
									finally
									{
										// The file is closed even if WriteToCSV throws. That
										// exception then reaches the outer catch.
										if (null != csvFile)
										{
											csvFile.Close();
										}
									}
								}
							}
						}
						else
						{
							throw new InvalidOperationException(dragLibraryHelper.GetLastError());
						}
					}
					else
					{
						throw new InvalidOperationException("Failed while setting up drag library.\n" + dragLibraryHelper.GetLastError());
					}
				}
				else
				{
					throw new InvalidOperationException(dragLibraryHelper.GetLastError());
				}
			}
			catch (Exception	ex)
			{
				// Starts from the outer message and appends each nested InnerException message in
				// turn, so the whole chain appears in one dialog.
				StringBuilder message = new StringBuilder(ex.Message);

				Exception tempEx = ex.InnerException;

				while (null != tempEx)
				{
					message.AppendLine(tempEx.Message);
					tempEx = tempEx.InnerException;
				}

				MessageBox.Show("Drag Prediction Library encountered an error.\n" + message.ToString() + "\nPlease check input parameters and try again.",
					"MisaDex Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}
		#endregion

		#region Export event handlers
		/// <summary>
		/// The helper's GetLastError text is included when the export fails. The hint assumes
		/// results come from an earlier Calculate in this session.
		/// </summary>
		private void _menuItemSwiftCraft_Click(object sender, System.EventArgs e)
		{
			if (null != dragLibraryHelper)
			{
				saveFileDialog.Filter = "SwiftCraft Files (*.hcf)|*.hcf|All Files (*.*)|*.*";
				saveFileDialog.Title = "Specify SwiftCraft Filename";

				if (DialogResult.OK == saveFileDialog.ShowDialog())
				{
					if (false == dragLibraryHelper.ExportToSwift(saveFileDialog.FileName))
					{
						MessageBox.Show("Drag Prediction Library encountered an error during the Export.\n" + dragLibraryHelper.GetLastError() +
							"\nMake sure you have run the resistance calculation before exporting to SwiftCraft.",
							"MisaDex Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
			}
		}

		private void _menuItemNavCad_Click(object sender, System.EventArgs e)
		{
			if (null != dragLibraryHelper)
			{
				// This reuses the same saveFileDialog as the SwiftCraft export, replacing its
				// filter and title each time.
				saveFileDialog.Filter = "NavCad Files (*.nc5)|*.nc5|All Files (*.*)|*.*";
				saveFileDialog.Title = "Specify NavCad Filename";

				if (DialogResult.OK == saveFileDialog.ShowDialog())
				{
					if (false == dragLibraryHelper.ExportToNavCad(saveFileDialog.FileName))
					{
						MessageBox.Show("Drag Prediction Library encountered an error during the Export.\n" + dragLibraryHelper.GetLastError() +
							"\nMake sure you have run the resistance calculation before exporting to NavCad.",
							"MisaDex Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
			}
		}
		#endregion

		#region CSV related handling
		/// <summary>
		/// The dialog starts at the current text-box path. Cancelling leaves the text unchanged.
		/// </summary>
		private void _btnCSVFile_Click(object sender, System.EventArgs e)
		{
			csvSaveFileDialog.FileName = _txtCSVFile.Text;

			if (csvSaveFileDialog.ShowDialog(this) != DialogResult.OK) return;

			_txtCSVFile.Text = csvSaveFileDialog.FileName;
		}

		private void _chkWriteToCSV_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableCSVFileSelection();
		}

		/// <summary>
		/// Called from Load and from the checkbox's CheckedChanged, so the path box and browse
		/// button always match the checkbox. Unchecked by default means both start disabled.
		/// </summary>
		void EnableCSVFileSelection()
		{
			_txtCSVFile.Enabled = _chkWriteToCSV.Checked;
			_btnCSVFile.Enabled = _chkWriteToCSV.Checked;
		}
		#endregion




		#region Default

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _txtDisplacement;
		private System.Windows.Forms.Label _lblDisplacementUnits;
		private System.Windows.Forms.Label _lblLCGUnits;
		private System.Windows.Forms.TextBox _txtLCG;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label _lblVCGUnits;
		private System.Windows.Forms.TextBox _txtVCG;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label _lblLCEUnits;
		private System.Windows.Forms.TextBox _txtLCE;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label _lblVCEUnits;
		private System.Windows.Forms.TextBox _txtVCE;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label _lblShaftAngleUnits;
		private System.Windows.Forms.TextBox _txtShaftAngle;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox _txtMargin;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox _txtOPC;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _btnSelectShaftAngle;
		private System.Windows.Forms.Button _btnFromDesignCondition;
		private System.Windows.Forms.Label _lblSpeedMinUnits;
		private System.Windows.Forms.TextBox _txtSpeedMin;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label _lblSpeedMaxUnits;
		private System.Windows.Forms.TextBox _txtSpeedMax;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label _lblSpeedIncrUnits;
		private System.Windows.Forms.TextBox _txtSpeedIncr;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem _menuItemSwiftCraft;
		private System.Windows.Forms.ToolStripMenuItem _menuItemNavCad;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Button _btnSelectPropLoc;
		private System.Windows.Forms.Button _btnCSVFile;
		/// <summary>
		/// These two controls are public, so code outside the form can read or preset the CSV
		/// choice and path.
		/// </summary>
		public System.Windows.Forms.TextBox _txtCSVFile;
		public System.Windows.Forms.CheckBox _chkWriteToCSV;
		private System.Windows.Forms.SaveFileDialog csvSaveFileDialog;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The helper must be non-null. It is stored before InitializeComponent builds the
		/// controls.
		/// </summary>
		public PlaningAnalysisForm(PlaningAnalysisDragLibraryHelper dragLibraryHelper)
		{
			if (null == dragLibraryHelper)
				throw new System.ArgumentNullException("dragLibraryHelper");

			this.dragLibraryHelper = dragLibraryHelper;

			// Initialize InitializeComponent
			InitializeComponent();
		}


		/// <summary>
		/// Unit labels come from the current unit system and are refreshed on every load.
		/// </summary>
		private void PlaningAnalysisForm_Load(object sender, System.EventArgs e)
		{
			// Set up all units text displays

			_lblDisplacementUnits.Text = OrcaManager.Current.UnitSystem.Units("weight");

			_lblLCGUnits.Text = OrcaManager.Current.UnitSystem.Units("length");

			_lblVCGUnits.Text = OrcaManager.Current.UnitSystem.Units("length");

			_lblLCEUnits.Text = OrcaManager.Current.UnitSystem.Units("length");

			_lblVCEUnits.Text = OrcaManager.Current.UnitSystem.Units("length");

			_lblShaftAngleUnits.Text = OrcaManager.Current.UnitSystem.Units("plane angle");

			_lblSpeedMinUnits.Text = OrcaManager.Current.UnitSystem.Units("speed");

			_lblSpeedMaxUnits.Text = OrcaManager.Current.UnitSystem.Units("speed");

			_lblSpeedIncrUnits.Text = OrcaManager.Current.UnitSystem.Units("speed");


			// Populate Controls

			// Mass and Geometry

			_txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dDisplacement);

			_txtLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dLCG);

			_txtVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dVCG);

			_txtLCE.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dLCE);

			_txtVCE.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dVCE);

			_txtShaftAngle.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", m_dShaftAngle);

			// Speeds

			_txtSpeedMin.Text = m_dMinSpeed.ToString(FenleLio.Framework.Globalization.CurrentCulture);

			_txtSpeedMax.Text = m_dMaxSpeed.ToString(FenleLio.Framework.Globalization.CurrentCulture);

			_txtSpeedIncr.Text = m_dSpeedIncr.ToString(FenleLio.Framework.Globalization.CurrentCulture);

			// Margins and Efficiencies

			_txtMargin.Text = m_dDesignMargin.ToString(FenleLio.Framework.Globalization.CurrentCulture);
			
			_txtOPC.Text = m_dOPC.ToString(FenleLio.Framework.Globalization.CurrentCulture);

			// All three request flags are cleared, so a form shown again starts with no pending
			// pick or design-condition request.
			m_fInDesignCondition = false;
			m_fInSelectPropLoc = false;
			m_fInSelectShaftAngle = false;

			EnableCSVFileSelection();
		}




		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed when disposing is true. The base class then
			// releases the window handle.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this._txtDisplacement = new System.Windows.Forms.TextBox();
			this._lblDisplacementUnits = new System.Windows.Forms.Label();
			this._lblLCGUnits = new System.Windows.Forms.Label();
			this._txtLCG = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this._lblVCGUnits = new System.Windows.Forms.Label();
			this._txtVCG = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this._lblLCEUnits = new System.Windows.Forms.Label();
			this._txtLCE = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this._lblVCEUnits = new System.Windows.Forms.Label();
			this._txtVCE = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this._lblShaftAngleUnits = new System.Windows.Forms.Label();
			this._txtShaftAngle = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this._txtMargin = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this._txtOPC = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._btnSelectPropLoc = new System.Windows.Forms.Button();
			this._btnSelectShaftAngle = new System.Windows.Forms.Button();
			this._btnFromDesignCondition = new System.Windows.Forms.Button();
			this._lblSpeedMinUnits = new System.Windows.Forms.Label();
			this._txtSpeedMin = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._lblSpeedMaxUnits = new System.Windows.Forms.Label();
			this._txtSpeedMax = new System.Windows.Forms.TextBox();
			this.label22 = new System.Windows.Forms.Label();
			this._lblSpeedIncrUnits = new System.Windows.Forms.Label();
			this._txtSpeedIncr = new System.Windows.Forms.TextBox();
			this.label24 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._menuItemSwiftCraft = new System.Windows.Forms.ToolStripMenuItem();
			this._menuItemNavCad = new System.Windows.Forms.ToolStripMenuItem();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this._btnCSVFile = new System.Windows.Forms.Button();
			this._txtCSVFile = new System.Windows.Forms.TextBox();
			this._chkWriteToCSV = new System.Windows.Forms.CheckBox();
			this.csvSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this._contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(174, 13);
			this.label1.TabIndex = 15;
			this.label1.Text = "Weight";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtDisplacement
			// 
			this._txtDisplacement.Location = new System.Drawing.Point(186, 13);
			this._txtDisplacement.Name = "_txtDisplacement";
			this._txtDisplacement.Size = new System.Drawing.Size(83, 20);
			this._txtDisplacement.TabIndex = 0;
			this._txtDisplacement.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// _lblDisplacementUnits
			// 
			this._lblDisplacementUnits.AutoSize = true;
			this._lblDisplacementUnits.Location = new System.Drawing.Point(276, 16);
			this._lblDisplacementUnits.Name = "_lblDisplacementUnits";
			this._lblDisplacementUnits.Size = new System.Drawing.Size(29, 13);
			this._lblDisplacementUnits.TabIndex = 9;
			this._lblDisplacementUnits.Text = "units";
			// 
			// _lblLCGUnits
			// 
			this._lblLCGUnits.AutoSize = true;
			this._lblLCGUnits.Location = new System.Drawing.Point(276, 42);
			this._lblLCGUnits.Name = "_lblLCGUnits";
			this._lblLCGUnits.Size = new System.Drawing.Size(29, 13);
			this._lblLCGUnits.TabIndex = 10;
			this._lblLCGUnits.Text = "units";
			// 
			// _txtLCG
			// 
			this._txtLCG.Location = new System.Drawing.Point(186, 39);
			this._txtLCG.Name = "_txtLCG";
			this._txtLCG.Size = new System.Drawing.Size(83, 20);
			this._txtLCG.TabIndex = 1;
			this._txtLCG.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(6, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(174, 13);
			this.label4.TabIndex = 16;
			this.label4.Text = "LCG (from origin)";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lblVCGUnits
			// 
			this._lblVCGUnits.AutoSize = true;
			this._lblVCGUnits.Location = new System.Drawing.Point(276, 68);
			this._lblVCGUnits.Name = "_lblVCGUnits";
			this._lblVCGUnits.Size = new System.Drawing.Size(29, 13);
			this._lblVCGUnits.TabIndex = 11;
			this._lblVCGUnits.Text = "units";
			// 
			// _txtVCG
			// 
			this._txtVCG.Location = new System.Drawing.Point(186, 65);
			this._txtVCG.Name = "_txtVCG";
			this._txtVCG.Size = new System.Drawing.Size(83, 20);
			this._txtVCG.TabIndex = 2;
			this._txtVCG.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(6, 68);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(174, 13);
			this.label6.TabIndex = 17;
			this.label6.Text = "VCG (from origin)";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lblLCEUnits
			// 
			this._lblLCEUnits.AutoSize = true;
			this._lblLCEUnits.Location = new System.Drawing.Point(276, 94);
			this._lblLCEUnits.Name = "_lblLCEUnits";
			this._lblLCEUnits.Size = new System.Drawing.Size(29, 13);
			this._lblLCEUnits.TabIndex = 12;
			this._lblLCEUnits.Text = "units";
			// 
			// _txtLCE
			// 
			this._txtLCE.Location = new System.Drawing.Point(186, 91);
			this._txtLCE.Name = "_txtLCE";
			this._txtLCE.Size = new System.Drawing.Size(83, 20);
			this._txtLCE.TabIndex = 3;
			this._txtLCE.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(6, 94);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(174, 14);
			this.label8.TabIndex = 18;
			this.label8.Text = "Propeller LCE (from origin)";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lblVCEUnits
			// 
			this._lblVCEUnits.AutoSize = true;
			this._lblVCEUnits.Location = new System.Drawing.Point(276, 120);
			this._lblVCEUnits.Name = "_lblVCEUnits";
			this._lblVCEUnits.Size = new System.Drawing.Size(29, 13);
			this._lblVCEUnits.TabIndex = 13;
			this._lblVCEUnits.Text = "units";
			// 
			// _txtVCE
			// 
			this._txtVCE.Location = new System.Drawing.Point(186, 117);
			this._txtVCE.Name = "_txtVCE";
			this._txtVCE.Size = new System.Drawing.Size(83, 20);
			this._txtVCE.TabIndex = 4;
			this._txtVCE.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(6, 120);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(174, 13);
			this.label10.TabIndex = 19;
			this.label10.Text = "Propeller VCE (from origin)";
			this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lblShaftAngleUnits
			// 
			this._lblShaftAngleUnits.AutoSize = true;
			this._lblShaftAngleUnits.Location = new System.Drawing.Point(276, 146);
			this._lblShaftAngleUnits.Name = "_lblShaftAngleUnits";
			this._lblShaftAngleUnits.Size = new System.Drawing.Size(29, 13);
			this._lblShaftAngleUnits.TabIndex = 14;
			this._lblShaftAngleUnits.Text = "units";
			// 
			// _txtShaftAngle
			// 
			this._txtShaftAngle.Location = new System.Drawing.Point(186, 143);
			this._txtShaftAngle.Name = "_txtShaftAngle";
			this._txtShaftAngle.Size = new System.Drawing.Size(83, 20);
			this._txtShaftAngle.TabIndex = 5;
			this._txtShaftAngle.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(6, 146);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(174, 13);
			this.label12.TabIndex = 20;
			this.label12.Text = "Shaft angle to baseline";
			this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(276, 16);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(15, 13);
			this.label13.TabIndex = 3;
			this.label13.Text = "%";
			// 
			// _txtMargin
			// 
			this._txtMargin.Location = new System.Drawing.Point(186, 13);
			this._txtMargin.Name = "_txtMargin";
			this._txtMargin.Size = new System.Drawing.Size(83, 20);
			this._txtMargin.TabIndex = 0;
			this._txtMargin.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(6, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(174, 13);
			this.label14.TabIndex = 4;
			this.label14.Text = "Resistance Design Margin";
			this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(276, 42);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(15, 13);
			this.label17.TabIndex = 2;
			this.label17.Text = "%";
			// 
			// _txtOPC
			// 
			this._txtOPC.Location = new System.Drawing.Point(186, 39);
			this._txtOPC.Name = "_txtOPC";
			this._txtOPC.Size = new System.Drawing.Size(83, 20);
			this._txtOPC.TabIndex = 1;
			this._txtOPC.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(6, 42);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(174, 13);
			this.label18.TabIndex = 5;
			this.label18.Text = "Propulsive Efficiency";
			this.label18.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._btnSelectPropLoc);
			this.groupBox1.Controls.Add(this._btnSelectShaftAngle);
			this.groupBox1.Controls.Add(this._btnFromDesignCondition);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this._txtDisplacement);
			this.groupBox1.Controls.Add(this._lblDisplacementUnits);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this._txtLCG);
			this.groupBox1.Controls.Add(this._lblLCGUnits);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this._txtVCG);
			this.groupBox1.Controls.Add(this._lblVCGUnits);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this._lblShaftAngleUnits);
			this.groupBox1.Controls.Add(this._txtLCE);
			this.groupBox1.Controls.Add(this._txtShaftAngle);
			this.groupBox1.Controls.Add(this._lblLCEUnits);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this._lblVCEUnits);
			this.groupBox1.Controls.Add(this._txtVCE);
			this.groupBox1.Location = new System.Drawing.Point(15, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(442, 178);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Mass and Geometry";
			// 
			// _btnSelectPropLoc
			// 
			this._btnSelectPropLoc.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this._btnSelectPropLoc.Location = new System.Drawing.Point(338, 103);
			this._btnSelectPropLoc.Name = "_btnSelectPropLoc";
			this._btnSelectPropLoc.Size = new System.Drawing.Size(94, 20);
			this._btnSelectPropLoc.TabIndex = 7;
			this._btnSelectPropLoc.Text = "Place...";
			this._btnSelectPropLoc.UseVisualStyleBackColor = true;
			this._btnSelectPropLoc.Click += new System.EventHandler(this._btnSelectPropLoc_Click);
			// 
			// _btnSelectShaftAngle
			// 
			this._btnSelectShaftAngle.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this._btnSelectShaftAngle.Location = new System.Drawing.Point(338, 143);
			this._btnSelectShaftAngle.Name = "_btnSelectShaftAngle";
			this._btnSelectShaftAngle.Size = new System.Drawing.Size(94, 20);
			this._btnSelectShaftAngle.TabIndex = 8;
			this._btnSelectShaftAngle.Text = "Place...";
			this._btnSelectShaftAngle.UseVisualStyleBackColor = true;
			this._btnSelectShaftAngle.Click += new System.EventHandler(this._btnSelectShaftAngle_Click);
			// 
			// _btnFromDesignCondition
			// 
			this._btnFromDesignCondition.Location = new System.Drawing.Point(338, 13);
			this._btnFromDesignCondition.Name = "_btnFromDesignCondition";
			this._btnFromDesignCondition.Size = new System.Drawing.Size(96, 72);
			this._btnFromDesignCondition.TabIndex = 6;
			this._btnFromDesignCondition.Text = "From Design Condition";
			this._btnFromDesignCondition.UseVisualStyleBackColor = true;
			this._btnFromDesignCondition.Click += new System.EventHandler(this._btnFromDesignCondition_Click);
			// 
			// _lblSpeedMinUnits
			// 
			this._lblSpeedMinUnits.AutoSize = true;
			this._lblSpeedMinUnits.Location = new System.Drawing.Point(276, 16);
			this._lblSpeedMinUnits.Name = "_lblSpeedMinUnits";
			this._lblSpeedMinUnits.Size = new System.Drawing.Size(29, 13);
			this._lblSpeedMinUnits.TabIndex = 7;
			this._lblSpeedMinUnits.Text = "units";
			// 
			// _txtSpeedMin
			// 
			this._txtSpeedMin.Location = new System.Drawing.Point(186, 13);
			this._txtSpeedMin.Name = "_txtSpeedMin";
			this._txtSpeedMin.Size = new System.Drawing.Size(83, 20);
			this._txtSpeedMin.TabIndex = 0;
			this._txtSpeedMin.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(6, 16);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(174, 13);
			this.label20.TabIndex = 8;
			this.label20.Text = "Minimum Speed";
			this.label20.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._txtMargin);
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label18);
			this.groupBox2.Controls.Add(this._txtOPC);
			this.groupBox2.Controls.Add(this.label17);
			this.groupBox2.Location = new System.Drawing.Point(15, 294);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(442, 75);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Margins and Efficiencies";
			// 
			// _lblSpeedMaxUnits
			// 
			this._lblSpeedMaxUnits.AutoSize = true;
			this._lblSpeedMaxUnits.Location = new System.Drawing.Point(276, 42);
			this._lblSpeedMaxUnits.Name = "_lblSpeedMaxUnits";
			this._lblSpeedMaxUnits.Size = new System.Drawing.Size(29, 13);
			this._lblSpeedMaxUnits.TabIndex = 6;
			this._lblSpeedMaxUnits.Text = "units";
			// 
			// _txtSpeedMax
			// 
			this._txtSpeedMax.Location = new System.Drawing.Point(186, 39);
			this._txtSpeedMax.Name = "_txtSpeedMax";
			this._txtSpeedMax.Size = new System.Drawing.Size(83, 20);
			this._txtSpeedMax.TabIndex = 1;
			this._txtSpeedMax.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(6, 42);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(174, 13);
			this.label22.TabIndex = 9;
			this.label22.Text = "Maximum Speed";
			this.label22.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lblSpeedIncrUnits
			// 
			this._lblSpeedIncrUnits.AutoSize = true;
			this._lblSpeedIncrUnits.Location = new System.Drawing.Point(276, 68);
			this._lblSpeedIncrUnits.Name = "_lblSpeedIncrUnits";
			this._lblSpeedIncrUnits.Size = new System.Drawing.Size(29, 13);
			this._lblSpeedIncrUnits.TabIndex = 5;
			this._lblSpeedIncrUnits.Text = "units";
			// 
			// _txtSpeedIncr
			// 
			this._txtSpeedIncr.Location = new System.Drawing.Point(186, 65);
			this._txtSpeedIncr.Name = "_txtSpeedIncr";
			this._txtSpeedIncr.Size = new System.Drawing.Size(83, 20);
			this._txtSpeedIncr.TabIndex = 2;
			this._txtSpeedIncr.Leave += new System.EventHandler(this._txtSpeedIncr_Leave);
			// 
			// label24
			// 
			this.label24.Location = new System.Drawing.Point(6, 68);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(174, 13);
			this.label24.TabIndex = 10;
			this.label24.Text = "Speed Increment";
			this.label24.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label20);
			this.groupBox3.Controls.Add(this._txtSpeedMin);
			this.groupBox3.Controls.Add(this._lblSpeedMinUnits);
			this.groupBox3.Controls.Add(this.label22);
			this.groupBox3.Controls.Add(this._lblSpeedIncrUnits);
			this.groupBox3.Controls.Add(this._txtSpeedMax);
			this.groupBox3.Controls.Add(this._txtSpeedIncr);
			this.groupBox3.Controls.Add(this._lblSpeedMaxUnits);
			this.groupBox3.Controls.Add(this.label24);
			this.groupBox3.Location = new System.Drawing.Point(15, 194);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(442, 94);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Speeds";
			// 
			// _btnOK
			// 
			this._btnOK.Location = new System.Drawing.Point(154, 424);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(75, 23);
			this._btnOK.TabIndex = 5;
			this._btnOK.Text = "Calculate";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnCancel.Location = new System.Drawing.Point(243, 424);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 6;
			this._btnCancel.Text = "Close";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// _contextMenuStrip1
			// 
			this._contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuItemSwiftCraft,
            this._menuItemNavCad});
			this._contextMenuStrip1.Name = "_contextMenuStrip1";
			this._contextMenuStrip1.Size = new System.Drawing.Size(143, 48);
			// 
			// _menuItemSwiftCraft
			// 
			this._menuItemSwiftCraft.Name = "_menuItemSwiftCraft";
			this._menuItemSwiftCraft.Size = new System.Drawing.Size(142, 22);
			this._menuItemSwiftCraft.Text = "To SwiftCraft";
			this._menuItemSwiftCraft.Click += new System.EventHandler(this._menuItemSwiftCraft_Click);
			// 
			// _menuItemNavCad
			// 
			this._menuItemNavCad.Name = "_menuItemNavCad";
			this._menuItemNavCad.Size = new System.Drawing.Size(142, 22);
			this._menuItemNavCad.Text = "To NavCad";
			this._menuItemNavCad.Click += new System.EventHandler(this._menuItemNavCad_Click);
			// 
			// _btnCSVFile
			// 
			this._btnCSVFile.Location = new System.Drawing.Point(424, 382);
			this._btnCSVFile.Margin = new System.Windows.Forms.Padding(2);
			this._btnCSVFile.Name = "_btnCSVFile";
			this._btnCSVFile.Size = new System.Drawing.Size(32, 19);
			this._btnCSVFile.TabIndex = 4;
			this._btnCSVFile.Text = "...";
			this._btnCSVFile.UseVisualStyleBackColor = true;
			this._btnCSVFile.Click += new System.EventHandler(this._btnCSVFile_Click);
			// 
			// _txtCSVFile
			// 
			this._txtCSVFile.Location = new System.Drawing.Point(184, 382);
			this._txtCSVFile.Margin = new System.Windows.Forms.Padding(2);
			this._txtCSVFile.Name = "_txtCSVFile";
			this._txtCSVFile.Size = new System.Drawing.Size(236, 20);
			this._txtCSVFile.TabIndex = 3;
			this._txtCSVFile.Text = "SavitskyAnalysis.csv";
			// 
			// _chkWriteToCSV
			// 
			this._chkWriteToCSV.AutoSize = true;
			this._chkWriteToCSV.Location = new System.Drawing.Point(15, 383);
			this._chkWriteToCSV.Margin = new System.Windows.Forms.Padding(2);
			this._chkWriteToCSV.Name = "_chkWriteToCSV";
			this._chkWriteToCSV.Size = new System.Drawing.Size(168, 17);
			this._chkWriteToCSV.TabIndex = 8;
			this._chkWriteToCSV.Text = "Also Write Output To CSV File";
			this._chkWriteToCSV.UseVisualStyleBackColor = true;
			this._chkWriteToCSV.CheckedChanged += new System.EventHandler(this._chkWriteToCSV_CheckedChanged);
			// 
			// csvSaveFileDialog
			// 
			this.csvSaveFileDialog.DefaultExt = "csv";
			this.csvSaveFileDialog.Filter = "CSV Files|*.csv|All Files|*.*";
			this.csvSaveFileDialog.OverwritePrompt = false;
			this.csvSaveFileDialog.Title = "Specify CSV Filename";
			// 
			// PlaningAnalysisForm
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(473, 457);
			this.Controls.Add(this._btnCSVFile);
			this.Controls.Add(this._txtCSVFile);
			this.Controls.Add(this._chkWriteToCSV);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlaningAnalysisForm";
			this.Text = "MisaDex Planing Analysis";
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.PlaningAnalysisForm_HelpButtonClicked);
			this.Load += new System.EventHandler(this.PlaningAnalysisForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PlaningAnalysisForm_HelpRequested);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this._contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
