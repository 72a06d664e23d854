/*
 * Declares a persistable note with title, author, description and an untyped body. Its type
 * converter is NoteConverter, and property grids refresh all properties when it changes.
 */
using System.ComponentModel;


namespace FenleLio.Framework
{
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(NoteConverter))]
    public interface INote : IPersistable
    {
        string Title { get; }

        string Author { get; }

        string Description { get; }

        object Body { get; }
    }
}
