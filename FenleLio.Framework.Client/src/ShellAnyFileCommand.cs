/*
 * Hands a file to the operating-system shell so that the program associated with it opens it. The
 * single argument is a file name with an all-files filter. Execute first replaces $(name) tokens
 * using the context Preferences, then starts the file with UseShellExecute. It waits 100 ms and
 * alerts if the process has already exited with a non-zero code. On hosts where IsWindowsHost is
 * false, it starts nothing and returns null.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using FenleLio.Framework.Utilities;
using System.Threading;

namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of ShellAnyFileCommand shell to any file.
	/// </summary>
	public class ShellAnyFileCommand: CommandBase
	{

		private StringCommandArgument _fileNameArg;

		#region ConstructorsDestructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ShellAnyFileCommand()
		{
			_fileNameArg = new StringCommandArgument("File Name", "Enter File to send to shell", "c:\\default.doc");
			Dictionary<string, string> attribs = new Dictionary<string, string>();
			attribs.Add("Filter", "All files (*.*)|*.*");
			_fileNameArg.Attributes = new Attribute[] { new StringSemanticAttribute(StringSemantic.File, attribs) };
			base.AddArgument(_fileNameArg);
			_currentArgumentIndex = 0;
		}

		#endregion


		#region PublicOperations

		/// <summary>
		/// Shell.
		/// </summary>
		/// <returns>Process instance associated with the shell.</returns>
		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");


			Process rslt = null;
			try
			{
				// When this is false, nothing is started and rslt stays null.
				if (_context.IsWindowsHost())
				{
					string filename = _fileNameArg.Value;

					int varIndex = 0;
					// Each token found in Preferences is replaced at every place it occurs, and
					// the search restarts at the same index. For example, "$(Docs)\a.doc" with
					// Docs = "C:\Data" becomes "C:\Data\a.doc". Unknown names are skipped by
					// moving past their closing parenthesis.
					while ((varIndex = filename.IndexOf("$(", varIndex)) != -1)
					{
						int rightParenIndex = filename.IndexOf(")", varIndex);
						string varname = filename.Substring(varIndex + 2, rightParenIndex - varIndex - 2);
						object obj;
						if (!_context.Preferences.TryGetValue(varname, out obj))
							varIndex = rightParenIndex + 1; // skip if no value found.
						else
							filename = filename.Replace(string.Format("$({0})", varname), string.Format("{0}", obj));
					}


					ProcessStartInfo pif = new ProcessStartInfo(filename);
					pif.UseShellExecute = true;
					pif.CreateNoWindow = true;
					// execute new process
					rslt = new Process();
					rslt.StartInfo = pif;
					bool started = rslt.Start();
					// allow the process to initialize and throw a few exceptions
					Thread.Sleep(100);
					// HasExited and ExitCode are read only when Start reports that a new process
					// was started.
					if (started && rslt.HasExited && rslt.ExitCode != 0)
					{
						_context.DisplayErrorAlert(string.Format("Process exited immediately with exit code of {0}", rslt.ExitCode));
					}
				}
			}
			catch (Exception exc)
			{
				// Any failure, including a missing file, surfaces as InvalidOperationException
				// carrying the original message.
				throw new InvalidOperationException("Attempt to shell was not successfully. " + exc.Message);
			}
			finally
			{
				// Close runs before the return, so callers get a Process whose handle is already
				// released.
				if (rslt != null)
					rslt.Close();
			}
			return rslt;
		}

		#endregion


	}


}
