/*
 * A mask object that moves itself under the object named UI, binds its canvas to the main camera
 * and starts out disabled. Enable and Disable only toggle it.
 */
using UnityEngine;

public class TransMaskDlg : MonoBehaviour
{
	private Canvas canvas;
	private static TransMaskDlg instance;
	public static TransMaskDlg Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake ()
	{
		this.transform.SetParent (GameObject.Find ("UI").transform);
		instance = this;
		canvas = this.gameObject.GetComponentInChildren<Canvas> ();
		canvas.worldCamera = Camera.main;
		Disable ();
	}

	/// <summary>
	/// Rebinds the canvas to the current main camera each time the mask is enabled.
	/// </summary>
	private void OnEnable ()
	{
		if (canvas != null) {
			canvas.worldCamera = Camera.main;
		}
	}

	public void Enable ()
	{
		this.gameObject.SetActive (true);
	}

	public void Disable ()
	{
		this.gameObject.SetActive (false);
	}

}
