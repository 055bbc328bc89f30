/*
 * Routes messages to listeners by their string type, keeping one combined delegate per type in a
 * dictionary shared with MessengerInternal. Handlers are added and removed with the same type and
 * signature, and Broadcast looks up the message's own type field.
 */
using System;
using System.Collections.Generic;

public static class MessageDispatcher {

	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	public static void AddListener<T> (string eventType, Callback<T> handler) where T : Message
	{
		// The indexer read below throws if eventType has no entry, so the entry must exist before
		// it.
		MessengerInternal.OnListenerAdding (eventType, handler);
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
	}
	
	
	public static void RemoveListener<T> (string eventType, Callback<T> handler) where T : Message
	{
		MessengerInternal.OnListenerRemoving (eventType, handler);   
		// Removing a handler that was never added leaves the combined delegate unchanged.
		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved (eventType);
	}
	
	public static void Broadcast<T>(T message) where T : Message
	{
		sendBroadcast(message, MessengerInternal.DEFAULT_MODE);
	}
	
	public static void Broadcast<T>(T message, DispatcherMode mode) where T : Message
	{
		sendBroadcast(message, mode);
	}
	
	static void sendBroadcast<T>(T message, DispatcherMode mode) where T : Message{
		MessengerInternal.OnBroadcasting (message.type, mode);
		Delegate d;
		// A type with no entry is skipped quietly; T is the static type at the call site, so it
		// must match the handler type the listeners were added with, or it throws.
		if (eventTable.TryGetValue (message.type, out d)) {
			var callback = d as Callback<T>;
			if (callback != null) {
				callback (message);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(message);
			}
		}
	}
	
	public static void Restart()
	{
		// This also empties MessengerInternal.eventTable, since both names refer to the same
		// dictionary.
		eventTable.Clear();
		MessengerInternal.Restart();
	}
	
}
