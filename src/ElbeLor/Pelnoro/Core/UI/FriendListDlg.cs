/*
 * Keeps a list of friend rows in step with FacebookUtilities.friendsData: it is rebuilt on Show
 * and, while the dialog is enabled, whenever FacebookStatusChanged fires, as it does after a login
 * or logout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	/// <summary>
	/// Lists the player's Facebook friends (name and picture), or asks to log in.
	/// </summary>
	public class FriendListDlg : Dialog
	{
		public GameObject slideArea;
		public GameObject noFriendInfo;
		public GameObject FacebookLoginTips;
		private List<GameObject> friendItems = new List<GameObject> ();
		/// <summary>
		/// One delegate, made in Awake, goes to both StartListening and StopListening, so disabling
		/// removes what enabling added.
		/// </summary>
		private UnityEngine.Events.UnityAction eventListener;

		protected override void Awake ()
		{
			base.Awake ();
			eventListener = new UnityEngine.Events.UnityAction (ShowList);
		}

		private void OnEnable ()
		{
			EventManager.Instance.StartListening (Constants.FacebookStatusChanged, eventListener);
		}

		private void OnDisable ()
		{
			EventManager.Instance.StopListening (Constants.FacebookStatusChanged, eventListener);
		}

		public override void Show ()
		{
			base.Show ();
			ShowList ();
		}

		public void ShowList ()
		{
			// Old rows are destroyed first, so repeated calls never stack duplicates.
			foreach (GameObject item in friendItems) {
				Destroy (item);
			}
			friendItems.Clear ();
			bool loggedIn = FacebookUtilities.Instance.CheckFacebookLogin ();
			FacebookLoginTips.SetActive (!loggedIn);
			// Logged out, only the login tips show; logged in with no friends, only the empty
			// notice shows.
			noFriendInfo.SetActive (loggedIn && FacebookUtilities.Instance.friendsData.Count == 0);
			if (!loggedIn) {
				return;
			}
			RectTransform area = slideArea.GetComponent<RectTransform> ();
			// Each row takes 150 units of height, so 4 friends make the scroll area 600 tall.
			area.sizeDelta = new Vector2 (area.sizeDelta.x, 150 * FacebookUtilities.Instance.friendsData.Count);
			foreach (KeyValuePair<string, Dictionary<string, string>> friend in FacebookUtilities.Instance.friendsData) {
				GameObject item = Instantiate (Resources.Load ("Prefabs/UI/Widgets/FriendItem")) as GameObject;
				item.transform.SetParent (slideArea.transform, false);
				item.name = friend.Key;
				item.transform.Find ("Name").GetComponent<Text> ().text = friend.Value ["name"];
				Functions.Instance.GetPictureFromUrl (item.transform.Find ("ProfilePicture").GetComponent<Image> (), friend.Value ["picture"]);
				friendItems.Add (item);
			}
		}

		public void BtnFbClicked ()
		{
			FacebookUtilities.Instance.LoginWithFacebook ();
		}

		public void BtnCloseClicked ()
		{
			Close ();
		}
	}
}
