using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using System.ComponentModel;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A base class that dispenses common facilities for <see cref="IDataService"/>s.
	/// </summary>
	public abstract class DataServiceBase : LightWeightPersistableBase, IDataService
	{
		#region Fields
		/// <summary>
		/// Collection of data sources keyed by <see cref="ElementData.Name"/>
		/// </summary>
		protected Dictionary<string, IElement> _dataElements;

		/// <summary>
		/// Reference to the entity that for which the data source serves data.
		/// </summary>
		[NoAutoInitialize]
		protected IRigidBody _body;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a new instance of a <see cref="DataServiceBase"/>.
		/// </summary>
		public DataServiceBase()
		{
			_dataElements = new Dictionary<string, IElement>();
		}

		/// <summary>
		/// Creates all known providers.
		/// </summary>
		protected abstract void SetUpDataElements();
		#endregion	
		#region IDataService Members

		/// <summary>
		/// Key/Value pair that provides the name and element.
		/// </summary>
		[Browsable(false)]
		public IDictionary<string, IElement> Elements
		{
			// Wraps the live dictionary: callers cannot change it, but they see any element added
			// later.
			get { return new ReadOnlyDictionary<string, IElement>(_dataElements); }
		}


		/// <summary>
		/// Gets the collection of element names.
		/// </summary>
		[Category("Data Service")]
		[TypeConverter(typeof(System.ComponentModel.CollectionConverter))]
		public IEnumerable<string> DataElementNames
		{
			get { return _dataElements.Keys; }
		}

		/// <summary>
		/// Gets the data element from the element name.
		/// </summary>
		[Browsable(false)]
		public IElement GetElement(string elementName)
		{
			// The indexer throws KeyNotFoundException for an unknown name; no null is returned.
			return _dataElements[elementName];
		}
		#endregion

		#region Properties & Methods
		/// <summary>
		/// Gets the mediator that is host to this service.  
		/// null if no host exists.
		/// </summary>
		[Browsable(false)]
		protected IDataService MediatorService
		{
			// The rigid body itself serves as the host data service; this is null before
			// Initialize and after Cleanup.
			get { return _body; }
		}

		/// <summary>
		/// Called when the service is to be readied for runtime.
		/// Initializes the service for the use within a <see cref="IDataService"/> container or directly by a consumer.
		/// After this call, <see cref="Elements"/> is valid.
		/// </summary>
		/// <returns>True if initialization was successful.</returns>
		public virtual bool Initialize(IRigidBody body)
		{
			if (body == null)
				throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Body cannot be null"));
			_body = body;
			return true;
		}

		/// <summary>
		/// Cleans up service.
		/// </summary>
		public virtual void Cleanup()
		{
			_body = null;
		}
		#endregion
	}
}
