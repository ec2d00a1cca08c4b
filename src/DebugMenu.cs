/*
 * Builds a nested debug menu of labels, actions, sliders, toggles, colours and sprites, keeping
 * entries per slash-separated folder path with the empty string as the root. Start creates the
 * root list, lets a subclass register entries in OnMenuSetup, then shows the root. Showing a path
 * destroys the current rows and instantiates one Resources prefab per entry. Folder and Back rows
 * just call OpenMenu with a child or parent path, so currentPath is the only navigation state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DebugMenu : MonoBehaviour {

	[SerializeField]
	private Transform container;
	/// <summary>
	/// Path of the folder now shown; CloseMenu derives the parent path from it.
	/// </summary>
	private string currentPath;
	private Dictionary<string, List<DebugValue>> menuValues;

	/// <summary>
	/// Shared by all instances and loaded once in Awake; value rows show these for null sprites and
	/// fully transparent colours.
	/// </summary>
	public static Sprite DEFAULT_SPRITE;
	public static Sprite TRANSPARENT_COLOR_SPRITE;

	private void Awake() {
		if(DEFAULT_SPRITE == null) {
			DEFAULT_SPRITE = Resources.Load<Sprite>("DebugMenu/Textures/default");
		}
		if(TRANSPARENT_COLOR_SPRITE == null) {
			TRANSPARENT_COLOR_SPRITE = Resources.Load<Sprite>("DebugMenu/Textures/transparent_image");
		}
	}

	private void Start() {
		menuValues = new Dictionary<string, List<DebugValue>>();
		// The root list has to exist before OnMenuSetup runs, because AddMenuItem never creates
		// the root.
		menuValues.Add(string.Empty, new List<DebugValue>());
		OnMenuSetup();
		OpenMenu(string.Empty);
	}

	protected virtual void OnMenuSetup() {

	}

	public void ToggleMenu() {
		gameObject.SetActive(!gameObject.activeSelf);
	}

	protected void ClearMenu() {
		// Destroy is deferred to the end of the frame, so childCount and the child indices stay
		// fixed during this loop.
		for(int i = 0; i < container.childCount; i++) {
			Destroy(container.GetChild(i).gameObject);
		}
	}

	protected void OpenMenu(string path) {
		ClearMenu();
		if(menuValues.ContainsKey(path)) {
			CreateMenu(menuValues[path], container);
			currentPath = path;
		} else {
			// An unknown path leaves the container empty and keeps the previous currentPath.
			Debug.LogError("Didn't created: " + path);
		}
	}

	protected void CloseMenu() {
		ClearMenu();
		OpenMenu(GetParentPath(currentPath));
	}

	protected void CreateMenu(List<DebugValue> values, Transform container) {
		foreach(DebugValue value in values) {
			var prefab = Resources.Load<DebugValuePrefab>(value.PrefabPath);
			if(prefab) {
				var instance = Instantiate(prefab);
				instance.SetDebugValue(value);
				// Passing false keeps the prefab's local layout instead of its world position.
				instance.transform.SetParent(container, false);
			} else {
				Debug.LogError("Cannot find prefab: " + value.PrefabPath);
			}
		}
	}

	private string GetParentPath(string path) {
		string parent = string.Empty;
		// For example "a/b/c" gives "a/b", and "a" gives the root "".
		if(path.Contains("/")) {
			parent = path.Substring(0, path.LastIndexOf('/'));
		}
		return parent;
	}

	private string GetPathName(string path) {
		string name = path;
		// For example "a/b/c" gives "c"; a path without a slash is its own name.
		if(path.Contains("/")) {
			name = path.Substring(path.LastIndexOf('/') + 1);
		}
		return name;
	}

	private void CreateSubMenu(string path) {

		string parent = GetParentPath(path);
		string name = GetPathName(path);
		
		// A missing parent is created as a folder too, so "a/b" registered before "a" still gets
		// its button in "a", and "a" its own in the root.
		if(!menuValues.ContainsKey(parent)) {
			CreateSubMenu(parent);
		}

		// The button captures the full path, so it opens this folder however deeply it is nested.
		menuValues[parent].Add(new DebugValueAction(name, string.Empty, () => OpenMenu(path)));

		// Each new folder starts with its name label and a Back row; this runs only for missing
		// paths, so Add never meets a duplicate key.
		menuValues.Add(path, new List<DebugValue>() {
				new DebugValueLabel (name, string.Empty),
				new DebugValueAction("< Back", string.Empty, CloseMenu)
		});
	}

	private void AddMenuItem(string folder, DebugValue value) {
		if(folder != string.Empty && !menuValues.ContainsKey(folder)) {
			CreateSubMenu(folder);
		}
		menuValues[folder].Add(value);
	}

	protected void CreateLabel(string folder, string name, string desc) {
		AddMenuItem(folder, new DebugValueLabel(name, desc));
	}

	protected void CreateAction(string folder, string name, string desc, Action action) {
		AddMenuItem(folder, new DebugValueAction(name, desc, action));
	}

	protected void CreateNumeric(string folder, string name, string desc, Func<float> get, Action<float> set, 
								bool whole, float min, float max) {
		AddMenuItem(folder, new DebugValueNumeric(name, desc, get, set, whole, min, max));
	}

	private void CreateItem<T>(string folder, string name, string desc, Func<T> get, Action<T> set) {
		// The prefab is picked by the lowercased type name, so a Color item loads
		// "DebugValue_color".
		AddMenuItem(folder, new DebugValue<T>(name, desc, get, set));
	}

	protected void CreateSprite(string folder, string name, string desc, Func<Sprite> get, Action<Sprite> set) {
		CreateItem<Sprite>(folder, name, desc, get, set);
	}

	protected void CreateColor(string folder, string name, string desc, Func<Color> get, Action<Color> set) {
		CreateItem<Color>(folder, name, desc, get, set);
	}

	protected void CreateBool(string folder, string name, string desc, Func<bool> get, Action<bool> set) {
		CreateItem<bool>(folder, name, desc, get, set);
	}
}
