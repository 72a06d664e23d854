/*
 * Keeps an ordered list of notes on a persistable entity and makes any change to that list, or to
 * a note in it, mark the entity dirty. Notes added through AddNote or read during deserialization
 * are hooked to OnNotesCollectionItemChanged through their PersistableStateChanged event, which
 * calls MarkDirty. The remove methods unhook a note before dropping it. Notes are written and read
 * as a generic collection named "Notes", after the base members.
 */
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Framework.Business;

public abstract class EntityBase : ReferenceableBase, IAnnotatable
{
	#region Read-Only Annotatable Properties
	/// <summary>
	/// Notes returns a new array copied from the list, so changing that array does not change the
	/// notes held.
	/// </summary>
	[TypeConverter(typeof(NotesConverter))]
	[DisplayName("Notes")]
	[Category("Annotations")]
	[Description("The separator character to be used when concatenating full names.")]
	[PropertyOrder(-1)]
	[RefreshProperties(RefreshProperties.All)]
	public virtual INote[] Notes => _notes.ToArray();
	#endregion

	#region IAnnotatable Members
	[Browsable(false)]
	[RefreshProperties(RefreshProperties.All)]
	public int NoteCount => _notes.Count;
	#endregion

	public EntityBase()
	{
		_notes = [];
	}

	public EntityBase(IEnumerable<INote> notes)
	{
		// A null sequence gives an empty list; notes passed in here are copied but not hooked to
		// PersistableStateChanged.
		_notes = (notes == null) ? [] : [.. notes];
	}

	public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
	{
		base.DeserializeCompoundTypeMembers(reader);
		// Clearing first keeps deserialization from appending onto notes already held. Notes read
		// here get the same state-change subscription as those added through AddNote.
		foreach (var note in _notes)
			note.PersistableStateChanged -= OnNotesCollectionItemChanged;
		_notes.Clear();
		reader.ReadGenericCollection("Notes", _notes);
		foreach (var note in _notes)
			note.PersistableStateChanged += OnNotesCollectionItemChanged;
	}

	public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
	{
		base.SerializeCompoundTypeMembers(writer);
		writer.WriteGenericCollection("Notes", Notes);
	}

	public void AddNote(INote item)
	{
		_notes.Add(item);
		item.PersistableStateChanged += OnNotesCollectionItemChanged;
		MarkDirty();
	}

	void OnNotesCollectionItemChanged(object? sender, EventArgs e)
	{
		MarkDirty();
	}

	/// <summary>
	/// Unhooks the note and marks the entity dirty only when the list held it; otherwise it returns
	/// false and changes nothing.
	/// </summary>
	public bool RemoveNote(INote item)
	{
		var result = _notes.Remove(item);
		if (result)
		{
			item.PersistableStateChanged -= OnNotesCollectionItemChanged;
			item = null!;
			MarkDirty();
		}

		return result;
	}

	public void RemoveNoteAt(int index)
	{
		// An out-of-range index is ignored without throwing and does not mark the entity dirty.
		if (index >= 0 && index < _notes.Count)
		{
			// Unhooked before RemoveAt, while the index still points at this note.
			_notes[index].PersistableStateChanged -= OnNotesCollectionItemChanged;
			_notes.RemoveAt(index);
			MarkDirty();
		}
	}

	protected List<INote> _notes;
}
