/*
 * Cycles a start-screen slideshow. Every SwitchInterval seconds, Update moves to the next
 * background in RandomBGList, activates only that one and deactivates the rest, and wraps to the
 * first after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLStartScene : MonoBehaviour {

	public List<GameObject> RandomBGList;

	public float SwitchInterval;

	float lastSwitch;

	int nowID;
	// Use this for initialization
	void Start () {
	}

	bool playSlide = true;

	void NextSlide(){
		nowID++;
		// With three items, nowID goes 1, 2, 0, so the first switch shows index 1; with an empty
		// list the loop below does nothing.
		if(nowID == RandomBGList.Count){
			nowID=0;
		}
		for(int i=0;i<RandomBGList.Count;i++){
			if(i == nowID){
				RandomBGList[i].SetActive(true);
			}
			else{
				RandomBGList[i].SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// lastSwitch starts at 0, so the first switch happens once Time.time passes
		// SwitchInterval.
		if(Time.time - lastSwitch > SwitchInterval && playSlide){
			lastSwitch = Time.time;
			NextSlide();
		}
	}
}
