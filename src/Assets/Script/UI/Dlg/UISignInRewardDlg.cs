/*
 * Runs the sign-in reward calendar dialog and plays a short stamp animation. Enable fills every
 * day box, places the stamp over the box at signInDays - 1 and starts step 0; Update then advances
 * a timed step machine. The close button stays disabled until the animation has finished and a
 * message box has been shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISignInRewardDlg : UIDialogBase
{
    public ScrollRect signInRewardBoxScrollRect;
    public UISignInRewardBox[] signInRewardBoxArray;
    public Button closeButton;
    public Image stampIcon;
    private int _step;
    private float _stepTime;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        _stepTime += Time.deltaTime;
        // The steps are: wait 1 s, shrink the stamp from scale 2 to 1 over 0.5 s, wait 1 s, then
        // enable close. Step 99 matches no case, so the dialog then idles.
        switch (_step)
        {
            case 0:
                if (_stepTime >= 1.0f)
                {
                    stampIcon.gameObject.SetActive(true);
                    stampIcon.rectTransform.localScale = new Vector3(2, 2, 1);
                    SetStep(1);
                }
                break;

            case 1:
                if (_stepTime < 0.5f)
                {
                    // Squaring t makes the shrink start slowly and then speed up. At 0.25 s, t is
                    // 0.5 and t² is 0.25, so the scale is 1.75.
                    float t = _stepTime / 0.5f;
                    stampIcon.rectTransform.localScale = Vector3.Lerp(new Vector3(2, 2, 1), Vector3.one, t * t);
                }
                else
                {
                    stampIcon.rectTransform.localScale = Vector3.one;
                    SoundManager.I.PlaySound("Cannon01");
                    SetStep(2);
                }
                break;

            case 2:
                if (_stepTime >= 1.0f)
                {
                    closeButton.interactable = true;
                    Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[255].text);
                    SetStep(99);
                }
                break;
        }
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);
        if (enable_ == true)
        {
            // The box array must have at least as many entries as signInRewardInfoList; each box
            // gets the info at the same position.
            for (int i = 0; i < Main.I.signInRewardInfoList.list.Count; ++i)
            {
                SignInRewardInfo sign_in_reward_info = Main.I.signInRewardInfoList.list[i];
                signInRewardBoxArray[i].Init(sign_in_reward_info);
            }
            closeButton.interactable = false;
            UISignInRewardBox sign_in_reward_box = signInRewardBoxArray[Main.I.userInfo.signInRewardData.signInDays - 1];
            stampIcon.rectTransform.position = sign_in_reward_box.transform.position;
            stampIcon.gameObject.SetActive(false);
            SetStep(0);
        }
    }

    void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0.0f;
    }
}
