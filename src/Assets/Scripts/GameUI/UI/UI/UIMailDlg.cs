/*
 * Runs a two-tab dialog with a mail list and a sign-in reward list. Enable resets both tabs to
 * uninitialized and shows the mail tab, and EnableEndEvent then requests the mail list from
 * NetworkManager. CreateMailBoxList builds one box per call from mailInfoList, and
 * OnMailListValueChanged turns each box on or off by whether it overlaps the visible scroll area.
 * Each tab builds its content once per opening, tracked by _tabInit. Closing clears mailInfoList
 * and destroys the created boxes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMailDlg : UIDialogBase
{
    [System.Serializable]
    public class Mail
    {
        public GameObject mailBoxPrefab;
        public GameObject noMail;
        public ScrollRect mailBoxScrollRect;
        /// <summary>
        /// Keyed by the mail's uniqueId. CreateMailBoxList treats the count of this list as the
        /// index of the next mailInfoList entry to build.
        /// </summary>
        public ListEx<int, UIMailBox> mailBoxList = new ListEx<int, UIMailBox>();
        public ListEx<int, MailInfo> mailInfoList = new ListEx<int, MailInfo>();
    }

    [System.Serializable]
    public class SignInReward
    {
        public ScrollRect signInRewardBoxScrollRect;
        /// <summary>
        /// InitSignInReward fills this array in step with Main.I.signInRewardInfoList, so it needs
        /// at least as many boxes as that list has entries.
        /// </summary>
        public UISignInRewardBox[] singInRewardBoxArray;
    }

    public enum Tab
    {
        NONE = 0,
        MAIL,
        SIGN_IN_REWARD,
    }

    public Mail mail;
    public SignInReward signInReward;

    public Tab currentTab { get; private set; }

    /// <summary>
    /// Index 0 is the mail tab and index 1 the sign-in reward tab, matching the switch in
    /// OnTabChange.
    /// </summary>
    public Toggle[] tabToggle = new Toggle[2];
    public GameObject[] tabView = new GameObject[2];
    
    // 각 탭 UI가 초기화를 완료했는지 나타냅니다.
    private bool[] _tabInit = new bool[2];

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Polled every frame so the empty-mail notice follows userInfo.mailCount. The activeSelf
        // checks skip SetActive when the state is already right.
        if (Main.I.userInfo.mailCount > 0)
        {
            if (mail.noMail.activeSelf)
                mail.noMail.SetActive(false);
        }
        else
        {
            if (!mail.noMail.activeSelf)
                mail.noMail.SetActive(true);
        }
    }

    public void OnTabChange(int index_)
    {
        // Calls for a toggle that is off are ignored, so only the newly selected tab does any
        // work.
        if (!tabToggle[index_].isOn)
            return;

        // Starting from currentTab means an index other than 0 or 1 leaves tab unchanged, and
        // nothing further happens.
        Tab tab = currentTab;

        switch (index_)
        {
            case 0: tab = Tab.MAIL; break;
            case 1: tab = Tab.SIGN_IN_REWARD; break;
        }

        if (tab != currentTab)
        {
            currentTab = tab;

            // 선택된 탭 이외의 가상화면을 숨김
            for (int i = 0; i < tabView.Length; i++)
            {
                if (i == index_)
                    tabView[i].SetActive(true);
                else
                    tabView[i].SetActive(false);
            }

            // Because of _tabInit, each tab's content is built only on its first visit after the
            // dialog opens.
            switch (currentTab)
            {
                case Tab.MAIL: InitMail(); break;
                case Tab.SIGN_IN_REWARD: InitSignInReward(); break;
            }

            SoundManager.I.PlaySound("Button01");
        }
    }

    public void OnMailListValueChanged()
    {
        RectTransform contentRt = mail.mailBoxScrollRect.GetComponent<RectTransform>();
        // Treats position.y as the vertical center and scales the height by lossyScale. For
        // example, center 500, height 400 and scale 1 give a band from 300 to 700. x is fixed at
        // 0, so only vertical overlap decides the result.
        Rect contentRect = new Rect(0, contentRt.position.y - contentRt.sizeDelta.y * contentRt.lossyScale.y / 2f, contentRt.sizeDelta.x, contentRt.sizeDelta.y * contentRt.lossyScale.y);

        for (int i = 0; i < mail.mailBoxList.list.Count; i++)
        {
            UIMailBox mailBox = mail.mailBoxList.list[i];
            RectTransform mailBoxRt = mailBox.GetComponent<RectTransform>();
            Rect mailBoxRect = new Rect(0, mailBoxRt.position.y - mailBoxRt.sizeDelta.y * mailBoxRt.lossyScale.y / 2f, mailBoxRt.sizeDelta.x, mailBoxRt.sizeDelta.y * mailBoxRt.lossyScale.y);

            // Boxes scrolled outside the visible band are disabled.
            mailBox.Enable(contentRect.Overlaps(mailBoxRect));
        }
    }

    private void InitMail()
    {
        if (_tabInit[0])
            return;

        // Scrolls the list back to the top.
        mail.mailBoxScrollRect.verticalNormalizedPosition = 1f;
        mail.noMail.SetActive(false);
        _tabInit[0] = true;
    }

    private void InitSignInReward()
    {
        // UI가 이미 초기화 된 경우에는 넘어감
        if (_tabInit[1])
            return;

        for (int i = 0; i < Main.I.signInRewardInfoList.list.Count; i++)
        {
            SignInRewardInfo info = Main.I.signInRewardInfoList.list[i];
            signInReward.singInRewardBoxArray[i].Init(info);
        }

        _tabInit[1] = true;
    }

    protected override void EnableEndEvent()
    {
        NetworkManager.I.GetMailList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 1);

        base.EnableEndEvent();
    }

    protected override void DisableEndEvent()
    {
        mail.mailInfoList.Clear();
        ClearMailBoxList();

        base.DisableEndEvent();
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_)
        {
            // 탭을 초기화하고 메일 탭을 최초로 표시함
            currentTab = Tab.MAIL;
            tabToggle[0].isOn = true;
            tabView[0].SetActive(true);
            tabView[1].SetActive(false);
            // Clearing both flags makes InitMail run again on every opening, and makes the reward
            // tab rebuild on its first visit.
            _tabInit[0] = false;
            _tabInit[1] = false;
            InitMail();
        }
    }

    public void CreateMailBoxList()
    {
        // Builds one box, then reschedules itself with Invoke so the next box is made on a later
        // call. It stops when the box count reaches the info count. For example, 3 mails and 0
        // boxes take three calls, building indices 0, 1 and 2.
        if (mail.mailBoxList.list.Count < mail.mailInfoList.list.Count)
        {
            // 다음 메일 인덱스를 구함
            int mailIndex = mail.mailBoxList.list.Count;
            CreateMailBox(mail.mailInfoList.list[mailIndex]);

            // 다음 프레임에 다음 우편 상자를 생성할 수 있도록 처리 (렉 해결을 위함)
            Invoke("CreateMailBoxList", 0f);
        }
    }

    private void CreateMailBox(MailInfo mail_info)
    {
        GameObject go = Instantiate(mail.mailBoxPrefab);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(mail.mailBoxScrollRect.content.transform);
        // SetParent keeps the world transform by default, so the scale is reset to fit the
        // content's own scale.
        rt.localScale = Vector3.one;
        rt.SetAsLastSibling();  // 자식 중 가장 아래(제일 뒤에 그려짐)로 설정

        UIMailBox uiMailBox = go.GetComponent<UIMailBox>();
        uiMailBox.SetMail(mail_info);
        mail.mailBoxList.Add(mail_info.uniqueId, uiMailBox);
    }

    public void ClearMailBoxList()
    {
        for (int i = 0; i < mail.mailBoxList.list.Count; i++)
        {
            // Destroy takes effect later, but the list is cleared right away, so the boxes are no
            // longer tracked.
            Destroy(mail.mailBoxList.list[i].gameObject);
        }

        mail.mailBoxList.Clear();
    }
}
