// Stand-in for the analytics plug-in: a component that writes each hit to the log.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogScreen (string title) { Debug.Log("GA screen: " + title); }
	public void LogEvent (string category, string action, string label, long value) {
		Debug.Log("GA event: " + category + "/" + action + "/" + label + "/" + value);
	}
	public void DispatchHits () { Debug.Log("GA dispatch"); }
}
