/*
 * Typed note whose Body is T, keeping the same NoteConverter.
 */
using System.ComponentModel;

namespace FenleLio.Framework
{
    [TypeConverter(typeof(NoteConverter))]
    public interface INote<T> : INote
    {
        new T Body { get; }
    }
}
