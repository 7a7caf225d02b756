// Part of the ad SDK stand-ins (Chartboost, Audience Network): the networks answer on a later frame,
// as the real SDKs do, through this runner object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

class SdkCallbacks : MonoBehaviour {
	static SdkCallbacks runner;
	readonly List<Action> pending = new List<Action>();

	public static void Later(Action action) {
		if (runner == null) {
			GameObject go = new GameObject("SdkCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<SdkCallbacks>();
		}
		runner.pending.Add(action);
	}

	void Update() {
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action a in now) a();
	}
}
