namespace FenleLio.Graphics3d.Winforms
{
	using System;
	using System.Configuration;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.Text;
	using System.Windows.Forms;
	using System.IO;
	using System.Diagnostics;


	/// <summary>
	/// A utility form to produce movies from 3D graphics
	/// </summary>
	public partial class CaptureMovieForm : System.Windows.Forms.Form
	{
		#region ctor
		/// <summary>
		/// Construct a form to control capture of 3d graphics to movies
		/// </summary>
		public CaptureMovieForm()
		{
			_cancel = false;
			_di = null;
			_sPath = null;
			_hbProcess = null;
			InitializeComponent();
		}
		#endregion

		#region fields
		/// <summary>
		/// The 3d graphics to capture as a movie
		/// </summary>
		private IGraphic3dCapture _capture;
		/// <summary>
		/// A flag indicating whether an abort has been indicated
		/// </summary>
		private bool _cancel;
		/// <summary>
		/// A directory for the picture files
		/// </summary>
		private DirectoryInfo _di;
		/// <summary>
		/// The directory for picture files
		/// </summary>
		private string _sPath;
		/// <summary>
		/// A process to do final video encoding
		/// </summary>
		private Process _hbProcess;
		/// <summary>
		/// The name of the encoding presets file usually used
		/// </summary>
		private static string _presetsFile;
		#endregion

		#region Properties
		/// <summary>
		/// Get/set the 3d graphics to capture to movies
		/// </summary>
		public IGraphic3dCapture GraphicsCapture
		{
			get
			{
				return _capture;
			}
			set
			{
				_capture = value;
				SetExportEnabled(false);
			}
		}
		#endregion

