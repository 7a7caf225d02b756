/*
 * A dialog whose only action, BtnFacebookClicked, logs the click and starts the Facebook login.
 * Its other overrides only call their base.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLoginDlg : Dialog
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Show()
    {
        base.Show();
    }

    public void BtnFacebookClicked()
    {
        Debug.Log("FacebookButtonClicked.");

        FacebookUtilities.Instance.LoginWithFacebook();
    }

}
