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
/// Checks made by MessageDispatcher before and after it edits the listener table.
/// </summary>
public static class MessengerInternal {
	
	/// <summary>
	/// One entry per event type, holding the combined handlers. Readonly, so MessageDispatcher's
	/// copy of the reference always points to this same dictionary.
	/// </summary>
	public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	
	public const DispatcherMode DEFAULT_MODE = DispatcherMode.REQUIRE_LISTENER;
	
	/// <summary>
	/// Creates the event's entry if missing. All handlers of one event must share one message
	/// type, e.g. a Callback&lt;PlayerMessage&gt; cannot join "onPauseChanged".
	/// </summary>
	public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
	{
		if (!eventTable.ContainsKey(eventType)) {
			eventTable.Add(eventType, null);
		}
		
		Delegate d = eventTable[eventType];
		if (d != null && d.GetType() != listenerBeingAdded.GetType()) {
			throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType(), listenerBeingAdded.GetType()));
		}
	}
	
	/// <summary>
	/// Refuses an event with no handlers, and a handler whose message type differs from the
	/// registered ones.
	/// </summary>
	public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d) || d == null) {
			throw new ListenerException(string.Format("Attempting to remove listener for type {0} but the dispatcher doesn't know about this event type.", eventType));
		}
		
		if (d.GetType() != listenerBeingRemoved.GetType()) {
			throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, d.GetType(), listenerBeingRemoved.GetType()));
		}
	}
	
	/// <summary>
	/// Drops the entry once its last handler is gone, so REQUIRE_LISTENER broadcasts see it as
	/// missing.
	/// </summary>
	public static void OnListenerRemoved(string eventType)
	{
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d) && d == null) {
			eventTable.Remove(eventType);
		}
	}
	
	public static void OnBroadcasting(string eventType, DispatcherMode mode)
	{
		if (mode == DispatcherMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType)) {
			throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
		}
	}
	
	public static BroadcastException CreateBroadcastSignatureException(Message message)
	{
		return new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", message.type));
	}
	
	/// <summary>
	/// MessageDispatcher.Restart has already cleared the shared table, and nothing else is kept
	/// here.
	/// </summary>
	public static void Restart()
	{
	}
	
}

/// <summary>
/// Thrown when a broadcast finds no listener, or listeners of another message type.
/// </summary>
public class BroadcastException : Exception {
	public BroadcastException(string msg) : base(msg) {
	}
}

/// <summary>
/// Thrown when a listener is added or removed with the wrong message type, or removed from an
/// unknown event.
/// </summary>
public class ListenerException : Exception {
	public ListenerException(string msg) : base(msg) {
	}
}
