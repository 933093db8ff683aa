/*
 * One selectable hero icon in a team-picking list for stage, arena offence or arena defence.
 * SetHero stores the mode and hero and spawns a hero icon under slot; each call adds another icon.
 * Select toggles the hero in the selection for its mode, capped at 5 heroes, refreshes the
 * matching dialog and plays a button sound. UpdateSelectSign shows the sign when the hero is
 * selected in that mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSelectIcon : MonoBehaviour
{
	/// <summary>
	/// Chooses which selection list and dialog Select and UpdateSelectSign work with.
	/// </summary>
	public enum Type
	{
		STAGE,
		ARENA,
		ARENA_DEF
	}

	//=============
	// public
	//=============
	public GameObject heroIconPrefab;
	public GameObject slot;
	public GameObject selectSign;
	public Button button;

	//=============
	// property
	//=============
	public int heroId { get; private set; }
	public UIHeroIcon heroIcon { get; private set; }
	public Type type { get; private set; }
	public bool showSelectSign { get; private set; }

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void SetHero(Type type_, int id_, bool show_select_sign )
	{
		type = type_;
		heroId = id_;
		showSelectSign = show_select_sign;

		GameObject go = Instantiate(heroIconPrefab);
		RectTransform rect_transform = go.GetComponent <RectTransform>();
		rect_transform.SetParent(slot.transform);
		rect_transform.anchoredPosition = Vector2.zero;
		rect_transform.localScale = Vector3.one;

		heroIcon = go.GetComponent<UIHeroIcon>();
		heroIcon.SetHero(heroId);
	}

	public void UpdateSelectSign()
	{
		// Icons created without the sign never change it.
		if (showSelectSign == false)
		{
			return;
		}

		bool is_enable = false;
		switch (type)
		{
		case Type.STAGE:
			is_enable = Main.I.userInfo.userStageInfo.IsSelectHero(heroId);
			break;
		case Type.ARENA:
			is_enable = Main.I.userInfo.userArenaInfo.IsOffenceSelectHero(heroId);
			break;
		case Type.ARENA_DEF:
			is_enable = Main.I.userInfo.userArenaInfo.IsDefenceSelectHero(heroId);
			break;
		}

		selectSign.SetActive(is_enable);
	}

	public void Select()
	{
		// Heroes whose class is NONE can't be picked; the method returns before any sound plays.
		if (Main.I.heroTable.dic[heroId].classType == ClassType.NONE)
		{
			return;
		}

		switch (type)
		{
		case Type.STAGE:
			if (Main.I.userInfo.userStageInfo.IsSelectHero(heroId))
			{
				Main.I.userInfo.userStageInfo.DeselectHero(heroId);
			}
			else if (Main.I.userInfo.userStageInfo.selectHeroId.Count < 5)
			{
				Main.I.userInfo.userStageInfo.SelectHero(heroId);
			}
			MainUIManager.I.stageStartDlg.UpdateHeroIcon();
			MainUIManager.I.stageStartDlg.SetSelectHeroIcon();
			break;
		case Type.ARENA:
			if (Main.I.userInfo.userArenaInfo.IsOffenceSelectHero(heroId))
			{
				Main.I.userInfo.userArenaInfo.DeselectOffenceHero(heroId);
			}
			else if (Main.I.userInfo.userArenaInfo.offenceSelectHeroId.Count < 5)
			{
				Main.I.userInfo.userArenaInfo.SelectOffenceHero(heroId);
			}
			MainUIManager.I.arenaStartDlg.UpdateHeroIcon();
			MainUIManager.I.arenaStartDlg.SetSelectHeroIcon();
			break;
		case Type.ARENA_DEF:
			if (Main.I.userInfo.userArenaInfo.IsDefenceSelectHero(heroId))
			{
				Main.I.userInfo.userArenaInfo.DeselectDefenceHero(heroId);
			}
			else if (Main.I.userInfo.userArenaInfo.defenceSelectHeroId.Count < 5)
			{
				Main.I.userInfo.userArenaInfo.SelectDefenceHero(heroId);
			}
			MainUIManager.I.arenaDefenceDlg.UpdateHeroIcon();
			MainUIManager.I.arenaDefenceDlg.SetSelectHeroIcon();
			break;
		}

		SoundManager.I.PlaySound("Button01");
	}
}
