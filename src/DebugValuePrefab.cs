/*
 * Base behaviour for a row prefab: it keeps the entry it shows and pushes the label and
 * description out through inspector events.
 */
using UnityEngine;
using UnityEngine.Events;

public class DebugValuePrefab : MonoBehaviour {

	protected DebugValue value;

	[SerializeField]
	private UnityEventString OnLabelChange;
	[SerializeField]
	private UnityEventString OnDescChange;

	/// <summary>
	/// Subclasses call this first so that value is set before they cast and read it.
	/// </summary>
	public virtual void SetDebugValue(DebugValue value) {
		this.value = value;
		
		if(OnLabelChange != null) {
			OnLabelChange.Invoke(value.Label);
		}
		if(OnDescChange != null) {
			OnDescChange.Invoke(value.Description);
		}
	}
}

[System.Serializable]
public class UnityEventString : UnityEvent<string> { }
[System.Serializable]
public class UnityEventColor : UnityEvent<Color> { }
[System.Serializable]
public class UnityEventSprite : UnityEvent<Sprite> { }
[System.Serializable]
public class UnityEventFloat : UnityEvent<float> { }
[System.Serializable]
public class UnityEventDouble : UnityEvent<double> { }
