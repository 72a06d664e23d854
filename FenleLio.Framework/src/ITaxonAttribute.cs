using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    /// <summary>
    /// THE INSTANCE ATTRIBUTE interface specifies an object for supporting individual tagged or meta-
    /// data annotation on a per instance basis. The object has a single data payload and a Universally 
    /// Unique Identifier - the Guid. An instance attribute has the ability to bind the value of a property to 
    /// a serialized stream (anything the is IPersistable) and a to value converter (TypeConverter). User 
    /// level code can create a propertyuntil using the IUser interface, or internally if special api access is needed, 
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
    public interface ITaxonAttribute : IInstanceAttribute
    {
        /// <summary>
        /// True when the value comes from an ancestor taxon instead of this one.
        /// </summary>
        bool IsInherited { get; }
        
        /// <summary>
        /// Gets the payload, which may be inherited.
        /// </summary>
        object GetData();
        
        /// <summary>
        /// Sets the payload on this taxon.
        /// </summary>
        void SetData(object dataValue);

        /// <summary>
        /// The property the attribute binds to.
        /// </summary>
        string PropertyName { get; }

        /// <summary>
        /// The TypeConverter used to show and edit the value.
        /// </summary>
        Type PropertyConverterType { get; }
    }
}
