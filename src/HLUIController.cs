using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps at most one open instance per UI type; OpenedUI maps each type to its live panel object.
/// </summary>
public class HLUIController : HLSingleton<HLUIController> {
	public enum HLUIType {
		Guess,
		GameEvent
	}

	Dictionary<HLUIType, GameObject> OpenedUI = null;
	public GameObject UIGuessPrefab;
	public GameObject UIEventPrefab;

	void Awake() {
		OpenedUI = new Dictionary<HLUIType, GameObject>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// Open UI
	public void OpenUI(HLUIType type, GameObject sender, object data, bool forceOpen = false) {
		// forceOpen skips the duplicate check; the new panel then takes the old one's place below.
		if (!forceOpen && OpenedUI.ContainsKey(type)) {
			Debug.LogError("UI " + type + " already opened!");
			return;
		}
		
		GameObject ui = null;
		GameObject prefab = null;
		if (type == HLUIType.Guess) {
			prefab = UIGuessPrefab;
		} else if (type == HLUIType.GameEvent) {
			prefab = UIEventPrefab;
		}
		
		// Only Guess and GameEvent pick a prefab; any other type leaves prefab null.
		ui = Instantiate(prefab);
		if (ui != null) {
			// Parent first, then copy the prefab's local transform so the panel keeps its authored
			// layout under this controller.
			ui.transform.parent = this.transform;
			ui.transform.localPosition = prefab.transform.localPosition;
			ui.transform.localScale = prefab.transform.localScale;
			ui.transform.localRotation = prefab.transform.localRotation;
			// init
			ui.GetComponent<HLUI>().Type = type;
			ui.GetComponent<HLUI>().Init(sender, data);
			
			// add to opened dic
			OpenedUI[type] = ui;
		}
	}

	/// <summary>
	/// Only drops the bookkeeping entry; destroying the panel object is left to the caller.
	/// </summary>
	public void CloseUI(HLUIType type) {
		if (OpenedUI.ContainsKey(type)) {
			OpenedUI.Remove(type);
		} else {
			Debug.LogError("UI " + type + " not exist!");
			return;
		}
	}

	/// <summary>
	/// Callers use this to tell whether any panel is still registered.
	/// </summary>
	public bool AnyUIOpened() {
		if (OpenedUI.Count > 0) {
			return true;
		}
		return false;
	}
}
