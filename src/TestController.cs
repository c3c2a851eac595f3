/*
 * Makes the camera follow a character, can reset it and generate a map, and steers it with the
 * arrow keys on each physics step.
 */
using UnityEngine;

public class TestController : HLSingleton<TestController> {
	public GameObject mainChar;
	public float MoveSpeed;
	
	// Use this for initialization
	void Start () {
		HLSingleton<HLCameraController>.Instance.Follow(mainChar);
	}

	public void Generate() {
		Vector3 pos = Vector3.zero;
		pos.y = 3;
		mainChar.transform.position = pos;
		HLSingleton<HLMapGenerator>.Instance.GenerateMap();
	}
	
	void FixedUpdate () {
		Vector3 currentPos = mainChar.transform.position;
		// Horizontal velocity is rebuilt each step from held keys, left/right on z and up/down on
		// x, while y is kept so gravity still acts; opposite keys cancel.
		Vector3	v = mainChar.GetComponent<Rigidbody>().velocity;
		v.x = 0;
		v.z = 0;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			currentPos.z += MoveSpeed;
			v.z += MoveSpeed;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			currentPos.z -= MoveSpeed;
			v.z -= MoveSpeed;
		}
		if (Input.GetKey(KeyCode.UpArrow)) {
			currentPos.x += MoveSpeed;
			v.x += MoveSpeed;
		}
		if (Input.GetKey(KeyCode.DownArrow)) {
			currentPos.x -= MoveSpeed;
			v.x -= MoveSpeed;
		}

		mainChar.GetComponent<Rigidbody>().velocity = v;
	}
}
