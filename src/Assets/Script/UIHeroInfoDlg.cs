/*
 * Fills a hero detail dialog from the hero, skill, string and stage tables in Main.I, then lays
 * its info text rows out vertically. Enable writes all texts, icons and stage boxes and clears
 * _correction; the next Update sees the cleared flag and, once, stacks the type and description
 * rows by their preferred heights before setting the flag again. Enable must therefore be called
 * with a valid hero id before that layout pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroInfoDlg : UIDialogBase
{
	#region Inspector변수

	public UIContractObtainRouteBox[] contractObtainRouteBox;

	public SingleImage heroClassImage;
	public SingleImage heroImage;
	public SingleImage attackTypeIcon;
	public SingleImage skillTypeIcon;
	public SingleImage heroTypeIcon;
	public UIStringTableText infoText;
	public UIStringTableText heroNameText;
	public Text attackTypeText;
	public Text skillTypeText;
	public Text heroTypeText;
	public Text descriptionText;
	public Text contractDescriptionText;

	#endregion



	/// <summary>
	/// Static, so it is shared by every instance of the dialog; only Enable assigns it, and Update
	/// reads it to look up the same hero again.
	/// </summary>
	public static int heroId { get; private set; }



	/// <summary>
	/// False means the rows still need to be stacked; Update does it once, then sets it true until
	/// the next Enable.
	/// </summary>
	protected bool _correction;



	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

        // Rows are stacked top-down with 5 units of gap. With preferred heights 20, 20 and 60 and
        // no hero type, attack sits at y -5, skill at -30 and description at -55.
        if (_correction == false)
        {
			var hero_data = Main.I.heroTable.dic[heroId];

			RectTransform re_tr;
			float pos_y = 5;

			re_tr = attackTypeText.GetComponent<RectTransform>();
			re_tr.anchoredPosition3D = new Vector3(0, -pos_y, 0);
			re_tr.sizeDelta = new Vector3(re_tr.sizeDelta.x, attackTypeText.preferredHeight);
			pos_y += attackTypeText.preferredHeight + 5;

			re_tr = skillTypeText.GetComponent<RectTransform>();
			re_tr.anchoredPosition3D = new Vector3(0, -pos_y, 0);
			re_tr.sizeDelta = new Vector3(re_tr.sizeDelta.x, skillTypeText.preferredHeight);
			pos_y += skillTypeText.preferredHeight + 5;

			// Matches Enable, which hides heroTypeText when heroType is 0, so no gap is left for a
			// hidden row.
			if (hero_data.heroType !=  0)
			{
				re_tr = heroTypeText.GetComponent<RectTransform>();
				re_tr.anchoredPosition3D = new Vector3(0, -pos_y, 0);
				re_tr.sizeDelta = new Vector3(re_tr.sizeDelta.x, heroTypeText.preferredHeight);
				pos_y += heroTypeText.preferredHeight + 5;
			}

			re_tr = descriptionText.GetComponent<RectTransform>();
			re_tr.anchoredPosition3D = new Vector3(0, -pos_y, 0);
			re_tr.sizeDelta = new Vector3(re_tr.sizeDelta.x, descriptionText.preferredHeight);
			pos_y += descriptionText.preferredHeight + 5;

			_correction = true;
		}
	}

	public void Enable(bool enable_, bool direct_, int hero_id)
    {
		base.Enable(enable_, direct_);

		heroId = hero_id;
		string text;
		Vector2 re_size;

		var hero_data = Main.I.heroTable.dic[heroId];
		// Only the first entry of skillId feeds the skill type row.
		var skill_data = Main.I.heroSkillTable.dic[hero_data.skillId[0]];

		heroClassImage.SetImage((int)hero_data.classType);
		heroImage.SetImage(heroId);
		heroImage.image.SetNativeSize();
		heroNameText.SetString(hero_data.nameId);

		text = Main.I.stringTable.dic[902].text + " : " + "\u3000\u3000\u3000";
		text += Main.I.stringTable.dic[905 + ((int)hero_data.atkMainType - 1)].text;
		attackTypeText.text = text;


		text = Main.I.stringTable.dic[902].text + " : ";
		attackTypeText.gameObject.SetActive(true);
		// Type enums start at 1, so subtracting 1 indexes a block of strings: atkSubType 1 reads
		// entry 912 and atkMainType 2 reads entry 906.
		attackTypeText.text = text + "\u3000\u3000" + Main.I.stringTable.dic[912 + ((int)hero_data.atkSubType - 1)].text + " ";
		attackTypeText.text += Main.I.stringTable.dic[905 + ((int)hero_data.atkMainType - 1)].text;
		// Only the label prefix is measured, so the icon lands just after it, over the room left
		// by the two ideographic spaces.
		re_size = Util.GetStringSize(text, attackTypeText.font, attackTypeText.fontSize, attackTypeText.fontStyle);
		attackTypeIcon.gameObject.SetActive(true);
		attackTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(re_size.x + 23, 2, 0);
		attackTypeIcon.SetImage((int)hero_data.atkSubType);


		text = Main.I.stringTable.dic[903].text + " : ";
		skillTypeText.gameObject.SetActive(true);
		skillTypeText.text = text + "\u3000\u3000" + Main.I.stringTable.dic[912 + ((int)skill_data.atkSubType - 1)].text + " ";
		skillTypeText.text += Main.I.stringTable.dic[905 + ((int)skill_data.atkMainType - 1)].text;
		re_size = Util.GetStringSize(text, skillTypeText.font, skillTypeText.fontSize, skillTypeText.fontStyle);
		skillTypeIcon.gameObject.SetActive(true);
		skillTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(re_size.x + 23, 2, 0);
		skillTypeIcon.SetImage((int)skill_data.atkSubType);

		if (hero_data.heroType != 0)
		{
			text = Main.I.stringTable.dic[904].text + " : ";
			heroTypeText.gameObject.SetActive(true);
			// Hero type names come from the block starting at 907, so heroType 1 reads 907.
			heroTypeText.text = text + "\u3000\u3000" + Main.I.stringTable.dic[907 + ((int)hero_data.heroType - 1)].text;
			re_size = Util.GetStringSize(text, heroTypeText.font, heroTypeText.fontSize, heroTypeText.fontStyle);
			heroTypeIcon.gameObject.SetActive(true);
			heroTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(re_size.x + 23, 2, 0);
			heroTypeIcon.SetImage((int)hero_data.heroType);
		}
		else
        {
			heroTypeText.gameObject.SetActive(false);
		}

		descriptionText.text = Main.I.stringTable.dic[hero_data.descriptionId].text;

		// This one hero shows the contract description text and no obtain route boxes.
		if(heroId == (int)CharacterIndex.HERO)
        {
			contractDescriptionText.gameObject.SetActive(true);

			foreach (var info_box in contractObtainRouteBox)
			{
				info_box.gameObject.SetActive(false);
			}
		}
        else
        {
			contractDescriptionText.gameObject.SetActive(false);

			for (int i = 0; i < contractObtainRouteBox.Length; ++i)
			{
				var box = contractObtainRouteBox[i];
				// Indices past the end of contractStageList use stage id 0. With three boxes and a
				// list of one stage, boxes 1 and 2 stay visible only if the stage table has a key
				// 0.
				int stage_id = (i >= hero_data.contractStageList.Count) ? 0 : hero_data.contractStageList[i];

				if (Main.I.stageTable.dic.ContainsKey(stage_id))
				{
					box.gameObject.SetActive(true);
					box.SetStage(stage_id);
				}
				else
				{
					box.gameObject.SetActive(false);
				}
			}
		}

		// Makes the next Update run the row layout again for the new texts.
		_correction = false;
	}
}
