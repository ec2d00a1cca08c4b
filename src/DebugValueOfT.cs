/*
 * Typed entry that reads and writes its value through delegates supplied at creation.
 */
using System;

public class DebugValue<T> : DebugValue {

	private Func<T> getter;
	private Action<T> setter;

	public DebugValue(string label, string desc, Func<T> get, Action<T> set) 
		: base(label, desc, typeof(T).Name.ToLower()) {
		this.getter = get;
		this.setter = set;
	}

	public T GetValue() {
		return getter();
	}

	public void SetValue(T value) {
		setter(value);
	}
}
