using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action once after some game time, as a coroutine of its owner, so it never runs
/// if the owner is destroyed first.
/// </summary>
public static class Timer
{
	public static void Schedule(MonoBehaviour owner, float seconds, Action action)
	{
		owner.StartCoroutine(Run(seconds, action));
	}

	static IEnumerator Run(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
