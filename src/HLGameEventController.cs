/*
 * Loads event definitions in Awake from the "events" XML resource and indexes them three ways: by
 * type then ID, by ID alone, and, for events marked InRandomPool, by type in a random pool.
 * RunEvent picks a random pooled event of the given type and asks the UI controller to open the
 * GameEvent screen with it. Callers such as HLBlock and HLGameController depend on this Awake
 * having already run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class HLGameEventController : HLSingleton<HLGameEventController> {

	public enum HLGameEventType{
		None,
		Start,
		Finish,
		Village,
		City,
		Fortress,
		Cave,
		Wonder,
		Timed,
		GameOver
	}

	public struct HLGameEventData{
		public int ID;
		public string Description;
		public HLGameEventType Type;
		public bool InRandomPool;
		public List<int> ChoiceList;

		//Copy constructor
		public HLGameEventData (HLGameEventData data) {
			ID = data.ID;
			Description = data.Description;
			Type = data.Type;
			InRandomPool = data.InRandomPool;
			ChoiceList = data.ChoiceList;
			// ChoiceList ends up as a fresh copy, so a caller can edit a returned event's choices
			// without changing the stored data; a null list stays null.
			if (data.ChoiceList != null)
				ChoiceList = new List<int>(data.ChoiceList);
			else
				ChoiceList = null;
		}
	}

	/// <summary>
	/// Every loaded event, grouped by type and then keyed by ID.
	/// </summary>
	Dictionary<HLGameEventType,Dictionary<int,HLGameEventData>> GameEventDataDict;

	/// <summary>
	/// Only events marked InRandomPool, grouped by type; RunEvent draws from this.
	/// </summary>
	Dictionary<HLGameEventType,Dictionary<int,HLGameEventData>> GameEventDataRandomPool;

	/// <summary>
	/// Every event keyed by ID alone, each stored as its own copy.
	/// </summary>
	Dictionary<int,HLGameEventData> GameEventDataIDDict;
	
	void Awake(){
	
		GameEventDataDict = new Dictionary<HLGameEventType, Dictionary<int, HLGameEventData>>();

		GameEventDataRandomPool = new Dictionary<HLGameEventType, Dictionary<int, HLGameEventData>>();

		GameEventDataIDDict = new Dictionary<int, HLGameEventData>();

		TextAsset ta = Resources.Load("events") as TextAsset;
		
		XmlDocument doc = new XmlDocument();
		
		doc.LoadXml(ta.ToString());
		
		XmlNodeList nodeList = doc.GetElementsByTagName("root");
		
		foreach(XmlNode node in nodeList){
			
			XmlNodeList eventTypeNodeList = node.ChildNodes;
			
			foreach(XmlNode eventTypeNode in eventTypeNodeList){				
				
				XmlNodeList pools = eventTypeNode.ChildNodes;
				
				HLGameEventData data = new HLGameEventData();
				
				// Unlisted child names are ignored, and a missing Type stays None, the enum's
				// default.
				foreach(XmlNode pool in pools){
					if(pool.Name == "ID"){
						data.ID = int.Parse(pool.InnerText);
					}else if (pool.Name == "Description"){
						data.Description = pool.InnerText;
					}else if (pool.Name == "Type"){
						data.Type = GetTypeByString(pool.InnerText);
					}else if (pool.Name == "InRandomPool"){
						// The flag is set by the element's presence alone; its text is not read.
						data.InRandomPool = true;
					}else if (pool.Name == "ChoiceList"){ 
						data.ChoiceList = ParseToIntList(pool.InnerText);
					}
				}

				if(!GameEventDataDict.ContainsKey(data.Type)){
					GameEventDataDict[data.Type] = new Dictionary<int, HLGameEventData>();
				}

				// Add throws on an ID repeated within a type, and the ID index below throws on an
				// ID repeated across types.
				GameEventDataDict[data.Type].Add(data.ID,data);
				Debug.Log("Add:"+data.ID);

				// The ID index holds a copy with its own ChoiceList, while the type and pool
				// entries share one list reference.
				GameEventDataIDDict.Add(data.ID,new HLGameEventData(data));

				if(data.InRandomPool){
					if(!GameEventDataRandomPool.ContainsKey(data.Type)){
						GameEventDataRandomPool[data.Type] = new Dictionary<int, HLGameEventData>();
					}
					GameEventDataRandomPool[data.Type].Add(data.ID,data);
				}
			}
		}

	}

	/// <summary>
	/// Matching is exact and case-sensitive, and unknown names map to None.
	/// </summary>
	HLGameEventType GetTypeByString(string source){
		if(source == "None"){
			return HLGameEventType.None;
		}else if (source == "Start"){
			return HLGameEventType.Start;
		}else if (source == "Finish"){
			return HLGameEventType.Finish;
		}else if (source == "Village"){
			return HLGameEventType.Village;
		}else if (source == "Timed"){
			return HLGameEventType.Timed;
		}else if (source == "City"){
			return HLGameEventType.City;
		}else if (source == "Fortress"){
			return HLGameEventType.Fortress;
		}else if (source == "Cave"){
			return HLGameEventType.Cave;
		}else if (source == "Wonder"){
			return HLGameEventType.Wonder;
		}else if (source == "Timed"){
			return HLGameEventType.Timed;
		}else if (source == "GameOver"){
			return HLGameEventType.GameOver;
		}else{
			return HLGameEventType.None;
		}
	}	
	
	/// <summary>
	/// Pieces that fail to parse are logged and skipped, so "3|x|7" gives [3, 7].
	/// </summary>
	List<int> ParseToIntList(string source){
		List<int> intList = new List<int>();
		string[] split = source.Split('|');
		foreach(string numStr in split){
			int num;
			bool result = int.TryParse (numStr,out num);
			if(result){
				intList.Add(num);
			}else{
				Debug.LogError("Parse failed:"+numStr);
			}
		}
		return intList;
	}

	public HLGameEventData GetEventDataByID(int eventID){

		// This is a linear search that prints each key. A match returns a copy with its own
		// ChoiceList.
		foreach(KeyValuePair<int,HLGameEventData> eventData in GameEventDataIDDict){
			print(eventData.Key);
			if(eventData.Key == eventID){
				print("FOUND!!");
				HLGameEventData returnData = new HLGameEventData(eventData.Value);
				return returnData;
			}
		}

		// This line is reached only when no key matched, so the indexer throws
		// KeyNotFoundException for that ID.
		return new HLGameEventData(GameEventDataIDDict[eventID]);
		
	}

	public HLGameEventData GetRandomEventDataByType(HLGameEventType type){
		// Throws KeyNotFoundException when no event of this type was marked InRandomPool.
		List<HLGameEventData> eventPool = new List<HLGameEventData>(GameEventDataRandomPool[type].Values);
		return eventPool[HLUtil.Random(0, eventPool.Count)];
	}

	public void RunEvent(HLGameEventType type,GameObject sender){
		HLGameEventData data = GetRandomEventDataByType(type);
		// Only GameOver passes true as the last argument to OpenUI.
		if(type != HLGameEventType.GameOver){
			HLSingleton<HLUIController>.Instance.OpenUI(HLUIController.HLUIType.GameEvent,sender,data,false);
		}else{
			HLSingleton<HLUIController>.Instance.OpenUI(HLUIController.HLUIType.GameEvent,sender,data,true);
		}
	}
	
}
