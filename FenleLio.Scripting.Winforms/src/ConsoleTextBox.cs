/*
 * A text box that swallows the standard paste message and raises PastedText instead, carrying the
 * clipboard text with prompt prefixes and blank lines removed, so whoever subscribes decides what
 * gets inserted. Ps1 and Ps2 set the prefixes to strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using FenleLio.Framework;

namespace FenleLio.Scripting;

public class ConsoleTextBox : TextBox
{
    private string _ps1;
    private string _ps2;

    public ConsoleTextBox()
    {
        InitializeComponent();
        _ps1 = ">>> ";
        _ps2 = "... ";
        AcceptsTab = true;
        AcceptsReturn = true;
        HideSelection = false;
    }

    public string Ps1 { get => _ps1; set => _ps1 = value; }
    public string Ps2 { get => _ps2; set => _ps2 = value; }

    public event EventHandler<EventArgs<string>> PastedText;

    protected override void WndProc(ref Message m)
    {
        const int WM_PASTE = 0x302;
        // Returning without calling base means the default paste never runs, so with no PastedText
        // subscriber a paste inserts nothing.
        if (m.Msg == WM_PASTE)
        {
            string pastedText = Clipboard.GetText();

            // Empty clipboard text raises no event.
            if (string.IsNullOrEmpty(pastedText))
            {
                return;
            }

            PreprocessText(pastedText);
            return;
        }
        base.WndProc(ref m);
    }

    private void PreprocessText(string text)
    {
        List<string> sanitizedLines = [];
        // Splitting on both '\r' and '\n' with RemoveEmptyEntries drops blank lines, so
        // "a\r\n\r\nb" gives just "a" and "b".
        foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string trimmedLine = line.TrimEnd();
            if (trimmedLine.StartsWith(_ps1))
            {
                trimmedLine = trimmedLine.Substring(_ps1.Length);
            }
            // Checked after the Ps1 strip, so ">>> ... x" becomes "x".
            if (trimmedLine.StartsWith(_ps2))
            {
                trimmedLine = trimmedLine.Substring(_ps2.Length);
            }

            // A line that held only a prompt is empty by now and is dropped.
            if (!string.IsNullOrEmpty(trimmedLine))
            {
                sanitizedLines.Add(trimmedLine);
            }
        }

        StringBuilder sb = new();
        foreach (string line in sanitizedLines)
        {
            // Each line, the last included, gets a trailing newline, so "x" is sent as "x" plus
            // Environment.NewLine.
            sb.Append(line + Environment.NewLine);
        }
        this.PastedText?.Invoke(this, new EventArgs<string>(sb.ToString()));
    }

    ///// Clean up any resources being used.
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor.
    private void InitializeComponent()
    {
        SuspendLayout();
        ResumeLayout(false);
    }

    private IContainer components;

    #endregion Component Designer generated code
}
