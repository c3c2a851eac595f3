/*
 * Shows a game event's description, sets up its choice buttons and reacts to what those buttons or
 * a guess minigame send back. Init fills the text and gives each button an ID. Callback either
 * closes the panel, re-initialises it with a chosen event, or applies stat effects to the party
 * and moves on to the next event. Re-initialising reuses the sender the panel was first given.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HLUIEventPanel : HLUI {
	public enum HLUIEventPanelCallbackType {
		Button,
		Guess
	}

	public List<GameObject> ChoiceButtons;

	GameObject Description = null;
	
	public override void Init(object sender, object data) {
		base.Init(sender, data);
		
		Description = this.transform.FindChild("Description").gameObject;

		HLGameEventController.HLGameEventData gameEventData = (HLGameEventController.HLGameEventData)data;
		
		Description.GetComponent<Text>().text = gameEventData.Description;
		
		// With no choices, only the first button is set up: ID -2 for game-over or finish events,
		// -1 otherwise; Callback closes the panel on either negative ID.
		if (gameEventData.ChoiceList == null) {
			ChoiceButtons[1].SetActive(false);
			if (gameEventData.Type == HLGameEventController.HLGameEventType.GameOver 
			    || gameEventData.Type == HLGameEventController.HLGameEventType.Finish) {
				ChoiceButtons[0].GetComponent<HLUIChoiceButton>().Init(-2, this.gameObject);
			} else {
				ChoiceButtons[0].GetComponent<HLUIChoiceButton>().Init(-1, this.gameObject);
			}
		} else {
			// Choice i goes to button i, so ChoiceList must not be longer than ChoiceButtons or
			// the index throws.
			for (int i = 0; i < gameEventData.ChoiceList.Count; i++) {
				int ID = gameEventData.ChoiceList[i];
				ChoiceButtons[i].GetComponent<HLUIChoiceButton>().Init(ID, this.gameObject);
			}
			// Buttons left over from an event with more choices are hidden.
			for (int i = gameEventData.ChoiceList.Count; i < ChoiceButtons.Count; i++) {
				ChoiceButtons[i].SetActive(false);
			}
		}
	}

	public void Callback(HLUIEventPanelCallbackType type, object data, object data2 = null) {
		if (type == HLUIEventPanelCallbackType.Button) {
			int ID = (int)data;
			// Negative IDs close; a non-negative ID shows that event in this panel.
			if (ID < 0) {
				Close(true);
			} else {
				Init(sender, HLSingleton<HLGameEventController>.Instance.GetEventDataByID(ID));
			}
		} else if (type == HLUIEventPanelCallbackType.Guess) {
			// 修改团队状态
			string desc = string.Empty;
			List<HLGameChoiceController.HLGameChoiceEffectData> guessEffects = (List<HLGameChoiceController.HLGameChoiceEffectData>)data;
			// Each effect is applied to the party and its text is collected, e.g. Troops -5 then
			// Morale 3 builds desc " 兵力 -5 革命意志 3".
			foreach (HLGameChoiceController.HLGameChoiceEffectData guessEffect in guessEffects) {
				HLSingleton<HLGameController>.Instance.Party.GetComponent<HLParty>().ModifyStat(guessEffect.Type, guessEffect.Value);
				desc += " " + GetAdditionalDesc(guessEffect.Type, guessEffect.Value);
			}
			// Troops are checked only after every effect has been applied; at zero or below the
			// game ends and the panel is not re-initialised.
			if(HLSingleton<HLGameController>.Instance.Party.GetComponent<HLParty>().Troops <= 0) {
				HLSingleton<HLGameController>.Instance.GameOver();
				return;
			}
			// data2 must be a boxed int event ID; the guess panel passes one of its NextEventID
			// entries.
			int ID = (int)data2;
			HLGameEventController.HLGameEventData gameEventData = HLSingleton<HLGameEventController>.Instance.GetEventDataByID(ID);
			// Appends the stat changes, e.g. " 兵力 -5", to the next event's text before
			// re-initialising this same panel with it, for the same sender.
			gameEventData.Description += " " + desc;
			
			Init(sender, gameEventData);
		}
	}
	
	// 返回单项描述
	string GetAdditionalDesc(HLGameChoiceController.HLGameChoiceEffectType type, int value) {
		// Builds one "label value" piece; a type other than Morale or Troops gives only a space
		// and the value.
		string desc = string.Empty;
		if (type == HLGameChoiceController.HLGameChoiceEffectType.Morale) {
			desc += "革命意志";
		} else if (type == HLGameChoiceController.HLGameChoiceEffectType.Troops) {
			desc += "兵力";
		}
		desc += " " + value.ToString();
		return desc;
	}
}
