/*
 * A debug console dialog: typed commands go to NetworkManager to fetch announcements or user info,
 * grant gold, diamonds, items or runes, or start and end stages. Input is split on '-', with the
 * first piece naming the command and later pieces its arguments; "insert item -3 -10" trims to
 * "insert item", 3 and 10. While the dialog is opening, Update pins the scroll view each frame,
 * and EnableEndEvent releases it.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UICommandDlg
//
//========================================
public class UICommandDlg : UIDialogBase
{
	#region field
	//========================================
	// 
	//========================================
	public ScrollRect						scrollRect;
	public InputField						inputField;
	public Text								serverTimeText;
	public Text								infoText;

	/// <summary>
	/// True from Enable(true) until the opening finishes; while set, Update forces the scroll to
	/// (1,1) every frame.
	/// </summary>
	private bool							_fixedPosition = true;
	#endregion


	#region method
	//========================================
	// 
	//========================================
	protected override void Start()
	{
		base.Start();

		// On-screen help listing the grant commands and their '-' separated arguments.
		infoText.text = "insert gold -ⓐ : 골드 추가(ⓐ : 골드 갯수)\n" +
						"insert diamond -ⓐ : 다이아 추가(ⓐ : 다이아 갯수)\n" +
						"insert item -ⓐ -ⓑ : 아이템 추가(ⓐ : 아이템 ID, ⓑ : 아이템 갯수)\n" +
						"insert rune -ⓐ : 룬 추가(ⓐ : 룬 ID)\n" +
		                "";
	}
	
	//========================================
	// 
	//========================================
	protected override void Update()
	{
		base.Update();

		if(_fixedPosition == true)
			scrollRect.normalizedPosition = Vector2.one;

		serverTimeText.text = Main.I.serverTime.ToString("yyyy-MM-dd HH:mm:ss");
	}

	//========================================
	// 
	//========================================
	public void OnEnterBtnClick()
	{
		string[] t_split = inputField.text.Split('-');
		if(t_split.Length == 0)
			return;

		// Trim removes the space left before each '-', which the case labels do not include.
		switch(t_split[0].Trim())
		{
		case "get announcement":
			NetworkManager.I.GetAnnouncement(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
			break;

		// 유저 정보 조회
		case "get user info":
			NetworkManager.I.GetUserInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
			break;

		// 다이아 추가
		case "insert diamond":
			// Missing arguments return without closing the dialog; diamonds are sent through
			// InsertGold as its third argument, with gold 0.
			if(t_split.Length > 1)
			{
				int t_diamond = int.Parse(t_split[1].Trim());
				NetworkManager.I.InsertGold(Main.I.userInfo.userUniqueId, 0, t_diamond);
			}
			else
				return;
			break;

		// 골드 추가
		case "insert gold":
			if(t_split.Length > 1)
			{
				int t_gold = int.Parse(t_split[1].Trim());
				NetworkManager.I.InsertGold(Main.I.userInfo.userUniqueId, t_gold, 0);
			}
			else
				return;
			break;

		// 아이템 추가
		case "insert item":
			if(t_split.Length > 2)
			{
				int t_item_id = int.Parse(t_split[1].Trim());
				// An id absent from the item table also returns early and leaves the dialog open.
				if(Main.I.itemTable.dic.ContainsKey(t_item_id) == false)
					return;

				int t_item_count = int.Parse(t_split[2].Trim());

				NetworkManager.I.InsertItem(Main.I.userInfo.userUniqueId, t_item_id, t_item_count);
			}
			else
				return;
			break;

		// 룬 추가
		case "insert rune":
			if(t_split.Length > 1)
			{
				int t_rune_id = int.Parse(t_split[1].Trim());
				if(Main.I.runeTable.dic.ContainsKey(t_rune_id) == false)
					return;

				NetworkManager.I.InsertRune(Main.I.userInfo.userUniqueId, t_rune_id);
			}
			else
				return;
			break;

		// 스테이지 시작
		case "stage start":
			if(t_split.Length  > 1)
			{
				int t_stage_id = int.Parse(t_split[1].Trim());
				if(Main.I.stageTable.dic.ContainsKey(t_stage_id) == false)
					return;

				// Only the first slot is filled, with the uniqueId of the CharacterIndex.HERO
				// entry; the other four are 0.
				int[] t_hero_ids = new int[5];
				t_hero_ids[0] = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].uniqueId;
				t_hero_ids[1] = 0;
				t_hero_ids[2] = 0;
				t_hero_ids[3] = 0;
				t_hero_ids[4] = 0;

				NetworkManager.I.StageStart(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, t_stage_id, t_hero_ids);
			}
			else
				return;
			break;

		// 스테이지 종료
		case "stage end":
			if(t_split.Length  > 2)
			{
				int t_stage_id = int.Parse(t_split[1].Trim());
				int t_hp = int.Parse(t_split[2].Trim());

				int t_clear = 0;
				// Any nonzero HP counts as a clear (1), and 0 as a failure (0).
				if(t_hp == 0)
					t_clear = 0;
				else
					t_clear = 1;

				NetworkManager.I.StageEnd(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, t_stage_id, t_clear, 1, 1, 1, 0, t_hp);
			}
			else
				return;
			break;

		case "test":
			break;
		}

		// Reached by recognised commands that passed their checks and by unrecognised ones, which
		// send nothing; either way the dialog closes.
		Enable(false);
	}
	
	//========================================
	// 
	//========================================
	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		if(enable_ == true)
		{
			_fixedPosition = true;
		}
	}

	//========================================
	// 
	//========================================
	protected override void EnableEndEvent()
	{
		// The opening has finished, so Update stops pinning the scroll and the user can scroll
		// freely.
		_fixedPosition = false;
		base.EnableEndEvent();
	}
	#endregion
}
