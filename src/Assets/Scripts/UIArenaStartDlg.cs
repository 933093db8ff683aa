/*
 * Lets the player pick heroes for an arena attack on one opponent and send the start request.
 * Enable stores the opponent id. Once opening finishes, EnableEndEvent fills the selected slots
 * from the stored offence selection, then builds the hired-hero list one icon per deferred Invoke,
 * followed by empty placeholder icons and a refresh of every icon's select sign. Closing destroys
 * both icon sets, so each opening rebuilds them, and Update mirrors the stored offence HP and
 * attack every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

//========================================
//
// UIArenaStartDlg
//
//========================================
public class UIArenaStartDlg : UIDialogBase
{
	#region field
	//========================================
	// 
	//========================================
	public GameObject						heroSelectIconPrefab;
	public GameObject						emptyIconPrefab;
	[HideInInspector]
	public List<UIHeroSelectIcon>			heroIconList = new List<UIHeroSelectIcon>();
	private List<UIEmptyIcon>				_emptyIconList = new List<UIEmptyIcon>();

	public UIStringTableText				infoText;
	/// <summary>
	/// selectHeroSlot[i] parents the icon for the i-th id of the stored offence selection.
	/// </summary>
	public GameObject[]						selectHeroSlot = new GameObject[5];
	[HideInInspector]
	public List<UIHeroSelectIcon>			selectHeroIconList = new List<UIHeroSelectIcon>();
	public ScrollRect						heroInfoListScrollRect;
	public Text								hpText;
	public Text								attackText;

	private int								_opponentUniqueId;
	/// <summary>
	/// Cursor into userHeroDataList for the chain of deferred SetHireHeroIcon calls.
	/// </summary>
	private int								_userHeroDataListIndex;
	#endregion


	#region method
	//========================================
	// 
	//========================================
	protected override void Start()
	{
		base.Start();
	}

	//========================================
	// 
	//========================================
	protected override void Update()
	{
		base.Update();

		hpText.text = Main.I.userInfo.userArenaInfo.offenceHp.ToString("#,##0");
		attackText.text = Main.I.userInfo.userArenaInfo.offenceAttack.ToString("#,##0");
	}

	//========================================
	// 
	//========================================
	public void Enable(bool enable_, int opponent_unique_Id)
	{
		base.Enable(enable_);
		if(enable_ == true)
		{
			_opponentUniqueId = opponent_unique_Id;
			infoText.SetStringArray();
		}
	}

	//========================================
	// 
	//========================================
	protected override void EnableEndEvent()
	{
		// select hero
		SetSelectHeroIcon();

		// hero
		SetHeroIcon();

		// (1,1) returns the list to its top end.
		heroInfoListScrollRect.normalizedPosition = Vector2.one;

		base.EnableEndEvent();
	}

	//========================================
	// 
	//========================================
	protected override void DisableEndEvent()
	{
		ClearHeroIcon();

		// select hero
		ClearSelectHeroIcon();

		base.DisableEndEvent();
	}

	//========================================
	// 
	//========================================
	public void OnStartButtonClick()
	{
		// With no selected heroes, nothing is sent.
		if(selectHeroIconList.Count == 0)
			return;

		// Always five ids, with unused places set to 0: three picks give [a, b, c, 0, 0], and any
		// picks past the fifth are dropped.
		int[] t_hero_ids = new int[5];
		for(int i=0; i<t_hero_ids.Length; ++i)
		{
			if(i < selectHeroIconList.Count)
				t_hero_ids[i] = selectHeroIconList[i].heroId;
			else
				t_hero_ids[i] = 0;
		}

		NetworkManager.I.ArenaStart(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, _opponentUniqueId, t_hero_ids);
	}

	//========================================
	// 
	//========================================
	public void SetHeroIcon()
	{
		ClearHeroIcon();

		// Sorts the shared hero list in place, so its order changes for every other reader of it
		// as well.
		Main.I.userInfo.userHeroDataList.list.Sort(new UserInfo.IUserHeroDataComparer());

		_userHeroDataListIndex = 0;
		// Creation starts on a deferred call; each SetHireHeroIcon handles one list entry and then
		// schedules the next.
		Invoke("SetHireHeroIcon", 0f);
	}

	//========================================
	// 
	//========================================
	private void SetHireHeroIcon()
	{
		if(_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
		{
			UserInfo.UserHeroData t_data = Main.I.userInfo.userHeroDataList.list[_userHeroDataListIndex];
			// Only hired heroes get an icon, but every entry still advances the index.
			if(t_data.hire == true)
			{
				// create
				GameObject t_icon_obj = Instantiate(heroSelectIconPrefab);
				RectTransform t_rt = t_icon_obj.GetComponent<RectTransform>();
				t_rt.SetParent(heroInfoListScrollRect.content);
				t_rt.localScale = Vector3.one;

				UIHeroSelectIcon t_icon = t_icon_obj.GetComponent<UIHeroSelectIcon>();
				t_icon.SetHero(UIHeroSelectIcon.Type.ARENA, t_data.id, true);
				heroIconList.Add(t_icon);
			}
		}

		// increase
		_userHeroDataListIndex++;

		// When the list is exhausted, including when it was empty, placeholder creation takes
		// over.
		if(_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
			Invoke("SetHireHeroIcon", 0f);
		else
			CreateEmptyIcon();
	}
	
	//========================================
	// 
	//========================================
	private void CreateEmptyIcon()
	{
		// empty 개수
		int t_empty_count = Mathf.Max(15, heroIconList.Count + (5 - (heroIconList.Count % 5)) % 5);

		// The count is taken before adding, so the chain ends on the call that finds the target
		// already met, and that call refreshes the select signs.
		int t_count = heroIconList.Count + _emptyIconList.Count;
		if(t_count < t_empty_count)
		{
			// create
			GameObject t_empty_icon_obj = Instantiate(emptyIconPrefab);
			RectTransform t_rt = t_empty_icon_obj.GetComponent<RectTransform>();
			t_rt.SetParent(heroInfoListScrollRect.content);
			t_rt.localScale = Vector3.one;

			UIEmptyIcon t_icon = t_empty_icon_obj.GetComponent<UIEmptyIcon>();
			t_icon.SetIcon(UIEmptyIcon.Type.HERO);
			_emptyIconList.Add(t_icon);
		}

		if(t_count < t_empty_count)
		{
			// increase
			Invoke("CreateEmptyIcon", 0f);
		}
		else
		{
			// update
			UpdateHeroIcon();
		}
	}

	//========================================
	// 
	//========================================
	public void ClearHeroIcon()
	{
		for(int i=0; i<heroIconList.Count; ++i)
		{
			UIHeroSelectIcon t_icon = heroIconList[i];
			Destroy(t_icon.gameObject);
		}
		heroIconList.Clear();

		for(int i=0; i<_emptyIconList.Count; ++i)
			Destroy(_emptyIconList[i].gameObject);
		_emptyIconList.Clear();
	}

	//========================================
	// 
	//========================================
	public void UpdateHeroIcon()
	{
		for(int i=0; i<heroIconList.Count; ++i)
		{
			UIHeroSelectIcon t_icon = heroIconList[i];
			t_icon.UpdateSelectSign();
		}
	}

	//========================================
	// 
	//========================================
	public void SetSelectHeroIcon()
	{
		ClearSelectHeroIcon();

		for(int i=0; i<Main.I.userInfo.userArenaInfo.offenceSelectHeroId.Count; ++i)
		{
			int t_hero_id = Main.I.userInfo.userArenaInfo.offenceSelectHeroId[i];
			// Each stored id is read straight from the hero dictionary, and its icon goes into the
			// slot with the same index.
			UserInfo.UserHeroData t_data = Main.I.userInfo.userHeroDataList.dic[t_hero_id];

			// create
			GameObject t_icon_obj = Instantiate(heroSelectIconPrefab);
			RectTransform t_rt = t_icon_obj.GetComponent<RectTransform>();
			t_rt.SetParent(selectHeroSlot[i].transform);
			// Placed at the slot's anchor point.
			t_rt.anchoredPosition = new Vector2(0f, 0f);

			UIHeroSelectIcon t_icon = t_icon_obj.GetComponent<UIHeroSelectIcon>();
			t_icon.SetHero(UIHeroSelectIcon.Type.ARENA, t_data.id, false);
			selectHeroIconList.Add(t_icon);
		}
	}

	//========================================
	// 
	//========================================
	public void ClearSelectHeroIcon()
	{
		for(int i=0; i<selectHeroIconList.Count; ++i)
		{
			UIHeroSelectIcon t_icon = selectHeroIconList[i];
			Destroy(t_icon.gameObject);
		}
		selectHeroIconList.Clear();
	}
	#endregion
}
