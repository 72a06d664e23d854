using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Provides the display name and a reference to the underlying object for displaying hierarchy in a
	/// typical property listing.
	/// </summary>
	[DebuggerDisplay( "{DebuggerDisplayString()}" )]
	[NoAutoInitialize]
	public class DecomposedPart : IDecomposedPart, IDataObjectHolder, ICustomTypeDescriptor
	{

		/// <summary>
		/// Default name for this part.
		/// </summary>
		protected string _displayName;
		/// <summary>
		/// Links back to parent of source object.
		/// </summary>
		protected object _owner;
		/// <summary>
		/// Underlying source object.
		/// </summary>
		protected object _part;

		/// <summary>
		/// String format for naming this object.
		/// </summary>
		protected string[] _formatProperties;

		/// <summary>
		/// If provided, a functional delegate for naming objects.
		/// </summary>
		protected DecomposedPartNameDelegate _namingDelegate;
		/// <summary>
		/// The specific property of the content to expose.
		/// </summary>
		protected string _dataProperty;

		/// <summary>
		/// Delegate prototype for naming parts.
		/// </summary>
		/// <param name="theObject">The object naming.</param>
		/// <returns>The object's name.</returns>
		public delegate string DecomposedPartNameDelegate( object theObject );

		/// <summary>
		/// Test to see if this is provided for backwards compatibility.
		/// </summary>
		protected object PartForSynthesis
		{
			get
			{
				if( string.IsNullOrEmpty( _dataProperty ) )
				{
					return( _part ) ;
				}
				// With a data property set, everything exposed (Data, descriptors, equality)
				// refers to the nested value, not the wrapped object; a missing property yields
				// null.
				return( GetCompoundPropertyValue( _dataProperty, _part ) ) ;
			}
		}

		/// <summary>
		/// Friendly formatting for debugging.
		/// </summary>
		/// <returns></returns>
		internal string DebuggerDisplayString()
		{
			// Throws if the synthesized part is null.
			return( string.Format( "{0} Type:{1}", DisplayName, PartForSynthesis.GetType().FullName ) ) ;
		}


		/// <summary>
		/// Provided for deserialization
		/// </summary>
		string _cachedDisplayName = "";

		/// <summary>
		/// Empty/default constructor for de-serialization.
		/// </summary>
		protected DecomposedPart()
		{}

		/// <summary>
		/// Simple constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="part">The object to display (part).</param>
		/// <param name="displayName">Display name of the object.</param>
		public DecomposedPart( object owner, object part, string displayName, string dataProperty = null )
		{
			_owner = owner;
			_part = part;
			_displayName = displayName;
			_dataProperty = dataProperty ;
		}

		/// <summary>
		/// More complex constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="part">The object to display.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only constructed as a list if the content is not a <see cref="DecomposedPart"/>.
		/// For each of the named properties in this object is added to the <paramref name="formatString"/>.</param>
		public DecomposedPart( object owner, object part, string formatString, string[] propertyNames, string dataProperty = null )
		{
			_owner = owner;
			_part = part;
			_displayName = formatString;
			_formatProperties = propertyNames;
			_dataProperty = dataProperty ;

			INotifyPropertyChanged npc = _part as INotifyPropertyChanged ;
			if( null != npc )
			{
				// Only the format-string constructor subscribes, because only synthesized names
				// can change when a property changes; the subscription is never removed.
				npc.PropertyChanged += new PropertyChangedEventHandler(npc_PropertyChanged);
			}
		}

		/// <summary>
		/// For "live" display names, the subscribed objects get an event when this changes -- so test to see if the
		/// display name changed, and fire an event to that effect if different.
		/// </summary>
		/// <param name="sender">The sender in the NPC PropertyChanged object.</param>
		/// <param name="e">Args in the NPC PropertyChanged object.</param>
		void npc_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// _cachedDisplayName is updated only when DisplayName is read, so a change is raised
			// each time the recomputed name differs from the last name read. The source object is
			// passed as sender.
			if( _cachedDisplayName != this.DisplayName && null != DisplayNameChanged )
			{
				DisplayNameChanged( sender, EventArgs.Empty ) ;
			}
		}

		/// <summary>
		/// Type-explicit constructor.  Should not be used except (perhaps) by subclasses.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="part">The object to display (part).</param>
		/// <param name="namingDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		public DecomposedPart( object owner, object part, DecomposedPartNameDelegate namingDelegate, string dataProperty = null )
		{
			_owner = owner;
			_part = part;
			_namingDelegate = namingDelegate ;
			_dataProperty = dataProperty ;
		}

		/// <summary>
		/// The string to display for a given object.  Automatically calculated if a
		/// format/property array is given (for formatting part display), otherwise
		/// the default name or the overridden <see cref="object.ToString"/> instance is returned.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				if( null != _namingDelegate )
				{
					// The delegate gets the raw part, not the data property value.
					_cachedDisplayName = _namingDelegate( _part ) ;
				}
				else if( null != _formatProperties )
				{
					// Formatting uses the raw part even when a data property is set.
					_cachedDisplayName = SynthesizeDisplayName( _displayName, _part, _formatProperties ) ;
				}
				else if( ! string.IsNullOrEmpty( _displayName ) )
				{
					_cachedDisplayName = _displayName ;
				}
				else
				{
					// Throws when the part is null and no name source was given.
					_cachedDisplayName = _part.ToString() ;
				}
				return( _cachedDisplayName ) ;
			}
		}

		/// <summary>
		/// Decompose the given string into the discreet elements for synthesis.
		/// </summary>
		/// <param name="formatString">The data format (parameterized with the following).</param>
		/// <param name="part">The source object for the display.</param>
		/// <param name="formatProperties">Name of the property to be included [IndexOf + 1].</param>
		/// <returns>The synthesized string.</returns>
		static public string SynthesizeDisplayName( string formatString, object part, string[] formatProperties )
		{
			// Throws when formatProperties is null; each resolved value fills the matching {i}
			// placeholder.
			object[] formatValues = new object[ formatProperties.Length ];
			for( int i = 0; formatProperties.Length != i; ++ i )
			{
				object get = GetCompoundPropertyValue( formatProperties[ i ], part ) ;
				if( null != get )
				{
					formatValues[ i ] = get ;
				}
				else
				{
					// A property that is missing or null shows "???", so one gap does not break
					// the whole name. For example, "{0} ({1})" with Name = "A" and Id unset gives
					// "A (???)".
					formatValues[ i ] = "???";	//missing
				}
			}
			return( string.Format( formatString, formatValues ) );
		}

		/// <summary>
		/// Reference "dotted" notation property package to retrieve value in
		/// the given object.
		/// </summary>
		/// <param name="name">Property name in the <see cref="TypeDescriptor"/> sense.</param>
		/// <param name="part">Source object.</param>
		/// <returns>Value of the property, or null if it cannot be found.</returns>
		public static object GetCompoundPropertyValue( string name, object part )
		{
			// Empty segments are dropped, so "A..B" reads as A.B. A name made only of dots leaves
			// no segments, and the indexing in RecursiveGetProperty then throws.
			return( RecursiveGetProperty( name.Split( new char [] { '.' }, StringSplitOptions.RemoveEmptyEntries ), 0, part ) ) ;
		}

		/// <summary>
		/// Recursive function for nested properties.
		/// </summary>
		/// <param name="propnames">THe list of property names to navigate</param>
		/// <param name="which">Which one are we reading patient.</param>
		/// <param name="onWhat">The object source to test.</param>
		/// <returns></returns>
		private static object RecursiveGetProperty( string[] propnames, int which, object onWhat )
		{
			// Only public instance properties are found. Looking them up by name throws if the
			// name is ambiguous.
			PropertyInfo pi = onWhat.GetType().GetProperty( propnames[ which ] ) ;
			if( null != pi )
			{
				object next = pi.GetValue( onWhat, null ) ;
				// A null link ends the walk early and returns null; the last segment returns its
				// value.
				if( null == next || which == propnames.Length - 1 )
				{
					return( next ) ;
				}
				return( RecursiveGetProperty( propnames, which+1, next ) ) ;
			}
			return( null ) ;
		}

		#region IDecomposed Part Interface
		/// <summary>
		/// Returns the "owner" value passed to the constructor.
		/// </summary>
		public virtual object Owner
		{
			get
			{
				return( _owner ) ;
			}
		}

		/// <summary>
		/// Defined by the <see cref="IDataObjectHolder"/> interface, returns the dude wrapped
		/// by this instance of decomposed part.
		/// </summary>
		public object Data
		{
			get
			{
				return( PartForSynthesis ) ;
			}
		}

		public bool IsDataOfType( Type t )
		{
			// Throws when the synthesized part is null.
			return( t.IsAssignableFrom( PartForSynthesis.GetType() ) ) ;
		}
		#endregion

		#region INotifyPropertyChanged Interface.
		/// <summary>
		/// Event to denote change in row count (when display type is "child" of this) or property change.
		/// </summary>
		public event EventHandler DisplayNameChanged;
		#endregion

		#region ICustomTypeDescriptor Interface
		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual AttributeCollection GetAttributes()
		{
			// These descriptor calls describe the synthesized part, so property grids show the
			// wrapped object, not this wrapper.
			return( System.ComponentModel.TypeDescriptor.GetAttributes( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual string GetClassName()
		{
			return( System.ComponentModel.TypeDescriptor.GetClassName( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual string GetComponentName()
		{
			return( System.ComponentModel.TypeDescriptor.GetComponentName( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual TypeConverter GetConverter()
		{
			return( System.ComponentModel.TypeDescriptor.GetConverter( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual EventDescriptor GetDefaultEvent()
		{
			return( System.ComponentModel.TypeDescriptor.GetDefaultEvent( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return( System.ComponentModel.TypeDescriptor.GetDefaultProperty( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual object GetEditor( Type editorBaseType )
		{
			return( System.ComponentModel.TypeDescriptor.GetEditor( PartForSynthesis, editorBaseType ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual EventDescriptorCollection GetEvents( Attribute[] attributes )
		{
			return( System.ComponentModel.TypeDescriptor.GetEvents( PartForSynthesis, attributes ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual EventDescriptorCollection GetEvents()
		{
			return( System.ComponentModel.TypeDescriptor.GetEvents( PartForSynthesis ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			var ic = PartForSynthesis ;
			// A part that is itself a custom descriptor is asked directly, which also avoids going
			// back through TypeDescriptor.
			if( ic is ICustomTypeDescriptor )
			{
				return( ( ic as ICustomTypeDescriptor ).GetProperties( attributes ) ) ;
			}
			return( System.ComponentModel.TypeDescriptor.GetProperties( PartForSynthesis, attributes ) );
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual PropertyDescriptorCollection GetProperties()
		{
			return( GetProperties( null ) ) ;
		}

		/// <summary>
		/// The default (NOT!) <see cref="ICustomTypeDescriptor"/> implementation -- this is actually handled by the
		/// browser implementation somewhere.
		/// </summary>
		/// <returns>The <see cref="ICustomTypeDescriptor"/> invocation response.</returns>
		public virtual object GetPropertyOwner( PropertyDescriptor pd )
		{
			return( PartForSynthesis ) ;
		}
		#endregion

		/// <summary>
		/// Default object match implementation.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>Same as object in <see cref="DecomposedPart.Data"/>, or the default implementation of
		/// <see cref="object.Equals"/>.</returns>
		public override bool Equals( object obj )
		{
			// Equality is by reference with the wrapped data or with another part's data, so a
			// part equals its raw object. Dictionary lookups keyed by raw items depend on this.
			if( base.Equals( obj ) || this.PartForSynthesis == obj )
			{
				return( true ) ;
			}
			if( null != obj )
			{
				IDecomposedPart dp = obj as IDecomposedPart ;
				if( null != dp )
				{
					// The cast throws for an IDecomposedPart that does not implement
					// IDataObjectHolder.
					return( this.PartForSynthesis == ( ( IDataObjectHolder ) dp ).Data  ) ;
				}
			}
			return( false ) ;
		}

		/// <summary>
		/// Pass-through to the hashcode attached to the object or attached to this.  
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			if( null == PartForSynthesis )
			{
				return( base.GetHashCode() ) ;
			}
			// Hashes as the wrapped data does, which keeps it consistent with Equals for lookups
			// by raw object.
			return( PartForSynthesis.GetHashCode() ) ;
		}
	}
}
