/*
 * Turns input on a horizontal touch strip that follows the main camera into a tap attack and a
 * rubbing action. Start widens the collider to the screen width. Each Update first returns when
 * the game is paused, when hp is 0, or when the state is not PLAY. Otherwise it moves the strip to
 * the camera's x and y, then runs the tap attack and then the rubbing step, each behind its own
 * flag.
 */
using UnityEngine;

public class TouchRect : MonoBehaviour
{
	[HideInInspector]
	public bool					enableTouchAttack		= true;
	[HideInInspector]
	public bool					enableDotResistance		= true;

	private GameObject			_rubbingEffect			= null;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() 
	{
		BoxCollider2D rect = this.gameObject.GetComponent<BoxCollider2D>();
		// Only the width changes; the height set on the collider stays.
		rect.size = new Vector2(Util.SCREEN_WIDTH, rect.size.y);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() 
	{
		if(GameManager.I.isPause == true)
		{
			return;
		}
		if(GameManager.I.userData.hp == 0f || GameManager.I.gameState != GameManager.GameState.PLAY)
		{
			return;
		}


		Vector3 position = this.transform.position;
		// Z is left as it is; only x and y follow the camera.
		position.x = Camera.main.transform.position.x;
		position.y = Camera.main.transform.position.y;
		this.transform.position = position;


		Update_LeaderTouchAttack();
		Update_DotResistance();
	}

	private void Update_LeaderTouchAttack()
	{
		if(enableTouchAttack == false)
		{
			return;
		}

		for(int i = 0; i < GameManager.I.touchInfoList.Count; i++)
		{
			TouchInfo touchInfo = GameManager.I.touchInfoList[i];
			// The break limits this to one TouchAttack per frame, even when several touches hit
			// the strip.
			if(touchInfo.collider.gameObject == this.gameObject)
			{
				GameManager.I.userData.leader.GetComponent<Hero_10000>().TouchAttack();
				break;
			}
		}
	}

	private void Update_DotResistance()
	{
		if(enableDotResistance == false)
		{
			return;
		}

		// The scan stops at the first hero with a DoT entry. Stun entries alone do not count, so
		// stuns without a DoT cannot be rubbed off.
		bool hasDotAttack = false;
		HeroBase hero = null;
		for(int i = 0; i < GameManager.I.userData.heroList.list.Count; i++)
		{
			hero = GameManager.I.userData.heroList.list[i];
			if(hero.dotAttackInfoList.Count > 0)
			{
				hasDotAttack = true;
				break;
			}
		}


		if(hasDotAttack == false)
		{
			// The effect is destroyed and set to null, so the next rub creates a new one.
			if(_rubbingEffect != null)
			{
				GameObject.Destroy(_rubbingEffect);
				_rubbingEffect = null;
			}

			return;
		}


		for(int i = 0; i < Input.touchCount; i++) 
		{
			Touch touch = Input.GetTouch(i);
			
			if(touch.phase == TouchPhase.Moved) 
			{
				// The touch's movement since the last frame must be longer than 30. For example, a
				// delta of (20, 25) has a length of about 32 and counts, but (20, 20) is about
				// 28.3 and does not.
				if(Vector2.Distance(Vector2.zero,touch.deltaPosition) > 30f)
				{
					bool isDotResistance = false;

					// Every DoT and stun entry on every hero is rubbed once per touch that
					// qualifies. Two fast fingers rub each entry twice in one frame.
					for(int j = 0; j < GameManager.I.userData.heroList.list.Count; j++)
					{
						hero = GameManager.I.userData.heroList.list[j];
						for(int k = 0; k < hero.dotAttackInfoList.Count; k++)
						{
							hero.dotAttackInfoList[k].RubResistance();
							isDotResistance = true;
						}

						for(int k = 0; k < hero.stunInfoList.Count; k++)
						{
							hero.stunInfoList[k].RubResistance();
							isDotResistance = true;
						}
					}

					GameUIManager.I.rubSign.SetActive(false);

					if(isDotResistance == true)
					{
						SoundManager.I.PlaySound("Rub01");
					}
				}


				// The effect follows any moving touch, even one under the 30 threshold.
				if(_rubbingEffect == null)
				{
					_rubbingEffect = EffectManager.I.CreateEffect("Effect-Rubbing");
					_rubbingEffect.transform.parent = GameManager.I.userData.leader.transform.parent;
				}
				
				_rubbingEffect.transform.position = Camera.main.ScreenToWorldPoint(touch.position);
				// Z is set to 0 because ScreenToWorldPoint gives back a z taken from the camera.
				_rubbingEffect.transform.position = new Vector3(_rubbingEffect.transform.position.x, _rubbingEffect.transform.position.y, 0f);
			}					
		}
	}
}
