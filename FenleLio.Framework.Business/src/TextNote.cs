/*
 * A note whose body is plain text, held in one string and written under the key "BodyText" after
 * the NoteBase fields.
 */
namespace FenleLio.Framework.Business;

public class TextNote : NoteBase, INote<string>
{
    public TextNote()
    {
        // Empty rather than null, so Body is non-null on a note made for deserialization.
        _body = string.Empty;
    }

    /// <summary>
    /// Initialize a new TextNote instance.
    /// </summary>
    /// <param name="title"></param>
    /// <param name="author"></param>
    /// <param name="description"></param>
    /// <param name="body"></param>
    public TextNote(string title, string author, string description, string body) :
        base(title, author, description)
    {
        _body = body;
    }

    #region Serialization/Deserialization Methods
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);
        // If "BodyText" is absent, the body keeps its earlier value.
        if (reader.ReadValue("BodyText", out string? body))
        {
            _body = body;
        }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);
        writer.WriteValue("BodyText", _body);
    }
    #endregion

    #region INote<T> Members
    public string Body => _body;
    #endregion

    #region INote Members
    /// <summary>
    /// The non-generic INote view returns the same string typed as object, so callers holding only
    /// INote see the same body.
    /// </summary>
    object? INote.Body => _body;
    #endregion

    #region Private Fields
    string _body;
    #endregion
}
