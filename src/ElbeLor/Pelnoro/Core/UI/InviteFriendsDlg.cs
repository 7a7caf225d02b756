/*
 * Lets the player pick Facebook friends and sends an invitation to the ids picked. Show builds one
 * toggle row per entry of invitableFriendsData when no rows exist yet, then switches between the
 * list and an info text by whether any friends are available. selectedFriendsList holds the ids to
 * invite: ShowList puts in every id, each row's toggle adds or removes its own id, and ToggleAll
 * rebuilds the list from the select-all toggle. ClearListAfterLogout destroys the rows and empties
 * both lists, so the next Show builds them again.
 */
using ElbeLor.Pelnoro.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class InviteFriendsDlg : Dialog
    {
        private static InviteFriendsDlg instance;
        public static InviteFriendsDlg Instance
        {
            get
            {
                return instance;
            }
        }
        public GameObject slideArea;
        public Toggle selectAll;
        /// <summary>
        /// Rows in creation order; each row's GameObject name is its friend id, which ToggleAll
        /// reads back as the id.
        /// </summary>
        public List<GameObject> invitableFriendItemList;
        public List<string> selectedFriendsList;
        public GameObject Scroll;
        public GameObject BtnSend;
        public GameObject InfoText;

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            invitableFriendItemList = new List<GameObject>();
            selectedFriendsList = new List<string>();
        }
        public override void Show()
        {
            base.Show();
            // Rows persist between openings, so they are built only when none exist.
            if (invitableFriendItemList.Count == 0)
            {
                ShowList();
            }

            if (FacebookUtilities.Instance.invitableFriendsData.Count > 0)
            {
                selectAll.gameObject.SetActive(true);
                BtnSend.SetActive(true);
                InfoText.SetActive(false);
                Scroll.SetActive(true);
            }
            else
            {
                selectAll.gameObject.SetActive(false);
                BtnSend.SetActive(false);
                InfoText.SetActive(true);
                Scroll.SetActive(false);
            }
        }
        private void OnEnable()
        {
        }
        protected override void Start()
        {
            base.Start();
        }

        public void ShowList()
        {
            var invitableFriends = FacebookUtilities.Instance.invitableFriendsData;
            Debug.Log(invitableFriends.Count + " friends can be invited.");
            if (invitableFriends == null || invitableFriends.Count == 0)
                return;

            foreach (KeyValuePair<string, Dictionary<string, string>> entry in invitableFriends)
            {
                //InviteFriendsDlg的layoutType选择by size,slideArea的高度需要按比例改变
                Vector2 originalSize = slideArea.GetComponent<RectTransform>().sizeDelta;
                // Each row adds 35.5 units to the scroll area, so 10 friends grow it by 355.
                slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x, originalSize.y + 35.5f);

                string id = entry.Key;
                GameObject item = Instantiate(Resources.Load("Prefabs/UI/Widgets/InvitableFriendItem")) as GameObject;
                item.name = id; //set item's name to the gameObject

                // Every friend starts out in the selection before its toggle is touched.
                selectedFriendsList.Add(id);
                Debug.Log(id);
                Text name = item.transform.Find("Name").GetComponent<Text>();
                invitableFriendItemList.Add(item);
                Image profPic = item.transform.Find("ProfilePicture").GetComponent<Image>();
                var tog = item.GetComponent<Toggle>();

                // id and tog are fresh for each iteration, so each listener updates only its own
                // friend; the new state is read from tog, not from the isOn argument.
                tog.onValueChanged.AddListener(
                    (isOn) => { ToggleOne(id, tog); }
                );

                item.transform.SetParent(slideArea.transform, false);

                //fill in properties of friends looper
                foreach (KeyValuePair<string, string> pair in entry.Value)
                {
                    if (pair.Key == "name")
                    {
                        name.text = pair.Value;
                    }
                    else if (pair.Key == "picture")
                    {
                        Functions.Instance.GetPictureFromUrl(profPic, pair.Value);
                    }
                }
                Debug.Log("list created!");
            }
        }

        /// <summary>
        /// Keeps selectedFriendsList in step with one row: adds the id when the toggle is on and
        /// removes one occurrence when it is off. Each row's listener and ToggleAll both call it.
        /// </summary>
        public void ToggleOne(string id, Toggle tog)
        {
            if (tog.isOn)
            {
                selectedFriendsList.Add(id);
            }
            else
            {
                selectedFriendsList.Remove(id);
            }
            LogSelectedFriends();
        }

        public void LogSelectedFriends()
        {
            foreach (var item in selectedFriendsList)
            {
                Debug.Log(item);
            }
        }

        public void ToggleAll()
        {
            Debug.Log("ToggleAll" + selectAll.isOn.ToString());
            // The list is rebuilt from empty. With select-all on, each id is added once, either
            // directly or through the change event that setting isOn raises. With it off, the
            // removes find nothing and the list stays empty.
            selectedFriendsList.Clear();
            AudioManager.Instance.PlayAudioEffect ("button");
            for (var i = 0; i < invitableFriendItemList.Count; i++)
            {
                // Setting isOn to its current value fires no change event, so a toggle already
                // matching selectAll is handed to its handler here.
                Toggle tog = invitableFriendItemList[i].GetComponentInChildren<Toggle>();
                if (tog.isOn == selectAll.isOn)
                {
                    ToggleOne(invitableFriendItemList[i].name, tog);
                }
                tog.isOn = selectAll.isOn;
            }
        }

        public void BtnSendInvitationClicked()
        {
            // Sends whatever ids are in the list at this moment.
            FacebookUtilities.Instance.InviteFriend(selectedFriendsList);
        }
        //called when user logged out
        public void ClearListAfterLogout()
        {
            // The slide area gives back the 35.5 units each row added.
            Vector2 size = slideArea.GetComponent<RectTransform>().sizeDelta;
            slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y - 35.5f * invitableFriendItemList.Count);
            for (int i = 0; i < invitableFriendItemList.Count; i++)
            {
                Destroy(invitableFriendItemList[i]);
            }
            // Emptying the row list makes the next Show call ShowList again.
            invitableFriendItemList.Clear();
            selectedFriendsList.Clear();
        }
    }

}
