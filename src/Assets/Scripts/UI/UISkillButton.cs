using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one hero's skill slot and steps through states: 0 setup, 1 cooling down, 2 ready, 3 burst
/// after use. Steps 1 to 3 use targetHero, so a slot with no hero deactivates itself in step 0.
/// </summary>
public class UISkillButton : MonoBehaviour
{
	public GameObject skillIconPrefab;
	public GameObject slot;
	public Button button;
	public Image cool;
	public Image frameEffect;
	public Text coolText;

	// 해당 슬롯에 할당될 영웅 인덱스
	public int targetHeroIndex;

	private int _step;
	private float _stepTime;

	public UISkillIcon skillIcon { get; private set; }
	public HeroBase targetHero { get; private set; }

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// _stepTime counts from the last SetStep, so each step times itself from when it was
		// entered.
		_stepTime += Time.deltaTime;
		switch(_step)
		{
			case 0:
				// 게임 시작 당시
				if(targetHero == null)
				{
					// SetSkill may deactivate this object. Update then stops, so step 1 never runs
					// without a hero.
					SetSkill();
				}
					
				SetStep(1);
				break;
			case 1:
				// 스킬 상태체크
				if(targetHero.skillCoolDownTime == 0)
				{
					// 스킬 다시 활성화 됐음
					button.enabled = true;
					cool.enabled = false;
					coolText.enabled = false;
					frameEffect.enabled = true;

					SetStep(2);
				}
				break;
			case 2:
				// 스킬이 활성화 되어 있는 동안(Step 2)
				{
					// The scale pulses between 1 and 1.1; Abs(Sin(t*5)) repeats every PI/5, about
					// 0.63 s.
					frameEffect.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.1f, 1.1f), Mathf.Abs(Mathf.Sin(_stepTime * 5f)));

					if(targetHero.skillCoolDownTime > 0)
					{
						// 스킬사용 (Step 3)
						cool.enabled = true;
						coolText.enabled = true;
						button.enabled = false;
						frameEffect.transform.localScale = Vector3.one;

						SetStep(3);
					}
				}
				break;
			// After 0.4 s the effect is reset and hidden, and the slot returns to waiting on the
			// cooldown.
			case 3:
				// 스킬 실행하면서 버튼 스케일 애니메이션
				{
					if(_stepTime < 0.4f)
					{
						// 계산
						var ratio = _stepTime / 0.4f;
						// 스케일 애니메이션
						frameEffect.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.4f, 1.4f), ratio);
						// 알파 애니메이션
						frameEffect.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0f), Mathf.Pow(ratio, 2f));
					}
					else
					{
						frameEffect.enabled = false;
						frameEffect.transform.localScale = Vector3.one;
						frameEffect.color = Color.white;

						SetStep(1);
					}
				}
				break;
		}

		// 스킬 쿨다운은 아무 상황에서도 항상 갱신
		if(targetHero != null)
		{
			// With 3 s left of 10, the fill is 0.3 and the text "3.0". At zero the last values
			// stay, but step 1 hides them.
			if(targetHero.skillCoolDownTime > 0f)
			{
				// 게임플레이중 자연스럽게 흐름
				cool.fillAmount = targetHero.skillCoolDownTime / targetHero.GetMaxCoolDownTime();
				coolText.text = targetHero.skillCoolDownTime.ToString("#0.0");
			}
		}
	}

	public void OnClick()
	{
		targetHero.Skill();
	}

	void SetSkill()
	{
		// 스킬이 존재할때만(hero가 존재할때만)
		var heroList = GameManager.I.userData.heroList.list;
		if(targetHeroIndex < heroList.Count)
		{
			targetHero = heroList[targetHeroIndex];

			// 하단 보유중인 스킬 불러오기
			var go = Instantiate(skillIconPrefab);
			var rt = go.GetComponent<RectTransform>();
			rt.SetParent(slot.transform);
			rt.anchoredPosition = Vector2.zero;
			rt.localScale = Vector3.one;
			skillIcon = go.GetComponent<UISkillIcon>();
			skillIcon.SetSkill(targetHero.id, true);

			cool.enabled = true;
			coolText.enabled = true;
			button.enabled = false;
			frameEffect.enabled = false;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0f;
	}
}
