/*
 * Shows a bool entry as a toggle and recolours the background and checkmark to match.
 */
using UnityEngine; 
using UnityEngine.UI;

public class DebugValuePrefabBool : DebugValuePrefab {

	[SerializeField]
	private Toggle toggle;
	[SerializeField]
	private Image image, checkmark;

	[SerializeField]
	private Color onColor, offColor, onCheckColor, offCheckColor;

	public override void SetDebugValue(DebugValue value) {
		base.SetDebugValue(value);

		var dataPoint = value as DebugValue<bool>;
		// The stored value is read once here to set both the toggle and the colours.
		toggle.isOn = dataPoint.GetValue();
		UpdateUI(dataPoint.GetValue());
	}

	private void UpdateUI(bool enabled) {
		if(enabled) {
			image.color = onColor;
			checkmark.color = onCheckColor;
		} else {
			image.color = offColor;
			checkmark.color = offCheckColor;
		}
	}

	/// <summary>
	/// Writes through the entry's setter, then recolours the toggle from the value passed in.
	/// </summary>
	public void SetBool(bool enabled) {
		var dataPoint = value as DebugValue<bool>;
		dataPoint.SetValue(enabled);
		UpdateUI(enabled);
	}

	public void Toggle() {
		// Only flips the control; the stored value changes when SetBool is called.
		toggle.isOn = !toggle.isOn;
	}
}
