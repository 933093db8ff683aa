/*
 * Runs a boss that cycles through up to four skills. One skill is a stroke attack that the player
 * pushes back by touching; the others only play an attack animation. Each live frame,
 * Update_Attack first ticks StrokeAttackData.Update, which moves the skill object and pulses its
 * aura, and then advances a step machine held in _attackStep and _attackStepTime. For the stroke
 * skill, InitValue must run before EnableBlock(true), because it records the start position that
 * all progress is measured from. CreateBossStrokeSkillObject and Skill spawn the hit objects but
 * do nothing once hp is 0 or the game leaves PLAY.
 */
using UnityEngine;

public class BossBase_GeneralPurpose : BossBase 
{
	//-------------------------------------------------------
	public StrokeAttackData strokeAttackData;
	/// <summary>
	/// Settings for the attack object spawned by Skill.
	/// </summary>
	public MagicAttackData magicAttackData;

	//-------------------------------------------------------
	[System.Serializable]
	public class StrokeAttackData
	{
		/// <summary>
		/// When _skillIndex equals this value, step 0 routes to the block sequence (step 1) instead
		/// of straight to the attack animation (step 5).
		/// </summary>
		public int  skillIndex;
		public GameObject bossSkillAttackObjectPrefab;
		public GameObject skillObject;
		public GameObject touchObject;
		public GameObject effectPoint;
		public GameObject[] skillObjectSpriteArray;
		public GameObject[] skillObjectAuraArray;
		public string skillSoundName;

		/// <summary>
		/// _isBlock stays true for 0.1 s after each touch, which keeps the sprites red and pauses
		/// the drift back; _blockTime times that window.
		/// </summary>
		private bool _isBlock = false;
		private float _blockTime = 0;
		/// <summary>
		/// Local position that touches push skillObject toward; reaching it counts as a full block.
		/// </summary>
		public Vector3 skillObjectBlockPos = Vector3.zero;
		/// <summary>
		/// Start local position captured by InitValue; both the push and the drift back move along
		/// skillObjectBlockPos - _skillObjectPos.
		/// </summary>
		private Vector3  _skillObjectPos = Vector3.zero;

		/// <summary>
		/// Drives the aura pulse, and only while blocking is enabled.
		/// </summary>
		private float _auraTime = 0;
		/// <summary>
		/// Set only through EnableBlock, which also shows or hides the touch sign.
		/// </summary>
		private bool  _enableBlock = false;

