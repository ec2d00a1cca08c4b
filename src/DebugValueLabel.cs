/// <summary>
/// Menu entry with only text, using the "label" prefab.
/// </summary>
public class DebugValueLabel : DebugValue {

	public DebugValueLabel(string label, string desc) : base(label, desc, "label") {
		
	}
}
