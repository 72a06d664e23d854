/*
 * Parses plain-text maneuvering coefficient files into coefficient objects, in two layouts.
 * LoadLinearCoefficients reads whitespace-separated lines: `#` starts a comment, and the first
 * word of each line picks an option, the speed list or a named term. ColumnLoad, which Load calls,
 * reads a fixed-column layout through ReadLine and ReadCoefs. In that layout, section words
 * (Surge, Sway, Roll, Yaw) choose which table the following term lines fill. Both loaders report a
 * missing speed list or a malformed line through the bool result or by throwing, and set
 * manCoefficients only on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	public class ManeuveringFactory
	{
		private static string StripComment(string line)
		{
			// Removes everything from the first `#` to the end of the line, so "Xu 1.5 # note"
			// becomes "Xu 1.5 ".
			const string commentpattern = @"#.*$";
			return Regex.Replace(line, commentpattern, string.Empty);
		}

		/// <summary>
		/// Splits the line into WORDS.  A WORD is defined to be continuous sequence of alphanumeric and underscore characters.  The entire line is checked, so make sure to CNutS a line before parsing it.
		/// </summary>
		/// <param name="line">Contents of a line, presumably read from a file.</param>
		private static string[] ParseWords(string line)
		{
			const string wordpattern = @"(\w+)";
			// `\w` covers letters, digits and underscore, so "fn:" yields the single word "fn".
			MatchCollection matchColl = Regex.Matches(line, wordpattern);

			// Null rather than an empty array is the no-content signal that callers test for.
			if (matchColl.Count == 0)
				return null;

			string[] word = new string[matchColl.Count];

			int index = 0;
			foreach (Match thematch in matchColl)
			{
				word[index++] = thematch.Value;
			}

			return word;
		}

		/// <summary>
		/// Splits the line into FIELDS.  A FIELD is defined to be continuous sequence of non-whitespace characters.  The entire line is checked, so make sure to CNutS a line before parsing it.
		/// </summary>
		private static string[] ParseFields(string line)
		{
			const string wordpattern = @"(\S+)";
			MatchCollection matchColl = Regex.Matches(line, wordpattern);

			// A blank or whitespace-only line gives null here, which the loader uses to skip it.
			if (matchColl.Count == 0)
				return null;

			string[] word = new string[matchColl.Count];

			int index = 0;
			foreach (Match thematch in matchColl)
			{
				word[index++] = thematch.Value;
			}

			return word;
		}


		public static bool LoadLinearCoefficients(string filename, out ILinearManeuveringCoefficients manCoefficients)
		{
			if (File.Exists(filename))
			{
				using (StreamReader inputFile = File.OpenText(filename))
				{
					// The table gets one row per member of Terms, and rows are later indexed by a
					// term's integer value.
					int rows = Enum.GetValues(typeof(LinearManeuveringCoefficients.Terms)).Length;
					double[] speeds = null;
					double[,] coefs = null;
					manCoefficients = null;

					Dictionary<string, double> options = new Dictionary<string, double>();

					while (!inputFile.EndOfStream)
					{
						string thisline = StripComment(inputFile.ReadLine());
						string[] fields = ParseFields(thisline);

						if (fields != null && fields.Length >= 1)
						{
							// Only the first field is split into words, so the keyword is its
							// leading `\w` run and any trailing punctuation is ignored.
							string[] words = ParseWords(fields[0]);

							if (words != null)
							{
								switch (words[0].ToLowerInvariant())
								{
									case "option":
										// An option line needs a name and a value; the name is
										// upper-cased, and a repeated name makes Dictionary.Add
										// throw.
										options.Add(fields[1].ToUpperInvariant(), double.Parse(fields[2]));
										break;
									case "fn":
										// Every field after the keyword is a speed, so "fn 0.1 0.2
										// 0.3" gives three columns.
										speeds = new double[fields.Length - 1];
										for (int counter = 0; counter < speeds.Length; counter++)
											speeds[counter] = double.Parse(fields[counter + 1]);

										// The table is sized only by the first fn line; a later fn
										// line replaces the speeds but keeps the existing table.
										if (coefs == null)
											coefs = new double[rows, speeds.Length];

										break;
									default:
										{
											// Term names match case-insensitively; an unknown name
											// makes Enum.Parse throw out of this method.
											LinearManeuveringCoefficients.Terms terms = (LinearManeuveringCoefficients.Terms)Enum.Parse(typeof(LinearManeuveringCoefficients.Terms), words[0], true);

											// A fn line must come before any term line, and each
											// term line needs exactly one value per speed;
											// otherwise the load fails with manCoefficients still
											// null.
											if (fields.Length > 1 && speeds.Length == fields.Length - 1)
											{
												for (int counter = 0; counter < speeds.Length; counter++)
													coefs[(int)terms, counter] = double.Parse(fields[counter + 1]);
											}
											else
											{
												return false;
											}
											break;
										}
								}
							}
						}
					}

					// A file with no fn line, or only comments, gives false.
					if ((speeds == null) || (coefs == null))
						return false;

					manCoefficients = new LinearManeuveringCoefficients(speeds, coefs, options);
				}
			}
			else
			{
				// A missing file throws here, whereas ColumnLoad returns false for the same case.
				throw new FileNotFoundException(filename + " not found.");
			}

			return true;
		}

		public static bool Load(string fileName, out IManeuveringCoefficients manCoefficients)
		{
			return ColumnLoad(fileName, out manCoefficients);
		}


		/// <summary>
		/// Reads in a column formatted maneuvering coefficients file
		/// </summary>
		/// <param name="fileName"></param>
		public static bool ColumnLoad(string fileName, out IManeuveringCoefficients manCoefficients)
		{
			string buffer;
			string[] toks;

			int numberOfTerms = Enum.GetValues(typeof(ManeuveringCoefficients.Terms)).Length;
			// Defaults stay in place when their keywords are absent: three zero Froude columns, an
			// empty polynomial and a NaN draught arm.
			double[] FnList = new double[3];
			double[,] SurCoefs = new double[3, numberOfTerms];
			double[,] SwyCoefs = new double[3, numberOfTerms];
			double[,] RolCoefs = new double[3, numberOfTerms];
			double[,] YawCoefs = new double[3, numberOfTerms];

			IPolynomial resist = new Polynomial();
			double draughtarm = double.NaN;
			manCoefficients = null;

			if (File.Exists(fileName))
			{
				using (System.IO.StreamReader inputFile = File.OpenText(fileName))
				{
					// Term lines that come before any section word go into the surge table.
					double[,] coefs = SurCoefs;

					bool eof;
					do
					{
						// ReadLine reports end of stream together with the last data line, so that
						// line is still processed before the loop exits.
						eof = ReadLine(inputFile, out buffer, out toks);

						if (toks != null && toks.Length >= 1)
						{
							if (toks[0].Equals("DRAUGHT_ARM", StringComparison.InvariantCultureIgnoreCase))
							{
								// A bare DRAUGHT_ARM gives 0.0, and an unparsable value also
								// leaves 0 because TryParse sets its output to 0 on failure.
								if (toks.Length < 2)
								{
									draughtarm = 0.0;
								}
								else
								{
									double.TryParse(toks[1], NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out draughtarm);
								}
							}
							else if (toks[0].Equals("FnResist", StringComparison.InvariantCultureIgnoreCase))
							{
								// The remaining tokens become the polynomial coefficients in
								// order; one bad token keeps the previous polynomial unchanged.
								int count = toks.Length - 1;
								if (count >= 1)
								{
									double[] resistance = new double[count];
									bool err = false;
									for (int index = 0; index < count; index++)
									{
										if (!double.TryParse(toks[index + 1], NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out resistance[index]))
										{
											err = true;
											break;
										}
									}
									if (!err)
									{
										resist = new Polynomial(resistance);
									}
								}
							}
							else if (toks[0].Equals("Resist", StringComparison.InvariantCultureIgnoreCase))
							{
							}
							else if (toks[0].Equals("Fn", StringComparison.InvariantCultureIgnoreCase))
							{
								// The Fn values come from fixed columns of the whole line, not
								// from the tokens.
								FnList = ReadCoefs(buffer);
							}
							else if (toks[0].Equals("Surge", StringComparison.InvariantCultureIgnoreCase))
							{
								coefs = SurCoefs;
							}
							else if (toks[0].Equals("Sway", StringComparison.InvariantCultureIgnoreCase))
							{
								coefs = SwyCoefs;
							}
							else if (toks[0].Equals("Roll", StringComparison.InvariantCultureIgnoreCase))
							{
								coefs = RolCoefs;
							}
							else if (toks[0].Equals("Yaw", StringComparison.InvariantCultureIgnoreCase))
							{
								coefs = YawCoefs;
							}
							else
							{
								try
								{
									// Unknown names are skipped through the ArgumentException
									// catch. Here the Froude index is the row and the term is the
									// column, the reverse of the linear loader.
									ManeuveringCoefficients.Terms term = (ManeuveringCoefficients.Terms)Enum.Parse(typeof(ManeuveringCoefficients.Terms), toks[0], true);

									double[] terms = ReadCoefs(buffer);
									for (int counter = 0; counter < 3; counter++)
										coefs[counter, (int)term] = terms[counter];
								}
								catch (ArgumentException)
								{
								}
							}
						}
					} while (!eof);

					// All four tables are assigned even if their sections never appeared, in which
					// case they stay zero.
					manCoefficients = new ManeuveringCoefficients();
					manCoefficients.Fn = FnList;
					manCoefficients.Sur = SurCoefs;
					manCoefficients.Swy = SwyCoefs;
					manCoefficients.Rol = RolCoefs;
					manCoefficients.Yaw = YawCoefs;
					manCoefficients.FnResist = resist;
					manCoefficients.DraughtArm = draughtarm;
					return true;
				}
			}

			return false;
		}

		static bool ReadLine(StreamReader input, out string buffer, out string[] tokens)
		{
			buffer = string.Empty;
			tokens = null;
			bool eof = true;

			// Loops until a line with content is found or the stream ends. For a final line "Xu
			// 1", it returns that text with eof true.
			while (!(eof = input.EndOfStream))
			{
				buffer = input.ReadLine();
				eof = input.EndOfStream;
				buffer = buffer.Trim();
				//
				// If the buffer is empty move on, also if the first character is an octothorp it's a comment line.
				//
				if (buffer.Length <= 0 || buffer[0] == '#')
					continue;
				//
				// Remove the end of line comment (but not before the first character of buffer) so that I won't accidentally read
				// otherwise innocent comments as data (all #'s before and excepting the first character are comments).
				//
				int comment = buffer.IndexOf('#');
				// Index 0 was already treated as a whole-line comment, so only a later `#` cuts
				// the line.
				if (comment > 0)
					buffer = buffer.Substring(0, comment);

				//
				// After removing any comments, trim the line again and if it's not empty return it,
				// otherwise look at the next line.
				//
				buffer = buffer.Trim();
				if (buffer.Length > 0)
				{
					// Tokens split on spaces and tabs only.
					tokens = buffer.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					break;
				}
			}

			return eof;
		}

		/// <summary>
		/// Fixed columns apply: characters 0-7 hold the label, 8-19 the first value, 20-31 the
		/// second, and 32 onward the third. Positions count from the line's first non-blank
		/// character, because ReadLine trims. For example, a line of length 25 fills values 0 and 1
		/// from 8-19 and 20-24. Any blank or unparsable column stays 0.
		/// </summary>
		static double[] ReadCoefs(string buffer)
		{
			double[] coefs = new double[3];
			double val;
			int length = buffer.Length;
			if (length > 32)
			{
				if (double.TryParse(buffer.Substring(8, 12).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
				{
					coefs[0] = val;
				}
				if (double.TryParse(buffer.Substring(20, 12).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
				{
					coefs[1] = val;
				}
				if (double.TryParse(buffer.Substring(32).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
				{
					coefs[2] = val;
				}
			}
			else if (length > 20)
			{
				if (double.TryParse(buffer.Substring(8, 12).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
				{
					coefs[0] = val;
				}
				if (double.TryParse(buffer.Substring(20).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
				{
					coefs[1] = val;
				}
			}
			else if (length > 8 && double.TryParse(buffer.Substring(8).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Globalization.CurrentCulture, out val))
			{
				coefs[0] = val;
			}
			return coefs;
		}
	}
}
