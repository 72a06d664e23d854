/*
 * Adapts a command argument to the System.ComponentModel type-conversion API. The context exposes
 * the argument as Instance and wraps it in a read-only property descriptor whose type is the
 * argument's value type, so a TypeConverter given this context can learn the type it converts to.
 * Container and GetService always return null, and the change hooks do nothing.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    public class ArgumentTypeDescriptorContext : ITypeDescriptorContext
    {
		/// <summary>
		/// Empty context: Instance and PropertyDescriptor both stay null, for converters that need
		/// neither.
		/// </summary>
		public ArgumentTypeDescriptorContext ()
		{
			_instance = null;
			_descriptor = null;
		}
		public ArgumentTypeDescriptorContext (ICommandArgument argument)
		{
			_instance = argument;
			_descriptor = new ArgumentPropertyDescriptor (argument);
		}

		#region ITypeDescriptorContext Members
		public IContainer Container 
		{
			get { return null; }
		}
		public object Instance 
		{
			get { return _instance; }
		}
		public void OnComponentChanged () {}
		/// <summary>
		/// Returning false reports that the component may not be changed, matching the read-only
		/// descriptor.
		/// </summary>
		public bool OnComponentChanging () { return false; }
		public PropertyDescriptor PropertyDescriptor 
		{
			get { return _descriptor; }
		}
		#endregion // ITypeDescriptorContext Members

		#region IServiceProvider Members
		public object GetService (Type serviceType) 
		{
			return null;
		}
		#endregion // IServiceProvider Members

		private ICommandArgument _instance;
		private PropertyDescriptor _descriptor;
	}

	public class ArgumentPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Name and attributes come from the argument; the descriptor only describes it, since
		/// GetValue yields null and writes throw.
		/// </summary>
		public ArgumentPropertyDescriptor (ICommandArgument argument) : base (argument.Name, argument.Attributes)
		{
			_owner = argument;
		}

		public override bool ShouldSerializeValue (object component) { return false; }
		public override void SetValue (object component, object value) 
		{ 
			throw new NotImplementedException (); 
		}
		public override void ResetValue (object component) 
		{ 
			throw new NotImplementedException (); 
		}
		public override object GetValue (object component) { return null; }
		public override bool CanResetValue (object component) { return false; }

		/// <summary>
		/// Converters see the argument's value type here, not the ICommandArgument type itself.
		/// </summary>
		public override Type PropertyType { get { return _owner.GetValueType (); } }
		public override bool IsReadOnly { get { return true; } }
		public override Type ComponentType { get { return _owner.GetType (); } }

		private ICommandArgument _owner;
	}
}
