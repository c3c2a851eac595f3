/*
 * Runs a three-pick guessing minigame on a 3x3 button grid. Init picks a random row, column or
 * diagonal as the winning line and marks its buttons Good. Each revealed button reports to
 * GuessButtonPressed, which counts all picks and the picks on the line. After the third pick, the
 * hit count chooses one of four outcomes, and its effects and next event ID go to the event panel
 * given as sender before this panel closes. Awake must run before Init, because Init indexes the
 * button list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HLUIGuess : HLUI {
	List<GameObject> GuessButtonList;
	int GoodCount;
	// 胜利条件
	int[] goodResult;
	int buttonPressCnt;
	int goodButtonPressCnt;
	
	GameObject Sender;
	HLGameChoiceController.HLGameChoiceData ChoiceData;

	void Awake() {
		GuessButtonList = new List<GameObject>();
		// 获取按钮
		for(int i = 0; i < 9; i++) {
			GameObject button = this.transform.FindChild("HLUIGuessButton" + i.ToString()).gameObject;
			GuessButtonList.Add(button);
			button.GetComponent<HLUIGuessButton>().ID = i;
		}
	}
	public override void Init(object sender, object data = null) {
		base.Init(sender, data);
		
		ChoiceData = (HLGameChoiceController.HLGameChoiceData)data;
		
		// 赋值长描述
		this.GetComponentInChildren<Text>().text = ChoiceData.LongDescription;
		
		Sender = (GameObject)sender;
		
		// The eight triples are the three rows, three columns and two diagonals; HLUtil.Random(0,
		// 8) returns 0 to 7, so any of them can be picked.
		List<int[]> results = new List<int[]>();
		results.Add(new int[]{0, 1, 2});
		results.Add(new int[]{3, 4, 5});
		results.Add(new int[]{6, 7, 8});
		results.Add(new int[]{0, 3, 6});
		results.Add(new int[]{1, 4, 7});
		results.Add(new int[]{2, 5, 8});
		results.Add(new int[]{0, 4, 8});
		results.Add(new int[]{2, 4, 6});
		// 随机挑一个胜利条件
		goodResult = results[HLUtil.Random(0, results.Count)];

		// 改变UI外观
		foreach (int i in goodResult) {
			GuessButtonList[i].GetComponent<HLUIGuessButton>().Type = HLUIGuessButton.HLUIGuessButtonType.Good;
		}
	}
	
	/// <summary>
	/// Three picks end the round; the buttons also check this, so later clicks are ignored.
	/// </summary>
	public bool MaxButtonPressCountReached() {
		if (buttonPressCnt >= 3) {
			return true;
		}
		return false;
	}
	
	public void GuessButtonPressed(int ID) {
		if (MaxButtonPressCountReached()) {
			return;
		}
		// The winning line holds three distinct cells, so one pick adds at most one hit.
		foreach (int i in goodResult) {
			if (ID == i) {
				goodButtonPressCnt ++;
			}
		}
		
		buttonPressCnt++;
		
		// 3 hits send GreatEffect with NextEventID[0], 2 send NormalEffect with [1], 1 sends
		// halved BadEffect with [2], 0 sends full BadEffect with [2].
		if (MaxButtonPressCountReached()) {
			// Callback
			if (goodButtonPressCnt == 2) {
				// 普通成功，修改团队状态
				Sender.GetComponent<HLUIEventPanel>().Callback(HLUIEventPanel.HLUIEventPanelCallbackType.Guess, ChoiceData.NormalEffect, ChoiceData.NextEventID[1]);
			} else if (goodButtonPressCnt == 3) {
				// 大成功，修改团队状态
				Sender.GetComponent<HLUIEventPanel>().Callback(HLUIEventPanel.HLUIEventPanelCallbackType.Guess, ChoiceData.GreatEffect, ChoiceData.NextEventID[0]);
			} else if (goodButtonPressCnt == 1) {
				// 小失败，修改团队状态
				List<HLGameChoiceController.HLGameChoiceEffectData> tmp = new List<HLGameChoiceController.HLGameChoiceEffectData>(ChoiceData.BadEffect);
				// Halving works on copies so ChoiceData.BadEffect keeps its values; integer
				// division truncates toward zero, e.g. -5 becomes -2.
				for (int i = 0; i < tmp.Count; i++) {
					HLGameChoiceController.HLGameChoiceEffectData data = new HLGameChoiceController.HLGameChoiceEffectData(tmp[i]);
					data.Value = data.Value / 2;
					tmp[i] = data;
				}
				Sender.GetComponent<HLUIEventPanel>().Callback(HLUIEventPanel.HLUIEventPanelCallbackType.Guess, tmp, ChoiceData.NextEventID[2]);
			} else {
				// 大失败，修改团队状态
				Sender.GetComponent<HLUIEventPanel>().Callback(HLUIEventPanel.HLUIEventPanelCallbackType.Guess, ChoiceData.BadEffect, ChoiceData.NextEventID[2]);
			}
			// Close UI
			Close(false);
		}
	}
}
