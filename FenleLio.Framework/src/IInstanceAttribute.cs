using System;
using System.ComponentModel;

using FenleLio.Framework;

namespace FenleLio.Framework
{
    /// <summary>
    /// THE INSTANCE ATTRIBUTE interface specifies an object for supporting individual tagged or meta-
    /// data instance annotation. The object has a single data payload and a Universally Unique Identifier - 
    /// the Guid. An instance attribute has the ability to bind the value of a property to a serialized stream
    /// (anything the is IPersistable) and a to value converter (TypeConverter). User level code can
    /// create a propertuntil using the IUser interface, or internally if special api access is needed, 
    /// by instantiating instances directly.
    /// </summary>
    /// <example>
    /// class MyClass : IProperties
    /// {
    ///     public void AppendProperties(PropertiesRecords records)
    ///     {
    ///         records.Append(new IPropertyPair&lt;string&gt;("NickName", "This is your nickname.",
    ///                       this.Nickname, ThReadSemantic.None, String.Empty, string.Empty));
    ///     }
    /// }
    /// </example>
#pragma warning disable 693
    [TypeConverter(typeof(IInstanceAtributeConverter))]
    public interface IInstanceAttribute : IPersistable, ICloneable, IImmutable, IAnnotatable
    {
        /// <summary>
        /// Global unique identifier.
        /// </summary>
        [Browsable(false)]
        Guid Guid { get; }

        /// <summary>
        /// The type of the contained object.
        /// </summary>
        [Browsable(false)]
        Type DataType { get; }
        
        /// <summary>
        /// The contained object.
        /// </summary>
        [Browsable(false)]
        object Data { get; }

        /// <summary>
        /// Flags that this attribute can be combined with one that is duplicated in another.
        /// See the framework's BaseInstanceAttribute for an example.
        /// </summary>
        [Browsable(false)]
        bool IsCombinable { get; }

        /// <summary>
        /// Merges another attribute into this one and returns the combined attribute; use it only
        /// when IsCombinable is true.
        /// </summary>
        IInstanceAttribute Combine(IInstanceAttribute attribute);
    }

}
