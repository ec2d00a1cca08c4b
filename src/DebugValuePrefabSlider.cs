/*
 * Shows a numeric entry on a slider with a text readout, rounding non-whole values to one decimal.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugValuePrefabSlider : DebugValuePrefab {

	[SerializeField]
	private Slider slider;
	[SerializeField]
	private UnityEventString OnValueStringChange;

	/// <summary>
	/// Stays false while setup assigns the slider's range and value, so SetValue ignores calls
	/// during that time.
	/// </summary>
	private bool init;

	public override void SetDebugValue(DebugValue value) {
		init = false;
		base.SetDebugValue(value);

		var val = value as DebugValueNumeric;
		slider.minValue = val.Min;
		slider.maxValue = val.Max;
		slider.wholeNumbers = val.Whole;
		float d = val.GetValue();
		if (!val.Whole) {
			// Whole sliders already snap, so only fractional values are rounded here.
			d = Round(d, 1);
		}
		slider.value = d;
		if(OnValueStringChange != null) {
			OnValueStringChange.Invoke(d.ToString());
		}
		init = true;
	}

    private float Round(float number, int count) {
        // With count 1 the rank is 10, so 3.14159 becomes Round(31.4159) / 10 = 3.1.
        int roundRank = Mathf.RoundToInt(Mathf.Pow(10, count));
        return Mathf.Round(number * roundRank) / roundRank;
    }

    public void SetValue(float number) {
		if(init == false) {
			return;
        }
        DebugValueNumeric value = this.value as DebugValueNumeric;
		if (!value.Whole) {
            number = Round(number, 1);
		}
		// The rounded number, not the raw slider value, is what reaches the setter and the
		// readout.
		value.SetValue(number);
		if(OnValueStringChange != null) {
			OnValueStringChange.Invoke(number.ToString());
		}
	}
}
