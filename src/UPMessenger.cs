using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends named messages to the components that listen for them.
/// </summary>
public static class UPMessenger
{
	private static Dictionary<string, List<UPMessengerListener>> listeners = new Dictionary<string, List<UPMessengerListener>>();

	/// <summary>
	/// A listener is kept once per message, component and callback.
	/// </summary>
	public static void AddListener(string message, Component component, string callback)
	{
		if (!listeners.ContainsKey(message))
		{
			listeners[message] = new List<UPMessengerListener>();
		}
		UPMessengerListener listener = new UPMessengerListener(component, callback);
		foreach (UPMessengerListener existing in listeners[message])
		{
			if (existing.isEqual(listener))
			{
				return;
			}
		}
		listeners[message].Add(listener);
	}

	/// <summary>
	/// Each listener's callback gets the sender; listeners whose component is gone are skipped.
	/// </summary>
	public static void Broadcast(string message, Component sender)
	{
		if (!listeners.ContainsKey(message))
		{
			return;
		}
		foreach (UPMessengerListener listener in listeners[message].ToArray())
		{
			if (listener.component != null)
			{
				listener.component.SendMessage(listener.callback, sender, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
