/*
 * Runs a play session. Start builds the map, places the party on the start block and runs the
 * Start event. Each frame, D toggles the purchase panel, and troops below zero end the game.
 * Otherwise the frame finds the "Block"-tagged object under the mouse, tells the stat UI whether
 * the party can move there, and moves the party on a left click when no UI is open. The win or
 * lose result is stored in HLStaticData for later scenes.
 */
using UnityEngine;

public class HLGameController : HLSingleton<HLGameController> {
	public GameObject Party;

	/// <summary>
	/// Once set, Update skips everything after the D key check.
	/// </summary>
	bool isGameOver;

	public GameObject UIStat;

	public AudioSource bgm;

	// Use this for initialization
	void Start () {
		Generate();
		HLSingleton<HLGameEventController>.Instance.RunEvent (HLGameEventController.HLGameEventType.Start, gameObject);
		
		// Music starts 15 seconds after Start.
		bgm.PlayDelayed(15);
	}

	public GameObject PurchasePanel;

	public void SwitchPurchasePanel(){
		PurchasePanel.SetActive(!PurchasePanel.activeInHierarchy);
	}

	// Update is called once per frame
	void Update () {

		// This check comes before the game-over return, so the panel can still be toggled after
		// the game ends.
		if(Input.GetKeyDown(KeyCode.D)){
			SwitchPurchasePanel();
		}

		if(isGameOver){
			return;
		}
		
		// Troops are clamped to 0 before GameOver, and the isGameOver flag makes this branch run
		// only once.
		if(Party.GetComponent<HLParty>().Troops < 0){
			Party.GetComponent<HLParty>().Troops = 0;
			GameOver();
			return;
		}

		// While the purchase panel is open, there is no hover check and no movement.
		if(PurchasePanel.activeInHierarchy){
			return;
		}
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		
		RaycastHit[] hits = Physics.RaycastAll(ray);
		if(hits.Length==0){
			return;
		}
		
		GameObject obj = null;
		
		// The first hit tagged Block in the returned array is used, and other tagged hits are
		// ignored.
		foreach(RaycastHit hit in hits){
			
			// hitting...
			if(hit.transform.CompareTag("Block")){
				obj = hit.transform.gameObject;
				break;
			}
		}
		
		if(obj == null){
			return;
		}
		
		// now a obj 
		
		HLBlock block = obj.GetComponent<HLBlock>();
		
		bool IsMoveable = Party.GetComponent<HLParty>().CanMove(block);

		UIStat.GetComponent<HLUIStat>().CanMove = IsMoveable;
		
		if(Input.GetMouseButtonDown(0) && !HLSingleton<HLUIController>.Instance.AnyUIOpened()){
		
			// NextRound runs only when the move succeeds.
			bool success = Party.GetComponent<HLParty>().Move(block);
			
			if(success){
				
				NextRound();
				
			}
		}
	}
	
	public void FinishPointReached(){
		Debug.Log("YOU WIN!!");
		HLSingleton<HLStaticData>.Instance.Win = true;
	}
	
	void NextRound(){
	
	}
	
	public void Generate(){
		HLSingleton<HLMapGenerator>.Instance.GenerateMap();
		// GenerateMap must set StartBlock before this line reads it.
		Party.GetComponent<HLParty>().MoveToBlock(HLSingleton<HLMapController>.Instance.StartBlock.GetComponent<HLBlock>());
	}

	public void TeleportToFinish(){

		Party.GetComponent<HLParty>().MoveToBlock(HLSingleton<HLMapController>.Instance.FinishBlock.GetComponent<HLBlock>());

	}
	
	public void GameOver(){
		HLSingleton<HLStaticData>.Instance.Win = false;
		isGameOver = true;
		HLSingleton<HLGameEventController>.Instance.RunEvent(HLGameEventController.HLGameEventType.GameOver,gameObject);
	}

	public void RestartGame(){
		Application.LoadLevel("start");
	}
	
	public void ToFinishScene(){
		// The flag is set before either scene load, whether the game was lost or not.
		HLSingleton<HLStaticData>.Instance.OneRoundFinished = true;
		if(isGameOver){
			RestartGame();
		}else{

			Application.LoadLevel("Finish");
		}
	}

	public void AddTroop(){
		Party.GetComponent<HLParty>().Troops+=1000;
	}

	public void AddMorale(){
		Party.GetComponent<HLParty>().Morale+=5;
	}
}
