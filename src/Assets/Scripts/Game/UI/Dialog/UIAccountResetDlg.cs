/*
 * Gates account deletion behind a confirmation code: each time the dialog opens it shows a fresh
 * random number, and only an exact typed match sends the delete request to the server, while
 * anything else shows an error message box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAccountResetDlg : UIDialogBase
{
    public InputField inputField;
    public Text codeText;

    private string _resetCode = string.Empty;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if ( enable_ == true)
        {
            // A new code is drawn on every opening, so a code shown earlier no longer matches.
            _resetCode = Util.RandomMinMax(100000, 999999).ToString();
            inputField.text = string.Empty;
            codeText.text = Main.I.stringTable.dic[724].text + " : " + _resetCode;
        }
    }

    public void OnOkBtnClick()
    {
        if ( inputField.text.Equals( _resetCode ) == true )
        {
            NetworkManager.I.DeleteAccount(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, "Account Reset");
        }
        else
        {
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[736].text, null);
        }
    }
}
