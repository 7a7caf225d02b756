using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// The letter wheel: one child of CenterPoint per letter of the level, in the level's order,
	/// placed evenly on a circle; Shuffle moves them to other places on it.
	/// </summary>
	public class Pan : MonoBehaviour {

		private static Pan instance;
		public static Pan Instance {
			get {
				return instance;
			}
		}

		public float radius = 1.5f;
		public Vector3 letterScale = Vector3.one;
		private Transform centerPoint;
		private List<Vector3> places = new List<Vector3>();
		private int[] slots;

		void Awake() {
			instance = this;
			centerPoint = transform.Find("CenterPoint");
		}

		public void Load(string letters) {
			// Fewer letters get bigger tiles: 3 letters give 1.0, 7 give 0.8.
			float s = Mathf.Clamp(1.15f - 0.05f * letters.Length, 0.6f, 1f);
			letterScale = new Vector3(s, s, 1f);
			places.Clear();
			slots = new int[letters.Length];
			for (int i = 0; i < letters.Length; i++) {
				// The first letter sits at the top, the rest follow clockwise.
				float a = Mathf.PI / 2 - i * 2 * Mathf.PI / letters.Length;
				places.Add(new Vector3(radius * Mathf.Cos(a), radius * Mathf.Sin(a), 0f));
				slots[i] = i;

				GameObject letter = new GameObject(letters[i].ToString() + i);
				letter.AddComponent<Image>().sprite = Resources.Load<Sprite>("Words/" + letters[i]);
				letter.transform.SetParent(centerPoint, false);
				letter.transform.localPosition = places[i];
				letter.transform.localScale = letterScale;
			}
		}

		public void Shuffle() {
			int n = centerPoint.childCount;
			// The letters, in random order, each take the next one's place: a single cycle, so
			// every letter moves.
			List<int> order = new List<int>();
			for (int i = 0; i < n; i++) {
				order.Add(i);
			}
			for (int i = n - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				int t = order[i]; order[i] = order[j]; order[j] = t;
			}
			int[] next = new int[n];
			for (int i = 0; i < n; i++) {
				next[order[i]] = slots[order[(i + 1) % n]];
			}
			for (int i = 0; i < n; i++) {
				slots[i] = next[i];
				iTween.MoveTo(centerPoint.GetChild(i).gameObject, iTween.Hash("position", places[slots[i]], "isLocal", true, "time", 0.3f, "easeType", iTween.EaseType.easeOutQuad));
			}
			AudioManager.Instance.PlayAudioEffect("shuffle");
		}
	}
}
