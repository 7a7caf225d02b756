/*
 * Holds the player's save record as a singleton created on first access. The record is read from
 * and written to a BinaryFormatter-serialized file in Unity's persistent data folder, encrypted
 * with DesEncryption. Load must run before GetService returns a record. It either restores the
 * file and fills in collections that came back null, or creates a fresh record and saves it. After
 * that it advances past the last level when more levels exist. Save stamps the quit time, sends
 * the record to the server when FacebookUtilities reports a login, and rewrites the local file.
 */
using UnityEngine;
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using ElbeLor.GameEngine.Libs.DataStore;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
	public class UserData
	{
		private UserDataStruct userData;
		private UserDataStruct cloudData;
		private string dataFilePath = Application.persistentDataPath + "/GameData.dat";
		private DesEncryption desEncrypt = new DesEncryption ();
		private IFormatter form = new BinaryFormatter();

		private static UserData instance = null;

		/// <summary>
		/// Set at the end of Load so that callers can tell the record is ready.
		/// </summary>
		public bool dataLoaded;

		public static UserData Instance
		{
			get
			{
				if (instance == null) {
					instance = new UserData();
				}
				return instance;
			}
		}

		public UserDataStruct GetService ()
		{
			return userData;
		}

		public void SetUserData (UserDataStruct userData)
		{
			this.userData = userData;
		}

		public void Load ()
		{
			Debug.Log ("load data");
			DesEncryption desEncrypt = new DesEncryption ();
			IFormatter form = new BinaryFormatter();
			Debug.Log ("dataFilePath  " + dataFilePath);
			if (File.Exists(dataFilePath)) {
				Debug.Log("User Data Exists");
				// FirstEnter tells the rest of the game whether a save file existed at startup.
				GlobalVariables.FirstEnter = false;
				byte[] fileData = File.ReadAllBytes(dataFilePath);
				byte[] decryptData = desEncrypt.Decrypt (fileData);
				MemoryStream st = new MemoryStream(decryptData);
				userData = (UserDataStruct)form.Deserialize(st);
				if (userData.SentFriends == null) {
					userData.SentFriends = new List<string> ();
				}
				if (userData.SentFriends == null) {
					userData.SentFriends = new List<string> ();
				}
				if (userData.FinishedAchievements == null) {
					userData.FinishedAchievements = new List<string>();
				}
				if (userData.MonthlyProgress == null) {
					userData.MonthlyProgress = new List<int>();
				}
				// A LastLoginTime of 0 is replaced with the start of today, in ticks.
				if(userData.LastLoginTime.ToString() == "0"){
					userData.LastLoginTime = System.DateTime.Today.Ticks;
					Debug.Log(userData.LastLoginTime);
				}
				if (userData.DailyBonusClaimed == null){
					// Both flag arrays default to four entries, which matches the four one-time
					// offers the shop checks.
					userData.DailyBonusClaimed = new bool[4];
				}
				if (userData.PurchasedOneTimeOffer == null) {
					userData.PurchasedOneTimeOffer = new bool[4];
				}
				Debug.Log ("Has Progress " + userData.HasSavedProgress.ToString ());
				Debug.Log ("Progress Level" + userData.ProgressLevel.ToString ());
			} else {
				Debug.Log("User Data Not Exists");
				Umeng.GA.SetUserLevel (1);
				userData = new UserDataStruct();
				GlobalVariables.FirstEnter = true;
				// A brand-new record is written immediately, so the next launch takes the file
				// branch.
				Save();
			}
			Debug.Log ("remove ad purchased " + userData.RemoveAdPurchased.ToString ());
			// If all levels were passed but TotalLevel is still above Level, the level and chapter
			// counters each step forward by one and the flag is cleared. For example, Level 40
			// with TotalLevel 60 becomes 41.
			if (userData.AllLevelPassed && userData.Level < GameConfig.TotalLevel) {
				Debug.Log ("has new levels");
				userData.Level++;
				userData.CurrentLevel++;
				userData.Chapter++;
				userData.CurrentChapter++;
				userData.AllLevelPassed = false;
				Save ();
			}
			dataLoaded = true;
		}

		public void Save ()
		{
			// Instance.GetService() returns this same record, so the quit time is set before both
			// the server copy and the local copy are written.
			Instance.GetService ().LastQuitTime = System.DateTime.Now.Ticks;
			// The server copy is sent only when FacebookUtilities exists and reports a login. The
			// local file is written in either case.
			if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin ()) {
				FacebookUtilities.Instance.SaveAllData (userData);
			}

			MemoryStream st = new MemoryStream();
			form.Serialize(st, userData);
			byte[] encryptData = desEncrypt.Encrypt(st.ToArray ());
			File.WriteAllBytes(dataFilePath, encryptData);
		}

		public void SaveToServer ()
		{
			if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin ()) {
				FacebookUtilities.Instance.SaveAllData (userData);
			}
		}

		public void RecoverDataFromServer (UserDataStruct userData)
		{
			this.userData = userData;
			// FinishedAchievements is replaced with a new list that holds the same entries.
			this.userData.FinishedAchievements = new List<string> (userData.FinishedAchievements);
		}

		private void CheckCompatibility (UserDataStruct userData)
		{
			UserDataStruct newStruct = new UserDataStruct ();
			foreach (System.Reflection.FieldInfo newField in newStruct.GetType ().GetFields ()) {
				foreach (System.Reflection.FieldInfo field in userData.GetType ().GetFields ()) {
					if (newField.Name == field.Name) {
						newField.SetValue (field.Name, field.GetValue (field.Name));
					}
				}
			}
		}
	}
}
