/*
 * Loads choice definitions in Awake from the "choices" XML text resource into a dictionary keyed
 * by ID, and serves them by ID. Each child of a root element is one choice, and its child elements
 * fill the fields. Effect text is parsed as "Type/Value" pairs separated by "|", and next-event
 * text as "|"-separated integers. Lookups must come after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class HLGameChoiceController : HLSingleton<HLGameChoiceController> {

	public enum HLGameChoiceEffectType{
		None,
		Morale,
		Troops,
		RevealRange,
		MoveRange,
	}	

	public struct HLGameChoiceData{
		public int ID;
		public List<int> NextEventID;
		public string ButtonDescription;
		public bool NeedGuess;
		public string LongDescription;
		public List<HLGameChoiceEffectData> GreatEffect,NormalEffect,BadEffect;

		//Copy constructor
		public HLGameChoiceData (HLGameChoiceData data) {
			// The lists are copied by reference, so the copy and the source share the same List
			// objects.
			ID = data.ID;
			NextEventID = data.NextEventID;
			ButtonDescription = data.ButtonDescription;
			NeedGuess = data.NeedGuess;
			LongDescription = data.LongDescription;
			GreatEffect = data.GreatEffect;
			NormalEffect = data.NormalEffect;
			BadEffect = data.BadEffect;
		}
	}

	public struct HLGameChoiceEffectData{

		public HLGameChoiceEffectType Type;
		
		public int Value;

		//Copy constructor
		public HLGameChoiceEffectData (HLGameChoiceEffectData data) {
			Type = data.Type;
			Value = data.Value;
		}
	}

	/// <summary>
	/// Choice ID to choice, filled once in Awake.
	/// </summary>
	public Dictionary<int,HLGameChoiceData> GameChoiceDict;

	void Awake(){
		
		GameChoiceDict = new Dictionary<int, HLGameChoiceData>();
		
		// If the resource is missing, ta is null and the ToString call below throws.
		TextAsset ta = Resources.Load("choices") as TextAsset;
		
		XmlDocument doc = new XmlDocument();
		
		doc.LoadXml(ta.ToString());
		
		// Every element named root anywhere in the document is read, and each of its children
		// becomes one choice.
		XmlNodeList nodeList = doc.GetElementsByTagName("root");
		
		foreach(XmlNode node in nodeList){
			
			XmlNodeList eventTypeNodeList = node.ChildNodes;
			
			foreach(XmlNode eventTypeNode in eventTypeNodeList){				
				

				XmlNodeList pools = eventTypeNode.ChildNodes;

				HLGameChoiceData data = new HLGameChoiceData();

				// Child names not listed here are ignored, and missing fields keep their defaults:
				// ID 0, and null strings and lists.
				foreach(XmlNode pool in pools){
					if(pool.Name == "ID"){
						data.ID = int.Parse(pool.InnerText);
					}else if (pool.Name == "NextEventID"){
						data.NextEventID = ParseToIntList(pool.InnerText);
					}else if (pool.Name == "ButtonDescription"){
						data.ButtonDescription = pool.InnerText;
					}else if (pool.Name == "LongDescription"){
						data.LongDescription = pool.InnerText;
					}else if (pool.Name == "GreatEffect"){
						data.GreatEffect = ParseEffect(pool.InnerText);
					}else if (pool.Name == "NormalEffect"){
						data.NormalEffect = ParseEffect(pool.InnerText);
					}else if (pool.Name == "BadEffect"){
						data.BadEffect = ParseEffect(pool.InnerText);
					}else if (pool.Name == "NeedGuess"){
						// The flag is set by the element's presence alone; its text is not read.
						data.NeedGuess = true;
					}
				}
				// Add throws on a duplicate ID, which stops the loading of any later choices.
				GameChoiceDict.Add(data.ID,data);
			}		
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//Convert "Type/Value|Type/Value..."
	List<HLGameChoiceEffectData> ParseEffect(string source){
		List<HLGameChoiceEffectData> realEffect = new List<HLGameChoiceEffectData>();
		// For example, "Morale/5|Troops/-100" yields two effects: Morale 5 and Troops -100.
		string[] split = source.Split('|');
		foreach(string effect in split){
			realEffect.Add (GetEffectDataByString(effect));
		}
		return realEffect;
	}

	HLGameChoiceEffectData GetEffectDataByString(string source){

		HLGameChoiceEffectData data = new HLGameChoiceEffectData();

		string[] split = source.Split('/');
		
		// A piece without a "/" comes back as None with Value 0 and is still added to the list, so
		// an empty effect string yields one None effect.
		if(split.Length < 2){
			Debug.LogError("Parse error!");
			return data;
		}
		
		// If the number fails to parse, TryParse leaves Value at 0 and Type stays None.
		bool result = int.TryParse (split[1],out data.Value);
		
		if(!result){
			Debug.LogError("Parse error!");
			return data;
		}

		// Parts after the second are ignored.
		data.Type = GetEffectTypeByString(split[0]);

		Debug.Log (data.Type+" "+data.Value);
		
		return data;
		
	}

	/// <summary>
	/// Matching is exact and case-sensitive; any other name maps to None.
	/// </summary>
	HLGameChoiceEffectType GetEffectTypeByString(string source){
		if(source == "None"){
			return HLGameChoiceEffectType.None;
		}else if (source == "Morale"){
			return HLGameChoiceEffectType.Morale;
		}else if (source == "Troops"){
			return HLGameChoiceEffectType.Troops;
		}else if (source == "RevealRange"){
			return HLGameChoiceEffectType.RevealRange;
		}else if (source == "MoveRange"){
			return HLGameChoiceEffectType.MoveRange;
		}else{
			return HLGameChoiceEffectType.None;
		}
	}
	
	List<int> ParseToIntList(string source){
		List<int> intList = new List<int>();
		// Pieces that fail to parse are logged and skipped, so "3|x|7" gives [3, 7] and an empty
		// string gives an empty list.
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
	
	public HLGameChoiceData GetChoiceDataByID(int choiceID){
		// Throws KeyNotFoundException for an ID that was not loaded.
		return GameChoiceDict[choiceID];
	}
	
}
