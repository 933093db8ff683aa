/*
 * Animates one hero's experience gain on a result screen. Init with arguments spawns the hero icon
 * and shows the old gauge, PlayAnimation starts the run, and each Update advances the current exp
 * until it reaches the level and exp stored in the user's hero data. Each crossed level threshold
 * spawns a level-up label, plays a sound and restarts the gauge from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroResultIcon : MonoBehaviour
{
	#region Inspector변수

	public GameObject heroIconPrefab;
	public GameObject levelUpTextPrefab;
	public GameObject slot;
	public Image expGaugeBg;
	public Image newExpGauge;
	public Image oldExpGauge;
	public Text expText;

	#endregion



	/// <summary>
	/// Stays false after either Init until PlayAnimation sets it; Update clears it when the target
	/// is reached.
	/// </summary>
	public bool isAnimation { get; private set; }
	private UIHeroIcon _heroIcon;
	private int _currentLevel;
	private float _currentExp;
	/// <summary>
	/// Exp added per second during the animation, not a total.
	/// </summary>
	private float _addExp;
	
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (isAnimation == false)
        {
			return;
        }

		var hero_data = Main.I.heroTable.dic[_heroIcon.heroId];
		var user_data = Main.I.userInfo.userHeroDataList.dic[_heroIcon.heroId];

		// Exact float equality works because the branches below clamp _currentExp to the threshold
		// or target value. Example: threshold 100, exp 80, rate 50; after 0.4 s it is clamped to
		// 100, and the next frame levels up.
		if (_currentExp == hero_data.statDic[_currentLevel].exp)
		{
			// At the user's final level a full gauge shows string 40 and ends the run instead of
			// levelling again.
			if (_currentLevel == user_data.level.value)
            {
				expText.text = Main.I.stringTable.dic[40].text;
				isAnimation = false;
			}
			else
			{
				GameObject obj = Instantiate(levelUpTextPrefab);
				RectTransform re_tr = obj.GetComponent<RectTransform>();
				re_tr.SetParent(slot.transform);
				re_tr.anchoredPosition = new Vector2(0, 0);
				re_tr.localScale = Vector3.one;
				re_tr.SetAsLastSibling();

				_currentLevel++;
				_currentExp = 0;
				_heroIcon.levelText.text = _currentLevel.ToString();
				oldExpGauge.fillAmount = 0;

				SoundManager.I.PlaySound("LevelUp");
			}
		}
		else if (_currentLevel == user_data.level.value && _currentExp == user_data.exp.value)
        {
			isAnimation = false;
		}
		else
		{
			// Advances by frame time, then clamps so it never passes the level threshold or, at
			// the final level, the user's stored exp.
			_currentExp += _addExp * Time.deltaTime;

			if (_currentExp >= hero_data.statDic[_currentLevel].exp)
			{
				_currentExp = hero_data.statDic[_currentLevel].exp;
			}
			else if (_currentLevel == user_data.level.value && _currentExp >= user_data.exp.value)
			{
				_currentExp = user_data.exp.value;
			}
		}

		// The fill is the share of the current level's threshold.
		newExpGauge.fillAmount = _currentExp / hero_data.statDic[_currentLevel].exp;
	}	

	public void Init()
    {
		expGaugeBg.enabled = false;
		oldExpGauge.enabled = false;
		newExpGauge.enabled = false;
		expText.enabled = false;
		isAnimation = false;
	}

	/// <summary>
	/// Shows the gauge for hero_id starting from the old level and exp; the target level and exp
	/// are read from the user's hero data.
	/// </summary>
	public void Init(int hero_id, int old_level, int old_exp, int add_exp)
	{
		expGaugeBg.enabled = true;
		oldExpGauge.enabled = true;
		newExpGauge.enabled = true;
		expText.enabled = true;

		var hero_data = Main.I.heroTable.dic[hero_id];
		var user_data = Main.I.userInfo.userHeroDataList.dic[hero_id];

		GameObject obj = Instantiate(heroIconPrefab);
		RectTransform re_tr = obj.GetComponent<RectTransform>();
		re_tr.SetParent(slot.transform);
		re_tr.anchoredPosition = new Vector2(0, 0);
		re_tr.localScale = Vector3.one;

		_heroIcon = obj.GetComponent<UIHeroIcon>();
		_heroIcon.SetHero(hero_id);
		_heroIcon.levelText.text = old_level.ToString();

		_currentLevel = old_level;
		_currentExp = old_exp;
		_addExp = add_exp;

		newExpGauge.fillAmount = 0;
		oldExpGauge.fillAmount = _currentExp / hero_data.statDic[_currentLevel].exp;
		// A hero already at its final level with a full bar shows string 40 rather than the gain.
		if(_currentLevel == user_data.level.value && _currentExp == hero_data.statDic[_currentLevel].exp)
        {
			expText.text = Main.I.stringTable.dic[40].text;
		}
        else
        {
			expText.text = "EXP +" + _addExp.ToString();
		}
		isAnimation = false;
	}

	public void PlayAnimation()
    {
		isAnimation = true;
	}
}
