/*
 * Re-points every UI layer at the current camera. RefreshUI updates and hides the four scene UI
 * managers, updates the dialog layer and closes all dialogs, then updates the top canvas and the
 * transition overlay.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class UIManager : MonoBehaviour
	{
		private static UIManager instance;
		public static UIManager Instance
		{
			get
			{
				return instance;
			}
		}

		private void Awake ()
		{
			instance = this;
		}

		public void RefreshUI ()
		{
			MainSceneUIManager.Instance.UpdateCamera ();
			MainSceneUIManager.Instance.HideUI ();
			GameSceneUIManager.Instance.UpdateCamera ();
			GameSceneUIManager.Instance.HideUI ();
			ChapterSceneUIManager.Instance.UpdateCamera ();
			ChapterSceneUIManager.Instance.HideUI ();
			DailySceneUIManager.Instance.UpdateCamera ();
			DailySceneUIManager.Instance.HideUI ();
			DialogManager.Instance.UpdateCamera ();
			DialogManager.Instance.CloseAllDialogs ();
			TopCanvasManager.Instance.UpdateCamera ();
			// The transition overlay gets its own sorting layer and a sorting order of 10.
			Functions.Instance.UpdateCamera (Transition.Instance.gameObject, UIConfig.SortingLayerTransition, 10);
			// A tutorial overlay exists only while one is loaded, so each one is null-checked
			// before it is updated.
			if (Tutorial1.Instance != null) {
				Tutorial1.Instance.UpdateCamera ();
			}
			if (Tutorial2.Instance != null) {
				Tutorial2.Instance.UpdateCamera ();
			}
			if (Tutorial3.Instance != null) {
				Tutorial3.Instance.UpdateCamera ();
			}
			if (Tutorial4.Instance != null) {
				Tutorial4.Instance.UpdateCamera ();
			}
		}

	}
}
