/*
 * A note whose body is a Uri, written as its original text under the key "URI" and parsed back
 * into a Uri when read.
 */
namespace FenleLio.Framework.Business;

public class UriNote : NoteBase, INote<Uri>
{
    /// <summary>
    /// The body stays null until DeserializeSimpleTypeMembers reads "URI".
    /// </summary>
    public UriNote()
    {
    }

    /// <summary>
    /// Initialize a new UriNote instance.
    /// </summary>
    public UriNote(string title, string author, string description, string uri) :
        base(title, author, description)
    {
        // The text must be an absolute URI; new Uri throws UriFormatException for a relative or
        // malformed one.
        _body = new Uri(uri);
    }

    #region Serialization/Deserialization Methods
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);
        if (reader.ReadValue("URI", out string uriStr))
        {
            _body = new Uri(uriStr);
        }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);
        // OriginalString keeps the text as it was given, so reading builds the Uri again from that
        // same text.
        writer.WriteValue("URI", _body.OriginalString);
    }
    #endregion

    #region INote<T> Members
    public Uri Body => _body;
    #endregion

    #region INote Members
    object? INote.Body => _body;
    #endregion

    #region Private Fields
    Uri _body;
    #endregion
}
