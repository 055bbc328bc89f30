using System;
using System.Collections.Generic;

/// <summary>
/// Signature of every message listener.
/// </summary>
public delegate void Callback<T>(T message);

/// <summary>
/// With REQUIRE_LISTENER, broadcasting an event that has no listeners throws.
/// </summary>
public enum DispatcherMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// The rules MessageDispatcher checks around each change of its listener table.
/// </summary>
public static class MessengerInternal {
	
	/// <summary>
	/// The handlers of each event, combined in one delegate. Readonly, so MessageDispatcher's copy
	/// of the reference always points to this same dictionary.
	/// </summary>
	public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	
	public const DispatcherMode DEFAULT_MODE = DispatcherMode.REQUIRE_LISTENER;
	
	/// <summary>
	/// Makes room for a new event. Every handler of one event takes the same message type, so a
	/// Callback&lt;PlayerMessage&gt; cannot join "onPauseChanged".
	/// </summary>
	public static void OnListenerAdding(string eventType, Delegate handler) {
		Delegate handlers;
		if (!eventTable.TryGetValue(eventType, out handlers)) {
			eventTable[eventType] = null;
		} else if (handlers != null && handlers.GetType() != handler.GetType()) {
			throw new ListenerException(string.Format("Event {0} is heard through {1}; a {2} cannot listen to it.", eventType, handlers.GetType(), handler.GetType()));
		}
	}
	
	/// <summary>
	/// Only a handler of the event's own message type can leave it. An event with no handlers, as
	/// after Restart while a scene is torn down, gets an empty entry that OnListenerRemoved drops.
	/// </summary>
	public static void OnListenerRemoving(string eventType, Delegate handler) {
		Delegate handlers;
		eventTable.TryGetValue(eventType, out handlers);
		if (handlers == null) {
			eventTable[eventType] = null;
		} else if (handlers.GetType() != handler.GetType()) {
			throw new ListenerException(string.Format("Event {0} is heard through {1}; a {2} was never among its handlers.", eventType, handlers.GetType(), handler.GetType()));
		}
	}
	
	/// <summary>
	/// An event left without handlers leaves the table, so a REQUIRE_LISTENER broadcast of it
	/// throws again.
	/// </summary>
	public static void OnListenerRemoved(string eventType) {
		Delegate handlers;
		if (eventTable.TryGetValue(eventType, out handlers) && handlers == null) {
			eventTable.Remove(eventType);
		}
	}
	
	public static void OnBroadcasting(string eventType, DispatcherMode mode) {
		if (mode == DispatcherMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType)) {
			throw new BroadcastException(string.Format("Event {0} was sent, but nothing listens to it.", eventType));
		}
	}
	
	public static BroadcastException CreateBroadcastSignatureException(Message message) {
		return new BroadcastException(string.Format("Event {0} was sent as a {1}, which its handlers do not take.", message.type, message.GetType()));
	}
	
	/// <summary>
	/// MessageDispatcher.Restart has already cleared the shared table, and nothing else is kept
	/// here.
	/// </summary>
	public static void Restart() {
	}
	
}

/// <summary>
/// Thrown when a broadcast finds no listener, or listeners of another message type.
/// </summary>
public class BroadcastException : Exception {
	public BroadcastException(string text) : base(text) {
	}
}

/// <summary>
/// Thrown when a listener is added or removed with the wrong message type.
/// </summary>
public class ListenerException : Exception {
	public ListenerException(string text) : base(text) {
	}
}
