/*
 * Contract for a console-like view. It reads and writes lines, optionally coloured or as error and
 * warning lines, prompts for input or a choice, and clears itself. It raises events when a value
 * is submitted, when the previous or next value is requested, and when a command is cancelled.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
	public interface ICommandPromptView
	{
		string ReadLine();

		void Write(string value);
		void Write(Color foregroundColor, Color backgroundColor, string value);
		void WriteLine();
		void WriteLine(string value);
		void WriteLine(Color foregroundColor, Color backgroundColor, string value);
		void WriteErrorLine(string value);
		void WriteWarningLine(string value);

		void Prompt(string caption, string message);
		int PromptForChoice(string caption, string message, ICollection<ChoiceDescription> choices);
		
		void Clear();

		event EventHandler ValueSubmitted;
		event EventHandler PreviousValueRequested;
		event EventHandler NextValueRequested;
		event EventHandler CommandCanceled;
	}
}
