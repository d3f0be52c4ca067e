/*
 * Keeps one table from event name to the handlers added under it: AddListener and RemoveListener
 * only pass a typed callback to Add or Remove, and each Broadcast asks Listeners for the handlers
 * of its own callback type and calls them. One name may hold handlers of several callback types; a
 * broadcast calls only exact matches, so Broadcast<float> skips a Callback<int> under the same
 * name. The table is shared by all code until CleanUp empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global messaging by event name. A broadcast reaches every listener added under that name with the
/// same type arguments, in the order they were added. Listeners whose object has been destroyed are
/// dropped instead of called.
/// </summary>
public static class MessageSystem
{
	/// <summary>
	/// A list is made on the first Add for its name and kept even when emptied, so an unknown name
	/// and an empty list both broadcast to nobody.
	/// </summary>
	private static Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V, X, Y>(string eventType, Callback<T, U, V, X, Y> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V, X, Y>(string eventType, Callback<T, U, V, X, Y> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType) {
		foreach(Callback c in Listeners<Callback>(eventType)) c();
	}
	public static void Broadcast<T>(string eventType, T arg1) {
		foreach(Callback<T> c in Listeners<Callback<T>>(eventType)) c(arg1);
	}
	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
		foreach(Callback<T, U> c in Listeners<Callback<T, U>>(eventType)) c(arg1, arg2);
	}
	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) {
		foreach(Callback<T, U, V> c in Listeners<Callback<T, U, V>>(eventType)) c(arg1, arg2, arg3);
	}
	public static void Broadcast<T, U, V, X>(string eventType, T arg1, U arg2, V arg3, X arg4) {
		foreach(Callback<T, U, V, X> c in Listeners<Callback<T, U, V, X>>(eventType)) c(arg1, arg2, arg3, arg4);
	}
	public static void Broadcast<T, U, V, X, Y>(string eventType, T arg1, U arg2, V arg3, X arg4, Y arg5) {
		foreach(Callback<T, U, V, X, Y> c in Listeners<Callback<T, U, V, X, Y>>(eventType)) c(arg1, arg2, arg3, arg4, arg5);
	}

	/// <summary>
	/// Drops every listener at once; objects that listen must add themselves again afterwards.
	/// </summary>
	public static void CleanUp() {
		eventTable.Clear();
	}

	private static void Add(string eventType, Delegate handler) {
		List<Delegate> list;
		if(!eventTable.TryGetValue(eventType, out list)) {
			list = new List<Delegate>();
			eventTable[eventType] = list;
		}
		// There is no check for duplicates, so the same handler added twice is called twice per
		// broadcast.
		list.Add(handler);
	}

	private static void Remove(string eventType, Delegate handler) {
		List<Delegate> list;
		if(eventTable.TryGetValue(eventType, out list)) {
			// List.Remove takes out only the first equal delegate (same method and target), so a
			// handler added twice needs two removals.
			list.Remove(handler);
		}
	}

	// A copy, so that listeners may add or remove listeners while the broadcast runs.
	private static List<D> Listeners<D>(string eventType) where D : class {
		List<D> result = new List<D>();
		List<Delegate> list;
		if(!eventTable.TryGetValue(eventType, out list)) {
			return result;
		}
		// A destroyed Unity object compares equal to null through its overloaded ==, while a
		// static method has no target and is kept.
		list.RemoveAll(d => d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null);
		foreach(Delegate d in list) {
			// as gives null for a delegate of another callback type, which is then skipped rather
			// than failing the broadcast.
			D typed = d as D;
			if(typed != null) {
				result.Add(typed);
			}
		}
		return result;
	}
}
