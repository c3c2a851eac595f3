/*
 * A place tile that, after the normal place handling, reports reaching the finish on every entry,
 * including revisits.
 */
using UnityEngine;

public class HLBlockFinish : HLBlockPlace {

	public override void OnBlock ()
	{
		base.OnBlock ();
		HLSingleton<HLGameController>.Instance.FinishPointReached();
	}

}
