/*
 * Acts as one grid cell: it starts with the neutral sprite and, on Reveal, shows the sprite for
 * its Type and reports its ID to the HLUIGuess on its parent.
 */
using UnityEngine;

public class HLUIGuessButton : MonoBehaviour {
	public enum HLUIGuessButtonType {
		Good,
		Bad
	}

	public Sprite SpriteNormal;
	public Sprite SpriteGood;
	public Sprite SpriteBad;

	GameObject UIGuess = null;
	
	public int ID;
	bool revealed = false;
	
	public HLUIGuessButtonType Type;
	
	void Awake() {
		Type = HLUIGuessButtonType.Bad;
		UIGuess = this.transform.parent.gameObject;
	}

	void Start () {
		// use normal sprite at first
		this.GetComponent<UnityEngine.UI.Image>().sprite = SpriteNormal;
	}

	public void Reveal() {
		if (revealed) {
			return;
		}

		// A cell reveals only once, and never after the third pick, so late clicks neither change
		// the sprite nor count.
		if (UIGuess.GetComponent<HLUIGuess>().MaxButtonPressCountReached()) {
			return;
		}
		
		// 根据按钮类型变色
		if (Type == HLUIGuessButtonType.Good) {
			this.GetComponent<UnityEngine.UI.Image>().sprite = SpriteGood;
		} else if (Type == HLUIGuessButtonType.Bad) {
			this.GetComponent<UnityEngine.UI.Image>().sprite = SpriteBad;
		}
		
		revealed = true;
		
		UIGuess.GetComponent<HLUIGuess>().GuessButtonPressed(ID);
	}
}
