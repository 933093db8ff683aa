/*
 * Base behaviour for a boss enemy. Init loads its table row, scales attack, HP and score by level,
 * and caches up to three skills. Each unpaused frame, Update runs the attack, hit-timer,
 * damage-over-time and death steps in that order. OnTriggerStay2D turns hero attacks and skills
 * into HP loss: GetDefSynastryValue scales the damage, SetDotAttack queues damage-over-time
 * entries, and _hitDataList stops a collider from hitting again until its delay runs out. When HP
 * reaches zero, Death pays out score and gold and sets isDeath, after which Update_Death plays a
 * timed chain of explosions before the object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossBase : Monster {
	public GameObject pivot;
	public BossTable.BossData bossData { get; protected set; }
	[HideInInspector]
	public MonsterSkillTable.SkillData[] skillData = new MonsterSkillTable.SkillData[3];
	public Animator animator { get; protected set; }

	protected float _createExplosionEffectTime = 0f;
	protected bool _createLastExplosion = false;
	protected int _skillIndex;
	protected float _attackTime = 0f;
	protected int _attackStep = 0;
	protected float _attackStepTime = 0f;
	public bool isAttack { get; protected set; }
	/// <summary>
	/// Colliders that recently hit the boss, each with a recorded time and a delay after which
	/// Update_Hit drops it; while a collider is listed, OnTriggerStay2D ignores it.
	/// </summary>
	private List<HitData> _hitDataList = new List<HitData>();

	public float skillBlockLimitTime { get; protected set; }
	public float skillBlockProgress { get; protected set; }

	/// <summary>
	/// Marks the object as a boss and clears every action flag; the Animator must sit on the same
	/// GameObject.
	/// </summary>
	protected virtual void Awake() {
		characterType = CharacterType.BOSS;
		animator = GetComponent<Animator>();
		isMove = false;
		isHit = false;
		isDeath = false;
		isAttack = false;
	}

	protected virtual void Start() {
	}
	
	protected virtual void Update() {
		// While paused no timer advances, so hit, dot and death timing all freeze with the game.
		if( GameManager.I.isPause )
			return;

		Update_Attack();
		Update_Hit();
		Update_Dot();
		Update_Death();
	}

	/// <summary>
	/// Does nothing in the base class; subclasses put their attack pattern here.
	/// </summary>
	protected virtual bool Update_Attack() {
		return true;
	}

	protected virtual bool Update_Hit() {
		// isHit lasts 0.2 s after the latest hit, and every new hit resets _hitTime, so
		// back-to-back hits extend it.
		if( isHit ) {
			_hitTime += Time.deltaTime;
			if( _hitTime >= 0.2f ) {
				isHit = false;
				_hitTime = 0f;
			}
		}

		// Drops entries whose recorded time plus delayTime has passed, so that collider can deal
		// damage again; i-- keeps the index on the element that slid into the removed slot.
		for( int i = 0; i < _hitDataList.Count; i++ ) {
			HitData hit_data = _hitDataList[i];
			if( Time.time > hit_data.time + hit_data.delayTime ) {
				_hitDataList.Remove( hit_data );
				i--;
			}
		}

		return true;
	}

	protected virtual bool Update_Dot() {
		for( int i = 0; i < dotAttackInfoList.Count; i++ ) {
			DotAttackInfo dot_attack_info = dotAttackInfoList[i];
			// A true return from the entry's Update means a tick is due. Damage applies only in
			// the PLAY state, so a tick that falls outside play is spent without effect.
			if( dot_attack_info.Update() ) {
				if( GameManager.I.gameState == GameManager.GameState.PLAY ) {
					// Per-tick damage was already divided by the tick count in SetDotAttack. A
					// critical adds critical times the damage, so 10 with critical 0.5 gives 15.
					float attack = Util.RandomMinMax( dot_attack_info.valueMin, dot_attack_info.valueMax );
					bool critical_flag = Util.GetPercent() < dot_attack_info.criticalPercent;
					if( critical_flag )
						attack += attack * dot_attack_info.critical;

					hp -= attack;
					EffectManager.I.CreateHitNumberEffect( gameObject, 0f, (int)attack, critical_flag );
					if( hp <= 0f ) {
						Death();
					}
					else {
						isHit = true;
						_hitTime = 0f;
					}
				}
			}

			// Finished entries lose their particle effect and leave the list; i-- keeps the loop
			// from skipping the next entry.
			if( !dot_attack_info.enable ) {
				Destroy( dot_attack_info.effectObject );
				dotAttackInfoList.Remove( dot_attack_info );
				i--;
			}
		}
		return true;
	}

	protected virtual bool Update_Death() {
		if( isDeath ) {
			_deathTime += Time.deltaTime;
			// For the first 2.5 s after death a small explosion spawns every 0.2 s. After that one
			// large explosion plays, and the object is destroyed 0.2 s later.
			if( _deathTime > 2.5f ) {
				// This branch runs every frame past 2.5 s, so the flag makes the final blast and
				// the Invoke happen only once.
				if( !_createLastExplosion ) {
					_createLastExplosion = true;
					CreateExplosion( 2, pivot.transform.position, 2f );
					SoundManager.I.PlaySound( "BossDelete02" );
					// Invoke calls the parameterless Destroy method below by name, which removes
					// the whole GameObject.
					Invoke( "Destroy", 0.2f );
				}
			}
			else {
				float time = 0.2f;
				_createExplosionEffectTime += Time.deltaTime;
				if( _createExplosionEffectTime >= time ) {
					// Each blast lands at a random offset of up to 150 units each way around the
					// pivot, with a scale of 6 to 10 tenths.
					Vector3 offset = new Vector3( Util.RandomMinMax( -150, 150 ), Util.RandomMinMax( -150, 150 ), 0f );
					Vector3 pos = pivot.transform.position + offset;

					float scale = Util.RandomMinMax( 6, 10 ) * 0.1f;

					CreateExplosion( 1, pos, scale );
					SoundManager.I.PlaySound( "BossDelete01" );

					// Subtracting the interval instead of zeroing it keeps the leftover time, so
					// uneven frames still average one blast per 0.2 s.
					_createExplosionEffectTime -= time;
				}
			}
		}
		return true;
	}

	protected virtual void OnTriggerStay2D( Collider2D collider_ ) {
		if( GameManager.I.isPause )
			return;

		if( isDeath )
			return;

		// Colliders already excluded with Physics2D.IgnoreCollision are skipped, as are those
		// still held in _hitDataList below, so a lingering overlap does not hit on every physics
		// step.
		if( Physics2D.GetIgnoreCollision( rigidbody2D.collider2D, collider_ ) )
			return;

		for( int i = 0; i < _hitDataList.Count; i++ ) {
			if( _hitDataList[i].collider2D.Equals( collider_ ) )
				return;
		}

		if( collider_.gameObject.tag == "HeroAttack" ) {
			AttackInfo attack_info = collider_.gameObject.GetComponent<AttackInfo>();
			// Damage is a random value in the attack's range; a critical adds critical times that
			// value, then the defence fraction is taken off and the result floors at 0. For
			// example, 100 with critical 0.5 gives 150, and a fraction of 0.25 leaves 112.5.
			float attack = Util.RandomMinMax( attack_info.atkMin, attack_info.atkMax );
			bool critical_flag = Util.GetPercent() < attack_info.criticalRate;
			if( critical_flag )
				attack += attack * attack_info.critical;

			float defSynastryValue = GetDefSynastryValue( attack_info );
			attack += -( attack * defSynastryValue );
			if( attack < 0f )
				attack = 0f;

			hp -= attack;
			EffectManager.I.CreateHitEffect( gameObject, attack_info );
			EffectManager.I.CreateHitNumberEffect( gameObject, 1f, (int)attack, critical_flag );
			// Single-use attacks are destroyed on contact. Any other attack is excluded from
			// collision with this boss and also listed for 0.2 s.
			if( attack_info.disposable ) {
				Destroy( collider_.gameObject );
			}
			else {
				Physics2D.IgnoreCollision( rigidbody2D.collider2D, collider_, true );
				_hitDataList.Add( new HitData( collider_, 0.2f ) );
			}

			if( attack_info.hitEffect == HitEffect.KNIFE ) {
				SoundManager.I.PlaySound( "HitSword" );
			}
			else if( attack_info.hitEffect == HitEffect.LAUNCH ) {
				SoundManager.I.PlaySound( "HitBow" );
			}
			else if( attack_info.hitEffect == HitEffect.STRIKE ) {
				SoundManager.I.PlaySound( "HitPunch" );
			}
			else if( attack_info.hitEffect == HitEffect.MAGIC ) {
				SoundManager.I.PlaySound( "HitMagic" );
			}
			else if( attack_info.hitEffect == HitEffect.CANNON ) {
				SoundManager.I.PlaySound( "HitBomb" );
			}

			// Any hit makes the body kinematic, so forces no longer move it.
			rigidbody2D.isKinematic = true;
			if( hp <= 0f ) {
				Death();
			}
			else {
				isHit = true;
				_hitTime = 0f;

				// A normal hit plays the wound sound only when Util.GetPercent() falls under 10.
				if( Util.GetPercent() < 10f )
					SoundManager.I.PlaySound( "BossWound01" );
			}
		}
		else if( collider_.gameObject.tag == "HeroSkill" ) {
			SkillAttackInfo skill_attack_info = collider_.gameObject.GetComponent<SkillAttackInfo>();
			// Only STROKE, DOC and DOM skills deal direct damage here. Every skill still passes to
			// SetDotAttack, which skips skills that have no dot time or no dot sub-type.
			if( skill_attack_info.skillType == SkillType.STROKE || skill_attack_info.skillType == SkillType.DOC || skill_attack_info.skillType == SkillType.DOM ) {
				float attack = Util.RandomMinMax( skill_attack_info.atkMin, skill_attack_info.atkMax );
				bool critical_flag = Util.GetPercent() < skill_attack_info.criticalRate;
				if( critical_flag )
					attack += attack * skill_attack_info.critical;

				float defSynastryValue = GetDefSynastryValue( skill_attack_info );
				attack += -( attack * defSynastryValue );
				if( attack < 0f )
					attack = 0f;

				hp -= attack;
				EffectManager.I.CreateHitEffect( gameObject, skill_attack_info );
				EffectManager.I.CreateHitNumberEffect( gameObject, 1f, (int)attack, critical_flag );
			}
			SetDotAttack( skill_attack_info );

			// disposable이 false이고, 도트 속성일 경우엔 Ignore로 처리하지 않고, 도트 적용되는 동안에만 무시가 되도록 처리함
			if( skill_attack_info.disposable ) {
				Destroy( collider_.gameObject );
			}
			else if( skill_attack_info.skillType == SkillType.DOC ) {
				// The re-hit delay for DOC comes from the second value of the
				// SKILL_ATK_DIVISION_TIME row, the same divisor SetSkillAttackInfo uses to split
				// DOC damage into parts.
				_hitDataList.Add( new HitData( collider_, Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[1].value ) );
			}
			else {
				Physics2D.IgnoreCollision( rigidbody2D.collider2D, collider_, true );
			}

			if( skill_attack_info.skillType == SkillType.STROKE || skill_attack_info.skillType == SkillType.DOM ) {
				if( skill_attack_info.hitEffect == HitEffect.KNIFE ) {
					SoundManager.I.PlaySound( "HitSword" );
				}
				else if( skill_attack_info.hitEffect == HitEffect.LAUNCH ) {
					SoundManager.I.PlaySound( "HitBow" );
				}
				else if( skill_attack_info.hitEffect == HitEffect.STRIKE ) {
					SoundManager.I.PlaySound( "HitPunch" );
				}
				else if( skill_attack_info.hitEffect == HitEffect.MAGIC ) {
					SoundManager.I.PlaySound( "HitMagic" );
				}
				else if( skill_attack_info.hitEffect == HitEffect.CANNON ) {
					SoundManager.I.PlaySound( "HitBomb" );
				}
			}

			rigidbody2D.isKinematic = true;
			if( hp <= 0f ) {
				Death();
			}
			else {
				isHit = true;
				_hitTime = 0f;

				// Unlike a normal attack, every skill hit the boss survives triggers the hit
				// animation and the wound sound.
				animator.SetTrigger( "isHit" );
				SoundManager.I.PlaySound( "BossWound01" );
			}
		}
	}

	/// <summary>
	/// Sets HP to exactly 0 and sets isDeath, which stops further trigger handling and starts the
	/// Update_Death sequence. The BoxCollider2D becomes a trigger, so it no longer blocks bodies.
	/// </summary>
	protected virtual void Death() {
		hp = 0f;
		isDeath = true;
		animator.SetBool( "isDeath", true );
		ClearDotAttackInfoList();
		ClearStunInfoList();
		GetComponent<BoxCollider2D>().isTrigger = true;

		GameManager.I.score.value += point;

		GameUIManager.I.GetComponent<StageUIManager>().gameProgressBar.ShowBossSkill( false );
		GameUIManager.I.touchSign.SetActive( false );
		GameUIManager.I.rubSign.SetActive( false );

		ObjectManager.I.CreateGold( gameObject, transform.position, gold );
		SoundManager.I.PlaySound( "BossDeath01" );

		// Clearing the near-target slot and removing the boss from the monster list keeps
		// GameManager lookups from finding it while it explodes.
		if( GameManager.I.nearMonster == gameObject )
			GameManager.I.nearMonster = null;
		GameManager.I.monsterList.Remove( gameObject );
	}

	protected virtual void Destroy() {
		Destroy( gameObject );
	}

	/// <summary>
	/// index_ selects the explosion animation through the animator's Index parameter; index 1 also
	/// throws 10 debris pieces.
	/// </summary>
	private void CreateExplosion( int index_, Vector3 pos_, float scale_ ) {
		GameObject explosion_object = EffectManager.I.CreateEffect( "Effect_Explosion" );
		explosion_object.transform.parent = transform.parent;
		explosion_object.transform.position = pos_;
		explosion_object.transform.localScale = new Vector3( scale_, scale_, 1f );
		explosion_object.GetComponent<Animator>().SetInteger( "Index", index_ );

		if( index_ == 1 ) {
			int count = 10;
			for( int i = 0; i < count; i++ ) {
				GameObject broken_object = ObjectManager.I.CreateObject( "Object_Explosion_Broken" );
				broken_object.transform.parent = transform.parent;
				broken_object.transform.position = pos_;
				// The direction has x from -1 to just under 1 and y from 1 to just under 1.5
				// before normalising, so every piece flies upward, with a force of 4000 to just
				// under 6000.
				Vector2 force = new Vector2( Random.Range( -100, 100 ) * 0.01f, Random.Range( 100, 150 ) * 0.01f );
				broken_object.rigidbody2D.AddForce( force.normalized * Random.Range( 4000, 6000 ) );
			}
		}
	}

	/// <summary>
	/// Adds up to three percentages from bossData.defSynastry and converts the sum to a fraction:
	/// one for the hero type (entries 0-4), one for the main attack type (5-6) and one for the
	/// sub-type (7-20). For example, 10 + 20 - 5 = 25 gives 0.25. Unlisted types add nothing. The
	/// caller subtracts attack times this value, so a negative sum raises damage. characterId must
	/// be a key in heroTable.
	/// </summary>
	protected float GetDefSynastryValue( AttackInfo attack_info ) {
		float value = 0f;
		HeroTable.HeroData hero_data = Main.I.heroTable.dic[attack_info.characterId];
		switch( hero_data.heroType ) {
			case HeroType.FLIGHT:
				value += bossData.defSynastry[0];
				break;
			case HeroType.MACHINE:
				value += bossData.defSynastry[1];
				break;
			case HeroType.SUMMONER:
				value += bossData.defSynastry[2];
				break;
			case HeroType.WILD_BEAST:
				value += bossData.defSynastry[3];
				break;
			case HeroType.TRAINER:
				value += bossData.defSynastry[4];
				break;
		}
		switch( attack_info.atkMainType ) {
			case AttackMainType.PHYSICAL:
				value += bossData.defSynastry[5];
				break;
			case AttackMainType.MAGIC:
				value += bossData.defSynastry[6];
				break;
		}
		switch( attack_info.atkSubType ) {
			case AttackSubType.SWORD:
				value += bossData.defSynastry[7];
				break;
			case AttackSubType.AXE:
				value += bossData.defSynastry[8];
				break;
			case AttackSubType.MACE:
				value += bossData.defSynastry[9];
				break;
			case AttackSubType.BOW:
				value += bossData.defSynastry[10];
				break;
			case AttackSubType.FIREARM:
				value += bossData.defSynastry[11];
				break;
			case AttackSubType.FIGHT:
				value += bossData.defSynastry[12];
				break;
			case AttackSubType.SPEAR:
				value += bossData.defSynastry[13];
				break;
			case AttackSubType.ENERGY:
				value += bossData.defSynastry[14];
				break;
			case AttackSubType.FIRE:
				value += bossData.defSynastry[15];
				break;
			case AttackSubType.ICE:
				value += bossData.defSynastry[16];
				break;
			case AttackSubType.LIGHTNING:
				value += bossData.defSynastry[17];
				break;
			case AttackSubType.POISON:
				value += bossData.defSynastry[18];
				break;
			case AttackSubType.BLEEDING:
				value += bossData.defSynastry[19];
				break;
			case AttackSubType.SUMMON:
				value += bossData.defSynastry[20];
				break;
		}
		value *= 0.01f;
		return value;
	}
	
	/// <summary>
	/// Must run before the boss fights, because bossData and skillData are set only here; id must
	/// already hold a bossTable key. upValue is a per-level percentage: level 3 with upValue 10
	/// gives 0.2, so 1000 HP becomes 1200, and 7 points become 7 + (int)(1.4 + 0.5) = 8, rounded
	/// half up.
	/// </summary>
	public virtual void Init( int level_, MonsterType monster_type ) {
		level = level_;
		monsterType = monster_type;

		bossData = Main.I.bossTable.dic[id];
		for( int i = 0; i < 3; i++ ) {
			if( bossData.skillId[i] == 0 )
				continue;
			skillData[i] = Main.I.monsterSkillTable.dic[bossData.skillId[i]];
		}

		float upValue = ( level - 1 ) * bossData.upValue * 0.01f;
		atkMin = bossData.atkMin + bossData.atkMin * upValue;
		atkMax = bossData.atkMax + bossData.atkMax * upValue;
		criticalRate = 0f;
		critical = 1f;
		maxHp = bossData.hp + bossData.hp * upValue;
		hp = maxHp;
		speed = 0f;
		point = bossData.point + (int)( bossData.point * upValue + 0.5f );
		gold = 0;
	}

	public override void SetDotAttack( SkillAttackInfo skill_attack_info ) {
		// Adds a damage-over-time entry only for a skill with a dot time and a BLEEDING, FIRE,
		// ICE, POISON or LIGHTNING sub-type, and not when IsSameDot reports the same source
		// character and type.
		if( skill_attack_info.dotTime == 0f )
			return;

		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();

		DotAttackInfo.Type dot_type;
		if( skill_attack_info.atkSubType == AttackSubType.BLEEDING ) {
			dot_type = DotAttackInfo.Type.BLEEDING;
		}
		else if( skill_attack_info.atkSubType == AttackSubType.FIRE ) {
			dot_type = DotAttackInfo.Type.FIRE;
		}
		else if( skill_attack_info.atkSubType == AttackSubType.ICE ) {
			dot_type = DotAttackInfo.Type.ICE;
		}
		else if( skill_attack_info.atkSubType == AttackSubType.POISON ) {
			dot_type = DotAttackInfo.Type.POISON;
		}
		else if( skill_attack_info.atkSubType == AttackSubType.LIGHTNING ) {
			dot_type = DotAttackInfo.Type.LIGHTNING;
		}
		else
			dot_type = DotAttackInfo.Type.NONE;

		if( dot_type == DotAttackInfo.Type.NONE )
			return;

		if( IsSameDot( skill_attack_info.characterType, skill_attack_info.characterId, dot_type ) )
			return;

		DotAttackInfo dot_attack_info = new DotAttackInfo();
		dot_attack_info.characterType = skill_attack_info.characterType;
		dot_attack_info.characterId = skill_attack_info.characterId;
		if( skill_attack_info.atkSubType == AttackSubType.BLEEDING ) {
			dot_attack_info.effectObject = EffectManager.I.CreateParticle( "ParticleEffect_Dot(Boss)-Bleeding" );
		}
		else if( skill_attack_info.atkSubType == AttackSubType.FIRE ) {
			dot_attack_info.effectObject = EffectManager.I.CreateParticle( "ParticleEffect_Dot(Boss)-Fire" );
		}
		else if( skill_attack_info.atkSubType == AttackSubType.ICE ) {
			dot_attack_info.effectObject = EffectManager.I.CreateParticle( "ParticleEffect_Dot(Boss)-Ice" );
		}
		else if( skill_attack_info.atkSubType == AttackSubType.POISON ) {
			dot_attack_info.effectObject = EffectManager.I.CreateParticle( "ParticleEffect_Dot(Boss)-Poision" );
		}
		else if( skill_attack_info.atkSubType == AttackSubType.LIGHTNING ) {
			dot_attack_info.effectObject = EffectManager.I.CreateParticle( "ParticleEffect_Dot(Boss)-Lightning" );
		}
		// The effect is parented to pivot so it follows the boss. Bleeding shows at the top edge
		// of the box collider; the other types show at its bottom edge.
		dot_attack_info.effectObject.transform.parent = pivot.transform;
		dot_attack_info.effectObject.transform.localScale = Vector3.one;
		dot_attack_info.effectObject.transform.GetComponent<ParticleSystem>().startSize = Util.RandomMinMax( 96, 128 );
		if( dot_type == DotAttackInfo.Type.BLEEDING ) {
			dot_attack_info.effectObject.transform.position = transform.position + new Vector3( 0f, collider.center.y + collider.size.y * 0.5f );
		}
		else {
			dot_attack_info.effectObject.transform.position = transform.position + new Vector3( 0f, collider.center.y - collider.size.y * 0.5f );
		}
		dot_attack_info.type = dot_type;
		dot_attack_info.durationTime = skill_attack_info.dotTime;
		// Total dot damage is split over the ticks. dotTime 3 with a divisor of 0.5 gives 6 ticks,
		// so a dotAtkMin of 60 becomes 10 per tick; a dotTime below the divisor still gives one
		// tick.
		int interval_count = (int)Mathf.Max( 1f, skill_attack_info.dotTime / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[0].value );
		dot_attack_info.valueMin = skill_attack_info.dotAtkMin / interval_count;
		dot_attack_info.valueMax = skill_attack_info.dotAtkMax / interval_count;
		dot_attack_info.critical = skill_attack_info.critical;
		dot_attack_info.criticalPercent = skill_attack_info.criticalRate;

		dotAttackInfoList.Add( dot_attack_info );
	}

	/// <summary>
	/// Fills an attack object for slot skill_index. Its damage is the boss's level-scaled attack
	/// plus the skill value, and its dot range is the attack plus the dot value. DOC damage is
	/// divided by skillCount over the second SKILL_ATK_DIVISION_TIME value, and DOM damage by
	/// skillCount itself. For example, atkMin 100, skill value 50, skillCount 2 and divisor 0.5
	/// give 4 parts of 37.5. The tag BossSkill marks the object, and both critical fields are
	/// zeroed.
	/// </summary>
	protected void SetSkillAttackInfo( ref SkillAttackInfo skill_attack_info, int skill_index ) {
		float value = GetSkillValue( skill_index );
		float attack_min = atkMin + value;
		float attack_max = atkMax + value;
		float dot_value = GetDotValue( skill_index );
		float dot_attack_min = atkMin + dot_value;
		float dot_attack_max = atkMax + dot_value;
		skill_attack_info.gameObject.tag = "BossSkill";
		skill_attack_info.characterType = characterType;
		skill_attack_info.characterId = bossData.id;
		skill_attack_info.atkMainType = skillData[skill_index].atkMainType;
		skill_attack_info.atkSubType = skillData[skill_index].atkSubType;
		skill_attack_info.atkMin = attack_min;
		skill_attack_info.atkMax = attack_max;
		if( skillData[skill_index].skillType == SkillType.DOC ) {
			int interval_count = (int)Mathf.Max( 1f, skillData[skill_index].skillCount / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[1].value );
			skill_attack_info.atkMin = skill_attack_info.atkMin / interval_count;
			skill_attack_info.atkMax = skill_attack_info.atkMax / interval_count;
		}
		else if( skillData[skill_index].skillType == SkillType.DOM ) {
			skill_attack_info.atkMin = skill_attack_info.atkMin / skillData[skill_index].skillCount;
			skill_attack_info.atkMax = skill_attack_info.atkMax / skillData[skill_index].skillCount;
		}
		skill_attack_info.critical = 0f;
		skill_attack_info.criticalRate = 0f;
		skill_attack_info.characterId = id;
		skill_attack_info.skillType = skillData[skill_index].skillType;
		skill_attack_info.skillLevel = level;
		skill_attack_info.dotTime = skillData[skill_index].dotTime;
		skill_attack_info.dotAtkMin = dot_attack_min;
		skill_attack_info.dotAtkMax = dot_attack_max;
		skill_attack_info.stunTime = skillData[skill_index].stunTime;
		skill_attack_info.stunRate = skillData[skill_index].stunRate;
		skill_attack_info.knockbackType = skillData[skill_index].knockbackType;
		skill_attack_info.height = skillData[skill_index].height;
	}

	protected float GetSkillValue( int skill_index ) {
		// skillValue grows by skillUpValue percent of itself for each level above 1: 40 with 25 at
		// level 4 gives 40 + 3 * 10 = 70.
		return skillData[skill_index].skillValue +( level - 1 ) * ( skillData[skill_index].skillValue * ( skillData[skill_index].skillUpValue * 0.01f ) );
	}

	private float GetDotValue( int skill_index ) {
		// Uses the same level scaling as GetSkillValue, applied to dotValue and dotUpValue.
		return skillData[skill_index].dotValue +( level - 1 ) * ( skillData[skill_index].dotValue * ( skillData[skill_index].dotUpValue * 0.01f ) );
	}

	/// <summary>
	/// Starts a new attack step with its timer reset, for subclass patterns tracked by _attackStep
	/// and _attackStepTime.
	/// </summary>
	protected void SetAttackStep( int step_ ) {
		_attackStep = step_;
		_attackStepTime = 0f;
	}

	/// <summary>
	/// Shakes the whole game root with a 10, 10 amplitude vector for shake_time.
	/// </summary>
	protected void ShakeCamera( float shake_time ) {
		GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake( new Vector3( 10f, 10f, 0f ), shake_time );
	}
}
