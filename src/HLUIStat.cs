using UnityEngine;

/// <summary>
/// Rewrites the party readout every frame; CanMove only picks the second line's text.
/// </summary>
public class HLUIStat : MonoBehaviour {
	public bool CanMove;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// update HLParty stat data
		GameObject party = HLSingleton<HLGameController>.Instance.Party;
		string desc = "兵力：" + party.GetComponent<HLParty>().Troops;
		desc += "\n革命意志： " + party.GetComponent<HLParty>().Morale;
		if (CanMove) {
			desc += "\n可以移动";
		} else {
			desc += "\n超出范围";
		}
		
		this.GetComponent<UnityEngine.UI.Text>().text = desc;
	}
}
