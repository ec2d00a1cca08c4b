/*
 * Sets the look of a booster button for outside callers: name, button label, description text and
 * colour, icon tint and interactivity, with labels taken from localized strings. SetInactive also
 * swaps the label to the unavailable text, but SetActive leaves the label as it is, so re-enabling
 * must be followed by SetBoost or SetExtend to restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterBtn : MonoBehaviour
{
	[SerializeField] private Text descText;
	[SerializeField] private Button btn;
	[SerializeField] private Image btnImage;
	[SerializeField] private Text btnText;
	[SerializeField] private Image btnIcon;
	[SerializeField] private Color iconActiveColor;
	[SerializeField] private Color iconInactiveColor;
	[SerializeField] private Color descInactiveColor;
	[SerializeField] private Text boosterName;
	[SerializeField] private LocalizedString extendString;
	[SerializeField] private LocalizedString boostString;
	[SerializeField] private LocalizedString unavailableString;
	[SerializeField] private LocalizedString boosterNameString;

	public void SetName(float multiplier)
	{
		// The multiplier follows the translated name with default float formatting, so a
		// multiplier of 2 shows as "x2".
		boosterName.text = boosterNameString.GetTranslatedItem() + " x" + multiplier;
	}

	public void SetInactive()
	{
		btn.interactable = false;
		btnIcon.color = iconInactiveColor;
		btnText.text = unavailableString.GetTranslatedItem();
	}

	public void SetTimeLeft(string time)
	{
		descText.color = Color.white;
		descText.text = time;
	}

	public void SetDescription(string desc)
	{
		descText.color = descInactiveColor;
		descText.text = desc;
	}

	public void SetActive()
	{
		btn.interactable = true;
		btnIcon.color = iconActiveColor;
	}

	public void SetBoost()
	{
		btnText.text = boostString.GetTranslatedItem();
	}

	public void SetExtend()
	{
		btnText.text = extendString.GetTranslatedItem();
	}
}
