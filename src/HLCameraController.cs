/*
 * Keeps the camera panning over a target. Each physics step it casts a ray through the screen
 * centre, finds the ground point seen there, and moves horizontally by the gap between that point
 * and the target, which draws the target toward screen centre. Reset returns to the position
 * recorded in Awake.
 */
using UnityEngine;

public class HLCameraController : HLSingleton<HLCameraController> {
	
	public GameObject FollowTarget;
	
	public float FollowSpeed;
	
	Vector3 InitialPos;
	
	void Awake(){
		InitialPos = transform.position;
	}

	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate () {
		
		Follow();
		
	}
	
	public void Reset(){
		
		transform.position = InitialPos;
		
	}
	
	public void Follow(){
		Follow(FollowTarget);
	}
	
	public void Follow(GameObject target){
		if(target != FollowTarget){
			FollowTarget = target;
		}

		if(target != null){

			Ray ray = Camera.main.ScreenPointToRay (new Vector3(Camera.main.pixelWidth/2,Camera.main.pixelHeight/2,0));

			RaycastHit[] hits = Physics.RaycastAll(ray);
			if(hits.Length==0){
				// When the centre ray hits nothing, the camera snaps back to its starting
				// position.
				Reset();
				return;
			}
			
			// If no hit is tagged "Terrain", the offset is measured from the first hit's point.
			Vector3 v = hits[0].point;
			
			foreach(RaycastHit hit in hits){
				
				// hitting...
				if(hit.transform.CompareTag("Terrain")){
					v = hit.point;
					break;
				}
			}

			Vector3 s = FollowTarget.transform.position;

			Vector3 d = s - v;

			// Height is dropped so the camera only slides in X and Z; for example, target (10,0,5)
			// and ground point (4,0,5) give d = (6,0,0).
			d.y = 0;

			if(Application.isPlaying){
				// With a step of 0.02 and FollowSpeed 5, the factor is 0.1, so each step covers a
				// tenth of the gap; outside play mode the whole offset is applied at once.
				transform.position = Vector3.Lerp(transform.position,transform.position+d,Time.deltaTime*FollowSpeed);
			}else{
				transform.position = transform.position + d;
			}
		}
	}
}
