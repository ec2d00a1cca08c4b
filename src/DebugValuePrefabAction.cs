/// <summary>
/// Runs the bound action entry's callback when its button triggers it.
/// </summary>
public class DebugValuePrefabAction : DebugValuePrefab {

	public void TriggerAction() {
		(value as DebugValueAction).InvokeAction();
	}
}
