/*
 * A static message bus keyed by string. Listeners are stored per event name as plain delegates. A
 * dispatch calls only those whose delegate type matches its arguments, so a listener added as
 * Action<int> is skipped by a dispatch with no argument or with a string. Each dispatch walks a
 * snapshot of the list and checks that each listener is still registered before calling it.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
	static readonly Dictionary<string, List<Delegate>> s_listeners = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string eventName, Action listener) { Add(eventName, listener); }
	public static void AddListener<T>(string eventName, Action<T> listener) { Add(eventName, listener); }
	public static void AddListener<T, U>(string eventName, Action<T, U> listener) { Add(eventName, listener); }

	public static void RemoveListener(string eventName, Action listener) { Remove(eventName, listener); }
	public static void RemoveListener<T>(string eventName, Action<T> listener) { Remove(eventName, listener); }
	public static void RemoveListener<T, U>(string eventName, Action<T, U> listener) { Remove(eventName, listener); }

	public static void DispatchEvent(string eventName)
	{
		foreach (Delegate d in Listeners(eventName))
		{
			if (d is Action a && IsListening(eventName, d)) a();
		}
	}

	public static void DispatchEvent<T>(string eventName, T arg)
	{
		foreach (Delegate d in Listeners(eventName))
		{
			if (d is Action<T> a && IsListening(eventName, d)) a(arg);
		}
	}

	public static void DispatchEvent<T, U>(string eventName, T arg1, U arg2)
	{
		foreach (Delegate d in Listeners(eventName))
		{
			if (d is Action<T, U> a && IsListening(eventName, d)) a(arg1, arg2);
		}
	}

	static void Add(string eventName, Delegate listener)
	{
		List<Delegate> list;
		if (!s_listeners.TryGetValue(eventName, out list))
		{
			list = new List<Delegate>();
			s_listeners[eventName] = list;
		}
		// The same delegate can be added twice and is then called twice per dispatch, while Remove
		// drops one copy at a time.
		list.Add(listener);
	}

	static void Remove(string eventName, Delegate listener)
	{
		List<Delegate> list;
		// Delegates compare by target and method, so removing needs the same method on the same
		// object, not the same delegate instance.
		if (s_listeners.TryGetValue(eventName, out list)) list.Remove(listener);
	}

	// a copy: listeners may add or remove listeners while they are called
	static Delegate[] Listeners(string eventName)
	{
		List<Delegate> list;
		return s_listeners.TryGetValue(eventName, out list) ? list.ToArray() : new Delegate[0];
	}

	// one removed by an earlier listener of the same dispatch is not called
	static bool IsListening(string eventName, Delegate listener)
	{
		// The key exists whenever Listeners returned entries, since lists are never taken out of
		// the dictionary.
		return s_listeners[eventName].Contains(listener);
	}
}
