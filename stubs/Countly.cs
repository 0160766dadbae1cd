// Stand-in for the Countly analytics SDK (a service, not rebuilt): events go to the log in place
// of being sent.
using System.Collections.Generic;
using UnityEngine;

public class Countly {
	public static Countly Instance = new Countly();
	public bool IsCountlyWorking;

	public void OnStart(){
		IsCountlyWorking = true;
	}

	public void PostEvent(CountlyEvent countlyEvent){
		string segmentation = "";
		if(countlyEvent.Segmentation != null){
			foreach(KeyValuePair<string, string> pair in countlyEvent.Segmentation){
				segmentation += " " + pair.Key + "=" + pair.Value;
			}
		}
		Debug.Log("Countly event: " + countlyEvent.Key + " x" + countlyEvent.Count + segmentation);
	}
}

public class CountlyEvent {
	public string Key;
	public int Count;
	public Dictionary<string, string> Segmentation;
}
