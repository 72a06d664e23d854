/*
 * Holds the title, author and description shared by note types. These are written as simple-type
 * members under the keys "title", "author" and "description", after the base members. On reading,
 * a field is assigned only when its key is read successfully, so missing keys keep the values set
 * at construction. The values can't be changed through the properties and are grouped under "Note
 * Info" in property grids.
 */
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Framework.Business;

[TypeConverter(typeof(NoteConverter))]
public abstract class NoteBase : PersistableBase
{
	public NoteBase()
	{
		// Empty strings keep the properties non-null on a note made for deserialization.
		_title = string.Empty;
		_author = string.Empty;
		_description = string.Empty;
	}

	/// <summary>
	/// Initialize a new Note instance.
	/// </summary>
	/// <param name="title"></param>
	/// <param name="author"></param>
	/// <param name="description"></param>
	public NoteBase(string title, string author, string description)
	{
		_title = title;
		_author = author;
		_description = description;
	}

	#region Serialization/Deserialization Methods
	public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
	{
		base.SerializeSimpleTypeMembers(writer);
		writer.WriteValue("title", _title);
		writer.WriteValue("author", _author);
		writer.WriteValue("description", _description);
	}

	public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
	{
		base.DeserializeSimpleTypeMembers(reader);
		// A missing key leaves the field as it was; for example, a stream without "author" keeps
		// the empty string from the parameterless constructor.
		if (reader.ReadValue("title", out string? title))
		{
			_title = title;
		}

		if (reader.ReadValue("author", out string? author))
		{
			_author = author;
		}

		if (reader.ReadValue("description", out string? description))
		{
			_description = description;
		}
	}
	#endregion

	#region INote Members
	[DisplayName("Title")]
	[Category("Note Info")]
	[Description("The title of the Note.")]
	[PropertyOrder(1)]
	public virtual string Title => _title;

	[DisplayName("Author")]
	[Category("Note Info")]
	[Description("The author of the Note.")]
	[PropertyOrder(3)]
	public virtual string Author => _author;

	/// <summary>
	/// Ordered 2, so it appears between Title (1) and Author (3) although it is declared last.
	/// </summary>
	[DisplayName("Description")]
	[Category("Note Info")]
	[Description("The description of the Note.")]
	[PropertyOrder(2)]
	public virtual string Description => _description;
	#endregion

	#region Private Fields
	string _title;
	string _author;
	string _description;
	#endregion
}
