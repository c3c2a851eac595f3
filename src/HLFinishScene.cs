using UnityEngine;

public class HLFinishScene : MonoBehaviour {

	float startTime;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Returns to the "start" scene once more than 10 seconds have passed since this scene
		// began.
		if(Time.time - startTime > 10){
			Application.LoadLevel("start");
		}
	}
}
