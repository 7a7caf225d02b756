/*
 * Switches the overlay Image on through OnDialogOpened, and off through OnDialogClosed and after
 * each scene load, which it only hears while enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogOverlay : MonoBehaviour
{

	private Image overlay;

	void Awake()
	{
		overlay = GetComponent<Image>();

	}


	void Start()
	{
	}

	void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{

		overlay.enabled = false;
	}

	void OnDialogOpened()
	{
		overlay.enabled = true;
	}

	void OnDialogClosed()
	{
		overlay.enabled = false;
	}

	void OnDestroy()
	{
	}

}
