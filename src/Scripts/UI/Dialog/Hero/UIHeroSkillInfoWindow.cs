/*
 * Shows a tooltip for one hero skill. Enable fills a description, an optional attack-attribute
 * line with an icon, and a stat block built from skill table values, the hero's skill level and
 * rune bonuses. It then hides every child and resets the background to 300 by 0. On the next
 * Update while _correction is false, the active texts are stacked top to bottom by their preferred
 * heights, the background is sized to fit and shown, and _correction is set so the layout runs
 * once per Enable. Both methods read the same heroId and skillIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSkillInfoWindow : MonoBehaviour
{
	//=============
	// public
	//=============
	public RectTransform bg;
	public RectTransform tail;
	public SingleImage attackSubTypeIcon;
	public Text descriptionText;
	public Text attributeText;
	public Text statText;

	//=============
	// protected
	//=============
	protected float _width;
	/// <summary>
	/// Background height worked out in Update; _width is fixed at 300 by Enable.
	/// </summary>
	protected float _height;
	/// <summary>
	/// False means the layout pass in Update still has to run; Enable clears it and Update sets it
	/// after one pass.
	/// </summary>
	protected bool _correction;

	//=============
	// property
	//=============
	public int heroId { get; private set; }
	/// <summary>
	/// Index into the hero's skillId array and skillLevelArray, set by Enable.
	/// </summary>
	public int skillIndex { get; private set; }

	void Start ()
	{		
	}
	
	void Update ()
	{
		//---------------------- 추가 설정
		
		if (_correction == false)
		{			
			//---------------------- 스킬 내용
			
			float y = 0;

			// Looks up the same skill Enable used; only atkSubType is needed here, to decide
			// whether the attribute line takes space.
			HeroTable.HeroData hero_data = Main.I.heroTable.dic[heroId];
            HeroSkillTable.SkillData skill_data = Main.I.heroSkillTable.dic[hero_data.skillId[skillIndex]];
			
            descriptionText.gameObject.SetActive(true);
            RectTransform text_r_trans = descriptionText.GetComponent<RectTransform>();
            // Each text is resized to its preferredHeight, and y accumulates those heights so the
            // next text goes beneath the previous one.
            text_r_trans.sizeDelta = new Vector3(text_r_trans.sizeDelta.x, descriptionText.preferredHeight);
            y += descriptionText.preferredHeight;

            // Same condition under which Enable fills attributeText (an attack skill with a
            // subtype), so the line is laid out only when it has content.
            if (skill_data.atkSubType != AttackSubType.NONE &&
				skill_data.atkSubType != AttackSubType.BUFF && 
				skill_data.atkSubType != AttackSubType.DEBUFF &&
				skill_data.atkSubType != AttackSubType.HEAL)
            {
                attributeText.gameObject.SetActive(true);
                RectTransform r_trans = attributeText.GetComponent<RectTransform>();
                // Placed 15 units below the running height: a 40-unit description puts this line
                // at -55, and y then becomes 40 plus this text's height.
                r_trans.anchoredPosition3D = new Vector3(0, -(15 + y), 0);
                r_trans.sizeDelta = new Vector3(r_trans.sizeDelta.x, attributeText.preferredHeight);
                y += attributeText.preferredHeight;
            }

            statText.gameObject.SetActive(true);
            RectTransform stat_r_trans = statText.GetComponent<RectTransform>();
            stat_r_trans.anchoredPosition3D = new Vector3(0, -(15 + y), 0);
            stat_r_trans.sizeDelta = new Vector3(stat_r_trans.sizeDelta.x, statText.preferredHeight);
            y += statText.preferredHeight;

			// Never less than 100: texts totalling 120 give 150, while texts totalling 50 give
			// 100.
			_height = Mathf.Max(100f, y + 30);

			//---------------------- 위치 계산
			
			bg.gameObject.SetActive(true);
			tail.gameObject.SetActive(true);
			
            Vector3 v = bg.anchoredPosition3D;
            // Moves the background up by half the height minus 50, never below 0: a height of 150
            // gives 25, and the minimum height of 100 gives 0.
            v.y = Mathf.Max( 0, _height / 2.0f -50.0f);
            bg.anchoredPosition3D = v;
            
            bg.sizeDelta = new Vector2(_width, _height);
			
			// Marks the layout as done so later frames skip it until the next Enable.
			_correction = true;
		}
	}

	/// <summary>
	/// Short overload used to hide the window; the zero position and ids 0 are only read when
	/// enable_ is true.
	/// </summary>
	public void Enable( bool enable_ )
	{
		Enable(enable_, Vector3.zero, 0, 0);
	}

	public void Enable( bool enable_, Vector3 pos_, int hero_id, int skill_index )
	{
		// All child parts are hidden whether showing or hiding; when showing, Update reveals those
		// with content after measuring them.
		gameObject.SetActive(enable_);

		bg.gameObject.SetActive(false);
		tail.gameObject.SetActive(false);

        attackSubTypeIcon.gameObject.SetActive(false);
		descriptionText.gameObject.SetActive(false);
		attributeText.gameObject.SetActive(false);
		statText.gameObject.SetActive(false);

		heroId = hero_id;
		skillIndex = skill_index;

		if (enable_ == true)
		{
			transform.position = pos_;

			// The tail sits at the origin, rotated 90 degrees, and the background gets a
			// right-middle pivot 19 units to its left, so the box extends to the left of the tail.
			tail.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
			bg.pivot = new Vector2(1.0f, 0.5f);
			tail.anchoredPosition3D = Vector3.zero;
			bg.anchoredPosition3D = new Vector3(-19, 0, 0);

			UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
            HeroTable.HeroData hero_data = Main.I.heroTable.dic[heroId];
            HeroSkillTable.SkillData skill_data = Main.I.heroSkillTable.dic[hero_data.skillId[skillIndex]];

			// 능력치 보정
			float skill_up_rate = user_data.GetEquipRate(RuneEffectType.SKILL_UP, Main.I.userInfo.userRuneDataList) * 0.01f;
            float skill_cool_up_rate = user_data.GetEquipRate(RuneEffectType.SKILL_COOL, Main.I.userInfo.userRuneDataList);
			float stun_up_rate = user_data.GetEquipRate(RuneEffectType.STUN_UP, Main.I.userInfo.userRuneDataList);

			//-------------------------- 설명
			descriptionText.text = Main.I.stringTable.dic[skill_data.descriptionId].text;

			//-------------------------- 수치
			if (skill_data.atkSubType == AttackSubType.BUFF)
			{
                // Cooldown line; a SKILL_COOL percent appends a cyan reduction, so a cooldown of
                // 10 with a rate of 20 shows -2.
                statText.text = Main.I.stringTable.dic[822].text + " : " + skill_data.coolDownTime + Main.I.stringTable.dic[823].text;
				if (skill_cool_up_rate > 0)
				{
					statText.text += "<color=cyan> -" + (skill_data.coolDownTime * skill_cool_up_rate * 0.01f).ToString("#,##0.#") + Main.I.stringTable.dic[823].text + "</color>";
				}

				// Buff, debuff and heal values grow linearly with skill level: skillValue 10,
				// skillUpValue 2 and level 3 give 10 + 2 × 2 = 14.
				float value = skill_data.skillValue + (user_data.skillLevelArray[skillIndex].value - 1) * skill_data.skillUpValue;
				// Only ATK_UP and DEF_UP add a value line here; other skill types add none.
				switch (skill_data.skillType)
				{
				case SkillType.ATK_UP:
					statText.text += "\n" + Main.I.stringTable.dic[812].text + " " + Main.I.stringTable.dic[860].text + " : " + value.ToString("#,##0.#") + "%";
					break;
				case SkillType.DEF_UP:
					statText.text += "\n" + Main.I.stringTable.dic[862].text + " " + Main.I.stringTable.dic[860].text + " : " + value.ToString("#,##0.#") + "%";
					break;
				}

				if (skill_up_rate > 0)
				{
					// The bonus is the level-scaled value times the fraction, so 14 × 0.2 shows
					// +2.8%.
					statText.text += "<color=cyan> +" + (value * skill_up_rate).ToString("#,##0.#") + "%</color>";
				}
			}
			else if (skill_data.atkSubType == AttackSubType.DEBUFF)
			{
				statText.text = Main.I.stringTable.dic[822].text + " : " + skill_data.coolDownTime.ToString() + Main.I.stringTable.dic[823].text;
				if (skill_cool_up_rate > 0)
				{
					statText.text += "<color=cyan> -" + (skill_data.coolDownTime * skill_cool_up_rate * 0.01f).ToString("#,##0.#") + Main.I.stringTable.dic[823].text + "</color>";
				}

				float value = skill_data.skillValue + (user_data.skillLevelArray[skillIndex].value - 1) * skill_data.skillUpValue;
				switch (skill_data.skillType)
				{
				case SkillType.ATK_DOWN:
					statText.text += "\n" + Main.I.stringTable.dic[812].text + " " + Main.I.stringTable.dic[861].text + " : " + value.ToString("#,##0.#") + "%";
					break;
				case SkillType.DEF_DOWN:
					statText.text += "\n" + Main.I.stringTable.dic[862].text + " " + Main.I.stringTable.dic[861].text + " : " + value.ToString("#,##0.#") + "%";
					break;
				}

				if (skill_up_rate > 0)
				{
					statText.text += "<color=cyan> +" + (value * skill_up_rate).ToString("#,##0.#") + "%</color>";
				}
			}
			else if (skill_data.atkSubType == AttackSubType.HEAL)
			{
				statText.text = Main.I.stringTable.dic[822].text + " : " + skill_data.coolDownTime.ToString() + Main.I.stringTable.dic[823].text;
				if (skill_cool_up_rate > 0)
				{
					statText.text += "<color=cyan> -" + (skill_data.coolDownTime * skill_cool_up_rate * 0.01f).ToString("#,##0.#") + Main.I.stringTable.dic[823].text + "</color>";
				}

				float value = skill_data.skillValue + (user_data.skillLevelArray[skillIndex].value - 1) * skill_data.skillUpValue;
				// The heal value is printed without a percent sign, unlike buff and debuff values.
				statText.text += "\n" + Main.I.stringTable.dic[859].text + " : " + value.ToString("#,##0.#");

				if (skill_up_rate > 0)
				{
					statText.text += "<color=cyan> +" + (value * skill_up_rate).ToString("#,##0.#") + "</color>";
				}
			}
			else
			{
                // An attack skill with a subtype gets an attribute line; the subtype's int plus
                // 842 selects its name string, and the same int selects the icon image.
                if (skill_data.atkSubType != AttackSubType.NONE)
                {
                    string value1 = Main.I.stringTable.dic[824].text + " : ";
                    attributeText.gameObject.SetActive(true);
                    // The two wide spaces leave a gap after the label, and the icon is placed at
                    // the label's measured width plus 23 so it sits in that gap.
                    attributeText.text = value1 + "　　" + Main.I.stringTable.dic[(int)skill_data.atkSubType + 842].text;
                    Vector2 size = Util.GetStringSize(value1, attributeText.font, attributeText.fontSize, attributeText.fontStyle );
                    attackSubTypeIcon.gameObject.SetActive(true);
                    attackSubTypeIcon.GetComponent <RectTransform>().anchoredPosition3D = new Vector3(size.x + 23, 2, 0);
                    attackSubTypeIcon.SetImage((int)skill_data.atkSubType);
                }

				statText.text = Main.I.stringTable.dic[822].text + " : " + skill_data.coolDownTime.ToString() + Main.I.stringTable.dic[823].text;
				if (skill_cool_up_rate > 0)
				{
					statText.text += "<color=cyan> -" + (skill_data.coolDownTime * skill_cool_up_rate * 0.01f).ToString("#,##0.#") + Main.I.stringTable.dic[823].text + "</color>";
				}

				// Attack values grow by a percent of the base per level: skillValue 100,
				// skillUpValue 5 and level 3 give 100 + 2 × 5 = 110.
				float value2 = skill_data.skillValue + (user_data.skillLevelArray[skillIndex].value - 1) * (skill_data.skillValue * (skill_data.skillUpValue * 0.01f));
				statText.text += "\n" + Main.I.stringTable.dic[830].text + " : " + value2.ToString("#,##0.#");
				if (skill_up_rate > 0)
				{
					statText.text += "<color=cyan> +" + (value2 * skill_up_rate).ToString("#,##0.#") + "</color>";
				}

				// Stun chance and duration lines appear only when stunTime is positive; STUN_UP is
				// added to the chance as a raw percent.
				if (skill_data.stunTime > 0)
				{
					statText.text += "\n" + Main.I.stringTable.dic[831].text + " : " + skill_data.stunRate.ToString("#,##0.#") + "%";
					if (stun_up_rate > 0)
					{
						statText.text += "<color=cyan> +" + stun_up_rate.ToString("#,##0.#") + "%</color>";
					}

					statText.text += "\n" + Main.I.stringTable.dic[832].text + " : " + skill_data.stunTime + Main.I.stringTable.dic[823].text;
				}

				if (skill_data.dotTime > 0)
				{
					// The damage-over-time value scales like the attack value, using dotValue and
					// dotUpValue.
					float dot_value = skill_data.dotValue + (user_data.skillLevelArray[skillIndex].value - 1) * (skill_data.dotValue * (skill_data.dotUpValue * 0.01f));
					statText.text += "\n" + Main.I.stringTable.dic[833].text + " : " + dot_value;
					if (skill_up_rate > 0)
					{
						statText.text += "<color=cyan> +" + (dot_value * skill_up_rate).ToString("#,##0.#") + "</color>";
					}

					statText.text += "\n" + Main.I.stringTable.dic[834].text + " : " + skill_data.dotTime + Main.I.stringTable.dic[823].text;
				}
			}

			// The box stays empty until Update sizes it; clearing _correction schedules that pass.
			_width = 300f;
			_height = 0;
			bg.sizeDelta = new Vector2(_width, _height);
			
			_correction = false;
		}
	}
}
