/*
 * Records a validation outcome per argument and gathers them keyed by argument name, so results
 * can be found by name or by position. The collection reports where validation first fails, where
 * it last succeeds, and whether everything passed.
 */
using System.Collections.ObjectModel;

namespace FenleLio.Framework
{
    public class ArgumentValidationResult
    {
		public static ArgumentValidationResult CreateValidResult (ICommandArgument argument)
		{
			// A valid result carries an empty message.
			return new ArgumentValidationResult (argument.Name, true, string.Empty);
		}

		public ArgumentValidationResult (string argumentName, bool isValid, string reasonArgumentIsInvalid)
		{
			_argumentName = argumentName;
			_isValid = isValid;
			_message = reasonArgumentIsInvalid;
		}

		public void SetCanonical (bool isValid, string message)
		{
			_isValid = isValid;
			_message = message;
		}

		public string ArgumentName { get { return _argumentName; } }
		public bool IsValid { get { return _isValid; } set { _isValid = value; } }
		public string Message { get { return _message; } set { _message = value; } }

		public override string ToString ()
		{
			return string.Format ("{0}: {1}, \"{2}\"", _argumentName, _isValid, _message);
		}

		private string _argumentName;
		private bool _isValid;
		private string _message;
	}

	public class ArgumentValidationResultCollection : KeyedCollection<string, ArgumentValidationResult>
	{
		public ArgumentValidationResultCollection ()
		{
		}

		/// <summary>
		/// Results are keyed by argument name, so adding two results for the same name throws, as
		/// KeyedCollection rejects duplicate keys.
		/// </summary>
		protected override string GetKeyForItem (ArgumentValidationResult item)
		{
			return item.ArgumentName;
		}

		/// <summary>
		/// Index of the first invalid result, or Count when none fail; validities [true, false,
		/// true] give 1, and [true, true, true] give 3.
		/// </summary>
		public int FirstInvalidArgumentIndex 
		{
			get
			{
				for (int i = 0; i < this.Count; ++i)
				{
					if (false == this.Items[i].IsValid)
					{
						return i;
					}
				}
				return this.Count;
			}
		}

		/// <summary>
		/// Scans every entry without stopping early, so invalid entries in between are skipped
		/// over; [true, false, true] gives 2, and no valid entries gives -1.
		/// </summary>
		public int LastValidIndex
		{
			get
			{
				int lastIndex = -1;
				for (int i = 0; i < this.Count; ++i)
				{
					if (this.Items[i].IsValid)
					{
						lastIndex = i;
					}
				}
				return lastIndex;
			}
		}

		/// <summary>
		/// An empty collection counts as all valid.
		/// </summary>
		public bool AreAllArgumentsValid
		{
			get 
			{
				foreach (ArgumentValidationResult r in this.Items)
				{
					if (false == r.IsValid)
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}
