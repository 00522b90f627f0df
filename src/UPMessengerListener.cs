/*
 * Pairs a component with a callback name, and compares two such pairs field by field.
 */
using UnityEngine;

public class UPMessengerListener {	
	public Component component;
	public string callback;
	
	public UPMessengerListener(Component newComponent, string newCallback) {
		component = newComponent;
		callback = newCallback;
	}
	
	/// <summary>
	/// True only when both the component and callback match; listenerToCompare must not be null.
	/// </summary>
	public bool isEqual(UPMessengerListener listenerToCompare) {
		if(component == listenerToCompare.component && callback == listenerToCompare.callback) {
			return true;
		}
		else {
			return false;
		}
	}
}
