using UnityEngine;

/// <summary>
/// Base of the game's dialogs: Show and Hide switch the dialog's object on and off and tell the
/// DialogOverlay on the dialogs' root, so the overlay follows the dialogs.
/// </summary>
public class Dialog : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		DialogManager.Instance.gameObject.SendMessage("OnDialogOpened");
	}

	public virtual void Close()
	{
		Hide();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		DialogManager.Instance.gameObject.SendMessage("OnDialogClosed");
	}
}
