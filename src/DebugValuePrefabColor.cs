/*
 * Shows a Color entry as a swatch and an RGBA hex string, and lets typed hex be previewed or
 * committed.
 */
using UnityEngine;

public class DebugValuePrefabColor : DebugValuePrefab {

	[SerializeField]
	private UnityEventColor OnColorChange;
	[SerializeField]
	private UnityEventString OnColorStringChange;
	[SerializeField]
	private UnityEventSprite OnSpriteChange;

	public override void SetDebugValue(DebugValue value) {
		base.SetDebugValue(value);

		var val = (value as DebugValue<Color>).GetValue();
		UpdateColor(val, true);
	}

	private void UpdateColor(Color color, bool text = true) {
		// A visible colour tints the swatch with no sprite; alpha zero shows the transparent
		// sprite under a white tint so the swatch stays visible.
		if(color.a > 0) {
			if(OnColorChange != null) {
				OnColorChange.Invoke(color);
			}
			if(OnSpriteChange != null) {
				OnSpriteChange.Invoke(null);
			}
		} else {
			if(OnColorChange != null) {
				OnColorChange.Invoke(Color.white);
			}
			if(OnSpriteChange != null) {
				OnSpriteChange.Invoke(DebugMenu.TRANSPARENT_COLOR_SPRITE);
			}
		}
		if(text && OnColorStringChange != null) {
			// The hex text has no '#', for example opaque red gives "FF0000FF".
			OnColorStringChange.Invoke(UnityEngine.ColorUtility.ToHtmlStringRGBA(color));
		}
	}

	public void PreviewColor(string colorHex) {
		// A '#' is added because TryParseHtmlString needs it for hex, for example "FF000080"
		// becomes "#FF000080".
		if(!colorHex.StartsWith("#")) {
			colorHex = "#" + colorHex;
		}
		Color newColor;
		if(ColorUtility.TryParseHtmlString(colorHex, out newColor)) {
			// The text is left alone so a preview does not overwrite what is being typed.
			UpdateColor(newColor, false);
		}
	}

	public void SetColor(string colorHex) {
		if(!colorHex.StartsWith("#")) {
			colorHex = "#" + colorHex;
		}
		Color newColor;
		if(ColorUtility.TryParseHtmlString(colorHex, out newColor)) {
			(value as DebugValue<Color>).SetValue(newColor);
		}
		// Invalid input leaves the stored colour unchanged, and this resets both swatch and text
		// to whatever is stored.
		UpdateColor((value as DebugValue<Color>).GetValue(), true);
	}
}
