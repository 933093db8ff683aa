/*
 * Fills one quest row from the user's quest record and the static tables. SetQuest looks up the
 * quest definition and builds the title, description and progress text. It then collects the
 * possible rewards, shows at most two of them as icons, and chooses which button to show. The
 * created icons are kept in rewardIcon so the next SetQuest call can destroy them before building
 * new ones. OnAcceptBtnClick sends a completion request for the stored quest id, so SetQuest must
 * run first, and Enable only toggles the background object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestBox : MonoBehaviour
{
    public GameObject rewardIconPrefab;
    public SingleImage icon;
    public Image bg;
    public Button acceptButton;
    public Button progressButton;
    public Text titleText;
    public Text descriptionText;
    public Text infoText;
    [HideInInspector]
    public UIRewardIcon[] rewardIcon = new UIRewardIcon[2];

    public GameObject[] rewardIconSlot = new GameObject[2];

    /// <summary>
    /// Shared by every quest box; SetQuest copies it onto the accept button's enabled flag, so a
    /// change only reaches a box when that box is next filled.
    /// </summary>
    public static bool enableAccept = true;

    public UserInfo.UserQuestData userQuestData
    {
        get;
        private set;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnAcceptBtnClick()
    {
        // The quest id comes from userQuestData, which only SetQuest assigns.
        NetworkManager.I.SetQuestComplete(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId,
            userQuestData.id);
        SoundManager.I.PlaySound("Button01");
    }

    public void SetQuest(UserInfo.UserQuestData user_quest_data)
    {
        userQuestData = user_quest_data;

        QuestTable.QuestData questData = Main.I.questTable.dic[userQuestData.id];
        // The icon picks its sprite by the quest type's numeric value.
        icon.SetImage((int)questData.questType);
        titleText.text = Main.I.stringTable.dic[questData.nameId].text;

        // Stage-clear quests replace the [aa] placeholder with a stage label of chapter number,
        // hyphen, stage number and stage name, so chapter 3 stage 5 gives "3-5 " followed by the
        // name. Other quests put the target amount there with thousands separators, such as
        // 12,000.
        if (questData.questType == QuestType.NORMAL_STAGE_CLEAR
            || questData.questType == QuestType.ELITE_STAGE_CLEAR)
        {
            StageTable.StageData stage_data = Main.I.stageTable.dic[questData.stageId];
            ChapterTable.ChapterData chapter_data = Main.I.chapterTable.dic[stage_data.chapterId];
            string stage_name = chapter_data.number.ToString() + "-" + stage_data.number.ToString() + " " + Main.I.stringTable.dic[stage_data.stageNameId].text;
            descriptionText.text = Main.I.stringTable.dic[questData.descriptionId].text.Replace("[aa]", stage_name);
        }
        else
        {
            descriptionText.text = Main.I.stringTable.dic[questData.descriptionId].text.Replace("[aa]", questData.questValue.ToString("#,##0"));
        }

        // The label is wrapped in a rich-text color tag, and the progress figures from the switch
        // below are appended after it.
        infoText.text = "<color=#befa00ff>" + Main.I.stringTable.dic[80014].text + " : </color>";

        // Stage-clear quests show 1/1 or 0/1 from IsComplete; every other type shows current value
        // over target, e.g. 1,500/3,000.
        switch (questData.questType)
        {
        case QuestType.NORMAL_STAGE_CLEAR:
            if (userQuestData.IsComplete() == true)
            {
                infoText.text += "1/1";
            }
            else
            {
                infoText.text += "0/1";
            }
            break;
        case QuestType.ELITE_STAGE_CLEAR:
            if (userQuestData.IsComplete() == true)
            {
                infoText.text += "1/1";
            }
            else
            {
                infoText.text += "0/1";
            }
            break;
        default:
            infoText.text += userQuestData.GetValue().ToString("#,##0") + "/" + questData.questValue.ToString("#,##0");
            break;
        }

        // Both slots start hidden and old icons are destroyed, so a reused box never keeps the
        // rewards of a previous quest.
        rewardIconSlot[0].SetActive(false);
        rewardIconSlot[1].SetActive(false);

        DestroyRewardIcon();

        // Rewards are gathered in a fixed order: exp, gold, diamond, the two item slots, then the
        // rune. Items count only when their id is in the item table, and the rune only when it is
        // in the rune table.
        List<RewardInfo> reward_info_list = new List<RewardInfo>();
        if (questData.exp > 0)
        {
            RewardInfo reward_info = new RewardInfo(ItemType.EXP, 0, 870005, questData.exp);
            reward_info_list.Add(reward_info);
        }
        if (questData.gold > 0)
        {
            RewardInfo reward_info = new RewardInfo(ItemType.GOLD, 0, 850000, questData.gold);
            reward_info_list.Add(reward_info);
        }
        if (questData.diamond > 0)
        {
            RewardInfo reward_info = new RewardInfo(ItemType.DIAMOND, 0, 860000, questData.diamond);
            reward_info_list.Add(reward_info);
        }
        if (Main.I.itemTable.dic.ContainsKey(questData.itemId[0]) == true)
        {
            ItemType item_type = Main.I.GetItemType(questData.itemId[0]);
            RewardInfo reward_info = new RewardInfo(item_type, 0, questData.itemId[0], questData.itemValue[0]);
            reward_info_list.Add(reward_info);
        }
        if (Main.I.itemTable.dic.ContainsKey(questData.itemId[1]) == true)
        {
            ItemType item_type = Main.I.GetItemType(questData.itemId[1]);
            RewardInfo reward_info = new RewardInfo(item_type, 0, questData.itemId[1], questData.itemValue[1]);
            reward_info_list.Add(reward_info);
        }
        if (Main.I.runeTable.dic.ContainsKey(questData.runeId) == true)
        {
            RewardInfo reward_info = new RewardInfo(ItemType.RUNE, 0, questData.runeId, 1);
            reward_info_list.Add(reward_info);
        }

        RewardInfo temp_reward_info;
        // A single reward goes into slot 1 and slot 0 stays hidden. With two or more, slots 0 and
        // 1 take the first two entries and the rest are not shown.
        if (reward_info_list.Count == 1)
        {
            temp_reward_info = reward_info_list[0];
            rewardIconSlot[1].SetActive(true);
            CreateRewardIcon(1, temp_reward_info.id, temp_reward_info.count);
        }
        else if (reward_info_list.Count >= 2)
        {
            for (int i = 0; i < 2; i++)
            {
                temp_reward_info = reward_info_list[i];
                rewardIconSlot[i].SetActive(true);
                CreateRewardIcon(i, temp_reward_info.id, temp_reward_info.count);
            }
        }

        // Completed quests show the accept button, others the progress button; only one is ever
        // active.
        if (userQuestData.IsComplete() == true)
        {
            acceptButton.gameObject.SetActive(true);
            progressButton.gameObject.SetActive(false);
        }
        else
        {
            acceptButton.gameObject.SetActive(false);
            progressButton.gameObject.SetActive(true);
        }

        acceptButton.enabled = enableAccept;
    }

    /// <summary>
    /// Parents a new icon under the given slot, centers it and resets its scale, then records it in
    /// rewardIcon at the same index.
    /// </summary>
    void CreateRewardIcon(int index_, int item_id, int item_count)
    {
        GameObject obj = Object.Instantiate(rewardIconPrefab);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.SetParent(rewardIconSlot[index_].transform);
        rect.anchoredPosition = new Vector2(0, 0);
        rect.localScale = Vector3.one;
        rewardIcon[index_] = obj.GetComponent<UIRewardIcon>();
        rewardIcon[index_].SetReward(item_id, item_count);
    }

    /// <summary>
    /// Destroys whichever recorded icons are non-null; the array entries themselves are not reset
    /// here.
    /// </summary>
    void DestroyRewardIcon()
    {
        if (rewardIcon[0] != null)
        {
            Object.Destroy(rewardIcon[0].gameObject);
        }
        if (rewardIcon[1] != null)
        {
            Object.Destroy(rewardIcon[1].gameObject);
        }
    }

    public void Enable(bool enable_)
    {
        bg.gameObject.SetActive(enable_);
    }
}
