/*
 * Terms agreement dialog: OK closes it only after both toggles are on, and the link buttons open
 * the two documents through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPolicyDlg : UIDialogBase
{
    public Toggle policyToggle;
    public Toggle privacyToggle;
    public Button okButton;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Checked every frame, so unticking either toggle disables OK again.
        if (policyToggle.isOn && privacyToggle.isOn)
            okButton.interactable = true;
        else
            okButton.interactable = false;
    }

    public void OnPolicyLinkBtnClick()
    {
        Application.OpenURL("http://203.0.113.10/kr_terms_1.html");
    }

    public void OnPrivacyLinkBtnClick()
    {
        Application.OpenURL("http://203.0.113.10/kr_privacy.html");
    }

    public void OnOkBtnClick()
    {
        Enable(false);
    }

    /// <summary>
    /// Left empty so Escape cannot dismiss the dialog before the player agrees.
    /// </summary>
    protected override void OnEscapeClick()
    {
        
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);
    }
}
