using System.ComponentModel;

namespace FenleLio.Framework.Business;

/// <summary>
/// Small data object to keep track of items that are selected or deselected.
/// </summary>
public class SelectionSet : SelectionSetImpl<object>
{
	#region Constructor
	/// <summary>
	/// Backed by a HashSet, so duplicates collapse and each item holds only one PropertyChanged
	/// subscription.
	/// </summary>
	public SelectionSet() : base(new HashSet<object>())
	{
	}
	#endregion

	#region Private Members

	private HashSet<object>? Set => _collection as HashSet<object>;

    private void BindToPropertyChangedEvent(object? item)
    {
        if (item is INotifyPropertyChanged npc)
        {
            npc.PropertyChanged += OnSelectedItemPropertyChanged;
        }
    }

    private void UnbindFromPropertyChangedEvent(object? item)
    {
        if (item is INotifyPropertyChanged npc)
        {
            npc.PropertyChanged -= OnSelectedItemPropertyChanged;
        }
    }

    #endregion

    #region Events
    public event EventHandler<SelectedItemPropertyChangedEventArgs>? SelectedItemPropertyChanged;
	#endregion

	#region Notification
	protected void RaiseSelectionPropertyChanged(object? item, PropertyChangedEventArgs e)
	{
		SelectedItemPropertyChanged?.Invoke(this, new SelectedItemPropertyChangedEventArgs(e.PropertyName, item));
    }

	protected void OnSelectedItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// We only notify for objects that are selected
		if (Contains(sender))
		{
			RaiseSelectionPropertyChanged(sender, e);
		}
	}
	#endregion

	#region ISelectionSet Members
	public override void SetSelectionRange(IEnumerable<object> items)
	{
		// unhook notify events
		Set!.ForEach(UnbindFromPropertyChangedEvent);
		Set!.Clear();
		Set!.AddMany(items);
		Set!.ForEach(BindToPropertyChangedEvent);

		// Fire off before selected event
		RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ResetContent));

		// The event receives its own copy, so the input is enumerated twice and must be
		// re-enumerable.
		var deselectedItems = new HashSet<object>(items);
		// Fire off after selected event
		RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsSelected, deselectedItems));
	}

	public override void SetSelection(object item)
	{
		// unhook notify events
		Set!.ForEach(UnbindFromPropertyChangedEvent);
		Set!.Clear();
		// Fire off before selected event
		RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ResetContent));
		// Do the work
		Set.Add(item);
		BindToPropertyChangedEvent(item);

		var deselectedItem = new HashSet<object>();
		deselectedItem.Add(item);
		// Fire off after selected
		RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsSelected, deselectedItem));
	}

	public override int AddRange(IEnumerable<object> items)
	{
		// Work with a copy so we can get a list of the affected items
		var affectedItems = new HashSet<object>(items);
		// Find the ones that would be new items
		affectedItems.ExceptWith(Set!);
		// If we did in fact add any then send out notification
		if (affectedItems.Count > 0)
		{
			// Do the work using the full list as the user may have passed in dupes
			Set!.AddMany(affectedItems);
			affectedItems.ForEach(BindToPropertyChangedEvent);
			// Fire off selection event
			RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsSelected, affectedItems));
        }

        return affectedItems.Count;
	}

	public override int RemoveRange(IEnumerable<object> items)
	{
		// Work with a copy so we can get a list of the affected items
		var affectedItems = new HashSet<object>(items);
		// Find the ones that actually are there
		affectedItems.IntersectWith(Set!);
		// If we did in fact remove any then send out notification
		if (affectedItems.Count > 0)
		{
			// Do the work using the full list as the user may have passed in dupes
			var cnt = Set!.RemoveMany(affectedItems);
			// make sure to properly unhook propertychanged event
			affectedItems.ForEach(UnbindFromPropertyChangedEvent);
			// Fire off after deselect signal
			RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsDeselected, affectedItems));

            return cnt;
		}
		return 0;
	}

	public override void Clear()
	{
		// unhook notify events
		Set!.ForEach(UnbindFromPropertyChangedEvent);
		Set!.Clear();
		// Fire off after deselect signal
		RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ResetContent));
	}

	public override void Add(object item)
	{
		var result = Set!.Add(item);
		// Only do stuff if the value changed
		if (false != result)
		{
			BindToPropertyChangedEvent(item);
            // Fire off selection event
            RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsSelected, item));
        }
    }

	public override bool Remove(object item)
	{
		if (Set!.Remove(item))
		{
			UnbindFromPropertyChangedEvent(item);
            // Fire off selection event
            RaiseSelectionSetChanged(new SelectionSetChangedEventArgs<object>(SelectionSetChangedAction.ItemsDeselected, item));
			return true;
        }

        return false;
	}
	#endregion
}
/// <summary>
/// Set of glue functions that allow interaction between HashSets and their ICollection/IColletion&lt;T&gt; base method.
/// </summary>
public static class HashSetExtensions
{
	public delegate void LoopDelegate<in T>(T obj);

	/// <summary>
	/// Throws when either argument is null. The body must not modify the set, because enumeration
	/// would fail.
	/// </summary>
	public static void ForEach<T>(this HashSet<T> set, LoopDelegate<T> body)
	{
		if (set == null)
		{
			throw new ArgumentNullException("The set can not be null.");
		}

		if (body == null)
		{
			throw new ArgumentNullException("The body can not be null.");
		}

		foreach (T item in set)
		{
			body(item);
		}
	}

	public static void AddMany<T>(this HashSet<T> set, IEnumerable<T> collection)
	{
		if (collection == null) throw new ArgumentNullException("The collection can not be null.");
		foreach (T item in collection)
		{
			set.Add(item);
		}
	}

	/// <summary>
	/// Returns how many items were actually removed; absent or repeated items are not counted.
	/// </summary>
	public static int RemoveMany<T>(this HashSet<T> set, IEnumerable<T> collection)
	{
		if (collection == null) throw new ArgumentNullException("The collection can not be null.");
		int cnt = 0;
		foreach (T item in collection)
		{
			if (set.Remove(item))
			{
				cnt++;
			}
		}
		return cnt;
	}
}
