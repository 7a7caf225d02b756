/*
 * Lists pending Facebook gift messages as rows that the player collects one at a time or all at
 * once. Show destroys the rows left from the last opening, rebuilds them from
 * FacebookUtilities.Instance.messages and starts listening for the coin-fly-complete event; Close
 * stops listening. Each collect deletes the request, plays a coin animation and drops the message
 * and its row. CheckMessageCount then toggles the empty notice and the collect-all button from how
 * many messages remain. messageList holds the live rows so they can all be destroyed together.
 */
using ElbeLor.Pelnoro.Conf;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class InboxDlg : Dialog
    {
        /// <summary>
        /// Set in Awake, so it is null until the dialog has awoken and then refers to the latest
        /// one awoken.
        /// </summary>
        private static InboxDlg instance;
        public static InboxDlg Instance
        {
            get
            {
                return instance;
            }
        }
        public GameObject slideArea;
        public List<GameObject> messageList;
        public GameObject noMsgInfo;
        public GameObject collectAll;
        public GameObject FacebookLoginTips;
        /// <summary>
        /// Created once in Awake so that StartListening in Show and StopListening in Close get the
        /// same delegate.
        /// </summary>
        private UnityEngine.Events.UnityAction eventListener;

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            messageList = new List<GameObject>();
            eventListener = new UnityEngine.Events.UnityAction(CoinFlyEnd);
        }

        protected override void Start()
        {
            base.Start();
        }

        public void ShowMessageList()
        {
            // With no FacebookUtilities instance or no login, no rows are built and only the login
            // tips show.
            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                FacebookLoginTips.SetActive(false);
                if (FacebookUtilities.Instance.messages.Count > 0)
                {
                    noMsgInfo.SetActive(false);
                    //InboxDlg的layoutType选择by size,slideArea的高度需要按比例改变
                    Vector2 originalSize = slideArea.GetComponent<RectTransform>().sizeDelta;
                    // Each message gets 150 units of height, so 4 messages make the area 600 units
                    // tall; the height is set outright, not added to the old one.
                    slideArea.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x, 150 * FacebookUtilities.Instance.messages.Count);

                    foreach (KeyValuePair<string, string> message in FacebookUtilities.Instance.messages)
                    {
                        GameObject item = Instantiate(Resources.Load("Prefabs/UI/Widgets/InboxItem")) as GameObject;
                        messageList.Add(item);
                        item.transform.SetParent(slideArea.transform, false);
                        // The row's name holds the message value, which is the request id that the
                        // collect buttons hand to DeleteRequest.
                        item.name = message.Value;
                        Text name = item.transform.Find("Name").GetComponent<Text>();
                        Button collect = item.transform.Find("Collect").GetComponent<Button>();
                        Text Reward = collect.transform.Find("Reward").GetComponent<Text>();
                        Reward.text = "+" + GameConfig.SendGiftReward;
                        Image profPic = item.transform.Find("ProfilePicture").GetComponent<Image>();
                        // Name and picture are looked up in friendsData by the message key, so
                        // that key must be present there with "name" and "picture" entries.
                        name.text = FacebookUtilities.Instance.friendsData[message.Key]["name"];
                        Functions.Instance.GetPictureFromUrl(profPic, FacebookUtilities.Instance.friendsData[message.Key]["picture"]);

                        // The lambda captures this iteration's message and collect button, so each
                        // row's button acts only on its own message and row.
                        collect.onClick.AddListener(
                                () =>
                                {
                                    BtnCollectClicked(message.Value);
                                    TopCanvasManager.Instance.ShowRewardCoin(collect.gameObject.transform.position,
                                  Functions.Instance.GetCurrentCoinImage().transform.position,
                                  0, 0, 3);
                                    // The messages dictionary is keyed by the message key, so the
                                    // collected entry is removed by that key.
                                    FacebookUtilities.Instance.messages.Remove(message.Key);
                                    messageList.Remove(collect.transform.parent.gameObject);
                                    Destroy(collect.transform.parent.gameObject);
                                    // Checking after the row is gone shows the empty notice once
                                    // the last message is collected.
                                    CheckMessageCount();
                                }
                       );
                    }
                }
                else
                {
                    noMsgInfo.SetActive(true);
                }
            }
            else
            {
                noMsgInfo.SetActive(false);
                FacebookLoginTips.SetActive(true);
            }
        }
        public void BtnCollectClicked(string requestId)
        {
            FacebookUtilities.Instance.DeleteRequest(requestId);
        }
        public void BtnCollectAllClicked()
        {
            // The count is taken before the loop, and a single coin animation plays for the whole
            // batch rather than one per row.
            int numOfItems = messageList.Count;
            TopCanvasManager.Instance.ShowRewardCoin(collectAll.gameObject.transform.position,
                          Functions.Instance.GetCurrentCoinImage().transform.position,
                          0, 0, 3);

            for (int i = 0; i < numOfItems; i++)
            {
                FacebookUtilities.Instance.DeleteRequest(messageList[i].name);
                FacebookUtilities.Instance.messages.Remove(messageList[i].name);
            }
            FacebookUtilities.Instance.messages.Clear(); //make sure
            Debug.Log("Current messages num: " + FacebookUtilities.Instance.messages.Count);
            // This destroys every row and, with messages now empty, shows the empty notice and
            // hides collect-all.
            ClearListAfterLogout();
        }

        public override void Show()
        {
            base.Show();
            // Old rows are destroyed first so that reopening does not stack a second copy of each
            // message.
            ClearListAfterLogout();
            ShowMessageList();
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);
        }

        private void OnDisable()
        {
        }

        public void CheckMessageCount()
        {
            if (FacebookUtilities.Instance.messages.Count == 0)
            {
                noMsgInfo.SetActive(true);
                collectAll.SetActive(false);
            }
            else
            {
                noMsgInfo.SetActive(false);
                collectAll.SetActive(true);
            }
        }
        private void CoinFlyEnd()
        {
            // The event can arrive while the dialog is hidden, so the counts are refreshed only
            // while its object is active.
            if (gameObject.activeSelf)
            {
                CheckMessageCount();
            }
        }
        public void BtnCloseClicked()
        {
            Close();
        }
        public override void Close()
        {
            base.Close();
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
        }
        public void ClearListAfterLogout()
        {
            // Besides logout, Show and collect-all also use this to empty the rows;
            // CheckMessageCount then follows what is left in messages, not the rows.
            for (int i = 0; i < messageList.Count; i++)
            {
                Destroy(messageList[i]);
            }
            messageList.Clear();
            CheckMessageCount();
        }
        public void BtnFbClicked()
        {
            // Does nothing when there is no FacebookUtilities instance or the player is already
            // logged in.
            if (FacebookUtilities.Instance != null && !FacebookUtilities.Instance.CheckFacebookLogin())
            {
                FacebookUtilities.Instance.LoginWithFacebook();
            }
        }

    }
}
