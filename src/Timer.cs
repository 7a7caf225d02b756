using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action once after some game time, as a coroutine of its owner, so it never runs
/// if the owner is destroyed first.
/// </summary>
public static class Timer
{
	// The handle of a scheduled action.
	public class Task
	{
	}

	public static Task Schedule(MonoBehaviour owner, float seconds, Action action)
	{
		owner.StartCoroutine(Run(seconds, action));
		return new Task();
	}

	static IEnumerator Run(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
