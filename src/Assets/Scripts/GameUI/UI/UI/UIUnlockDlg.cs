using UnityEngine;
using UnityEngine.UI;

// Tells that a feature has just been opened by the leader's level or the stage progress.
public class UIUnlockDlg : UIDialogBase
{
    public enum Type
    {
        ELITE,
        SWEEP,
        SKILL_UPGRADE,
        ARENA,
        RUNE_ENHANCE
    }

    public Text unlockText;

    public Type type { get; private set; }

    public void Enable(bool enable_, Type type_)
    {
        type = type_;
        base.Enable(enable_);
        if (enable_)
        {
            unlockText.text = type_.ToString().Replace("_", " ");
        }
    }

    public void OnOkBtnClick()
    {
        SoundManager.I.PlaySound("Button01");
        Enable(false);
    }
}
