/*
 * Holds a reference to a notification toggle and a click handler that only writes a log line;
 * Instance returns the public static instance field.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class Notification : MonoBehaviour
    {
        public GameObject notificationToggle;
        public static Notification instance;
        public static Notification Instance
        {
            get
            {
                return instance;
            }
        }

        public void BtnNotificationClicked()
        {
            Debug.Log("notification clicked");
        }
    }
}
