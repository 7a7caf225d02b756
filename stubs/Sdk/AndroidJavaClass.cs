// Stand-in for UnityEngine's AndroidJavaClass and the game's Android side (not available here): a
// reward video is answered on a later frame with OnRewardVideoAdsCompleted("true") sent to the object
// named AdsCenter, as the Android side does through UnitySendMessage; the other calls do nothing.
using System;

namespace UnityEngine {
	public class AndroidJavaClass : IDisposable {
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) {
			Debug.Log("Android " + className + "." + methodName);
			if (methodName == "showRewardVideoAds") SdkCallbacks.Later(() => {
				GameObject target = GameObject.Find("AdsCenter");
				if (target != null) target.SendMessage("OnRewardVideoAdsCompleted", "true");
			});
		}

		public void Dispose() { }
	}
}