        /// <summary>
        /// Each frame this applies touches, then either holds the red flash or drifts the object
        /// back, then pulses or clears the aura.
        /// </summary>
        internal void Update()
		{
			if(_enableBlock)
			{
				if(touchObject.activeSelf == true)
				{
					for(int i=0;i<GameManager.I.touchInfoList.Count;++i)
					{
						TouchInfo touchInfo = GameManager.I.touchInfoList[i];
						
						// Each touch entry whose collider is touchObject pushes the object by 12%
						// of the start-to-block span. From rest, the 9th touched frame reaches
						// 1.08 and the object is snapped to the block position.
						if(touchInfo.collider.gameObject == touchObject)
						{
							CreateTikEffect(touchInfo.position);
							
							ShowTouchSign(false);
							
							_isBlock = true;
							_blockTime = 0f;
							
							for(int j=0;j<skillObjectSpriteArray.Length;++j)
							{
								skillObjectSpriteArray[j].GetComponent<SpriteRenderer>().color = Color.red;
							}
							
							Vector3 moveDistance = skillObjectBlockPos - _skillObjectPos;
							skillObject.transform.localPosition += moveDistance*0.12f;
							
							if(GetSkillObjectMoveNormalDistance() >= 1f)
							{
								skillObject.transform.localPosition = skillObjectBlockPos;
								// Returning here ends Update for this frame, so the flash timer
								// and aura steps below are skipped once the block completes.
								return;
							}
						}
					}
				}
			}

			if(_isBlock == false)
			{
				// At or past the block position the object stays put, and only the flash timer
				// runs.
				if(GetSkillObjectMoveNormalDistance() >= 1f)
				{
					_blockTime += Time.deltaTime;

					if(_blockTime > 0.1f)
					{
						_isBlock = false;
						_blockTime = 0f;
						
						for(int i=0;i<skillObjectSpriteArray.Length;++i)
						{
							skillObjectSpriteArray[i].GetComponent<SpriteRenderer>().color = Color.white;
						}
					}
				}
				else
				{
					// The object drifts back toward the start at one full span per second; from a
					// normalized distance of 0.5 it takes about 0.5 s with no touches.
					float distance = Vector3.Distance(_skillObjectPos, skillObject.transform.localPosition);
					if(distance > 0)
					{
						Vector3 moveDistance = skillObjectBlockPos - _skillObjectPos;
						
						skillObject.transform.localPosition -= moveDistance * 1f * Time.deltaTime;
						
						Vector3 pos_ = skillObject.transform.localPosition;
						// If this frame's step crossed the start on either axis, the object is
						// clamped to the start. This keeps it from overshooting and makes step 4's
						// exact zero check reachable.
						if( (moveDistance.x > 0 && pos_.x <= _skillObjectPos.x)
						   || (moveDistance.x < 0 && pos_.x >= _skillObjectPos.x)
						   || (moveDistance.y > 0 && pos_.y <= _skillObjectPos.y)
						   || (moveDistance.y < 0 && pos_.y >= _skillObjectPos.y))
						{
							skillObject.transform.localPosition = _skillObjectPos;
						}
					}
				}
			}
			else
			{
				_blockTime += Time.deltaTime;

				if(_blockTime > 0.1f)
				{
					_isBlock = false;
					_blockTime = 0f;
					
					for(int i=0;i<skillObjectSpriteArray.Length;++i)
					{
						skillObjectSpriteArray[i].GetComponent<SpriteRenderer>().color = Color.white;
					}
				}
			}

			if(_enableBlock)
			{
				_auraTime += Time.deltaTime;
				
				// The aura fades in over 0.5 s and out over the next 0.5 s, then is cleared and
				// _auraTime restarts the 1 s cycle.
				float auraProgress = _auraTime / 0.5f;

				for(int i=0;i<skillObjectAuraArray.Length;++i)
				{
					if(auraProgress < 1f)
					{
						skillObjectAuraArray[i].GetComponent<SpriteRenderer>().color
							= Color.Lerp(new Color(1,1,1,0), Color.white, auraProgress);
					}
					else if(auraProgress < 2)
					{
						skillObjectAuraArray[i].GetComponent<SpriteRenderer>().color
							= Color.Lerp(Color.white, new Color(1,1,1,0), auraProgress - 1);
					}
					else
					{
						skillObjectAuraArray[i].GetComponent<SpriteRenderer>().color
							= new Color(1,1,1,0);
						_auraTime = 0;
					}
				}
			}
			else
			{
				// With blocking off, the auras are kept fully transparent.
				for(int i=0;i<skillObjectAuraArray.Length;++i)
				{
					skillObjectAuraArray[i].GetComponent<SpriteRenderer>().color
						= new Color(1,1,1,0);
				}
			}
		}
		
		/// <summary>
		/// Must run before blocking starts: it clears the flash and aura timers, whitens the
		/// sprites and records the current position as the start.
		/// </summary>
		internal void InitValue()
		{
			_isBlock = false;
			_blockTime = 0f;
			_auraTime = 0f;
			
			for(int i=0;i<skillObjectSpriteArray.Length;++i)
			{
				skillObjectSpriteArray[i].GetComponent<SpriteRenderer>().color = Color.white;
			}
			
			_skillObjectPos = skillObject.transform.localPosition;
		}

		internal void EnableBlock(bool enable_block)
		{
			_enableBlock = enable_block;
			ShowTouchSign(_enableBlock);
		}

