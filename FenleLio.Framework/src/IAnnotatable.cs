using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Base interface for provide object level annotation support.
	/// </summary>
	public interface IAnnotatable
  {  
    /// <summary>
    /// Array of notes attached to an object ordered to reflect the user entry order.
    /// </summary>
    INote[] Notes { get; }

    /// <summary>
    /// Number of notes attached to an object.
    /// </summary>
    int NoteCount { get; }

    /// <summary>
    /// Adds a note to an object.
    /// </summary>
    /// <param name="item">Note to add to the object.</param>
    void AddNote(INote item);

    /// <summary>
    /// Removes a note from an object.
    /// </summary>
    /// <param name="item">Note to remove from the object.</param>
    /// <returns>true if the note was removed, false otherwise.</returns>
    bool RemoveNote(INote item);

    /// <summary>
    /// Removes a note based on its index. Notes are ordered to reflect the user entry order.
    /// </summary>
    /// <param name="index">The index of the note to remove.</param>
    void RemoveNoteAt(int index);	
  }
}
