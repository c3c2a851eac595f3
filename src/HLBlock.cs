/*
 * Holds the state of one map tile: its element type, walkability, grid X/Y, and whether it is
 * revealed, which is shown by hiding or showing its "Unrevealed" child. Init runs from Awake and
 * starts the tile hidden. Reveal sets the real state, while DebugReveal toggles a view that
 * ignores it. OnBlock maps the tile type to a game event and asks the event controller to run it,
 * and subclasses override Init, OnBlock and Interact.
 */
using UnityEngine;

public class HLBlock : MonoBehaviour {

	public HLMapGenerator.HLMapElementType Type;
	
	public bool Walkable;

	public bool Revealed;

	public bool DebugRevealed;

	public int X,Y;

	public GameObject unrevealedObj;

	void Awake(){

		Init();

	}

	public virtual void Init(){

		Revealed = false;

		// Reveal and DebugReveal use this reference, so Init must run before either of them, and
		// the prefab needs a child named "Unrevealed".
		unrevealedObj = transform.FindChild("Unrevealed").gameObject;
		
		Reveal(Revealed);
		
	}

	// Use this for initialization
	void Start () {

	}

	public void Reveal(bool isReveal = true){

		Revealed = isReveal;

		// The cover object is active exactly while the tile is not revealed.
		unrevealedObj.SetActive(!Revealed);

	}

	/// <summary>
	/// The first call hides the cover whatever Revealed holds, and the next call restores the cover
	/// from Revealed. Revealed itself is never changed here.
	/// </summary>
	public void DebugReveal(){
		
		if(!DebugRevealed){
			
			unrevealedObj.SetActive(false);
			
		}else{
			
			Reveal(Revealed);
			
		}
		
		DebugRevealed = !DebugRevealed;
		
	}

	public virtual void OnBlock(){

		// Any element type without a branch below stays None and fires no event.
		HLGameEventController.HLGameEventType EventType = HLGameEventController.HLGameEventType.None;

		if(Type == HLMapGenerator.HLMapElementType.Village){

			EventType = HLGameEventController.HLGameEventType.Village;

		}else if(Type == HLMapGenerator.HLMapElementType.City){

			EventType = HLGameEventController.HLGameEventType.City;

		}else if(Type == HLMapGenerator.HLMapElementType.Fortress){
		
			EventType = HLGameEventController.HLGameEventType.Fortress;
		
		}else if(Type == HLMapGenerator.HLMapElementType.Cave){
		
			EventType = HLGameEventController.HLGameEventType.Cave;
		
		}else if(Type == HLMapGenerator.HLMapElementType.Wonder){
		
			EventType = HLGameEventController.HLGameEventType.Wonder;
		
		}else if(Type == HLMapGenerator.HLMapElementType.FinishPoint){
		
			EventType = HLGameEventController.HLGameEventType.Finish;
		
		}

		if(EventType != HLGameEventController.HLGameEventType.None){
			HLSingleton<HLGameEventController>.Instance.RunEvent(EventType,gameObject);
		}

	}

	public virtual void Interact(object data){
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
