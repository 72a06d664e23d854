using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
  /// <summary>
  /// This is a proxy class for ITypeDescriptorContext objects. What it allows us to do
  /// is re-write what objects are supplied to context providers for use by things like
  /// TypeConverters.
  /// </summary>
  public class CustomTypeDescriptorContext : ITypeDescriptorContext
  {
    /// <summary>
    /// For each of Container, Instance and PropertyDescriptor, a null override falls back to the
    /// prototype's value. A null therefore can never be forced through.
    /// </summary>
    private ITypeDescriptorContext _prototype=null;
    private IContainer _container=null;
    private object _instance=null;
    private PropertyDescriptor _propertyDescriptor=null;
    /// <param name="prototype">Use the client's context supplied to the type converter's conversion methods. Should never be NULL.</param>
    /// <param name="container">Specify the lifetime of the client's ITypeDescriptorContext.Container while we're converting.</param>
    /// <param name="instance">Override the instance associated with this context for the client while we're converting.</param>
    /// <param name="propertyDescriptor">Override the propertyDescriptor supplied to the client while we're converting.</param>
    public CustomTypeDescriptorContext(ITypeDescriptorContext prototype, IContainer container=null, object instance = null, System.ComponentModel.PropertyDescriptor propertyDescriptor=null)
    {
      // The prototype is not checked. Without one, every fallback and forwarded call throws
      // NullReferenceException.
      _prototype = prototype;
      _container = container;
      _instance = instance;
      _propertyDescriptor = propertyDescriptor;
    }
    #region ITypeDescriptorContext Members

    public IContainer Container
    {
      get
      {
        if (null != _container)
          return _container;
        return _prototype.Container;
      }
    }
    public object Instance
    {
      get
      {
        if (null != _instance)
          return _instance;
        return _prototype.Instance;
      }
    }
    /// <summary>
    /// Change notifications and services always go to the prototype, even when Instance is
    /// overridden.
    /// </summary>
    public void OnComponentChanged()
    {
      _prototype.OnComponentChanged();
    }
    public bool OnComponentChanging()
    {
      return _prototype.OnComponentChanging();
    }
    public PropertyDescriptor PropertyDescriptor
    {
      get
      {
        if (null != _propertyDescriptor)
          return _propertyDescriptor;
        return _prototype.PropertyDescriptor;
      }
    }

    #endregion

    #region IServiceProvider Members
    public object GetService(Type serviceType)
    {
      return _prototype.GetService(serviceType);
    }
    #endregion
  }
}
