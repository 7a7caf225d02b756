// Stand-in for the NativeShare component (the phone's share sheet, not available here): a share captures
// the screen, as the player prints it, into a file in the data folder, and is written to the log and
// recorded in Shared with that file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssemblyCSharp {
	public class NativeShare : MonoBehaviour {
		public static readonly List<string> Shared = new List<string>();
		public string ShareText = "";

		public void Share() {
			string capture = Path.Combine(Application.persistentDataPath, "share-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt");
			File.WriteAllText(capture, Player.Screen());
			Debug.Log("NativeShare: " + ShareText + " with " + capture);
			Shared.Add(ShareText + " with " + capture);
		}
	}
}
