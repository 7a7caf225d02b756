// Stand-in for the Umeng analytics SDK (not available here): events are written to the log.
using UnityEngine;

namespace Umeng {
	public class Analytics {
		public static void Event(string eventId) {
			Debug.Log("Umeng event " + eventId);
		}
	}

	public class GA : Analytics {
		public static void SetUserLevel(int level) {
			Debug.Log("Umeng user level " + level);
		}

		public static void Use(string item, int amount, double price) {
			Debug.Log("Umeng use " + item + " x" + amount + " at " + price);
		}
	}
}
