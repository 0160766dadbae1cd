// Replacement for the Messenger script (not served here), written from its callers: named
// broadcasts to the listeners added under that name.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MessengerMode {
	REQUIRE_LISTENER,
	DONT_REQUIRE_LISTENER
}

public static class Messenger {
	internal static Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

	public static void AddListener(string name, Action handler){
		Add(name, handler);
	}

	public static void Broadcast(string name, MessengerMode mode = MessengerMode.REQUIRE_LISTENER){
		Action handler = Listeners(name, mode) as Action;
		if(handler != null){
			handler();
		}
	}

	internal static void Add(string name, Delegate handler){
		Delegate old;
		listeners.TryGetValue(name, out old);
		listeners[name] = Delegate.Combine(old, handler);
	}

	internal static void Remove(string name, Delegate handler){
		Delegate old;
		if(listeners.TryGetValue(name, out old)){
			listeners[name] = Delegate.Remove(old, handler);
		}
	}

	// In the default mode a broadcast that reaches no listener is an error.
	internal static Delegate Listeners(string name, MessengerMode mode){
		Delegate handler;
		listeners.TryGetValue(name, out handler);
		if(handler == null && mode == MessengerMode.REQUIRE_LISTENER){
			Debug.LogError("Messenger: no listener for " + name);
		}
		return handler;
	}
}

public static class Messenger<T> {
	public static void AddListener(string name, Action<T> handler){
		Messenger.Add(name, handler);
	}

	public static void RemoveListener(string name, Action<T> handler){
		Messenger.Remove(name, handler);
	}

	public static void Broadcast(string name, T arg, MessengerMode mode = MessengerMode.REQUIRE_LISTENER){
		Action<T> handler = Messenger.Listeners(name, mode) as Action<T>;
		if(handler != null){
			handler(arg);
		}
	}
}
