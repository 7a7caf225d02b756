using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// The word being swiped, above the pan. WordRegion colours it by the result and fades it; an
	/// extra word then flies to the prize button.
	/// </summary>
	public class TextPreview : MonoBehaviour {

		public static TextPreview instance;

		private static readonly Color NormalColor = Color.white;
		private static readonly Color WrongColor = new Color(0.9f, 0.2f, 0.2f, 1f);
		private static readonly Color ValidColor = new Color(0.2f, 0.6f, 1f, 1f);
		private static readonly Color ExistColor = new Color(1f, 0.8f, 0.2f, 1f);
		private static readonly Color AnswerColor = new Color(0.3f, 0.85f, 0.3f, 1f);
		private const float HoldTime = 0.3f;
		private const float FadeTime = 0.3f;

		private Text label;
		private int fadeId;
		private bool extraWord;

		/// <summary>
		/// Setting a new word stops any fade still running (an extra word still waiting flies off
		/// first) and shows it in the plain colour.
		/// </summary>
		public string text {
			get {
				return label.text;
			}
			set {
				fadeId++;
				if (extraWord) {
					ShowExtraWordAnime();
				}
				label.color = NormalColor;
				label.text = value;
			}
		}

		void Awake() {
			instance = this;
			label = GetComponent<Text>();
			text = string.Empty;
		}

		public void SetWrongColor() {
			label.color = WrongColor;
		}

		/// <summary>
		/// A new extra word: it flies to the prize button when the fade starts, unless
		/// ShowExtraWordAnime was called first (the extra-word tutorial does).
		/// </summary>
		public void SetValidColor() {
			label.color = ValidColor;
			extraWord = true;
		}

		public void SetExistColor() {
			label.color = ExistColor;
		}

		public void SetAnswerColor() {
			label.color = AnswerColor;
		}

		public void FadeOut() {
			StartCoroutine(Fade(++fadeId));
		}

		IEnumerator Fade(int id) {
			yield return new WaitForSeconds(HoldTime);
			if (id != fadeId) {
				yield break;
			}
			if (extraWord) {
				ShowExtraWordAnime();
			}
			Color c = label.color;
			for (float t = 0; t < FadeTime; t += Time.deltaTime) {
				c.a = 1 - t / FadeTime;
				label.color = c;
				yield return null;
				if (id != fadeId) {
					yield break;
				}
			}
			label.text = string.Empty;
			label.color = NormalColor;
		}

		/// <summary>
		/// A copy of the word flies to the prize button; on arrival WordRegion counts the extra word.
		/// </summary>
		public void ShowExtraWordAnime() {
			extraWord = false;
			GameObject word = new GameObject("ExtraWord");
			Text t = word.AddComponent<Text>();
			t.text = label.text;
			t.color = ValidColor;
			word.transform.SetParent(transform, false);
			iTween.MoveTo(word, iTween.Hash("position", GameSceneUIManager.Instance.prizeBtn.transform.position, "time", 0.6f,
				"easeType", iTween.EaseType.easeInOutQuad, "oncomplete", "ExtraWordArrived", "oncompletetarget", gameObject, "oncompleteparams", word));
			iTween.ScaleTo(word, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 1f), "time", 0.6f));
		}

		private void ExtraWordArrived(GameObject word) {
			Destroy(word);
			WordRegion.Instance.ProcessFindExtraWordEnd();
		}
	}
}
