#region Using Statements
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.Framework.Business;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;
#endregion

namespace FenleLio.ProductModel
{
	/// <summary>
	/// This class acts as a base class for anything that implements <see cref="IView&lt;TItem>"/>.  A view dictates
	/// an underlying <see cref="IConcept"/> and contains a <see cref="IList&lt;TItem>"/> of <see cref="IPersistable"/>s.
	/// Please consider the ramifications of how the <see cref="IList&lt;TItem>"/> is serialized before deciding that
	/// something can be a <see cref="IView&lt;TItem>"/>.  The general rule to follow is that the <see cref="IView&lt;TItem>"/>
	/// is an organizational entity, so it should keep track of some ordering of a bunch of other objects that pertain
	/// to the topic of the view, but should not in themselves actually OWN those other objects.
	/// </summary>
	/// <typeparam name="TItem"></typeparam>
	public abstract class ViewBase<TItem> : EntityBase, IView<TItem> 
		where TItem : IPersistable
	{
		#region Private members
		/// <summary>
		/// The view refers to its concept through a moniker so the concept is not owned or
		/// serialized with the view.
		/// </summary>
		protected LateBoundMoniker<IConcept> _owningConceptMoniker;
		protected PersistableEventList<TItem> _items = new PersistableEventList<TItem>();

		/// <summary>
		/// The Guid identifier of this view.
		/// </summary>
		protected Guid _id = Guid.NewGuid();
		#endregion

		#region Constructor
		/// <summary>
		/// Construct a default view object
		/// </summary>
		public ViewBase()
		{
			_owningConceptMoniker = new LateBoundMoniker<IConcept>();
			// Item changes are forwarded so the view is marked changed whenever its list is.
			this._items.PersistableStateChanged += new EventHandler(_items_PersistableStateChanged);
		}
		
		private void _items_PersistableStateChanged(object sender, EventArgs e)
		{
			this.RaiseNotifyPersistableStateChanged(e);
		}

		/// <summary>
		/// Construct a new instance of ViewBase (any subclass)
		/// </summary>
		/// <param name="concept">The associated concept</param>
		/// <param name="items">Items to initially populate the view with</param>
		/// <param name="notes">Notes to intialially populate the view with</param>
		public ViewBase(IConcept concept, IEnumerable<TItem> items = null,
							IEnumerable<INote> notes = null)
			: base(notes)
		{
			_owningConceptMoniker = new LateBoundMoniker<IConcept>(concept);
			
			if (items != null)
				_items.AddRange(items);

			// The handler is attached after the initial AddRange, so populating the view at
			// construction raises no state change.
			this._items.PersistableStateChanged += new EventHandler(_items_PersistableStateChanged);
		}
		#endregion

		#region IView<TItem> Members

		[Browsable(false)]
		[DisplayName("View ID")]
		[Category("View Info")]
		[Description("The view's unique ID.")]
		[PropertyOrder(1)]
		public Guid ViewID
		{
			get { return this._id; }
		}

		/// <summary>
		/// The Concept associated with this graphic object
		/// </summary>
		[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
		public IConcept OwningConcept
		{
			get { return this._owningConceptMoniker.Data; }
		}

		[Browsable(false)]
		System.Collections.ICollection IView.Items
		{
			// Returns null if the item collection does not also implement the non-generic
			// ICollection.
			get { return this.Items as System.Collections.ICollection; }
		}

		/// <summary>
		/// Items of these graphics
		/// </summary>
		[Browsable(false)]
		public virtual ICollection<TItem> Items
		{
			get { return this._items; }
		}

		#endregion

		#region Persistence implementation
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			reader.ReadValue("id", out _id);
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("id", this._id);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable instance = null;

			// Read the owning concept
			if (reader.ReadAndCreateInstance("OwningConcept", out instance))
				this._owningConceptMoniker = instance as LateBoundMoniker<IConcept>;

			// Restore the items
			List<TItem> childrenRead = new List<TItem>();
			// Items read back are appended to the existing list without clearing it first.
			if (SerializationHelper.ReadGenericCollection<TItem>(reader, "Items", childrenRead))
				this._items.AddRange(childrenRead);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			writer.WriteSerializableInstance("OwningConcept", this._owningConceptMoniker);
			SerializationHelper.WriteGenericCollection<TItem>(writer, "Items", this._items);
		}
		#endregion
	}
}
