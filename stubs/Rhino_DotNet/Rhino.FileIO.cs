// Plain stand-in for the CAD host's SDK (RMA.Rhino file read/write options and the command
// recorder), written from the plug-in's calls.
using System;

namespace RMA.Rhino
{
	/// <summary>How a document is being written.</summary>
	public interface IRhinoFileWriteOptions
	{
		/// <summary>The kinds of write a plug-in asks about.</summary>
		[Flags]
		enum ModeFlag { SelectedMode = 1, AsVersion2Mode = 2, AsVersion3Mode = 4, AsTemplateMode = 8, BatchMode = 16 }
		bool Mode(ModeFlag flag);
	}

	/// <summary>How a document is being read.</summary>
	public interface IRhinoFileReadOptions
	{
	}

	/// <summary>How a document is being read (nothing is asked of it by the plug-in).</summary>
	public class MRhinoFileReadOptions : IRhinoFileReadOptions
	{
		public MRhinoFileReadOptions() { }
	}

	/// <summary>Records the commands run (the host's command history); nothing is recorded here.</summary>
	public static class MCommandRecorder
	{
	}
}
