using System;
using System.Collections.Generic;

/// <summary>
/// Named game events (see GlobalEvents), with or without a payload. Listeners are compared by
/// delegate equality, so a new delegate to the same method on the same instance removes one.
/// </summary>
public class GlobalEventManager : Singleton<GlobalEventManager>
{
	private Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

	public void AddEventListener(string eventName, Action listener)
	{
		addListener(eventName, listener);
	}

	public void AddEventListener<T>(string eventName, Action<T> listener)
	{
		addListener(eventName, listener);
	}

	public void RemoveEventListener(string eventName, Action listener)
	{
		removeListener(eventName, listener);
	}

	public void RemoveEventListener<T>(string eventName, Action<T> listener)
	{
		removeListener(eventName, listener);
	}

	/// <summary>
	/// The listener is removed just before it is called, so it runs for the next dispatch only.
	/// </summary>
	public void AddEventListenerOnce(string eventName, Action listener)
	{
		Action onceListener = null;
		onceListener = () =>
		{
			RemoveEventListener(eventName, onceListener);
			listener();
		};
		AddEventListener(eventName, onceListener);
	}

	public void Dispatch(string eventName)
	{
		List<Delegate> listeners = getListenersCopy(eventName);
		for (int i = 0; i < listeners.Count; i++)
		{
			Action listener = listeners[i] as Action;
			if (listener != null)
			{
				listener();
			}
		}
	}

	public void Dispatch<T>(string eventName, T payload)
	{
		List<Delegate> listeners = getListenersCopy(eventName);
		for (int i = 0; i < listeners.Count; i++)
		{
			Action<T> listener = listeners[i] as Action<T>;
			if (listener != null)
			{
				listener(payload);
			}
		}
	}

	private void addListener(string eventName, Delegate listener)
	{
		List<Delegate> listeners;
		if (!_listeners.TryGetValue(eventName, out listeners))
		{
			listeners = new List<Delegate>();
			_listeners[eventName] = listeners;
		}
		listeners.Add(listener);
	}

	private void removeListener(string eventName, Delegate listener)
	{
		List<Delegate> listeners;
		if (_listeners.TryGetValue(eventName, out listeners))
		{
			listeners.Remove(listener);
		}
	}

	/// <summary>
	/// Dispatch walks a copy, so listeners may add or remove listeners while it runs.
	/// </summary>
	private List<Delegate> getListenersCopy(string eventName)
	{
		List<Delegate> listeners;
		if (_listeners.TryGetValue(eventName, out listeners))
		{
			return new List<Delegate>(listeners);
		}
		return new List<Delegate>();
	}
}
