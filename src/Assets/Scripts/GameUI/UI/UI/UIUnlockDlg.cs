/*
 * Shows an unlock message whose text is string table key 509 plus the Type ordinal, so ARENA reads
 * key 512 and the enum order must match the table.
 */
using UnityEngine;
using UnityEngine.UI;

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

    public void Enable(bool enable_, Type type_)
    {
        base.Enable(enable_);
        if (enable_)
        {
            unlockText.text = Main.I.stringTable.dic[509 + (int)type_].text;
        }
    }

    public void OnOkBtnClick()
    {
        SoundManager.I.PlaySound("Button01");
        Enable(false);
    }
}