		#region Button Events
		/// <summary>
		/// Respond to <see cref="_exportButton"/> being clicked.
		/// Takes a capture.
		/// </summary>
		/// <param name="sender">The <see cref="_exportButton"/></param>
		/// <param name="e">Id.</param>
		private void _exportButton_Click(object sender, EventArgs e)
		{
			// Reset per-run state so a previous export's process, cancel flag or frames directory
			// cannot leak into this one.
			_hbProcess = null;
			_cancel = false;
			_di = null;
			_sPath = null;
			try
			{
				if (File.Exists(_filenameTextBox.Text) && DialogResult.No == MessageBox.Show(String.Format("File {0} already exists.\nDo you want to replace it?", _filenameTextBox.Text), "File Exists", MessageBoxButtons.YesNo))
				{
					return;
				}
				string sBaseFileName = "frame";
				if (_keepFramesCheckBox.Checked)
				{
					sBaseFileName = _baseFrameFileNameTextBox.Text;
					// see if frames directory exists and contains frame files
					if (Directory.Exists(_framesDirectoryTextBox.Text) && Directory.GetFiles(_framesDirectoryTextBox.Text, String.Format("{0}?????.png", sBaseFileName)).Length > 0 && DialogResult.No == MessageBox.Show("The frames directory already contains images.\nThis may result in an incorrect video file.\nDo you wish to continue?", "Frames directory not empty", MessageBoxButtons.YesNo))
					{
						return;
					}
				}
				_encoderOutput.Text = string.Empty;
				_encoderOutput.Update();
				if (_capture != null)
				{
					_presetsTextBox.Enabled = false;
					// Passing true disables Export while this run is in progress; it is enabled
					// again only through SetEndCaptureEnabled.
					SetExportEnabled(true);
					_exportProgress.Enabled = true;
					_cancelButton.Enabled = true;
					ExportArgs ea = new ExportArgs();
					ea._owner = this;
					if (_keepFramesCheckBox.Checked)
					{
						_sPath = _framesDirectoryTextBox.Text;
					}
					else
					{
						// Without Keep Frames, each run gets a new random folder under Temp, so
						// frames from different runs never mix.
						_sPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
					}
					if (!Directory.Exists(_sPath))
					{
						// Path.Combine returns the second argument unchanged when it is rooted, so
						// an absolute frames path is used as is; only a relative one ends up under
						// the temp directory.
						_di = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), _sPath));
					}
					else
					{
						_di = new DirectoryInfo(_sPath);
					}
					ea._dir = _sPath;
					ea._capture = _capture;
					// This runs synchronously on the UI thread; UpdateProgress reports each frame,
					// and its return value is what can stop the capture.
					double dFrameRate = ExportFrames(ea, sBaseFileName);
					// Cancel during capture means no encoder has started, so clean up here; later
					// cleanup happens only in hbProcess_Exited.
					if (_cancel)
					{
						SetEndCaptureEnabled();
						DeleteTempFiles();
						return;
					}
					string sPresets = string.Empty;
					if (_presetsTextBox.Text.Length > 0)
					{
						sPresets = String.Format("-fpre \"{0}\" ", _presetsTextBox.Text);
					}
					sPresets += String.Format("{0} ", _otherOptions.Text);
					double d = 1.0d;
					// Invalid text falls back to 1.0 and is written back so the user sees the
					// value used. Example: a capture rate of 25 and a multiplier of 2 give "-r
					// 50".
					if (!double.TryParse(_frameRateMultTextBox.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
					{
						d = 1.0d;
						_frameRateMultTextBox.Text = "1.0";
						_frameRateMultTextBox.Update();
					}
					// ffmpeg -r 5 -i "frame%05d.png" -vcodec mpeg4 -b 5000k MyOutput.avi
					String args = String.Format(@"-r {0} -i ""{1}"" {2} -y ""{3}""", (dFrameRate * d).ToString("R"), Path.Combine(_sPath, sBaseFileName + "%05d.png"), sPresets, _filenameTextBox.Text);
					// If this setting is absent, exePath is null and Start throws, which the catch
					// below reports.
					string exePath = ConfigurationManager.AppSettings["VideoEncoderExecutablePath"];
					_encoderOutput.Text = exePath + " " + args + System.Environment.NewLine + System.Environment.NewLine;
					_encoderOutput.Update();
					_hbProcess = new Process();
					_hbProcess.StartInfo.Arguments = args;
					_hbProcess.StartInfo.FileName = exePath;
					_hbProcess.StartInfo.RedirectStandardError = true;
					_hbProcess.StartInfo.UseShellExecute = false;
					_hbProcess.StartInfo.CreateNoWindow = true;
					_hbProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorStreamReceived);

					// Exited fires only when EnableRaisingEvents is true, and that handler is what
					// removes the temp frames and re-enables the controls.
					_hbProcess.EnableRaisingEvents = true;
					_hbProcess.Exited += new EventHandler(hbProcess_Exited);

					_hbProcess.Start();
					// Reading must begin after Start; stderr is used because the encoder writes
					// its progress there.
					_hbProcess.BeginErrorReadLine();
				}
			} catch (Exception ee)
			{
				DeleteTempFiles();
				MessageBox.Show(ee.Message, "Export failed");
			}
		}
		/// <summary>
		/// Delete any image and video files we may have created
		/// </summary>
		private void DeleteTempFiles()
		{
			// A frames directory kept at the user's request is never deleted, even on failure or
			// cancel.
			if(_di != null && !_keepFramesCheckBox.Checked)
			{
				Directory.Delete(_sPath, true);
			}
			_sPath = null;
			_di = null;
		}

		/// <summary>
		/// Respond to video export exited
		/// </summary>
		/// <param name="sender">_hbProcess</param>
		/// <param name="e">Unused.</param>
		void hbProcess_Exited(object sender, EventArgs e)
		{
			// Exited can come before the encoder's last output lines; waiting for them keeps any from
			// reaching the form after the export has ended and the dialog may be closed.
			((Process)sender).WaitForExit();
			_hbProcess = null;
			DeleteTempFiles();
			SetEndCaptureEnabled();
		}
		/// <summary>
		/// Respond to data on error stream from property video encoder process
		/// </summary>
		/// <param name="sendingProcess">The video encoder proces</param>
		/// <param name="errLine">Data read from encoder process</param>
		void ErrorStreamReceived(object sendingProcess, DataReceivedEventArgs errLine)
		{
			if (! String.IsNullOrEmpty(errLine.Data))
			{
				// Output lines arrive on a thread-pool thread; the call is marshalled to the UI
				// thread before the textbox or progress bar is touched.
				if (_encoderOutput.InvokeRequired)
				{
					DataReceivedEventHandler del = new DataReceivedEventHandler(ErrorStreamReceived);
					this.Invoke(del, new object[] { sendingProcess, errLine });
				}
				else
				{
					_encoderOutput.AppendText(errLine.Data + System.Environment.NewLine);
					if (errLine.Data.Length >= 11)
					{
						if (errLine.Data.Substring(0, 6).Equals("frame="))
						{
							int frameNum = 0;
							// The five characters after "frame=" hold the right-aligned frame
							// count, for example "frame=  120". Because Maximum is twice the frame
							// total, the encoder fills the second half of the bar: with 100
							// frames, Maximum is 200 and encoder frame 30 gives 130.
							if (int.TryParse(errLine.Data.Substring(6, 5), out frameNum))
							{
								_exportProgress.Value = Math.Max(_exportProgress.Minimum, Math.Min(_exportProgress.Maximum, _exportProgress.Maximum/2 + frameNum));
							}
						}
					}
					_encoderOutput.Update();
				}
			}
		}
		/// <summary>
		/// A class to pass arguments to a frame capture thread
		/// </summary>
		private class ExportArgs
		{
			public CaptureMovieForm _owner;
			public string _dir;
			public IGraphic3dCapture _capture;
		}
		/// <summary>
		/// Export the frames to movies
		/// </summary>
		/// <param name="ea">Arguments for the frame capture thread</param>
		/// <param name="baseFileName">The base file name for the movie</param>
		/// <returns>The frame rate of the captured frames</returns>
		private double ExportFrames(ExportArgs ea, String baseFileName)
		{
			// this is where we produce the frames
			double framesPerSecond;
			ea._capture.CaptureFramesToDisk(ea._dir, String.Format("{0}{{0:D5}}.png", baseFileName), System.Drawing.Imaging.ImageFormat.Png, 
				new CaptureFramesProgressDelegate(ea._owner.UpdateProgress), out framesPerSecond);
			return framesPerSecond;
		}
		/// <summary>
		/// Respond to <see cref="_cancelButton"/>
		/// </summary>
		/// <param name="sender">The <see cref="_cancelButton"/></param>
		/// <param name="e">Unused</param>
		private void _cancelButton_Click(object sender, EventArgs e)
		{
			_cancel = true;
			if (_hbProcess != null)
			{
				if (!_hbProcess.HasExited)
				{
					// Killing the encoder still raises Exited, so cleanup and control resetting go
					// through hbProcess_Exited.
					_hbProcess.Kill();
				}
			}
			_encoderOutput.AppendText("Export Cancelled.");
		}

		private delegate void SetEndCaptureDelegate();
		/// <summary>
		/// Control the enabled state of page video export buttons
		/// </summary>
		private void SetEndCaptureEnabled()
		{
			if (InvokeRequired)
			{
				SetEndCaptureDelegate del = new SetEndCaptureDelegate(SetEndCaptureEnabled);
				Invoke(del);
			} else
			{
				_presetsTextBox.Enabled = true;
				_exportProgress.Enabled = false;
				_exportProgress.Value = 0;
				_cancelButton.Enabled = false;
				SetExportEnabled(false);
			}
		}
		/// <summary>
		/// Update the progress of the recording
		/// </summary>
		/// <param name="totalFrames">Total number of frames</param>
		/// <param name="lastFrame">Frame just completed</param>
		/// <returns>True if the capture has been cancelled</returns>
		private bool UpdateProgress(int totalFrames, int lastFrame)
		{
			if (_exportProgress.InvokeRequired)
			{
				_exportProgress.Invoke(new CaptureFramesProgressDelegate(UpdateProgress), new object[] { totalFrames, lastFrame });
			} else
			{
				// The bar is doubled so capture fills the first half and encoding the second. The
				// returned _cancel lets the capture loop stop early.
				_exportProgress.Maximum = totalFrames*2;
				_exportProgress.Value = lastFrame;
			}
			return _cancel;
		}
		/// <summary>
		/// Set the enabled state of export buttons
		/// </summary>
		/// <param name="captureInProg">True indictes capture is in progress</param>
		private void SetExportEnabled(bool captureInProg)
		{
			// Export is enabled only when a capture source is set and no export is running.
			_exportButton.Enabled = (_capture != null && !captureInProg);
		}
