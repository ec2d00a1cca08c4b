/*
 * Shows a Sprite entry with a sprite dropdown, showing the default sprite when the value is null.
 */
using UnityEngine;

public class DebugValuePrefabSprite : DebugValuePrefab {

	[SerializeField]
	private SpriteDropdown spriteDropdown;
	[SerializeField]
	private Sprite[] spriteList;
	[SerializeField]
	private UnityEventSprite OnSpriteChange;

	public override void SetDebugValue(DebugValue value) {
		base.SetDebugValue(value);

		// Fills the dropdown from the sprites assigned in the inspector.
		spriteDropdown.SetupList(spriteList);
		SetSprite((value as DebugValue<Sprite>).GetValue());
	}

	public void SetSprite(Sprite newSprite) {
		(value as DebugValue<Sprite>).SetValue(newSprite);
		newSprite = (value as DebugValue<Sprite>).GetValue();

		if(OnSpriteChange != null) {
			if(newSprite == null) {
				OnSpriteChange.Invoke(DebugMenu.DEFAULT_SPRITE);
			} else {
				OnSpriteChange.Invoke(newSprite);
			}
		}
	}
}