		/// <summary>
		/// Whitens the sprites and snaps the object back to the start recorded by InitValue.
		/// </summary>
		internal void ResetValue()
		{
			for(int i=0;i<skillObjectSpriteArray.Length;++i)
			{
				skillObjectSpriteArray[i].GetComponent<SpriteRenderer>().color = Color.white;
			}

			skillObject.transform.localPosition = _skillObjectPos;
		}

		/// <summary>
		/// Returns the object's distance from the start as a fraction of the start-to-block
		/// distance. For example, start (0,0), block (100,0) and object at (30,0) give 0.3. A zero
		/// span returns 1, so step 2 then counts as blocked at once.
		/// </summary>
		internal float GetSkillObjectMoveNormalDistance()
		{
			float originDistance = Vector3.Distance(_skillObjectPos, skillObjectBlockPos);
			
			float moveDistance = Vector3.Distance(_skillObjectPos, skillObject.transform.localPosition);
			
			if(originDistance == 0)
				return 1f;
			
			return moveDistance / originDistance;
		}

		/// <summary>
		/// Shows or hides the shared UI touch sign. When shown, the sign is placed at the touch
		/// object's x and y, shifted by the camera position less fixed offsets, and keeps its own
		/// z.
		/// </summary>
		private void ShowTouchSign(bool show_)
		{
			GameUIManager.I.touchSign.SetActive(show_);
			
			if(show_ == true)
			{
				Vector3 pos = GameUIManager.I.touchSign.transform.position;
				Vector3 pos_ = touchObject.transform.position;
				pos.x = pos_.x - (Camera.main.transform.position.x - 640);
				pos_ = touchObject.transform.position;
				pos.y = pos_.y - (Camera.main.transform.position.y - 360);
				
				GameUIManager.I.touchSign.transform.position = pos;
			}
		}
		
		private void CreateTikEffect(Vector3 pos_)
		{
			GameObject effect = EffectManager.I.CreateEffect("Effect-Tik");
			
			effect.transform.parent = GameManager.I.gameRoot.transform;
			
			effect.transform.position = new Vector3(pos_.x, pos_.y, 0);
			
			// Picks one of two hit sounds by comparing Util.GetPercent() with 50.
			if(Util.GetPercent() < 50f)
			{
				SoundManager.I.PlaySound("HitBoss01");
			}
			else
			{
				SoundManager.I.PlaySound("HitBoss02");
			}
		}

		/// <summary>
		/// Shakes the game root and plays a crash effect at effectPoint. When effect_flag is 1, it
		/// also adds a scaled graphic text and ten rubble pieces. It then plays the skill sound if
		/// one is named and returns a new attack object placed at the camera position under the
		/// game root.
		/// </summary>
		public GameObject CreateBossStrokeSkillObject(int effect_flag)
		{
			GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake(new Vector3(10,10,0), 0.5f);
			
			GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-Crash");
			effect.transform.parent = GameManager.I.gameRoot.transform;
			effect.transform.position = effectPoint.transform.position;

			if(effect_flag == 1)
			{
				GameObject effectGraphicText = EffectManager.I.CreateEffect("GraphicText");
				effectGraphicText.transform.parent = GameManager.I.gameRoot.transform;
				effectGraphicText.transform.position = effectPoint.transform.position + new Vector3(0,100,0);
				effectGraphicText.transform.localScale = new Vector3(2,2,1);
				effectGraphicText.GetComponent<Animator>().SetInteger("Index",1);
				effectGraphicText.GetComponent<GraphicText>().SetText(1);

				for(int i=0;i<10;++i)
				{
					GameObject rubble = ObjectManager.I.CreateObject("Object_Rubble");
					
					rubble.transform.parent = GameManager.I.gameRoot.transform;
					rubble.transform.position = effectPoint.transform.position;
					// Before normalizing, x lies in -1..1 and y in 1..1.5, so the rubble is always
					// thrown with positive y, at a force magnitude of 4000 to 6000.
					Vector2 power = new Vector2(Util.RandomMinMax(-100,100)*0.01f, Util.RandomMinMax(100,150)*0.01f);
					
					rubble.GetComponent<Rigidbody2D>().AddForce(power.normalized * Util.RandomMinMax(4000,6000));
				}
			}

			if(skillSoundName.Length >0)
			{
				SoundManager.I.PlaySound(skillSoundName);
			}

			GameObject bossSkillAttackObject = (GameObject)GameObject.Instantiate(bossSkillAttackObjectPrefab);
			
			bossSkillAttackObject.transform.parent = GameManager.I.gameRoot.transform;
			bossSkillAttackObject.transform.position = Camera.main.transform.position;

			return bossSkillAttackObject;
		}
	}
	
