using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// The swipe over the pan: pressing on a letter and moving over others selects each once, draws
	/// the line through them and shows the word; releasing hands the word to WordRegion.CheckAnswer.
	/// </summary>
	public class LineDrawer : MonoBehaviour {

		public static LineDrawer instance;

		// World units from a letter's centre that still hit it.
		public float touchRadius = 0.5f;
		public float selectedScale = 1.2f;

		private LineRenderer line;
		private Transform centerPoint;
		private List<Transform> selected = new List<Transform>();
		private string word = string.Empty;
		private bool drawing;

		void Awake() {
			instance = this;
			line = GetComponent<LineRenderer>();
			centerPoint = transform.parent.Find("Pan/CenterPoint");
			line.positionCount = 0;
		}

		void Update() {
			// Input is ignored while a dialog or the input mask is up, or after the level is done.
			if (!GameLogic.Instance.touchEnabled || DialogManager.Instance.IsDialogShowing() || TransMaskDlg.Instance.gameObject.activeSelf) {
				return;
			}
			Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pointer.z = 0;

			if (Input.GetMouseButtonDown(0)) {
				Transform letter = LetterAt(pointer);
				if (letter != null) {
					drawing = true;
					Select(letter);
				}
			} else if (drawing && Input.GetMouseButton(0)) {
				Transform letter = LetterAt(pointer);
				if (letter != null && !selected.Contains(letter)) {
					Select(letter);
				}
			}

			if (drawing && Input.GetMouseButtonUp(0)) {
				drawing = false;
				line.positionCount = 0;
				WordRegion.Instance.CheckAnswer(word);
				return;
			}
			if (drawing) {
				DrawLine(pointer);
			}
		}

		private Transform LetterAt(Vector3 point) {
			Transform nearest = null;
			float best = touchRadius;
			foreach (Transform letter in centerPoint) {
				Vector3 p = letter.position;
				float d = Vector2.Distance(new Vector2(p.x, p.y), new Vector2(point.x, point.y));
				if (d < best) {
					best = d;
					nearest = letter;
				}
			}
			return nearest;
		}

		private void Select(Transform letter) {
			selected.Add(letter);
			word += letter.name[0];
			letter.localScale = Pan.Instance.letterScale * selectedScale;
			TextPreview.instance.text = word;
			AudioManager.Instance.PlayAudioEffect("letter_select");
		}

		private void DrawLine(Vector3 pointer) {
			line.positionCount = selected.Count + 1;
			for (int i = 0; i < selected.Count; i++) {
				Vector3 p = selected[i].position;
				line.SetPosition(i, new Vector3(p.x, p.y, 0));
			}
			line.SetPosition(selected.Count, pointer);
		}

		/// <summary>
		/// Puts the selected letters back to their size and ends the word; a wrong word shakes them.
		/// </summary>
		public void RestoreLetterScales(string result) {
			foreach (Transform letter in selected) {
				letter.localScale = Pan.Instance.letterScale;
				if (result == "Error") {
					iTween.PunchScale(letter.gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 0.4f));
				}
			}
			selected.Clear();
			word = string.Empty;
		}
	}
}
