/*
 * Runs the sign-up dialog, which offers Google Play Games or guest sign-up. Either path closes the
 * dialog, stores the user id and sign-in type on the shared user info, and sends the sign-up
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class UISignUpDlg : UIDialogBase
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// This empty override does not call the base handler, so the escape key does nothing here and
    /// the user must pick a sign-up path.
    /// </summary>
    protected override void OnEscapeClick()
    {
    }

    public void OnGoogleBtnClick()
    {
        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            // If authentication fails, the dialog stays open and nothing is sent.
            if (success == true)
            {
                Enable(false);
                Main.I.userInfo.userId = PlayGamesPlatform.Instance.GetUserId();
                Main.I.userInfo.signInType = SignInType.GOOGLE;
                Main.I.userInfo.photoUrl = PlayGamesPlatform.Instance.GetUserImageUrl();
                NetworkManager.I.SignUp(Main.I.userInfo.signInType, Main.I.userInfo.userId);
            }
        });
    }

    public void OnGuestBtnClick()
    {
        Enable(false);
        Main.I.userInfo.userId = SystemInfo.deviceUniqueIdentifier;
        Main.I.userInfo.signInType = SignInType.NONE;
        NetworkManager.I.SignUp(Main.I.userInfo.signInType, Main.I.userInfo.userId);
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);
    }
}
