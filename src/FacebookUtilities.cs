using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.Unity;
using Newtonsoft.Json;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// The player's Facebook side: login and logout, friends and invitable friends (id -> name and
/// picture), gift requests as messages (sender id -> request id), invites, and the cloud save kept
/// on the game server under the Facebook id.
/// </summary>
public class FacebookUtilities : MonoBehaviour
{
	public Dictionary<string, string> messages = new Dictionary<string, string> ();
	public Dictionary<string, Dictionary<string, string>> friendsData = new Dictionary<string, Dictionary<string, string>> ();
	public Dictionary<string, Dictionary<string, string>> invitableFriendsData = new Dictionary<string, Dictionary<string, string>> ();

	// Set by a login until the cloud save has answered: the login notice follows it.
	private bool loggingIn;

	private static FacebookUtilities instance;
	public static FacebookUtilities Instance { get { return instance; } }

	private string SaveURL { get { return NetworkConfig.ServerURL + "saves/" + AccessToken.CurrentAccessToken.UserId; } }

	void Awake ()
	{
		instance = this;
	}

	// Facebook keeps its login between launches: a player still logged in gets friends and gifts at the start.
	void Start ()
	{
		if (FB.IsLoggedIn) {
			LoadFriends ();
		}
	}

	public bool CheckFacebookLogin ()
	{
		return FB.IsLoggedIn;
	}

	public void LoginWithFacebook ()
	{
		FB.LogInWithReadPermissions (new List<string> { "public_profile", "user_friends" }, OnLogin);
	}

	void OnLogin (ILoginResult result)
	{
		if (!string.IsNullOrEmpty (result.Error) || result.Cancelled) {
			Debug.Log ("Facebook login failed " + result.Error);
			InfoDlg.Instance.Show ("Facebook", "Could not log in to Facebook.");
			return;
		}
		LoadFriends ();
		// The cloud save decides what follows: ForceRecoverDlg when it is ahead, else the first login's notice.
		loggingIn = true;
		GetAllData ();
		EventManager.Instance.TriggerEvent (Constants.FacebookStatusChanged);
	}

	public void LogOutFacebook ()
	{
		messages.Clear ();
		friendsData.Clear ();
		invitableFriendsData.Clear ();
		// Still logged in here, so the main menu's inbox badge is emptied.
		MainSceneUIManager.Instance.CheckMessages ();
		FB.LogOut ();
		InboxDlg.Instance.ClearListAfterLogout ();
		InviteFriendsDlg.Instance.ClearListAfterLogout ();
		EventManager.Instance.TriggerEvent (Constants.FacebookStatusChanged);
	}

	void LoadFriends ()
	{
		FB.API ("/me/friends?fields=id,name,picture", HttpMethod.GET, (result) => ReadFriends (result, friendsData));
		FB.API ("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, (result) => ReadFriends (result, invitableFriendsData));
		FB.API ("/me/apprequests?fields=id,from", HttpMethod.GET, ReadRequests);
	}

	void ReadFriends (IGraphResult result, Dictionary<string, Dictionary<string, string>> into)
	{
		into.Clear ();
		if (!string.IsNullOrEmpty (result.Error)) {
			return;
		}
		foreach (object entry in (List<object>)result.ResultDictionary ["data"]) {
			Dictionary<string, object> friend = (Dictionary<string, object>)entry;
			Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)friend ["picture"]) ["data"];
			into [(string)friend ["id"]] = new Dictionary<string, string> {
				{ "name", (string)friend ["name"] },
				{ "picture", (string)picture ["url"] }
			};
		}
	}

	void ReadRequests (IGraphResult result)
	{
		messages.Clear ();
		if (!string.IsNullOrEmpty (result.Error)) {
			return;
		}
		foreach (object entry in (List<object>)result.ResultDictionary ["data"]) {
			Dictionary<string, object> request = (Dictionary<string, object>)entry;
			messages [(string)((Dictionary<string, object>)request ["from"]) ["id"]] = (string)request ["id"];
		}
		// At the start the main menu is not made yet; its ShowUI shows the badge.
		if (MainSceneUIManager.Instance != null) {
			MainSceneUIManager.Instance.CheckMessages ();
		}
	}

	/// <summary>
	/// Accepting a gift deletes its request and pays SendGiftReward coins.
	/// </summary>
	public void DeleteRequest (string requestId)
	{
		FB.API ("/" + requestId, HttpMethod.DELETE, (result) => {
			if (string.IsNullOrEmpty (result.Error)) {
				UserData.Instance.GetService ().Coin += GameConfig.SendGiftReward;
				UserData.Instance.Save ();
				foreach (KeyValuePair<string, string> message in messages) {
					if (message.Value == requestId) {
						messages.Remove (message.Key);
						break;
					}
				}
				MainSceneUIManager.Instance.CheckMessages ();
			}
		});
	}

	public void InviteFriend (List<string> ids)
	{
		FB.AppRequest ("Come and play Pelnoro with me!", ids, null, null, null, "", "Invite friends", (result) => {
			if (string.IsNullOrEmpty (result.Error) && !result.Cancelled) {
				InviteFriendsDlg.Instance.Close ();
				InfoDlg.Instance.Show ("Invite Friends", "Your invitation has been sent.");
			}
		});
	}

	/// <summary>
	/// Posts the player's level as their Facebook score.
	/// </summary>
	public void SubmitCurrentLevel ()
	{
		FB.API ("/me/scores", HttpMethod.POST, null,
			new Dictionary<string, string> { { "score", UserData.Instance.GetService ().Level.ToString () } });
	}

	public void SaveAllData (UserDataStruct data)
	{
		StartCoroutine (Upload (SaveURL, JsonConvert.SerializeObject (data)));
	}

	IEnumerator Upload (string url, string json)
	{
		using UnityWebRequest www = UnityWebRequest.Put (url, json);
		yield return www.Send ();
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log ("cloud save failed " + www.error);
		}
	}

	public void GetAllData ()
	{
		StartCoroutine (Download (SaveURL));
	}

	IEnumerator Download (string url)
	{
		using UnityWebRequest www = UnityWebRequest.Get (url);
		yield return www.Send ();
		UserDataStruct cloudData = null;
		if (string.IsNullOrEmpty (www.error) && !string.IsNullOrEmpty (www.downloadHandler.text)) {
			cloudData = JsonConvert.DeserializeObject<UserDataStruct> (www.downloadHandler.text);
		}
		if (cloudData != null && cloudData.Level > UserData.Instance.GetService ().Level) {
			DialogManager.Instance.ShowDialog ("ForceRecoverDlg");
			ForceRecoverDlg.Instance.DisplayUserData (cloudData);
		} else {
			// This phone is as far as the cloud or further: its data goes up.
			UserData.Instance.SaveToServer ();
			if (loggingIn && UserData.Instance.GetService ().FirstTimeLogin) {
				DialogManager.Instance.ShowDialog ("LoginNoticeDlg");
			}
		}
		loggingIn = false;
	}
}
