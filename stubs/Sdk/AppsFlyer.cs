// Stand-in for the AppsFlyer SDK (not available here): events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer {
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		Debug.Log("AppsFlyer event " + eventName + " {" + string.Join(", ", eventValues.Select(kv => kv.Key + ": " + kv.Value)) + "}");
	}
}
