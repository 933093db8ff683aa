/*
 * Shows a detailed arena opponent panel with a hero icon per slot. Each Enable call first destroys
 * the icons made last time. When given data, it fills the texts and places one heroIconPrefab
 * instance in each slot, following heroDataList order. Update refreshes the photo from
 * UserImageManager every frame using the stored id and URL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOpponentInfoWindow : MonoBehaviour
{
    public GameObject heroIconPrefab;
    public GameObject[] heroIconSlot;
    [HideInInspector]
    public List<GameObject> heroIconList = new List<GameObject>();

    public Image photo;
    public Text nicknameText;
    public Text rankText;
    public Text winCountText;
    public Text atkText;

    public int uniqueId { get; private set; }
    public string photoUrl { get; private set; }

    private void Start()
    {
    }

    private void Update()
    {
        photo.sprite = UserImageManager.I.GetSprite(uniqueId, photoUrl);
    }

    public void Enable(bool enable_)
    {
        Enable(enable_, null);
    }

    public void Enable(bool enable_, OpponentInfo opponent_info)
    {
        // 상대 정보 박스는 활성화/비활성화 여부에 상관 없이 정보를 받기만 하면 즉시 설정한다.
        gameObject.SetActive(enable_);
        // Runs even when disabling, so icons do not pile up across openings.
        ClearHeroIcon();

        if (enable_ && opponent_info != null)
        {
            uniqueId = opponent_info.uniqueId;
            photoUrl = opponent_info.photoUrl;
            nicknameText.text = opponent_info.nickname;
            rankText.text = Main.I.stringTable.dic[1426].text + " : <color=yellow>" + opponent_info.rank.ToString("#,##0") + "</color>";
            winCountText.text = Main.I.stringTable.dic[1427].text + " : " + opponent_info.winCount.ToString("#,##0");
            atkText.text = Main.I.stringTable.dic[1428].text + " : " + opponent_info.attack;

            // Hero i goes into slot i, so heroIconSlot needs at least as many entries as
            // heroDataList.
            for(int i = 0; i < opponent_info.heroDataList.list.Count; i++)
            {
                UserInfo.UserHeroData userHeroData = opponent_info.heroDataList.list[i];

                // 용병 HP는 여기서 안 그림. 
                GameObject go = Instantiate(heroIconPrefab);
                RectTransform rt = go.GetComponent<RectTransform>();
                rt.SetParent(heroIconSlot[i].transform);
                // Parenting keeps the world transform, so position and scale are reset to sit
                // centered in the slot at its own scale.
                rt.anchoredPosition = Vector2.zero;
                rt.localScale = Vector3.one;
                go.GetComponent<UIHeroIcon>().SetHero(userHeroData.id, userHeroData.level.value, userHeroData.star.value, true);
                heroIconList.Add(go);
            }
        }
    }

    private void ClearHeroIcon()
    {
        for(int i = 0; i < heroIconList.Count; i++)
        {
            Destroy(heroIconList[i]);
        }
        // Destroy takes effect later, but the list is emptied at once, so the old icons are no
        // longer tracked.
        heroIconList.Clear();
    }
}
