using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UINicknameDlg : UIDialogBase
{
    public InputField inputField;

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
        if (enable_)
        {
            base.Enable(enable_);
            inputField.text = Main.I.userInfo.nickname;
        }
        else if (Main.I.userInfo.clientOption.setNickname == 0)
        {
            // 최초로표시되면 다시 표시되지 않도록 설정함
            Main.I.userInfo.clientOption.setNickname = 1;
            NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption(), 1);
        }
        else
        {
            base.Enable(enable_);
        }
    }

    public void OnOkBtnClick()
    {
        // 입력한 닉네임과 현재 닉네임 데이터가 같으면 무시
        if (inputField.text.Equals(Main.I.userInfo.nickname))
        {
            Enable(false);
            return;
        }

        // 닉네임 유효성 검사
        if (!CheckNickName(inputField.text))
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[735].text);
            return;
        }

        NetworkManager.I.SetNickname(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, inputField.text);
    }

    private bool CheckNickName(string nick_name)
    {
        // \x00~x2F, \x3A~\x40, \x5B~\x60, \x7B~7F 정규식사용
        // \x00~ : 문서 제어 및 기타 특수 동작용
        // \x3A~ : ':', ';' 숫자와 알파벳 대문자 사이
        // \x5B~『: 대문자와 소분자 괄호
        // \x7B~7F『: 소문자 뒤에 나오는 괄호 및 특수 기호
        Match match = Regex.Match(nick_name, @"[\x00-\x2F\x3A-\x40\x5B-\x60\x7B-\x7F]");
        if(match.Success)       // 특수문자가 포함돼있다면 false 리턴
            return false;

        return true;
    }
}
