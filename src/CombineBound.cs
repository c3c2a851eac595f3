using UnityEngine;

public class CombineBound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Starts from this object's own position, so the box holds only it and the renderers.
		Bounds bounds = new Bounds(transform.position, Vector3.zero);
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rs) 
			bounds.Encapsulate(r.bounds); 
		print(bounds);
	}
}
