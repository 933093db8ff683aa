using UnityEngine;
using UnityEngine.UI;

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

    protected override void OnEscapeClick()
    {
    }

    public void OnGoogleBtnClick()
    {
    }

    public void OnGuestBtnClick()
    {
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);
    }
}