	//-------------------------------------------------------
	[System.Serializable]
	public class MagicAttackData
	{
		public int  skillIndex;
		public GameObject magicAttackPrefab;
		public GameObject  magicAttackPoint;
		/// <summary>
		/// When true, Skill parents the spawned attack under magicAttackPoint; otherwise it goes
		/// under the boss's parent.
		/// </summary>
		public bool childMagicAttack;
		public string skillSoundName;
	}
	
	//-------------------------------------------------------
	protected override bool  Update_Attack()
	{
		// A dead boss returns false and skips both the stroke update and the step machine.
		if(isDeath)
		{
			return false;
		}
		
		strokeAttackData.Update();
		
		_attackStepTime += Time.deltaTime;
		
		switch(_attackStep)
		{
		case 0:
			// Step 0 waits out the current skill's cooldown, and starts the attack animation only
			// while the player still has hp.
			if(_attackStepTime >= skillData[_skillIndex].coolDownTime && GameManager.I.userData.hp > 0)
			{
				animator.SetBool("isAttack", true);
				animator.SetInteger("attackIndex", _skillIndex);

				if(_skillIndex == strokeAttackData.skillIndex)
				{
					SetAttackStep(1);
				}
				else
				{
					SetAttackStep(5);
				}
			}
			break;
		case 1:
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			// Step 1 waits until the animator reaches a state tagged AttackReady, then opens the
			// block window; InitValue runs before EnableBlock so the start position is fresh.
			if(state.IsTag("AttackReady"))
			{
				skillBlockLimitTime = skillData[_skillIndex].blockLimitTime;
				skillBlockProgress = 0f;
				
				GameUIManager.I.gameObject.GetComponent<StageUIManager>().gameProgressBar.ShowBossSkill(true);
				
				strokeAttackData.InitValue();
				strokeAttackData.EnableBlock(true);
				
				SetAttackStep(2);
			}
			break;
		case 2:
			// Step 2 publishes the remaining time and progress each frame. A full push leads to
			// step 3; running past blockLimitTime leads to step 4.
			skillBlockLimitTime = skillData[_skillIndex].blockLimitTime - _attackStepTime;
			skillBlockProgress = strokeAttackData.GetSkillObjectMoveNormalDistance();
			
			if(strokeAttackData.GetSkillObjectMoveNormalDistance() >= 1f)
			{
				GameUIManager.I.gameObject.GetComponent<StageUIManager>().gameProgressBar.ShowBossSkill(false);

				skillBlockProgress = 1f;
				
				strokeAttackData.EnableBlock(false);

				SetAttackStep(3);
			}
			else if(_attackStepTime >= skillData[_skillIndex].blockLimitTime)
			{
				GameUIManager.I.gameObject.GetComponent<StageUIManager>().gameProgressBar.ShowBossSkill(false);

				strokeAttackData.EnableBlock(false);
				
				SetAttackStep(4);
			}
			break;
		case 3:	
			// Step 3 (blocked) holds for 1 s, then ends the attack without the hit and moves on to
			// the next skill.
			if(_attackStepTime >= 1f)
			{
				animator.SetBool("isAttack", false);
				strokeAttackData.ResetValue();
				SetNextSkillIndex();
				SetAttackStep(0);
			}
			break;
		case 4:
			// Step 4 (not blocked) waits until the object has drifted exactly back to the start,
			// then fires the attack animation.
			if(strokeAttackData.GetSkillObjectMoveNormalDistance() == 0)
			{
				animator.SetTrigger("attackTrigger");
				strokeAttackData.ResetValue();
				SetAttackStep(5);
			}
			break;
		case 5:
			AnimatorStateInfo state0 = animator.GetCurrentAnimatorStateInfo(0);
			if(state0.IsTag("Attack"))
			{
				// Step 5 ends when the Attack-tagged state is at least 99% played. It runs
				// ResetValue for stroke and non-stroke skills alike, then advances the skill.
				if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99)
				{
					animator.SetBool("isAttack", false);
					strokeAttackData.ResetValue();
					SetNextSkillIndex();
					SetAttackStep(0);
				}
			}
			break;
		}
		
