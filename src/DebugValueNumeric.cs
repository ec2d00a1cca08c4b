/*
 * Float entry shown with the "slider" prefab, adding the slider's range and whole-number setting.
 */
using System;

public class DebugValueNumeric : DebugValue<float> {

	public bool Whole;
	public float Min;
	public float Max;

	public DebugValueNumeric(string label, string desc, Func<float> get, Action<float> set,
								bool whole, float min, float max) : base(label, desc, get, set) {
		Whole = whole;
		Min = min;
		Max = max;
		// This replaces the path the base class derived from the type name, which would be
		// "single".
		SetPrefabPath("slider");
	}
}
