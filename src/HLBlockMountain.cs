/*
 * A tile whose OnBlock and Interact do nothing, so entering it raises no event.
 */
using UnityEngine;

public class HLBlockMountain : HLBlock {
	
	public override void OnBlock ()
	{
	}

	public override void Interact(object data){

	}

}
