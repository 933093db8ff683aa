/*
 * Shows a finished arena battle as two panels, the local player's side and the other side, each
 * with nickname, photo, HP bar and up to five hero slots. Enable fills both panels from an
 * ArenaRecordInfo and restarts a small step machine. Update then waits half a second, counts every
 * visible hero's attack up from zero over the next half second, and settles at step 99, which no
 * case handles. Both sides' attack bars share one scale: the largest attack among all heroes in
 * the record. Photos are fetched from UserImageManager on every frame, with attackFlag telling
 * which record side is the local player.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UIArenaRecordInfoDlg
//
//========================================
public class UIArenaRecordInfoDlg : UIDialogBase
{
	//========================================
	//
	// HeroInfo
	//
	//========================================
	[System.Serializable]
	public class HeroInfo
	{
		public UIHeroIcon						Icon;
		public Image							atkPointGauge;
		public Text								nameText;
		public Text								atkPointText;
		/// <summary>
		/// Set at runtime by Enable, not from the Inspector; atkPoint stays 0 for slots left hidden
		/// and is the target value of Update's count-up.
		/// </summary>
		[HideInInspector]
		public int								atkPoint;
		/// <summary>
		/// Holds the one maximum shared by both panels, so equal attacks draw equal bar lengths on
		/// either side.
		/// </summary>
		[HideInInspector]
		public int								maxAtkPoint;
	}

	//========================================
	//
	// RecordInfo
	//
	//========================================
	[System.Serializable]
	public class RecordInfo
	{
		public Image							photo;
		public Image							hpGauge;
		public Text								nicknameText;
		public Text								hpText;
		/// <summary>
		/// Five slots per side; Enable resets all of them and fills them by index from that side's
		/// hero list.
		/// </summary>
		public HeroInfo[]						heroInfo = new HeroInfo[5];

		[HideInInspector]
		public int								hp;
		[HideInInspector]
		public int								maxHp;
	}

	#region field
    //========================================
	// 
	//========================================
	public ArenaRecordInfo					arenaRecordInfo { get; private set; }
	public RecordInfo						userRecordInfo;
	public RecordInfo						opponentRecordInfo;
	public SingleImage						winImage;

	/// <summary>
	/// True when the local player is the record's attacker; decides which record side feeds each
	/// panel's photo.
	/// </summary>
	public bool								attackFlag { get; private set; }

	/// <summary>
	/// 0 waits, 1 animates the attack counts and 99 idles; _stepTime is the seconds since the last
	/// SetStep.
	/// </summary>
	private int								_step;
	private float							_stepTime;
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

		// The timer advances before the switch, so each threshold is measured against time spent
		// in the current step.
		_stepTime += Time.deltaTime;
		switch(_step)
		{
		// 대기
		case 0:
			{
				if(_stepTime >= 0.5f)
					SetStep(1);
			}
			break;

		// 정보 출력
		case 1:
			{
				// Fraction of the half-second count-up: 0.25 s into step 1 gives 0.5, so a hero
				// with 1,200 attack shows 600 and a bar of 600 / maxAtkPoint.
				float t_value = _stepTime / 0.5f;
				if(t_value < 1f)
				{
					// user 공격력 갱신
					for(int i=0; i<userRecordInfo.heroInfo.Length; ++i)
					{
						HeroInfo t_info = userRecordInfo.heroInfo[i];
						// Hidden slots, whether past the hero list or with an id missing from the
						// hero table, are skipped.
						if(t_info.Icon.gameObject.activeSelf == false)
							continue;

						// Truncating to int keeps the text whole, and the bar uses the same
						// truncated value so text and bar agree.
						int t_atk_point = (int)((float)t_info.atkPoint * t_value);
						t_info.atkPointGauge.fillAmount = (float)t_atk_point / (float)t_info.maxAtkPoint;
						t_info.atkPointText.text = t_atk_point.ToString("#,##0");
					}

					// opponent 공격력 갱신
					for(int i=0; i<opponentRecordInfo.heroInfo.Length; ++i)
					{
						HeroInfo t_info = opponentRecordInfo.heroInfo[i];
						if(t_info.Icon.gameObject.activeSelf == false)
							continue;

						int t_atk_point = (int)((float)t_info.atkPoint * t_value);
						t_info.atkPointGauge.fillAmount = (float)t_atk_point / (float)t_info.maxAtkPoint;
						t_info.atkPointText.text = t_atk_point.ToString("#,##0");
					}
				}
				else
				{
					// user 공격력 갱신
					for(int i=0; i<userRecordInfo.heroInfo.Length; ++i)
					{
						HeroInfo t_info = userRecordInfo.heroInfo[i];
						if(t_info.Icon.gameObject.activeSelf == false)
							continue;

						// Once the half second is up, the exact final values are written, so
						// truncation in the last animated frame cannot leave a short count.
						t_info.atkPointGauge.fillAmount = (float)t_info.atkPoint / (float)t_info.maxAtkPoint;
						t_info.atkPointText.text = t_info.atkPoint.ToString("#,##0");
					}

					// opponent 공격력 갱신
					for(int i=0; i<opponentRecordInfo.heroInfo.Length; ++i)
					{
						HeroInfo t_info = opponentRecordInfo.heroInfo[i];
						if(t_info.Icon.gameObject.activeSelf == false)
							continue;

						t_info.atkPointGauge.fillAmount = (float)t_info.atkPoint / (float)t_info.maxAtkPoint;
						t_info.atkPointText.text = t_info.atkPoint.ToString("#,##0");
					}

					// No case handles step 99, so the count-up stops while the photo refresh below
					// keeps running every frame.
					SetStep(99);
				}
			}
			break;
		}

		if(attackFlag == true)
		{
			// The local player attacked, so the user panel takes the attacker's photo and the
			// opponent panel the defender's.
			userRecordInfo.photo.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.attacker.uniqueId, arenaRecordInfo.attacker.photoUrl);
			opponentRecordInfo.photo.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.defender.uniqueId, arenaRecordInfo.defender.photoUrl);
		}
		else
		{
			userRecordInfo.photo.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.defender.uniqueId, arenaRecordInfo.defender.photoUrl);
			opponentRecordInfo.photo.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.attacker.uniqueId, arenaRecordInfo.attacker.photoUrl);
		}
	}

	//========================================
	// 
	//========================================
	public void Enable(bool enable_, ArenaRecordInfo arena_record_info)
	{
		base.Enable(enable_);
		if(enable_ == true)
		{
			// Kept so Update can keep resolving both sides' photos after this call.
			arenaRecordInfo = arena_record_info;

			ArenaRecordInfo.UserInfo t_user_info;
			ArenaRecordInfo.UserInfo t_opponent_info;

			// max atk point 설정
			int t_max_atk_point = 0;
			// Scans both teams for the largest attack; an attacker best of 900 and a defender best
			// of 1,500 give 1,500 to every slot in both panels.
			for(int i=0; i<arenaRecordInfo.attacker.heroList.list.Count; ++i)
				t_max_atk_point = Mathf.Max(arenaRecordInfo.attacker.heroList.list[i].atkPoint, t_max_atk_point);
			for(int i=0; i<arenaRecordInfo.defender.heroList.list.Count; ++i)
				t_max_atk_point = Mathf.Max(arenaRecordInfo.defender.heroList.list[i].atkPoint, t_max_atk_point);

			// The user panel always shows the local player, whichever side of the record they were
			// on.
			if(arenaRecordInfo.attacker.uniqueId == Main.I.userInfo.userUniqueId)
			{
				t_user_info = arenaRecordInfo.attacker;
				t_opponent_info = arenaRecordInfo.defender;

				// Image index by role and result: as attacker, 1 when win is 1, else 2; as
				// defender, 4 when win is 1, else 3.
				if(arenaRecordInfo.win == 1)
					winImage.SetImage(1);
				else
					winImage.SetImage(2);

				attackFlag = true;
			}
			else
			{
				t_opponent_info = arenaRecordInfo.attacker;
				t_user_info = arenaRecordInfo.defender;

				if(arenaRecordInfo.win == 1)
					winImage.SetImage(4);
				else
					winImage.SetImage(3);

				attackFlag = false;
			}

			//
			// user 정보
			//
			userRecordInfo.nicknameText.text = t_user_info.nickname;

			userRecordInfo.hp = t_user_info.hp;
			userRecordInfo.maxHp = t_user_info.maxHp;
			userRecordInfo.hpText.text = t_user_info.hp.ToString("#,##0") + "/" + t_user_info.maxHp.ToString("#,##0");
			userRecordInfo.hpGauge.fillAmount = (float)t_user_info.hp / (float)t_user_info.maxHp;

			for(int i=0; i<userRecordInfo.heroInfo.Length; ++i)
			{
				// Every slot is reset first, so icons, names or attacks from a previously shown
				// record never remain.
				userRecordInfo.heroInfo[i].Icon.gameObject.SetActive(false);
				userRecordInfo.heroInfo[i].atkPointGauge.fillAmount = 0f;
				userRecordInfo.heroInfo[i].nameText.text = string.Empty;
				userRecordInfo.heroInfo[i].atkPoint = 0;
				userRecordInfo.heroInfo[i].maxAtkPoint = t_max_atk_point;
				userRecordInfo.heroInfo[i].atkPointText.text = string.Empty;

				// Slots past the hero count, or whose id is not in heroTable, stay hidden with
				// zero attack.
				if(i < t_user_info.heroList.list.Count)
				{
					ArenaRecordInfo.HeroInfo t_info = t_user_info.heroList.list[i];
					if(Main.I.heroTable.dic.ContainsKey(t_info.id) == true)
					{
						userRecordInfo.heroInfo[i].Icon.gameObject.SetActive(true);
						userRecordInfo.heroInfo[i].Icon.SetHero(t_info.id, t_info.level, t_info.star, true);
						// The display name is looked up in the string table through the hero
						// table's nameId.
						userRecordInfo.heroInfo[i].nameText.text = Main.I.stringTable.dic[Main.I.heroTable.dic[t_info.id].nameId].text;
						// Only the target is stored here; the attack text and bar stay empty until
						// Update's count-up fills them.
						userRecordInfo.heroInfo[i].atkPoint = t_info.atkPoint;
					}
				}
			}

			//
			// opponent 정보
			//
			opponentRecordInfo.nicknameText.text = t_opponent_info.nickname;

			opponentRecordInfo.hp = t_opponent_info.hp;
			opponentRecordInfo.maxHp = t_opponent_info.maxHp;
			opponentRecordInfo.hpText.text = t_opponent_info.hp.ToString("#,##0") + "/" + t_opponent_info.maxHp.ToString("#,##0");
			opponentRecordInfo.hpGauge.fillAmount = (float)t_opponent_info.hp / (float)t_opponent_info.maxHp;

			// Same reset-and-fill as the user side, using the same shared maximum.
			for(int i=0; i<opponentRecordInfo.heroInfo.Length; ++i)
			{
				opponentRecordInfo.heroInfo[i].Icon.gameObject.SetActive(false);
				opponentRecordInfo.heroInfo[i].atkPointGauge.fillAmount = 0f;
				opponentRecordInfo.heroInfo[i].nameText.text = string.Empty;
				opponentRecordInfo.heroInfo[i].atkPoint = 0;
				opponentRecordInfo.heroInfo[i].maxAtkPoint = t_max_atk_point;
				opponentRecordInfo.heroInfo[i].atkPointText.text = string.Empty;

				if(i < t_opponent_info.heroList.list.Count)
				{
					ArenaRecordInfo.HeroInfo t_info = t_opponent_info.heroList.list[i];
					if(Main.I.heroTable.dic.ContainsKey(t_info.id) == true)
					{
						opponentRecordInfo.heroInfo[i].Icon.gameObject.SetActive(true);
						opponentRecordInfo.heroInfo[i].Icon.SetHero(t_info.id, t_info.level, t_info.star, true);
						opponentRecordInfo.heroInfo[i].nameText.text = Main.I.stringTable.dic[Main.I.heroTable.dic[t_info.id].nameId].text;
						opponentRecordInfo.heroInfo[i].atkPoint = t_info.atkPoint;
					}
				}
			}

			// Restarting at step 0 replays the half-second wait and count-up on every opening.
			SetStep(0);
		}
	}

	//========================================
	// 
	//========================================
	private void SetStep(int step_)
	{
		// Zeroing the timer makes each step's thresholds relative to that step's own start.
		_step = step_;
		_stepTime = 0f;
	}
	#endregion
}