		return true;
	}
	protected override bool  Update_Death()
	{
		base.Update_Death();
		
		// After the base death update, clears isAttack so a boss that dies mid-attack does not
		// keep that flag set.
		if(isDeath && animator.GetBool("isAttack") == true)
		{
			animator.SetBool("isAttack", false);
		}
		
		return true;
	}
	
	//-------------------------------------------------------
	void CreateBossStrokeSkillObject(int effect_flag)
	{
		// Spawning stops once hp is 0 or the game is not in PLAY.
		if(GameManager.I.userData.hp == 0 || GameManager.I.gameState != GameManager.GameState.PLAY)
			return;
		GameObject bossSkillAttackObject = strokeAttackData.CreateBossStrokeSkillObject(effect_flag);

		SkillAttackInfo	skillAttackInfo = bossSkillAttackObject.GetComponent<SkillAttackInfo>();
		// The spawned object's SkillAttackInfo is passed by ref with the current skill index.
		SetSkillAttackInfo(ref skillAttackInfo, _skillIndex);
	}
	public void Skill()
	{
		if(GameManager.I.userData.hp == 0 || GameManager.I.gameState != GameManager.GameState.PLAY)
			return;

		Vector3 createPos;

		// The attack spawns at magicAttackPoint if one is set; otherwise it uses the camera's x
		// and y with z 0.
		if(magicAttackData.magicAttackPoint != null)
		{
			createPos = magicAttackData.magicAttackPoint.transform.position;
		}
		else
		{
			createPos = new Vector3
				(Camera.main.transform.position.x
				 , Camera.main.transform.position.y
				 , 0);
		}

		GameObject magicAttack = (GameObject)GameObject.Instantiate(magicAttackData.magicAttackPrefab
		                                                            ,createPos
		                                                            ,Quaternion.identity);
		if(magicAttackData.childMagicAttack)
		{
			magicAttack.transform.parent = magicAttackData.magicAttackPoint.transform;
		}
		else
		{
			magicAttack.transform.parent  = this.transform.parent;
		}

		SkillAttackInfo	skillAttackInfo = magicAttack.GetComponent<SkillAttackInfo>();
		SetSkillAttackInfo(ref skillAttackInfo, _skillIndex);

		if(magicAttackData.skillSoundName.Length >0)
		{
			SoundManager.I.PlaySound(magicAttackData.skillSoundName);
		}

		// Each cast also turns on the stage background effect.
		GameBGManager.I.gameObject.GetComponent<StageBGManager>().bgEffect.Enable(true);
	}

	void SetNextSkillIndex()
	{
		// Advances to the next skill, wrapping to 0 after index 3 or when the next slot's skillId
		// is 0. For example, skillId {5, 7, 0, 9} cycles 0, 1, 0. The > 3 test comes first, so
		// index 4 is never read.
		_skillIndex = _skillIndex + 1;
		
		if(_skillIndex > 3 || bossData.skillId[_skillIndex] == 0)
		{
			_skillIndex = 0;
		}
	}
}
