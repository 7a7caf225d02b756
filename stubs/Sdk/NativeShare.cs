// Stand-in for the NativeShare component (the phone's share sheet, not available here): a share
// is written to the log and recorded in Shared.
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp {
	public class NativeShare : MonoBehaviour {
		public static readonly List<string> Shared = new List<string>();
		public string ShareText = "";

		public void Share() {
			Debug.Log("NativeShare: " + ShareText);
			Shared.Add(ShareText);
		}
	}
}
