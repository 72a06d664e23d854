using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// A command line: the lines entered so far above, and below them the prompt string and the
	/// input box. Enter raises <see cref="Command"/> with the typed text; Up and Down recall earlier
	/// commands.
	/// </summary>
	public class CommandPrompt : UserControl
	{
		private RichTextBox _messages;
		private Label _promptLabel;
		private TextBox _input;
		private Panel _inputPanel;
		private AutoCompleteStringCollection _autoCompleteSource = new AutoCompleteStringCollection();
		private List<string> _history = new List<string>();
		private int _historyIndex;

		public CommandPrompt()
		{
			_messages = new RichTextBox();
			_messages.Dock = DockStyle.Fill;
			_messages.ReadOnly = true;
			_messages.BorderStyle = BorderStyle.None;
			_messages.BackColor = SystemColors.Window;
			_messages.TabStop = false;

			_promptLabel = new Label();
			_promptLabel.AutoSize = true;
			_promptLabel.Dock = DockStyle.Left;
			_promptLabel.TextAlign = ContentAlignment.MiddleLeft;

			_input = new TextBox();
			_input.Dock = DockStyle.Fill;
			_input.BorderStyle = BorderStyle.FixedSingle;
			_input.AutoCompleteSource = AutoCompleteSource.CustomSource;
			_input.AutoCompleteCustomSource = _autoCompleteSource;
			_input.KeyDown += OnInputKeyDown;

			_inputPanel = new Panel();
			_inputPanel.Dock = DockStyle.Bottom;
			_inputPanel.Height = _input.PreferredHeight;
			_inputPanel.Controls.Add(_input);
			_inputPanel.Controls.Add(_promptLabel);

			Controls.Add(_messages);
			Controls.Add(_inputPanel);
		}

		/// <summary>
		/// Raised when the user presses Enter; carries the typed text.
		/// </summary>
		public event EventHandler<CommandPromptEventArgs> Command;

		/// <summary>
		/// How the input box completes command names (from <see cref="AutoCompleteAdd"/>).
		/// </summary>
		public AutoCompleteMode AutoComplete
		{
			get { return _input.AutoCompleteMode; }
			set { _input.AutoCompleteMode = value; }
		}

		/// <summary>
		/// The text shown before the input box, e.g. "Command:".
		/// </summary>
		public string PromptString
		{
			get { return _promptLabel.Text; }
			set { _promptLabel.Text = value; }
		}

		/// <summary>
		/// The text in the input box; setting it puts the caret at its end.
		/// </summary>
		public string InputString
		{
			get { return _input.Text; }
			set
			{
				_input.Text = value ?? string.Empty;
				_input.SelectionStart = _input.Text.Length;
			}
		}

		/// <summary>
		/// The lines shown above the input box.
		/// </summary>
		public string[] Messages
		{
			get { return _messages.Lines; }
		}

		/// <summary>
		/// Adds a line above the input box.
		/// </summary>
		public void AddMessage(string message)
		{
			_messages.AppendText(message + Environment.NewLine);
			_messages.SelectionStart = _messages.TextLength;
			_messages.ScrollToCaret();
		}

		/// <summary>
		/// Remembers a command for recall with the Up and Down keys.
		/// </summary>
		public void AddCommand(string command)
		{
			if (string.IsNullOrEmpty(command))
			{
				return;
			}
			if (_history.Count == 0 || _history[_history.Count - 1] != command)
			{
				_history.Add(command);
			}
			_historyIndex = _history.Count;
		}

		public void AutoCompleteClear()
		{
			_autoCompleteSource.Clear();
		}

		public void AutoCompleteAdd(string command)
		{
			if (!_autoCompleteSource.Contains(command))
			{
				_autoCompleteSource.Add(command);
			}
		}

		/// <summary>
		/// Handles a line as if it were typed and Enter pressed.
		/// </summary>
		public void SubmitInput(string text)
		{
			string prompt = PromptString;
			CommandPromptEventArgs e = new CommandPromptEventArgs(text);
			_input.Clear();
			if (Command != null)
			{
				Command(this, e);
			}
			if (!e.Cancel)
			{
				AddMessage(prompt + " " + text);
			}
			if (!string.IsNullOrEmpty(e.Message))
			{
				AddMessage(e.Message);
			}
			if (e.Record)
			{
				AddCommand(text.Trim());
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_input.Focus();
		}

		private void OnInputKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					e.Handled = true;
					e.SuppressKeyPress = true;
					SubmitInput(_input.Text);
					break;
				case Keys.Up:
					if (_history.Count > 0)
					{
						_historyIndex = System.Math.Max(0, _historyIndex - 1);
						InputString = _history[_historyIndex];
						e.Handled = true;
					}
					break;
				case Keys.Down:
					if (_history.Count > 0)
					{
						_historyIndex = System.Math.Min(_history.Count, _historyIndex + 1);
						InputString = _historyIndex < _history.Count ? _history[_historyIndex] : string.Empty;
						e.Handled = true;
					}
					break;
			}
		}
	}
}
