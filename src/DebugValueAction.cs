/*
 * Menu entry that runs a stored callback, using the "action" prefab.
 */
using System;

public class DebugValueAction : DebugValue {

	private Action callback;

	public DebugValueAction(string label, string desc, Action action) : base(label, desc, "action") {
		this.callback = action;
	}

	public void InvokeAction() {
		// A null callback makes the row do nothing.
		if(callback != null) {
			callback.Invoke();
		}
	}
}
