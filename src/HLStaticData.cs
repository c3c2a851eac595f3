/*
 * Carries the Win and OneRoundFinished flags across scene loads by marking its instance
 * DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class HLStaticData : HLSingleton<HLStaticData> 
{
    [HideInInspector]
    public bool Win;
    [HideInInspector]
    public bool OneRoundFinished;
    
	// Use this for initialization
	void Awake () 
    {
        DontDestroyOnLoad(HLSingleton<HLStaticData>.Instance);

	}
}
