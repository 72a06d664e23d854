/*
 * Keeps console input lines for recall, with an empty entry at index 0 so Append always has a last
 * entry to compare against; a cursor of zero or less counts back from the end.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Scripting
{
	public class History
	{
		public History()
		{
			_history = new List<string>();
			_history.Add( "" );
			ResetCursor();
		}

		public void Append( string line )
		{
			int count = _history.Count;
			// Only a repeat of the most recent line is skipped.
			if( line != _history[count - 1] )
			{
				_history.Add( line );
			}
		}

		public void ResetCursor()
		{
			_cursor = 0;
		}

		public bool Contains( string line )
		{
			return _history.Contains( line );
		}

		public string Fetch( int delta )
		{
			if( ( delta < 0 && _cursor > -_history.Count - 1 )
				|| ( delta > 0 && _cursor < -1 ) )
				_cursor += delta;

			// With "", "a", "b" and cursor 0, Fetch(-1) gives "b", then "a", then "a" again,
			// because index is clamped to 1; at cursor 0 the index is past the end and returns
			// empty.
			int index = Math.Max( 1, _history.Count + _cursor );
			if( index < _history.Count )
				return _history[index];

			return String.Empty;
		}

		public int Find( string startingMatch )
		{
			string check = startingMatch.Trim();

			for( int index = _history.Count - 1; index >= 0; index-- )
			{
				if( _history[index].StartsWith( check ) )
					return index;
			}

			return -1;
		}

		private List<string> _history;
		private int _cursor;
	}
}
