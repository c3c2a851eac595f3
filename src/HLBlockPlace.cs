/*
 * A tile that fires its event only on the first visit and marks its "PlaceGround" child as
 * visited; at Init it also turns its "Avatar" child to 180 degrees about Y.
 */
using UnityEngine;

public class HLBlockPlace : HLBlock {

	public bool Visited;
	
	GameObject PlaceGround;

	/// <summary>
	/// Unity calls only this Awake on the subclass, so the overridden Init runs once per block.
	/// </summary>
	void Awake(){
		Init();
	}

	public override void Init ()
	{
		base.Init ();
		PlaceGround = transform.FindChild("PlaceGround").gameObject;
		PlaceGround.GetComponent<HLPlaceGround>().SetVisited(false);
		
		Vector3 euler = Vector3.zero;
		euler.y = 180;
		transform.FindChild("Avatar").localEulerAngles = euler;

	}
	
	public override void OnBlock(){
		
		// Later visits change nothing, so a place's event runs at most once.
		if(!Visited){
			Visited = true;
			PlaceGround.GetComponent<HLPlaceGround>().SetVisited(true);
			base.OnBlock ();
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
