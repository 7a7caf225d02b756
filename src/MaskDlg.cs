/*
 * Shows a spinning image over the UI during transitions. Awake moves the object under the one
 * named "UI", points its child canvas at the main camera and hides it. Enable and Disable switch
 * the object on and off, and each enable points the canvas at the camera again and starts a
 * looping iTween rotation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  mask for transition animation
/// </summary>
public class MaskDlg : MonoBehaviour
{
    private Canvas canvas;
    private static MaskDlg instance;
    public static MaskDlg Instance
    {
        get
        {
            return instance;
        }
    }
    public Image image;

    private void Awake()
    {
        transform.SetParent(GameObject.Find("UI").transform);

        instance = this;
        canvas = gameObject.GetComponentInChildren<Canvas>();
        canvas.worldCamera = Camera.main;
        // The mask starts hidden and stays so until Enable is called.
        Disable();
    }

    private void Start()
    {
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (canvas != null)
        {
            // Camera.main is read again on each enable, since by then the main camera may be a
            // different one, for example after a scene load.
            canvas.worldCamera = Camera.main;
        }

        Hashtable hashtable = new Hashtable();
        // iTween's RotateBy counts in whole turns, so -1 on z is one full turn every 2.4 seconds,
        // repeated at constant speed.
        hashtable.Add("z", -1);
        hashtable.Add("time", 2.4);
        hashtable.Add("easeType", iTween.EaseType.linear);
        hashtable.Add("loopType", "loop");
        iTween.RotateBy(image.gameObject, hashtable);
    }

    private void OnDisable()
    {
    }
}
