/// <summary>
/// Holds a menu entry's label, description and the Resources path of the prefab that displays it.
/// </summary>
public class DebugValue {

	public string Label;
	public string Description;
	public string PrefabPath;

	public DebugValue(string label, string desc, string prefabPath) {
		Label = label;
		Description = desc;
		SetPrefabPath(prefabPath);
	}

	protected void SetPrefabPath(string name) {
		PrefabPath = "DebugMenu/Values/DebugValue_" + name;
	}
}
