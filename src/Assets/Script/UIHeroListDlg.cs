/*
 * Lists the user's non-leader heroes as UIHeroInfoBox cards in two columns. The cards are built
 * after the dialog finishes opening and destroyed when it finishes closing. SetHeroInfo sorts the
 * shared hero list and starts CreateHeroInfo, which places one list entry per call and schedules
 * the next one with Invoke. A heading is inserted before the first unhired hero whose hire rate is
 * below 1. OnValueChanged hides cards outside the scroll view, and UpdateHeroInfo refreshes the
 * existing cards in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIHeroListDlg : UIDialogBase
{
	#region Inspector변수

	public GameObject heroInfoBoxPrefab;
	public GameObject heroListContents;

	public UILeaderInfoBox leaderInfoBox;
	public UIStringTableText infoText;
	public UIStringTableText notHireText;
	
	public ScrollRect heroInfoListScrollRect;

	/// <summary>
	/// Build cursors: the position in the sorted list, the cards placed in the current section
	/// (column = index % 2), and the running y offset.
	/// </summary>
	private int _userHeroDataListIndex;
	private int _heroInfoListIndex;
	private int _heroInfoYPos;

	#endregion



	[HideInInspector] public List<UIHeroInfoBox> heroInfoBoxList = new List<UIHeroInfoBox>();



	// Use this for initialization
	protected override void Start()
	{
		base.Start();		
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();		
	}

	/// <summary>
	/// The list rect is centred on its position and each card rect hangs below its position. Both
	/// start at x 0, so only vertical overlap decides which cards stay active.
	/// </summary>
	public void OnValueChanged()
    {
		RectTransform list_re_tr = heroInfoListScrollRect.GetComponent<RectTransform>();
		Rect list_rect = new Rect(0, list_re_tr.position.y - list_re_tr.sizeDelta.y * list_re_tr.lossyScale.y / 2, list_re_tr.sizeDelta.x, list_re_tr.sizeDelta.y * list_re_tr.lossyScale.y);

		for (int i = 0; i < heroInfoBoxList.Count; ++i)
        {
			RectTransform re_tr = heroInfoBoxList[i].GetComponent<RectTransform>();
			Rect rect = new Rect(0, re_tr.position.y - re_tr.sizeDelta.y * re_tr.lossyScale.y, re_tr.sizeDelta.x, re_tr.sizeDelta.y * re_tr.lossyScale.y);
			
			heroInfoBoxList[i].gameObject.SetActive(list_rect.Overlaps(rect));
		}
	}

	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		
		if (enable_)
		{
			leaderInfoBox.SetHero((int)CharacterIndex.HERO);
			infoText.SetStringArray();
		}
	}

	protected override void EnableEndEvent()
    {
		SetHeroInfo();

		// A normalized position of one scrolls the list back to its top.
		heroInfoListScrollRect.normalizedPosition = Vector2.one;
		base.EnableEndEvent();
	}

	protected override void DisableEndEvent()
	{
		ClearHeroInfo();

		base.DisableEndEvent();
	}

	public void SetHeroInfo()
	{
		ClearHeroInfo();
		// Sorts the shared list in place; the order decides where the unhired heading falls.
		Main.I.userInfo.userHeroDataList.list.Sort(new UserInfo.IUserHeroDataComparer());		

		notHireText.stringText.enabled = false;
		_userHeroDataListIndex = 0;
		_heroInfoListIndex = 0;
		_heroInfoYPos = 0;

		Invoke("CreateHeroInfo", 0);
	}

	private void CreateHeroInfo()
    {
		if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
			var user_data = Main.I.userInfo.userHeroDataList.list[_userHeroDataListIndex];
			if(Main.I.heroTable.dic[user_data.id].classType != ClassType.LEADER)
            {
				// Columns sit at x 0 and 488, and each new row drops 180. Cards 0 and 1 sit at y
				// 0, and card 2 at x 0, y -180.
				float x = (_heroInfoListIndex % 2) * 488;
				if(_heroInfoListIndex > 0 && _heroInfoListIndex % 2 == 0)
                {
					_heroInfoYPos -= 180;
				}

				GameObject obj = Instantiate(heroInfoBoxPrefab);
				RectTransform re_tr = obj.GetComponent<RectTransform>();
				re_tr.SetParent(heroListContents.transform);
				re_tr.anchoredPosition = new Vector2(x, _heroInfoYPos);
				re_tr.localScale = Vector3.one;

				var hero_info_box = obj.GetComponent<UIHeroInfoBox>();
				hero_info_box.SetHero(UIHeroInfoBox.Type.HERO_INFO, user_data.id);
				heroInfoBoxList.Add(hero_info_box);

				_heroInfoListIndex++;
			}			
		}

		_userHeroDataListIndex++;
		if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
			// Looks ahead to the next entry and places the heading once: 170 below existing cards,
			// then 60 more. The index is reset so the next card starts at column 0 without another
			// row step.
			if (notHireText.stringText.enabled == false)
            {
				var user_data = Main.I.userInfo.userHeroDataList.list[_userHeroDataListIndex];
				float rate = user_data.GetHireRate();				

				if (user_data.hire == false && rate < 1)
                {
					if (_heroInfoListIndex > 0)
                    {
						_heroInfoYPos -= 170;
					}

					notHireText.stringText.enabled = true;
					notHireText.stringText.rectTransform.anchoredPosition = new Vector2(0, _heroInfoYPos);

					_heroInfoYPos -= 60;
					_heroInfoListIndex = 0;
				}		
			}

			Invoke("CreateHeroInfo", 0);
		}
		else
        {
			var re_size = heroListContents.GetComponent<RectTransform>().sizeDelta;
			// The -= also updates the field; a last row at -360 gives a content height of 520.
			re_size.y = Mathf.Abs(_heroInfoYPos -= 160);
			heroListContents.GetComponent<RectTransform>().sizeDelta = re_size;
		}
	}

	public void ClearHeroInfo()
    {
		// Cancelled first so a build still in progress adds no cards after the list is cleared.
		CancelInvoke("CreateHeroInfo");
		for(int i = 0; i < heroInfoBoxList.Count; ++i)
        {
			var info_box = heroInfoBoxList[i];
			Destroy(info_box.gameObject);
		}
		heroInfoBoxList.Clear();
		notHireText.Init();
		notHireText.stringText.enabled = false;
	}

	/// <summary>
	/// Re-runs SetHero with each box's own type and id, which also resyncs its displayed exp and
	/// resets addExpCount.
	/// </summary>
	public void UpdateHeroInfo()
    {
		leaderInfoBox.SetHero(leaderInfoBox.heroId);

		for (int i = 0; i < heroInfoBoxList.Count; ++i)
        {
			var info_box = heroInfoBoxList[i];
			info_box.SetHero(info_box.type, info_box.heroId);
		}
	}
}
