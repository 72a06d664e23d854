/*
 * Keeps two tables keyed by event name: _handlers maps a name to the delegates registered as
 * observers, and _events maps it to the subject objects that publish an event of that name.
 * Registering either side connects each matching pair through reflection: the event is looked up
 * by name on the subject's type and the delegate is added to it. Subjects and observers can
 * therefore be registered in either order. Unregistering detaches delegates from subjects before
 * dropping them from the lists. Callers share the tables through the lazily created Singleton.
 */
using System.Collections;

namespace FenleLio.Framework.Business;

/// <summary>
/// Event manager that keeps track of event objects and event handlers and updates thier association.
/// </summary>
public class EventMgr
{
	EventMgr()
	{
		_handlers = new Hashtable();
		_events = new Hashtable();
	}

	/// <summary>
	/// Singleton EventMgr instance
	/// </summary>
	public static EventMgr Singleton
	{
		get
		{
			// The instance is created on first access; the check and the assignment take no lock.
			if (_singleton == null)
			{
				_singleton = new EventMgr();
			}

			return _singleton;
		}
	}

	/// <summary>
	/// Registers a subject and attaches the handlers of observers already registered under the
	/// event name.
	/// </summary>
	public void RegisterSubject(object subject, string eventName)
	{
		if (!_handlers.Contains(eventName))
		{
			// An empty observer list is stored here so that AttachHandlers and the unregister
			// methods always find a list for a registered subject's name.
			_handlers.Add(eventName, new ArrayList());
		}

		if (_events.Contains(eventName))
		{
			ArrayList subjects = (ArrayList)_events[eventName]!;
			// A subject already in the list is skipped, so its handlers are not attached a second
			// time.
			if (!subjects.Contains(subject))
			{
				subjects.Add(subject);
				AttachHandlers(subject, eventName);
			}
		}
		else
		{
			var subjects = new ArrayList();
			subjects.Add(subject);
			_events.Add(eventName, subjects);
			AttachHandlers(subject, eventName);
		}
	}

	private void AttachHandlers(object subject, string eventName)
	{
		// Type.GetEvent finds only public events; a subject without one of this name stays in the
		// list but gets no handlers.
		EventInfo? evInfo = subject.GetType().GetEvent(eventName);
		if (evInfo == null)
		{
			return;
		}
		foreach (object? handler in (ArrayList)_handlers[eventName]!)
		{
			if (handler is Delegate del)
			{
				evInfo.AddEventHandler(subject, del);
			}
		}
	}

	public void UnRegisterSubject(object subject, string eventName)
	{
		// The name must already have a subject entry, or the cast gives null and Contains throws.
		ArrayList subjects = (ArrayList)_events[eventName]!;

		if (subjects.Contains(subject))
		{
			foreach (object? observer in (ArrayList)_handlers[eventName]!)
			{
				if (observer is Delegate dele)
				{
					// Every registered handler of the event name is detached from the subject.
					EventInfo evInfo = subject.GetType().GetEvent(eventName)!;
					evInfo?.RemoveEventHandler(subject, dele);
				}
			}
			subjects.Remove(subject);
		}
	}

	public void UnRegisterSubject(object subject)
	{
		// Removes the subject from every name's list without detaching any handlers from it.
		foreach (ArrayList registeredSubjects in _events.Values)
		{
			if (registeredSubjects.Contains(subject))
			{
				registeredSubjects.Remove(subject);
			}
		}
	}

	public void RegisterObserver(Delegate observer, string eventName)
	{
		if (_handlers.Contains(eventName))
		{
			ArrayList observers = (ArrayList)_handlers[eventName]!;
			// Delegate equality decides duplicates, so two delegates with the same method and
			// target count as one.
			if (!observers.Contains(observer))
			{
				observers.Add(observer);
				_handlers[eventName] = observers;
			}
		}
		else
		{
			var observers = new ArrayList();
			observers.Add(observer);
			_handlers.Add(eventName, observers);
		}

		// Subjects already registered get the new observer now; subjects registered later get it
		// through AttachHandlers.
		if (_events[eventName] is ArrayList subjects)
		{
			foreach (object subject in subjects)
			{
				EventInfo evInfo = subject.GetType().GetEvent(eventName)!;
				evInfo?.AddEventHandler(subject, observer);
			}
		}

    }

    public void UnRegisterObserver(Delegate observer, string eventName)
    {
        // The event name must have an observer entry, or the cast below fails.
        ArrayList observers = (ArrayList)_handlers[eventName]!;

        if (observers.Contains(observer))
        {
            // With observers but no subjects under the name, an empty list is used, so only the
            // observer entry is removed.
            foreach (object subject in (ArrayList?)_events[eventName] ?? new ArrayList())
            {
                EventInfo evInfo = subject.GetType().GetEvent(eventName)!;
                evInfo?.RemoveEventHandler(subject, observer);
            }
            observers.Remove(observer);
        }
    }

    public void UnRegisterObserver(Delegate observer)
    {
        // For each name whose list holds the delegate, it is detached from the subjects of every
        // event name before it is removed.
        foreach (ArrayList handlerList in _handlers.Values)
        {
            if (handlerList.Contains(observer))
            {

                foreach (DictionaryEntry evt in _events)
                {
                    string eventName = (string)evt.Key!;
                    foreach (object subject in (ArrayList)evt.Value!)
                    {
                        EventInfo evInfo = subject.GetType().GetEvent(eventName)!;
                        evInfo?.RemoveEventHandler(subject, observer);
                    }

                    handlerList.Remove(observer);
                }
            }
        }
    }

    public void UnRegisterObserver(object implementor)
	{
		foreach (DictionaryEntry kvp in _handlers)
		{
			string eventName = (string)kvp.Key;
			var handlers = (ArrayList)kvp.Value!;
			for ( int index = 0; index < handlers.Count; index++)
			{
				var observer = handlers[index];
				if (observer is Delegate del)
				{
					// Matching is by Target, so every handler bound to this instance is removed,
					// whatever method it calls; delegates to static methods have a null Target.
					if (del.Target == implementor)
					{
						foreach (DictionaryEntry evt in _events)
						{
							foreach (object subject in (ArrayList)evt.Value!)
							{
								EventInfo evInfo = subject.GetType().GetEvent(eventName)!;
								evInfo?.RemoveEventHandler(subject, del);
							}
						}
						// The handler is removed once, and the index steps back so the next
						// handler is not skipped.
						handlers.Remove(observer);
						index--;
					}
				}
			}
		}
	}

	/// <summary>
	/// Event name to ArrayList of observer delegates.
	/// </summary>
	Hashtable _handlers;
	/// <summary>
	/// Event name to ArrayList of subject objects.
	/// </summary>
	Hashtable _events;
	static EventMgr? _singleton;
}
