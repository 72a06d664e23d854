/*
 * A modal dialog that collects options for a Precal export: three values in the upper boxes and
 * seven curve-tessellation settings in a group box, all exposed as public text boxes. Leaving any
 * tessellation box, or pressing OK, runs ValidateParameters. That method stores its verdict in
 * parametersValid, and button1_Click reads it to decide whether the dialog closes. Changing either
 * count box turns the six limit boxes on or off through UpdateTessellationControls. The FP
 * location can also be picked in the Rhino viewport; it is then converted to a longitudinal
 * coordinate and written back as text.
 */
using Pritatia.Utilities;
using Rhino;
using RMA.OpenNURBS;
using RMA.Rhino;
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleLio.Framework;
using Pritatia.PlugIn;
using System.ComponentModel;

namespace Pritatia.Forms
{
	public class ExportPrecalForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns the ErrorProvider created in InitializeComponent and is disposed with the form.
		/// </summary>
		private IContainer components = null;
		private Button button2;
		private Button button1;
		private GroupBox groupBox1;
		private Label label7;
		public TextBox _txtMaxSegmentLength;
		private Label label6;
		private Label label5;
		public TextBox _txtMinSegmentLength;
		public TextBox _txtSegmentCount;
		public TextBox _txtTolerance;
		private Label label4;
		public TextBox _txtMaxAspectRatio;
		public TextBox _txtChordHeight;
		public TextBox _txtMaxAngle;
		private Label label3;
		private ErrorProvider errorProvider;
		private Label label8;
		public TextBox _txtSubsegmentCount;
		private Label label2;
		private Label label1;
		private Label _lblLppUnits;
		private Label label9;
		private Label label10;
		public TextBox _txtBmax;
		public TextBox _txtLpp;
		private Label _lblBmaxUnits;
		private Button _btnFPLoc;
		private Label _lblFPLocUnits;
		private Label label11;
		public TextBox _txtFPLoc;
		/// <summary>
		/// Written only by ValidateParameters and read by button1_Click, so it is only current
		/// right after a validation pass.
		/// </summary>
		private bool parametersValid = true;
		public ExportPrecalForm()
		{
			// Must run first, because button1 does not exist until InitializeComponent creates it.
			this.InitializeComponent();
			// The designer sets OK to close the dialog on its own. Clearing it here lets
			// button1_Click validate first and choose the result.
			this.button1.DialogResult = DialogResult.None;
		}
		/// <summary>
		/// Builds the path to Misadex.chm in a Help folder next to the plugin assembly and opens a
		/// fixed topic id.
		/// </summary>
		private void ExportPrecalForm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			string helpFilePath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]
			{
				System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
			});
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, "1350");
			// Cancelling stops the caption help button from entering the "?" cursor mode, because
			// the help file has already been opened.
			e.Cancel = true;
		}
		/// <summary>
		/// Handles F1 with the same file and topic as the caption help button.
		/// </summary>
		private void ExportPrecalForm_HelpRequested(object sender, HelpEventArgs e)
		{
			string helpFilePath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]
			{
				System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
			});
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, "1350");
		}
		/// <summary>
		/// Returns true when the box is invalid, which is the opposite of what the name suggests. A
		/// disabled box counts as valid and gives 0. Text that does not parse, and negative
		/// numbers, both get an error icon.
		/// </summary>
		private bool VerifyTextBox(TextBox textBox, out double value)
		{
			bool result;
			value = 0.0;
			if (!textBox.Enabled)
			{
				result = false;
			}
			else
			{
				bool parseFailed;
				try
				{
					// NumberStyles.Float allows exponents but not group separators, so "1e-3"
					// parses while "1,000" fails in a culture that uses commas for grouping.
					parseFailed = !double.TryParse(textBox.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out value);
				}
				catch
				{
					parseFailed = true;
				}
				// Zero is accepted and -0.5 is rejected.
				if (!parseFailed && value >= 0.0)
				{
					result = false;
				}
				else
				{
					this.errorProvider.SetError(textBox, "Not a valid number.");
					this.errorProvider.SetIconAlignment(textBox, ErrorIconAlignment.MiddleLeft);
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// Each check can only clear parametersValid, never set it. Errors from every box are shown
		/// at once, not just the first one found.
		/// </summary>
		private void ValidateParameters()
		{
			double value = 0.0;
			// Clearing first removes icons left by an earlier pass from boxes that are now
			// correct.
			this.errorProvider.Clear();
			this.parametersValid = true;
			if (this.VerifyTextBox(this._txtChordHeight, out value))
			{
				this.parametersValid = false;
			}
			if (this.VerifyTextBox(this._txtMaxAngle, out value))
			{
				this.parametersValid = false;
			}
			if (this.VerifyTextBox(this._txtMaxAspectRatio, out value))
			{
				this.parametersValid = false;
			}
			if (this.VerifyTextBox(this._txtMinSegmentLength, out value))
			{
				this.parametersValid = false;
			}
			if (this.VerifyTextBox(this._txtMaxSegmentLength, out value))
			{
				this.parametersValid = false;
			}
			// At this point value still holds the maximum segment length from the check just above.
			// So the min/max comparison runs only when that maximum is nonzero and both boxes have
			// text.
			if (this.parametersValid & this._txtMaxSegmentLength.Text.Length != 0 & this._txtMinSegmentLength.Text.Length != 0 & value != 0.0)
			{
				// Parse here relies on both boxes having passed VerifyTextBox just above. With a
				// minimum of 5 and a maximum of 2, both boxes are flagged.
				double maxLength = double.Parse(this._txtMaxSegmentLength.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);
				double minLength = double.Parse(this._txtMinSegmentLength.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);
				if (maxLength < minLength)
				{
					this.errorProvider.SetError(this._txtMinSegmentLength, "Must be less than Maximum length.");
					this.errorProvider.SetError(this._txtMaxSegmentLength, "Must be greater than Minimum length.");
					this.parametersValid = false;
				}
			}
			// Tolerance is checked after the min/max pair. Any reorder must keep value holding the
			// maximum segment length at the comparison above.
			if (this.VerifyTextBox(this._txtTolerance, out value))
			{
				this.parametersValid = false;
			}
			// The segment count box is never disabled, so this check always applies.
			if (this.VerifyTextBox(this._txtSegmentCount, out value))
			{
				this.parametersValid = false;
			}
			// value now holds the segment count. A count of 2.5 is rejected, while 3 passes.
			if (value % 1.0 != 0.0)
			{
				this.errorProvider.SetError(this._txtSegmentCount, "Must be an integer.");
				this.parametersValid = false;
			}
		}
		/// <summary>
		/// Despite its name, this is wired to the Leave event of every tessellation box, including
		/// both count boxes.
		/// </summary>
		private void _txtMaxAngle_Leave(object sender, EventArgs e)
		{
			this.ValidateParameters();
		}
		/// <summary>
		/// An invalid entry asks whether to retry. Choosing OK leaves the dialog open, and choosing
		/// Cancel closes it as cancelled.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			this.ValidateParameters();
			if (this.parametersValid)
			{
				base.DialogResult = DialogResult.OK;
			}
			else if (MessageBox.Show("One or more of the parameters are invalid. \nPlease correct and try again.", "Parameter Error", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
			{
				base.DialogResult = DialogResult.Cancel;
			}
			else
			{
				// None keeps the form open so the user can correct the values.
				base.DialogResult = DialogResult.None;
			}
		}
		/// <summary>
		/// The tessellation limits stay enabled unless both counts parse as integers, the segment
		/// count is at least 1, and the subsegment count is 1 or less. For example, 4 and 1 disable
		/// the limits, while 4 and 3 keep them enabled. The unit labels are refreshed here as well.
		/// </summary>
		private void UpdateTessellationControls()
		{
			bool limitsEnabled = true;
			int segmentCount = 0;
			int subsegmentCount = 0;
			// int parsing with NumberStyles.Float accepts "4.0" as 4, but "2.5" fails, which keeps
			// the limits enabled.
			if (int.TryParse(this._txtSegmentCount.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out segmentCount) && int.TryParse(this._txtSubsegmentCount.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out subsegmentCount) && segmentCount >= 1)
			{
				limitsEnabled = subsegmentCount > 1;
			}
			// Disabled boxes are skipped by validation. Toggling them therefore changes which
			// fields can block OK.
			this._txtChordHeight.Enabled = limitsEnabled;
			this._txtMaxAngle.Enabled = limitsEnabled;
			this._txtMaxAspectRatio.Enabled = limitsEnabled;
			this._txtMaxAspectRatio.Enabled = limitsEnabled;
			this._txtMaxSegmentLength.Enabled = limitsEnabled;
			this._txtMinSegmentLength.Enabled = limitsEnabled;
			this._txtTolerance.Enabled = limitsEnabled;
			// All three unit labels show the current length unit and are refreshed on load and on
			// every count change.
			this._lblLppUnits.Text = OrcaManager.Instance.GetUnitsManager().Label(BaseDimension.Length);
			this._lblBmaxUnits.Text = OrcaManager.Instance.GetUnitsManager().Label(BaseDimension.Length);
			this._lblFPLocUnits.Text = OrcaManager.Instance.GetUnitsManager().Label(BaseDimension.Length);
		}
		/// <summary>
		/// Shared by the TextChanged events of both the segment and subsegment count boxes.
		/// </summary>
		private void _txtSegmentCount_TextChanged(object sender, EventArgs e)
		{
			this.UpdateTessellationControls();
		}
		/// <summary>
		/// Because Load runs before the form appears, text placed in the count boxes beforehand
		/// sets the initial enabled state.
		/// </summary>
		private void ExportPrecalForm_Load(object sender, EventArgs e)
		{
			this.UpdateTessellationControls();
		}
		private void _btnFPLoc_Click(object sender, EventArgs e)
		{
			// The point pick runs through the Rhino pick-button helper rather than being called
			// directly while the modal form is active.
			RhinoWindows.Forms.FormUtilities.PushPickButton(this, new EventHandler<EventArgs>(this.PickFPLocation));
		}
		private void PickFPLocation(object sender, EventArgs e)
		{
			MRhinoGetPoint MRhinoGetPoint = new MRhinoGetPoint();
			MRhinoGetPoint.SetCommandPrompt("Select the Forward Perpendicular location.");
			// If the pick is cancelled or fails, the FP location text is left unchanged.
			if (MRhinoGetPoint.GetPoint() == IRhinoGet.result.point)
			{
				// Formats with the same culture that the form's parsers use, so the written text
				// reads back as the same number.
				this._txtFPLoc.Text = OrcaManager.Instance.Longitudinal(MRhinoGetPoint.Point()).ToString(FenleLio.Framework.Globalization.CurrentCulture);
				return;
			}
		}
		/// <summary>
		/// Disposing components also disposes the ErrorProvider.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout. button1's OK result is replaced in the constructor, but button2 still
		/// closes as Cancel without validation. The top three boxes have no event handlers, so
		/// validation never covers them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.button2 = new Button();
			this.button1 = new Button();
			this.groupBox1 = new GroupBox();
			this.label8 = new Label();
			this.label7 = new Label();
			this._txtSubsegmentCount = new TextBox();
			this._txtMaxSegmentLength = new TextBox();
			this.label6 = new Label();
			this.label5 = new Label();
			this._txtMinSegmentLength = new TextBox();
			this._txtSegmentCount = new TextBox();
			this._txtTolerance = new TextBox();
			this.label4 = new Label();
			this._txtMaxAspectRatio = new TextBox();
			this._txtChordHeight = new TextBox();
			this._txtMaxAngle = new TextBox();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.errorProvider = new ErrorProvider(this.components);
			this._txtBmax = new TextBox();
			this._txtLpp = new TextBox();
			this.label9 = new Label();
			this.label10 = new Label();
			this._lblLppUnits = new Label();
			this._lblBmaxUnits = new Label();
			this._txtFPLoc = new TextBox();
			this.label11 = new Label();
			this._lblFPLocUnits = new Label();
			this._btnFPLoc = new Button();
			this.groupBox1.SuspendLayout();
			((ISupportInitialize)this.errorProvider).BeginInit();
			base.SuspendLayout();
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.Location = new Point(160, 320);
			this.button2.Margin = new Padding(2);
			this.button2.Name = "button2";
			this.button2.Size = new Size(56, 19);
			this.button2.TabIndex = 2;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			this.button1.DialogResult = DialogResult.OK;
			this.button1.Location = new Point(76, 320);
			this.button1.Margin = new Padding(2);
			this.button1.Name = "button1";
			this.button1.Size = new Size(56, 19);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			this.groupBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this._txtSubsegmentCount);
			this.groupBox1.Controls.Add(this._txtMaxSegmentLength);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this._txtMinSegmentLength);
			this.groupBox1.Controls.Add(this._txtSegmentCount);
			this.groupBox1.Controls.Add(this._txtTolerance);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this._txtMaxAspectRatio);
			this.groupBox1.Controls.Add(this._txtChordHeight);
			this.groupBox1.Controls.Add(this._txtMaxAngle);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new Point(11, 99);
			this.groupBox1.Margin = new Padding(2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new Padding(2);
			this.groupBox1.Size = new Size(289, 206);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Curve Tessellation Parameters";
			this.label8.AutoSize = true;
			this.label8.Location = new Point(8, 132);
			this.label8.Margin = new Padding(2, 0, 2, 0);
			this.label8.Name = "label8";
			this.label8.Size = new Size(97, 13);
			this.label8.TabIndex = 18;
			this.label8.Text = "Subsegment Count";
			this.label7.AutoSize = true;
			this.label7.Location = new Point(8, 110);
			this.label7.Margin = new Padding(2, 0, 2, 0);
			this.label7.Name = "label7";
			this.label7.Size = new Size(80, 13);
			this.label7.TabIndex = 10;
			this.label7.Text = "Segment Count";
			this._txtSubsegmentCount.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtSubsegmentCount.Location = new Point(164, 129);
			this._txtSubsegmentCount.Margin = new Padding(2);
			this._txtSubsegmentCount.Name = "_txtSubsegmentCount";
			this._txtSubsegmentCount.Size = new Size(91, 20);
			this._txtSubsegmentCount.TabIndex = 5;
			this._txtSubsegmentCount.TextChanged += new EventHandler(this._txtSegmentCount_TextChanged);
			this._txtSubsegmentCount.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this._txtMaxSegmentLength.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtMaxSegmentLength.Location = new Point(164, 173);
			this._txtMaxSegmentLength.Margin = new Padding(2);
			this._txtMaxSegmentLength.Name = "_txtMaxSegmentLength";
			this._txtMaxSegmentLength.Size = new Size(91, 20);
			this._txtMaxSegmentLength.TabIndex = 7;
			this._txtMaxSegmentLength.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this.label6.AutoSize = true;
			this.label6.Location = new Point(8, 154);
			this.label6.Margin = new Padding(2, 0, 2, 0);
			this.label6.Name = "label6";
			this.label6.Size = new Size(129, 13);
			this.label6.TabIndex = 9;
			this.label6.Text = "Minimum Segment Length";
			this.label5.AutoSize = true;
			this.label5.Location = new Point(8, 88);
			this.label5.Margin = new Padding(2, 0, 2, 0);
			this.label5.Name = "label5";
			this.label5.Size = new Size(55, 13);
			this.label5.TabIndex = 11;
			this.label5.Text = "Tolerance";
			this._txtMinSegmentLength.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtMinSegmentLength.Location = new Point(164, 151);
			this._txtMinSegmentLength.Margin = new Padding(2);
			this._txtMinSegmentLength.Name = "_txtMinSegmentLength";
			this._txtMinSegmentLength.Size = new Size(91, 20);
			this._txtMinSegmentLength.TabIndex = 6;
			this._txtMinSegmentLength.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this._txtSegmentCount.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtSegmentCount.Location = new Point(164, 107);
			this._txtSegmentCount.Margin = new Padding(2);
			this._txtSegmentCount.Name = "_txtSegmentCount";
			this._txtSegmentCount.Size = new Size(91, 20);
			this._txtSegmentCount.TabIndex = 4;
			this._txtSegmentCount.TextChanged += new EventHandler(this._txtSegmentCount_TextChanged);
			this._txtSegmentCount.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this._txtTolerance.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtTolerance.Location = new Point(164, 85);
			this._txtTolerance.Margin = new Padding(2);
			this._txtTolerance.Name = "_txtTolerance";
			this._txtTolerance.Size = new Size(91, 20);
			this._txtTolerance.TabIndex = 3;
			this._txtTolerance.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this.label4.AutoSize = true;
			this.label4.Location = new Point(8, 66);
			this.label4.Margin = new Padding(2, 0, 2, 0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(115, 13);
			this.label4.TabIndex = 12;
			this.label4.Text = "Maximum Aspect Ratio";
			this._txtMaxAspectRatio.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtMaxAspectRatio.Location = new Point(164, 63);
			this._txtMaxAspectRatio.Margin = new Padding(2);
			this._txtMaxAspectRatio.Name = "_txtMaxAspectRatio";
			this._txtMaxAspectRatio.Size = new Size(91, 20);
			this._txtMaxAspectRatio.TabIndex = 2;
			this._txtMaxAspectRatio.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this._txtChordHeight.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtChordHeight.Location = new Point(164, 41);
			this._txtChordHeight.Margin = new Padding(2);
			this._txtChordHeight.Name = "_txtChordHeight";
			this._txtChordHeight.Size = new Size(91, 20);
			this._txtChordHeight.TabIndex = 1;
			this._txtChordHeight.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this._txtMaxAngle.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this._txtMaxAngle.Location = new Point(164, 20);
			this._txtMaxAngle.Margin = new Padding(2);
			this._txtMaxAngle.Name = "_txtMaxAngle";
			this._txtMaxAngle.Size = new Size(91, 20);
			this._txtMaxAngle.TabIndex = 0;
			this._txtMaxAngle.Leave += new EventHandler(this._txtMaxAngle_Leave);
			this.label3.AutoSize = true;
			this.label3.Location = new Point(8, 176);
			this.label3.Margin = new Padding(2, 0, 2, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(132, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Maximum Segment Length";
			this.label2.AutoSize = true;
			this.label2.Location = new Point(8, 44);
			this.label2.Margin = new Padding(2, 0, 2, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(69, 13);
			this.label2.TabIndex = 13;
			this.label2.Text = "Chord Height";
			this.label1.AutoSize = true;
			this.label1.Location = new Point(8, 22);
			this.label1.Margin = new Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(81, 13);
			this.label1.TabIndex = 14;
			this.label1.Text = "Maximum Angle";
			this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			this._txtBmax.Location = new Point(175, 35);
			this._txtBmax.Margin = new Padding(2);
			this._txtBmax.Name = "_txtBmax";
			this._txtBmax.Size = new Size(76, 20);
			this._txtBmax.TabIndex = 4;
			this._txtLpp.Location = new Point(175, 11);
			this._txtLpp.Margin = new Padding(2);
			this._txtLpp.Name = "_txtLpp";
			this._txtLpp.Size = new Size(76, 20);
			this._txtLpp.TabIndex = 3;
			this.label9.AutoSize = true;
			this.label9.Location = new Point(11, 38);
			this.label9.Margin = new Padding(2, 0, 2, 0);
			this.label9.Name = "label9";
			this.label9.Size = new Size(81, 13);
			this.label9.TabIndex = 15;
			this.label9.Text = "Maximum Beam";
			this.label10.AutoSize = true;
			this.label10.Location = new Point(11, 14);
			this.label10.Margin = new Padding(2, 0, 2, 0);
			this.label10.Name = "label10";
			this.label10.Size = new Size(155, 13);
			this.label10.TabIndex = 16;
			this.label10.Text = "Length Between Pependiculars";
			this._lblLppUnits.AutoSize = true;
			this._lblLppUnits.Location = new Point(256, 14);
			this._lblLppUnits.Name = "_lblLppUnits";
			this._lblLppUnits.Size = new Size(29, 13);
			this._lblLppUnits.TabIndex = 17;
			this._lblLppUnits.Text = "units";
			this._lblBmaxUnits.AutoSize = true;
			this._lblBmaxUnits.Location = new Point(256, 38);
			this._lblBmaxUnits.Name = "_lblBmaxUnits";
			this._lblBmaxUnits.Size = new Size(29, 13);
			this._lblBmaxUnits.TabIndex = 18;
			this._lblBmaxUnits.Text = "units";
			this._txtFPLoc.Location = new Point(175, 59);
			this._txtFPLoc.Margin = new Padding(2);
			this._txtFPLoc.Name = "_txtFPLoc";
			this._txtFPLoc.Size = new Size(76, 20);
			this._txtFPLoc.TabIndex = 19;
			this.label11.AutoSize = true;
			this.label11.Location = new Point(11, 62);
			this.label11.Margin = new Padding(2, 0, 2, 0);
			this.label11.Name = "label11";
			this.label11.Size = new Size(64, 13);
			this.label11.TabIndex = 20;
			this.label11.Text = "FP Location";
			this._lblFPLocUnits.AutoSize = true;
			this._lblFPLocUnits.Location = new Point(256, 62);
			this._lblFPLocUnits.Name = "_lblFPLocUnits";
			this._lblFPLocUnits.Size = new Size(29, 13);
			this._lblFPLocUnits.TabIndex = 21;
			this._lblFPLocUnits.Text = "units";
			this._btnFPLoc.Location = new Point(134, 59);
			this._btnFPLoc.Name = "_btnFPLoc";
			this._btnFPLoc.Size = new Size(32, 20);
			this._btnFPLoc.TabIndex = 22;
			this._btnFPLoc.Text = "...";
			this._btnFPLoc.UseVisualStyleBackColor = true;
			this._btnFPLoc.Click += new EventHandler(this._btnFPLoc_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(312, 346);
			base.Controls.Add(this._btnFPLoc);
			base.Controls.Add(this._lblFPLocUnits);
			base.Controls.Add(this.label11);
			base.Controls.Add(this._txtFPLoc);
			base.Controls.Add(this._lblBmaxUnits);
			base.Controls.Add(this._lblLppUnits);
			base.Controls.Add(this.label9);
			base.Controls.Add(this.label10);
			base.Controls.Add(this._txtBmax);
			base.Controls.Add(this._txtLpp);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.groupBox1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "ExportPrecalForm";
			this.Text = "Precal Export Options";
			this.HelpButtonClicked += new CancelEventHandler(this.ExportPrecalForm_HelpButtonClicked);
			base.Load += new EventHandler(this.ExportPrecalForm_Load);
			this.HelpRequested += new HelpEventHandler(this.ExportPrecalForm_HelpRequested);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((ISupportInitialize)this.errorProvider).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
