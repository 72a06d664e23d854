using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenleLio.Scripting.Winforms;
using Xunit;

namespace FenleLio.Scripting.Tests
{
	/// <summary>
	/// DLRHost is one instance per process, so every test that runs code through it stays in this class.
	/// </summary>
	public class ScriptingTests
	{
		/// <summary>
		/// Every test in this class shares this one host, so a name that one test assigns stays
		/// bound for the tests that run after it.
		/// </summary>
		private static readonly DLRHost Host = DLRHost.CreateDLRHost(null);

		[Fact]
		public void AStatementKeepsItsVariablesForTheNextCall()
		{
			var output = new StringWriter();
			Host.RedirectOut(output);

			// Execute gives an empty string for an assignment, and the value is read back only
			// through EvaluateExpression.
			Assert.Equal("", Host.Execute("x = 2"));
			Assert.Equal(3, Host.EvaluateExpression("x + 1"));
			Host.Execute("y = 5\nz = x + y\n");
			Assert.Equal(7, Host.EvaluateExpression("z"));
			Host.Execute("print('hi', z)");
			// Python's print puts one space between its arguments and ends with "\n", whatever the
			// platform line ending is.
			Assert.Equal("hi 7\n", output.ToString());
		}

		[Fact]
		public void ASyntaxErrorIsWrittenAsPythonReportsIt()
		{
			var output = new StringWriter();
			Host.RedirectOut(output);

			Host.Execute("x = = 1");

			Assert.Contains("SyntaxError: invalid syntax", output.ToString());
			// A line that can never become valid gets no continuation prompt, while a block header
			// that needs a body does.
			Assert.False(Host.PromptForContinuation("x = = 1"));
			Assert.True(Host.PromptForContinuation("def f():"));
		}

		[Fact]
		public void HistoryWalksBackAndForwardSkippingRepeats()
		{
			var history = new History();
			foreach (var line in new[] { "a", "b", "b", "c" })
				history.Append(line);

			// Walking back gives each line once: the repeated "b" was stored a single time.
			Assert.Equal(new[] { "c", "b", "a" }, new[] { history.Fetch(-1), history.Fetch(-1), history.Fetch(-1) });
			// Going back past the oldest line keeps returning it.
			Assert.Equal("a", history.Fetch(-1));
			// Walking forward stops at the newest line, and further calls keep returning it.
			Assert.Equal(new[] { "a", "b", "c", "c" }, new[] { history.Fetch(1), history.Fetch(1), history.Fetch(1), history.Fetch(1) });
		}

		[Fact]
		public void TheConsoleRunsATypedLineAndShowsItsResult()
		{
			var console = new ScriptConsole(Host);
			var box = console.Controls.OfType<ConsoleTextBox>().Single();
			Type("b = 7 * 6", box);
			Type("b + 1", box);

			// The assignment prints nothing and the expression prints its value (42 + 1). The box
			// ends lines with "\r\n", so they are normalised before comparing.
			Assert.Equal(">>> b = 7 * 6\n>>> b + 1\n43\n>>> ", box.Text.Replace("\r\n", "\n"));
			Press(Keys.Up, box);
			Assert.EndsWith(">>> b + 1", box.Text);
		}

		[Fact]
		public void ATypedLineRunsWithThePromptTextInsideItsCode()
		{
			var console = new ScriptConsole(Host);
			var box = console.Controls.OfType<ConsoleTextBox>().Single();
			Type("p = 'a >>> b'", box);
			Type("p", box);

			// The value comes back quoted, so the prompt text inside the string is part of the
			// code and not a new prompt.
			Assert.EndsWith("\n'a >>> b'\n>>> ", box.Text.Replace("\r\n", "\n"));
		}

		private static void Type(string line, ConsoleTextBox box)
		{
			box.AppendText(line);
			Press(Keys.Return, box);
		}

		private static void Press(Keys key, Control box)
		{
			// OnKeyDown is protected, so it is raised through reflection, and the control handles
			// the key without a real keyboard message.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(box, new object[] { new KeyEventArgs(key) });
		}
	}
}
