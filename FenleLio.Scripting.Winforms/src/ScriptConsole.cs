using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FenleLio.Framework;

namespace FenleLio.Scripting;

/// <summary>
/// This provides a user interface for the script console.
/// </summary>
public class ScriptConsole : UserControl
{
    #region Private Fields

    private bool _inContinuation;
    private string _ps1 = ">>> ";
    private string _ps2 = "... ";
    private string _codeContinuation = string.Empty;
    private DLRHost _host;
    private History _history;
    private int _tabWidth = 4;
    private TextBoxReader _input;
    private TextBoxWriter _output;

    #endregion Private Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptConsole"/> class.
    /// </summary>
    /// <param name="host">
    /// The system the console provides an interface to.
    /// </param>
    public ScriptConsole(DLRHost host)
    {
        // This creates _textBox, so it must run before the writer and reader are built on it.
        InitializeComponent();

        _host = host;
        _history = new History();
        _output = new TextBoxWriter(this._textBox);

        // Host output goes into the same text box as typed input, so it appears after the current
        // prompt.
        host.RedirectOut(_output);
        _input = new TextBoxReader(this._textBox)
        {
            TabWidth = _tabWidth,
            PromptWidth = _ps1.Length
        };
        _input.LineRead += new EventHandler<EventArgs<string>>(Input_LineRead);
        _input.Escape += new EventHandler(Input_Escape);
        _input.ScrollHistory += new EventHandler<EventArgs<int>>(Input_ScrollHistory);

        _textBox.Ps1 = _ps1;
        _textBox.Ps2 = _ps2;

        _textBox.PastedText += this.OnPastedText;

        // The first prompt is written only after RedirectOut, so it goes through the same writer
        // as host output.
        WriteStart();
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Clears the script console of all its lines.
    /// </summary>
    public void Clear()
    {
        _textBox.Clear();
        WriteStart();
    }

    /// <summary>
    /// Begins writing the script prompt.
    /// </summary>
    public void WriteStart()
    {
        _output.Write(_ps1);
    }

    /// <summary>
    /// Begins writing the code continuation prompt.
    /// </summary>
    public void WriteContinuation()
    {
        _output.Write(_ps2);
    }

    /// <summary>
    /// Executes a script command.
    /// </summary>
    /// <param name="code">The command to execute.</param>
    public void Execute(string code)
    {
        // Entering any command moves the history cursor back before the next Up or Down.
        _history.ResetCursor();

        _codeContinuation += code;

        // While in continuation, a non-empty line keeps the block open, so only an empty line ends
        // it, even when the host would accept the text as complete.
        if (_host.PromptForContinuation(_codeContinuation) || (_inContinuation && code.Length > 0))
        {
            _inContinuation = true;
            // Lines join with "\n" whatever Environment.NewLine is, so the host sees a single
            // newline style.
            _codeContinuation += "\n";
            WriteContinuation();
            return;
        }
        _inContinuation = false;
        // An empty line with nothing buffered runs nothing and only brings back the primary
        // prompt.
        if (_codeContinuation.Length > 0)
        {
            // The buffer is cleared after Execute returns, so a call into Execute from host output
            // during the run sees the full text.
            _host.Execute(_codeContinuation);
        }
        _codeContinuation = string.Empty;
    }
    #endregion Public Methods

    #region Private Methods

    private void Input_Escape(object sender, EventArgs e)
    {
        // Escape drops the whole buffered block as well as the visible line, then starts a fresh
        // primary prompt.
        _inContinuation = false;
        _codeContinuation = string.Empty;
        _output.ClearCurrentLine();
        WriteStart();
    }

    private void Input_ScrollHistory(object sender, EventArgs<int> e)
    {
        this._output.ClearCurrentLine();
        // The prompt written back matches the current mode, so a recalled entry lands after "... "
        // inside a block.
        if (_inContinuation)
        {
            WriteContinuation();
        }
        else
        {
            WriteStart();
        }
        _output.Write(_history.Fetch(e.Data));
    }

    private void Input_LineRead(object sender, EventArgs<string> e)
    {
        string input = e.Data;

        // A line without either prompt is neither recorded nor run, but the prompt is still
        // written again when not in continuation.
        if (input.StartsWith(_ps1))
        {
            input = input.Substring(_ps1.Length);
            // Each continuation line goes into history on its own, not the assembled block.
            this._history.Append(input);
            this.Execute(input);
        }
        else if (input.StartsWith(_ps2))
        {
            input = input.Substring(_ps2.Length);
            this._history.Append(input);
            this.Execute(input);
        }

        // After an Execute that started or continued a block, Execute has already written "... ",
        // so only the primary prompt is written here.
        if (!_inContinuation)
        {
            WriteStart();
        }
    }

    private void OnPastedText(object sender, EventArgs<string> e)
    {
        // Pasted lines are echoed with a "... " prompt after each, leaving the caret on a
        // continuation prompt.
        foreach (string line in e.Data.Split(['\n', '\r'], StringSplitOptions.RemoveEmptyEntries))
        {
            _output.WriteLine(line.TrimEnd());
            WriteContinuation();
        }
        // The paste replaces any partly typed block, and with _inContinuation set the next empty
        // line runs it all.
        _codeContinuation = e.Data.TrimEnd();
        _inContinuation = true;
    }
    #endregion Private Methods

    #region Component Designer generated code

    /// Clean up any resources being used.
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor.
    /// </summary>
    private void InitializeComponent()
    {
        _textBox = new ConsoleTextBox();
        SuspendLayout();
        //
        // _textBox
        //
        _textBox.AcceptsReturn = true;
        _textBox.AcceptsTab = true;
        _textBox.BackColor = Color.Black;
        _textBox.Dock = DockStyle.Fill;
        _textBox.Font = new Font("Courier New", 10.2F, FontStyle.Bold,
            GraphicsUnit.Point, (byte)0);
        _textBox.ForeColor = Color.LawnGreen;
        _textBox.HideSelection = false;
        _textBox.Location = new Point(0, 0);
        _textBox.MaxLength = 0;
        _textBox.Multiline = true;
        _textBox.Name = "_textBox";
        _textBox.Ps1 = ">>> ";
        _textBox.Ps2 = "... ";
        _textBox.ScrollBars = ScrollBars.Both;
        _textBox.Size = new Size(844, 421);
        _textBox.TabIndex = 0;
        //
        // ScriptConsole
        //
        AutoScaleDimensions = new SizeF(8F, 16F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(_textBox);
        Name = "ScriptConsole";
        Size = new Size(844, 421);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion Component Designer generated code
    private IContainer components;
    private ConsoleTextBox _textBox;
}

/// <summary>
/// This is a <see cref="TextReader"/> which reads from a
/// <see cref="ConsoleTextBox"/>. This is mostly as a way
/// to trigger the appropriate events.
/// </summary>
public class TextBoxReader : TextReader
{
    #region Private Fields

    private ConsoleTextBox _textBox;

    private int _promptWidth;
    private int _tabWidth;

    #endregion Private Fields

    #region Public Events

    /// <summary>
    /// Occurs when scrolling through command hostory.
    /// </summary>
    public event EventHandler<EventArgs<int>> ScrollHistory;

    /// <summary>
    /// Occurs when a full command has been read.
    /// </summary>
    public event EventHandler<EventArgs<string>> LineRead;

    /// <summary>
    /// Occurs when the user presses "Escape".
    /// </summary>
    public event EventHandler Escape;

    #endregion Public Events

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBoxReader"/> class.
    /// </summary>
    /// <param name="textBox">The textbox to be read from.</param>
    public TextBoxReader(ConsoleTextBox textBox)
    {
        _textBox = textBox;
        _textBox.KeyDown += new KeyEventHandler(_textBox_KeyDown);
        _tabWidth = 4;
        _promptWidth = 4;
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Gets or sets the tab width.
    /// </summary>
    /// <value>The tab width.</value>
    public int TabWidth { get { return _tabWidth; } set { _tabWidth = value; } }

    /// <summary>
    /// Gets or sets the width of the prompt and continuation prompt.
    /// </summary>
    /// <value>The width of the prompt.</value>
    public int PromptWidth { get { return _promptWidth; } set { _promptWidth = value; } }

    #endregion Public Properties

    #region Private Methods

    private void _textBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            int lineStart = _textBox.GetFirstCharIndexOfCurrentLine();
            _textBox.SelectionStart = lineStart;
            if (_textBox.Lines.Length > 0)
            {
                // The caret is placed using the length of the last line, so Return always acts on
                // the bottom line whatever line was clicked.
                _textBox.SelectionStart += _textBox.Lines[_textBox.Lines.Length - 1].Length;
            }
            _textBox.AppendText(Environment.NewLine);
            // Suppressing the key stops the control adding a second newline after AppendText.
            e.SuppressKeyPress = true; // Disable carriage return.
            ReadLine();
        }


        if (e.KeyCode == Keys.Back)
        {
            int lineStart = _textBox.GetFirstCharIndexOfCurrentLine();
            // A caret at or inside the prompt cannot move left or delete, which keeps "... " and
            // ">>> " whole.
            if ((_textBox.SelectionStart - lineStart) <= _promptWidth)
            {
                e.SuppressKeyPress = true;
            }
        }

        if (e.KeyCode == Keys.Tab)
        {
            int lineStart = _textBox.GetFirstCharIndexOfCurrentLine();
            int caretPos = _textBox.SelectionStart - lineStart;
            // Pads to the next tab stop measured from the line start, prompt included; with width
            // 4, caret at 6 adds 2 spaces and caret at 8 adds 4.
            int charsToAdd = (((caretPos + _tabWidth) / _tabWidth) * _tabWidth) - caretPos;
            // The spaces are appended at the end of the text, not at the caret.
            _textBox.AppendText(new string(' ', charsToAdd));
            e.SuppressKeyPress = true;
        }

        if (e.KeyCode == Keys.Home)
        {
            int lineStart = _textBox.GetFirstCharIndexOfCurrentLine();
            _textBox.SelectionStart = lineStart + _promptWidth;
            e.SuppressKeyPress = true;
        }

        if (e.KeyCode == Keys.Up)
        {
            e.SuppressKeyPress = true;
            ScrollHistory?.Invoke(this, new EventArgs<int>(-1));
        }

        if (e.KeyCode == Keys.Down)
        {
            e.SuppressKeyPress = true;
            ScrollHistory?.Invoke(this, new EventArgs<int>(1));
        }

        if (e.KeyCode == Keys.Left)
        {
            int lineStart = _textBox.GetFirstCharIndexOfCurrentLine();
            if ((_textBox.SelectionStart - lineStart) <= _promptWidth)
            {
                e.SuppressKeyPress = true;
            }
        }

        if (e.KeyCode == Keys.Escape)
        {
            Escape?.Invoke(this, EventArgs.Empty);
        }
    }
    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Reads a line of input.
    /// </summary>
    /// <returns>The line of input.</returns>
    /// <remarks>
    /// Unlike most methods of this class, this one <b>does</b> trigger
    /// the <see cref="LineRead"/> event.
    /// </remarks>
    public override string ReadLine()
    {
        if (_textBox.Lines.Length == 0)
        {
            return string.Empty;
        }
        // Return has already appended a newline, so the last line is empty and the entered line is
        // the one before it.
        string input = _textBox.Lines[_textBox.Lines.Length - 2];
        if (LineRead != null)
        {
            LineRead(this, new EventArgs<string>(input));
            // The line is returned only when a LineRead handler exists; without one the result is
            // always empty.
            return input;
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion Public Methods
}

/// <summary>
/// This is a <see cref="TextWriter"/> which writes to a <see cref="ConsoleTextBox"/>.
/// </summary>
internal sealed class TextBoxWriter : TextWriter
{
    #region Private Fields

    private ConsoleTextBox _textBox;
    private Color _foreColor;
    private Color _backColor;

    #endregion Private Fields

    #region Constructors

    internal TextBoxWriter(ConsoleTextBox textBox)
    {
        _textBox = textBox;
        _foreColor = Color.Green;
        _backColor = Color.Black;
    }

    internal TextBoxWriter(ConsoleTextBox textBox, Color foreColor, Color backColor) : this(textBox)
    {
        _foreColor = foreColor;
        _backColor = backColor;
    }

    #endregion Constructors

    #region Public Properties

    public override Encoding Encoding
    {
        get { return System.Text.Encoding.Default; }
    }

    #endregion Public Properties

    #region Public Methods

    public override void Write(string value)
    {
        _textBox.AppendText(value);
    }

    public override void WriteLine(string value)
    {
        Write(value);
        Write(NewLine);
    }

    public override void WriteLine()
    {
        Write(this.NewLine);
    }

    #endregion Public Methods

    #region Internal Methods

    public void ClearCurrentLine()
    {
        if (_textBox.Lines.Length > 0)
        {
            // Characters after the last '\r' or '\n' make up the current line; with no line break,
            // the index is -1 and everything is cleared.
            int lastIndexOfNewLine = _textBox.Text.LastIndexOfAny(new char[] { '\r', '\n' });
            _textBox.SelectionStart = lastIndexOfNewLine + 1;
            _textBox.SelectionLength = _textBox.Text.Length - _textBox.SelectionStart;
            _textBox.SelectedText = "";
        }
    }

    public void ClearAll()
    {
        _textBox.Text = "";
        _textBox.SelectionStart = 0;
        _textBox.SelectionLength = 0;
    }

    #endregion Internal Methods
}
