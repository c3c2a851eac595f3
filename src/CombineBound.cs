using UnityEngine;

public class CombineBound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A default Bounds is centred at the origin, so the combined box always includes the world
		// origin.
		Bounds bounds = new Bounds();
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rs) 
			bounds.Encapsulate(r.bounds); 
		print(bounds);
	}
}
