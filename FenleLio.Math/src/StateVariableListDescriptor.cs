/*
 * Extends a state-variable descriptor with an ordered list of item names. Every constructor copies
 * the given names into its own list, treating null as empty. Serialization writes them after the
 * base members under the key "ItemNames". Deserialization reads them back from the same key.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	/// <summary>
	/// Describes a variable in a phenomenological simulation that exists on a spatiotemporal grid
	/// </summary>
	public class StateVariableListDescriptor : StateVariableDescriptor, IStateVariableListDescriptor
	{
		public StateVariableListDescriptor()
		{
		}

		public StateVariableListDescriptor( string name, Extent1d extent, UnitAttribute unitAttribute, 
			IList<string> itemNames) : base( name, extent, unitAttribute)
		{
			_names.AddRange( ( itemNames != null) ? itemNames : new string[]{ });
		}

		public StateVariableListDescriptor( StateVariableListDescriptor stateVariableDescriptor) : base( stateVariableDescriptor)
		{
			_names.AddRange( ( stateVariableDescriptor.ItemNames != null) ? stateVariableDescriptor.ItemNames : new string[]{ });
		}

		public StateVariableListDescriptor( Guid guid, string name, Extent1d extent, UnitAttribute unitAttribute,
			IList<string> itemNames = null, string displayName = null) : base( guid, name, extent, unitAttribute, displayName)
		{
			_names.AddRange( ( itemNames != null) ? itemNames : new string[]{ });
		}

		/// <summary>
		/// The getter hands out this list directly, so edits made through it raise no change
		/// notification; only the setter does.
		/// </summary>
		List<string> _names = new List<string>();
		public IList<string> ItemNames
		{
			get
			{
				return _names;
			}

			set
			{
				// The setter replaces the contents instead of the list object, so earlier
				// references from the getter see the new names.
				_names.Clear();
				_names.AddRange( value);
				this.RaiseNotifyPersistableStateChanged();

			}
		}

		public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers( writer);

			SerializationHelper.WriteGenericRoundTrippableTypeCollection<string>( writer, "ItemNames", _names);
		}

		public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers( reader);

			// If the collection cannot be read, the names are cleared instead of keeping values
			// from before the read.
			if (!SerializationHelper.ReadGenericRoundTrippableTypeCollection<string>( reader, "ItemNames", _names))
				_names.Clear();
		}
	}
}