#endregion

		#region Dialog Events
		/// <summary>
		/// Respond to clicking on the get presets file button by presenting a dialog
		/// </summary>
		/// <param name="sender">_getPresetsFileDlgButton</param>
		/// <param name="e">Not used</param>
		private void getPresetsFileDlgButton_click(object sender, EventArgs e)
		{
			OpenFileDialog fileDlg = new OpenFileDialog();
			fileDlg.RestoreDirectory = true;
			fileDlg.CheckFileExists = true;
			// After the first pick, InitialDirectory receives the remembered presets file path
			// rather than its folder. The static field keeps that choice for later instances of
			// the form.
			fileDlg.InitialDirectory = _presetsFile == null ? ConfigurationManager.AppSettings["VideoEncoderPresetsDirectory"] : _presetsFile;
			fileDlg.DefaultExt = "ffpreset";
			fileDlg.Filter = "Encoder presets files (*.*preset)|*.*preset|All files (*.*)|*.*";
			fileDlg.FilterIndex = 1;
			if (fileDlg.ShowDialog() == DialogResult.OK)
			{
				_presetsTextBox.Text = _presetsFile = fileDlg.FileName;
			}
		}
		/// <summary>
		/// Respond to clicking on the button to specify output file
		/// </summary>
		/// <param name="sender">_getOutputFileDlgButton</param>
		/// <param name="e">Not used</param>
		private void getOutputFileDlgButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog outFileDlg = new SaveFileDialog();
			// Overwrite is confirmed in _exportButton_Click instead, so this dialog does not
			// prompt.
			outFileDlg.OverwritePrompt = false;
			outFileDlg.DefaultExt = "mkv";
			outFileDlg.Filter = "Video containers|*.avi;*.mkv;*.3gp;*.asf;*.mov;*.mpg;*.mp4;*.ogg;*.ogv;*.wmv;*.divx;*.flv|All files (*.*)|*.*";
			outFileDlg.FilterIndex = 1;
			if (outFileDlg.ShowDialog() == DialogResult.OK)
			{
				_filenameTextBox.Text = outFileDlg.FileName;
			}
		}
		#endregion

		#region Control Events
		/// <summary>
		/// Respond to loading the form
		/// </summary>
		/// <param name="sender">The form</param>
		/// <param name="e">Unused</param>
		private void CaptureMovieForm_Load(object sender, EventArgs e)
		{
			if (_presetsFile != null)
			{
				_presetsTextBox.Text = _presetsFile;
			}
		}


		/// <summary>
		/// Respond to the user toggling the keep frames option
		/// </summary>
		/// <param name="sender">Keep frame option</param>
		/// <param name="e">unused</param>
		private void _keepFramesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_getFramesDirDlgButton.Enabled = _framesDirectoryTextBox.Enabled = _baseFrameFileNameTextBox.Enabled = _keepFramesCheckBox.Checked;
		}
		/// <summary>
		/// Respond to the user asking to request a folder
		/// </summary>
		/// <param name="sender">_getFramesDirDlgButton</param>
		/// <param name="e">unused</param>
		private void _getFramesDirDlgButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			folderDlg.ShowNewFolderButton = true;
			if (folderDlg.ShowDialog() == DialogResult.OK)
			{
				this._framesDirectoryTextBox.Text = folderDlg.SelectedPath;
			}
		}
		#endregion
	}
}
