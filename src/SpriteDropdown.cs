/*
 * Builds a sprite picker: one cloned button per sprite, plus a first "none" option that reports
 * null when chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteDropdown : MonoBehaviour {

	[SerializeField]
	private GameObject optionsContainer;
	[SerializeField]
	private Transform mainObjectContainer;
	[SerializeField]
	private GameObject template;
	[SerializeField]
	private UnityEventSprite OnItemSelect;

	private List<Sprite> spriteList;

	private void Start() {
		// The options list is renamed with the parent's name and moved to sit right after the main
		// object under the same parent.
		optionsContainer.name = transform.parent.name + "_" + optionsContainer.name;
		optionsContainer.transform.SetParent(mainObjectContainer.transform.parent);
		optionsContainer.transform.SetSiblingIndex(mainObjectContainer.GetSiblingIndex() + 1);
	}

	public void SetupList(Sprite[] list) {
		spriteList = new List<Sprite>(list);
		// Slot 0 is null, shown with the default sprite, so the picker can clear the value.
		spriteList.Insert(0, null);
		int i = 0;
		foreach(Sprite sprite in spriteList) {
			// Each index matches a spriteList slot, so SelectItem can map a click back to its
			// sprite.
			CreateItem(sprite, i++);
		}
		// The template is only needed as a clone source and is removed once the items exist.
		Destroy(template);
	}

	private void CreateItem(Sprite sprite, int index) {
		var obj = Instantiate(template);
		obj.transform.SetParent(template.transform.parent);
		if(sprite == null) {
			sprite = DebugMenu.DEFAULT_SPRITE;
		}
		obj.transform.GetChild(0).GetComponentInChildren<Image>().sprite = sprite;
		// Each call has its own index parameter, so every button's closure keeps its own slot.
		obj.transform.GetComponentInChildren<Button>().onClick.AddListener(() => SelectItem(index));
	}

	private void SelectItem(int index) {
		if(OnItemSelect != null) {
			OnItemSelect.Invoke(spriteList[index]);
		}
	}

	public void ToggleOptions() {
		optionsContainer.SetActive(!optionsContainer.activeSelf);
	}
}
