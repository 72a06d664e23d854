/*
 * Holds named values in a dictionary and exposes each one to TypeDescriptor-based tools as a
 * property, through a matching list of SyntheticPropertyDescriptor objects. Every path that adds
 * or removes a key updates both collections, so GetProperties lists exactly the keys present, in
 * the order they were added. Descriptors read and write through the bag's string indexer, and
 * setting a value there raises PropertyChanged with the key as the property name. All other
 * type-description queries are answered from the class's own metadata.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Framework
{
  [TypeConverter(typeof(SyntheticPropertyBagConverter))]
  public class SyntheticPropertyBag : ICustomTypeDescriptor, IEnumerable<KeyValuePair<string,object>>, INotifyPropertyChanged
  {
    private Dictionary<string, object> _syntheticProperties;
    private List<PropertyDescriptor> _syntheticDescriptors;
    public SyntheticPropertyBag()
    {
      _syntheticProperties = new Dictionary<string, object>();
      _syntheticDescriptors = new List<PropertyDescriptor>();
    }
    public SyntheticPropertyBag(IDictionary<string, object> arguments)
      : this()
    {
      // Copies each pair and gives it a descriptor with no attributes; no PropertyChanged is
      // raised.
      foreach (var pair in arguments)
      {
        _syntheticProperties.Add(pair.Key, pair.Value);
        var pd = new SyntheticPropertyDescriptor(this, pair.Key, null);
        _syntheticDescriptors.Add(pd);
      }
    }

    /// <summary>
    /// True if the specified key is in the dictionary
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool Contains( string key )
    {
      return _syntheticProperties.ContainsKey(key);
    }

    /// <summary>
    /// Set or retrieve a value of a named synthetic property.
    /// If set, and the specified key name isn't in the dicionary, the key is added.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object this[string key]
    {
      // Reading a missing key throws KeyNotFoundException, so check with Contains first.
      get { return _syntheticProperties[key]; }
      set
      {
        // An unknown key gets its descriptor before the value is stored, so the property already
        // exists when PropertyChanged fires; an existing key has its value replaced and still
        // raises the event.
        if (!_syntheticProperties.ContainsKey(key))
        {
          var pd = new SyntheticPropertyDescriptor(this, key, null);
          _syntheticDescriptors.Add( pd );
        }
        _syntheticProperties[key] = value;
        this.RaiseNotifyPropertyChanged(key);
      }
    }

    /// <summary>
    /// Add a properties to the bag.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="attributes"></param>
    public void AddProperty(string key, Object value, Attribute[] attributes)
    {
      // Unlike the indexer, a duplicate key throws instead of overwriting, the descriptor gets the
      // supplied attributes, and no PropertyChanged is raised.
      if (_syntheticProperties.ContainsKey(key))
        throw new ArgumentException( string.Format( "Key ({0}) already exists", key ) );
      var pd = new SyntheticPropertyDescriptor(this, key, attributes);
      _syntheticDescriptors.Add(pd);
      _syntheticProperties[key] = value;
    }

    /// <summary>
    /// Remove a property from our collection
    /// </summary>
    /// <param name="key"></param>
    public bool RemoveProperty( string key )
    {
      // Removes the value and the first descriptor with the same name, returning false if the key
      // was absent; no event is raised.
      if (_syntheticProperties.ContainsKey(key))
      {
        _syntheticProperties.Remove(key);
        for (var ix = 0; ix < _syntheticDescriptors.Count; ix++)
        {
          if (_syntheticDescriptors[ix].Name == key)
          {
            _syntheticDescriptors.RemoveAt(ix);
            break;
          }
        }
        return true;
      }
      return false;
    }

    #region ICustomTypeDescriptor

    /// <summary>
    /// Passing true for noCustomTypeDesc makes TypeDescriptor skip this ICustomTypeDescriptor
    /// implementation, so these calls return the class's own metadata instead of coming back here.
    /// </summary>
    public virtual AttributeCollection
        GetAttributes()
    {
      return TypeDescriptor.GetAttributes(this, true);
    }

    public virtual String GetClassName()
    {
      return TypeDescriptor.GetClassName(this, true);
    }

    public virtual String GetComponentName()
    {
      return TypeDescriptor.GetComponentName(this, true);
    }

    public virtual TypeConverter GetConverter()
    {
      return TypeDescriptor.GetConverter(this, true);
    }

    public virtual EventDescriptor GetDefaultEvent()
    {
      return TypeDescriptor.GetDefaultEvent(this, true);
    }

    public virtual PropertyDescriptor GetDefaultProperty()
    {
      return TypeDescriptor.GetDefaultProperty(this, true);
    }

    public virtual object GetEditor(Type editorBaseType)
    {
      return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public virtual EventDescriptorCollection
        GetEvents(Attribute[] attributes)
    {
      return TypeDescriptor.GetEvents(this, attributes, true);
    }

    public virtual EventDescriptorCollection
        GetEvents()
    {
      return TypeDescriptor.GetEvents(this, true);
    }

    public virtual PropertyDescriptorCollection
        GetProperties(Attribute[] attributes)
    {
      // The attribute filter is ignored; the collection is built from a copy of the descriptor
      // list, so later additions do not change one already handed out.
      var arr = _syntheticDescriptors.ToArray();
      return new PropertyDescriptorCollection( arr ) ;
    }

    public virtual PropertyDescriptorCollection
        GetProperties()
    {
      return this.GetProperties(null);
    }

    public virtual object GetPropertyOwner(PropertyDescriptor pd)
    {
      // Returning the bag means tools pass the bag itself as the component, which is what
      // SyntheticPropertyDescriptor checks before reading or writing.
      return this;
    }
    #endregion

    #region ICollection<KeyPairValue> members
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
      // The dictionary's struct enumerator is boxed and cast to the generic interface it
      // implements.
      return _syntheticProperties.GetEnumerator() as IEnumerator<KeyValuePair<string, object>>;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _syntheticProperties.GetEnumerator();
    }
    #endregion

    #region INotifyPropertyChanged members

    /// <summary>
    /// NonSerialized on the backing field keeps subscribers out of any serialized form of the bag.
    /// </summary>
    [field: NonSerializedAttribute]
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaiseNotifyPropertyChanged( string propertyName )
    {
      var args = new PropertyChangedEventArgs( propertyName );
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, args);
      }
    }

    #endregion

  }
}
