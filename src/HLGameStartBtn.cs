using UnityEngine;

public class HLGameStartBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The Space key starts the "main" scene, as Click does.
		if(Input.GetKeyDown(KeyCode.Space)){
			Application.LoadLevel("main");
		}
	}

	public void Click(){
		Application.LoadLevel("main");
	}
}
