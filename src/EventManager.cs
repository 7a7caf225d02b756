using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events: each listener added is called once per add, in the order added.
/// </summary>
public class EventManager
{
	private static EventManager instance;
	private Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();

	public static EventManager Instance
	{
		get
		{
			if (instance == null) {
				instance = new EventManager();
			}
			return instance;
		}
	}

	public void StartListening(string eventName, UnityAction listener)
	{
		UnityAction current;
		events.TryGetValue(eventName, out current);
		events[eventName] = current + listener;
	}

	// Removes the last add of this listener.
	public void StopListening(string eventName, UnityAction listener)
	{
		UnityAction current;
		if (events.TryGetValue(eventName, out current)) {
			events[eventName] = current - listener;
		}
	}

	public void TriggerEvent(string eventName)
	{
		UnityAction current;
		if (events.TryGetValue(eventName, out current) && current != null) {
			current();
		}
	}
}
