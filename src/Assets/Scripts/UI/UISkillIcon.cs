/*
 * Fills a skill slot for one hero: the frame image comes from the hero's star value in user info,
 * and the sprite is either the hero's face or the icon of its first listed skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkillIcon : MonoBehaviour
{
	public SingleImage skillFrame;
	public Image skillIcon;

	public int heroId { get; private set; }

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void SetSkill(int id_, bool hero_face)
	{
		heroId = id_;

		var userHeroData = Main.I.userInfo.userHeroDataList.dic[heroId];
		skillFrame.SetImage(userHeroData.star.value);

		// Face and skill icons come from separate dictionaries.
		if(hero_face)
		{
			skillIcon.sprite = Main.I.heroIconDic[heroId];
		}
		else
		{
			skillIcon.sprite = Main.I.skillIconDic[Main.I.heroTable.dic[userHeroData.id].skillId[0]];
		}
	}
}
