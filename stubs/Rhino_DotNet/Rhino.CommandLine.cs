// Plain stand-in for the CAD host's SDK: the typed command line that feeds commands and their
// prompts, written for the plug-in's calls (RunScript, the get classes, Print).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RMA.Rhino
{
	/// <summary>
	/// The host's command line: a queue of typed answers. A script is the command's name followed
	/// by the answers its prompts take, in order; prompts take their answers from the front of the
	/// queue and an empty queue cancels the prompt.
	/// </summary>
	internal static class CommandLine
	{
		private static readonly LinkedList<string> answers = new LinkedList<string>();

		/// <summary>Runs a command by its English name; set by the newer SDK's command table.</summary>
		internal static Func<string, bool> CommandRunner;

		/// <summary>Commands the host itself offers (name, run with the script's own answers).</summary>
		private static readonly Dictionary<string, Func<List<string>, bool>> builtIns =
			new Dictionary<string, Func<List<string>, bool>>(StringComparer.OrdinalIgnoreCase);

		internal static string Prompt = "Command";

		static CommandLine()
		{
			builtIns["SelNone"] = args => { MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc(); if (doc != null) doc.UnselectAll(); return true; };
			builtIns["SelAll"] = args => { MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc(); if (doc != null) doc.SelectAll(); return true; };
			builtIns["Undo"] = args => { MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc(); return doc != null && doc.UndoLast(); };
			// View, options and display commands have nothing to act on without a display.
			foreach (string name in new[] { "Zoom", "Options", "CullControlPolygon", "DocumentPropertiesPage", "Redraw", "Enter", "Cancel" })
				builtIns[name] = args => true;
		}

		internal static void Print(string text)
		{
			Console.Write(text);
			Console.Out.Flush();
		}

		/// <summary>Splits a typed line at blanks; double quotes keep blanks inside one answer.</summary>
		internal static List<string> Tokenize(string script)
		{
			List<string> tokens = new List<string>();
			if (string.IsNullOrEmpty(script)) return tokens;
			StringBuilder current = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in script)
			{
				if (c == '"') { quoted = !quoted; any = true; continue; }
				if (!quoted && char.IsWhiteSpace(c))
				{
					if (any) { tokens.Add(current.ToString()); current.Clear(); any = false; }
					continue;
				}
				current.Append(c);
				any = true;
			}
			if (any) tokens.Add(current.ToString());
			return tokens;
		}

		/// <summary>A command or option name without the host's prefixes (- _ ! ').</summary>
		internal static string Bare(string token)
		{
			int i = 0;
			while (i < token.Length && (token[i] == '-' || token[i] == '_' || token[i] == '!' || token[i] == '\'')) i++;
			return token.Substring(i);
		}

		/// <summary>Puts answers at the front of the queue, before those already waiting.</summary>
		internal static void PushFront(IList<string> tokens)
		{
			for (int i = tokens.Count - 1; i >= 0; i--) answers.AddFirst(tokens[i]);
		}

		internal static void Append(IEnumerable<string> tokens)
		{
			foreach (string t in tokens) answers.AddLast(t);
		}

		internal static void Clear() { answers.Clear(); }

		/// <summary>Takes the next answer; null when nothing is left.</summary>
		internal static string Next()
		{
			if (answers.Count == 0) return null;
			string t = answers.First.Value;
			answers.RemoveFirst();
			return t;
		}

		/// <summary>Runs a typed line: each command name takes the answers that follow it.</summary>
		internal static bool RunScript(string script)
		{
			List<string> tokens = Tokenize(script);
			if (tokens.Count == 0) return false;
			string name = Bare(tokens[0]);
			List<string> rest = tokens.GetRange(1, tokens.Count - 1);
			Print(Prompt + ": " + script + Environment.NewLine);
			Func<List<string>, bool> builtIn;
			if (builtIns.TryGetValue(name, out builtIn))
				return builtIn(rest);
			PushFront(rest);
			if (CommandRunner != null && CommandRunner(name))
				return true;
			return false;
		}

		internal static bool IsEnter(string token)
		{
			string b = Bare(token);
			return b.Length == 0 || b.Equals("Enter", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool IsCancel(string token)
		{
			string b = Bare(token);
			return b.Equals("Cancel", StringComparison.OrdinalIgnoreCase) || b.Equals("Escape", StringComparison.OrdinalIgnoreCase) || b.Equals("Esc", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool TryNumber(string token, out double value)
		{
			return double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>Reads "x,y,z" (or "x,y").</summary>
		internal static bool TryPoint(string token, out double x, out double y, out double z)
		{
			x = y = z = 0;
			string[] parts = token.Split(',');
			if (parts.Length < 2 || parts.Length > 3) return false;
			if (!TryNumber(parts[0], out x) || !TryNumber(parts[1], out y)) return false;
			if (parts.Length == 3 && !TryNumber(parts[2], out z)) return false;
			return true;
		}

		/// <summary>Reads "r,g,b" or a colour name.</summary>
		internal static bool TryColor(string token, out System.Drawing.Color color)
		{
			color = System.Drawing.Color.Empty;
			string[] parts = token.Split(',');
			int r, g, b;
			if (parts.Length == 3 && int.TryParse(parts[0], out r) && int.TryParse(parts[1], out g) && int.TryParse(parts[2], out b))
			{
				color = System.Drawing.Color.FromArgb(Clamp(r), Clamp(g), Clamp(b));
				return true;
			}
			System.Drawing.Color named = System.Drawing.Color.FromName(token);
			if (named.IsKnownColor) { color = named; return true; }
			return false;
		}

		private static int Clamp(int v) { return Math.Max(0, Math.Min(255, v)); }
	}
}
