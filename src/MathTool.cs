using System.Collections.Generic;

public static class MathTool
{
	/// <summary>
	/// A key picked with probability weight / total weight; "None" when the total is 0.
	/// </summary>
	public static string GetRandomKeyFromWeightDict(Dictionary<string, int> dict)
	{
		int total = 0;
		foreach (int weight in dict.Values) {
			total += weight;
		}
		if (total <= 0) {
			return "None";
		}
		int roll = UnityEngine.Random.Range(0, total);
		foreach (KeyValuePair<string, int> kvp in dict) {
			if (roll < kvp.Value) {
				return kvp.Key;
			}
			roll -= kvp.Value;
		}
		return "None";
	}
}
