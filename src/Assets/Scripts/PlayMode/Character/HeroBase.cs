/*
 * Runs one hero's battle behaviour. Update ticks the stun, skill, hit, dot, buff and attack timers
 * in that order, and FixedUpdate moves the hero by flying, run, retreat and walk steps. The
 * collision and trigger callbacks turn enemy contact and attack objects into damage against the
 * team hp pools in GameManager.I.userData or opponentData, and add dealt damage to the attacker's
 * atkPoint. Start reads heroData through SetFlyValue and SetTargetAttackRange, so Init must have
 * filled it first. The flags isMove, isAttack, isSkill, isHit, isWin, isLose, isRun and isBack
 * gate almost every step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Uses characterType, id, stunInfoList, buffInfoList and dotAttackInfoList from Character; this
/// class adds and removes the entries in those lists every frame.
/// </summary>
public class HeroBase : Character {
	/**********************

				변수

	***********************/


	 // 이미지 흔들리는 기준점
	public GameObject pivot;

	 // 이미지 오브젝트
	public GameObject character;

	 // 공격 시 이펙트 변경 위치
	public GameObject attackPoint;

	 // 공격 사운드 이름
	public string attackSoundName;

	 // 스킬 사운드 이름
	public string skillSoundName;

	/// <summary>
	/// Running total of damage this hero has dealt. Other heroes' damage handlers add to it through
	/// heroList.dic[characterId].atkPoint whenever the attacker belongs to the opposite team.
	/// </summary>
	[HideInInspector]public float atkPoint; // 공격력

	/// <summary>
	/// Not read or written by any of the methods here.
	/// </summary>
	protected float _moveTime;
	/// <summary>
	/// Has two jobs. While isAttack is false it counts idle time toward attackDelayTime; while
	/// isAttack is true it counts time since the attack started, for the animation check in
	/// Update_Attack.
	/// </summary>
	protected float _attackTime;
	/// <summary>
	/// Seconds since the current skill started. Update_Skill only asks the animator whether the
	/// skill has ended once this reaches 0.2.
	/// </summary>
	protected float _skillTime;

	/// <summary>
	/// Seconds since isHit was last set. Update_Hit clears isHit once this reaches 0.2.
	/// </summary>
	protected float _hitTime;

	protected float _winTime;
	protected float _loseTime;

	/// <summary>
	/// Reset by Run; nothing here reads it.
	/// </summary>
	protected float _runTime;

	/// <summary>
	/// Seconds that the nearest target has stayed behind this hero. FixedUpdate_Back calls Back
	/// once it reaches 0.1, and it is reset whenever the target is in front again or a retreat
	/// ends.
	/// </summary>
	protected float _backTime;

	/// <summary>
	/// Only slot 0 exists. Init fills it and GetMaxCoolDownTime reads skillData[0] directly, so any
	/// index passed to the skill helpers must be 0.
	/// </summary>
	[HideInInspector]public int[]			skillLevel = new int[1];		// 스킬 레벨들
	[HideInInspector]public HeroSkillTable.SkillData[]	skillData = new HeroSkillTable.SkillData[1];	// 스킬 정보들

	/// <summary>
	/// Colliders that recently touched this hero, each with its own expiry time. Both collision
	/// callbacks check it to skip repeat damage from the same collider, and Update_Hit drops
	/// expired entries.
	/// </summary>
	protected List<HitData> _hitDataList = new List<HitData>();


	/**********************

			프로퍼티

	***********************/
	public int 						star 										{ get; protected set; }	// 성급
	public int						level										{ get; protected set; }	// 레벨
	public int						exp											{ get; protected set; }	// 경험치
	public HeroTable.HeroData		heroData									{ get; protected set; }	// 히어로 정보
	public float					heroHp										{ get; protected set; }	// 히어로 HP
	public float					atkMin										{ get; protected set; }	// 공격력 Min
	public float					atkMax										{ get; protected set; }	// 공격력 Max
	public float					atkSpeed									{ get; protected set; }	// 공격 속도
	public float					heal										{ get; protected set; }	// 힐
	public float					critical									{ get; protected set; }	// 크리티컬
	public float					criticalRate								{ get; protected set; }	// 크리티컬 확률
	public float					bleedingResistance							{ get; protected set; }	// 출혈 내성
	public float					iceResistance								{ get; protected set; }	// 빙결 내성
	public float					fireResistance								{ get; protected set; }	// 화상 내성
	public float					poisonResistance							{ get; protected set; }	// 중독 내성
	public float					lightningResistance							{ get; protected set; }	// 감전 내성
	public float					damageResistance							{ get; protected set; }	// 피해 내성
	public float					stunResistance								{ get; protected set; }	// 기절 확율 내성
	public float					skillUpEquipRate							{ get; protected set; }	// 스킬 효과 강화 룬 수치
	public float					skillCoolEquipRate							{ get; protected set; }	// 스킬 시간 강화 룬 수치
	public float					stunRateEquipRate							{ get; protected set; }	// 기절 확율 강화 룬 수치

	public Animator					animator									{ get; protected set; }	// 에니메이터
	/// <summary>
	/// Facing set in Start: x is -1 for opponents and +1 for user heroes, and y is 0.
	/// </summary>
	public Vector2					originalDir									{ get; protected set; }	// 방향 초기화 값
	/// <summary>
	/// The x sign is the facing and walking direction, and Run and Back flip it. For flyers, y is
	/// the sign of the vertical bob, which starts at 0 from originalDir.
	/// </summary>
	public Vector2					direction									{ get; protected set; }	// 방향
	/// <summary>
	/// Formation slot. SetTargetDistanceToLeader spaces followers 120 units apart per slot.
	/// </summary>
	public int						position									{ get; protected set; }	// 위치
	public float					flyHeight									{ get; protected set; }	// 나는 히어로 높이
	public float					flyAmplitude								{ get; protected set; }	// 나는 히어로 진폭

	/// <summary>
	/// Signed offset behind the leader that this follower tries to keep. Its sign is always
	/// opposite to direction.x.
	/// </summary>
	public float					targetDistanceToLeader						{ get; protected set; }	// 리더 유닛과 거리
	/// <summary>
	/// Randomly rolled stopping gap, between half and all of heroData.atkRange, signed opposite to
	/// direction.x. Rerolled when the hero settles in range and when it retreats.
	/// </summary>
	public float					targetAttackRange							{ get; protected set; }	// 공격 거리

	/// <summary>
	/// Seconds between basic attacks, derived from atkSpeed in Init. It is 0 when atkSpeed is 0, so
	/// such a hero attacks as soon as its animation ends.
	/// </summary>
	public float					attackDelayTime								{ get; protected set; }	// 공격 간격
	/// <summary>
	/// Remaining cooldown in seconds. It counts down only in the PLAY state and is clamped to
	/// exactly 0, because IsEnableAutoSkill tests for equality with 0.
	/// </summary>
	public float					skillCoolDownTime							{ get; protected set; }	// 스킬 쿨다운 시간
	public bool						isMove										{ get; protected set; }	// 이동하는 상태 체크
	public bool						isAttack									{ get; protected set; }	// 공격하는 상태 체크
	public bool						isSkill										{ get; protected set; }	// 스킬하는 상태 체크
	public bool						isHit										{ get; protected set; }	// 몬스터에게 맞는 상태 체크
	public bool						isWin										{ get; protected set; }	// 승리 상태 체크
	public bool						isLose										{ get; protected set; }	// 패배 상태 체크
	public bool						isRun										{ get; protected set; }	// 튕겨나가는 상태 체크
	public bool						isBack										{ get; protected set; }	// 후진하는 상태 체크
	/// <summary>
	/// External switch set through EnableAttack. When false, Update_Attack, Skill and
	/// IsEnableAutoSkill all refuse to act.
	/// </summary>
	public bool						enableAttack								{ get; protected set; }	// 공격 가능하게 하는지 


	/**********************

				함수

	***********************/

	 // 초기화
	void Start()
	{
		// The animator is cached once here. Later code reads its layer 0 state names "Attack" and
		// "Skill" and sets the isWalk, isWin, isLose, isHit, isAttack and isSkill parameters.
		animator = GetComponent<Animator>();

		// Opponents start facing -x and every other type faces +x, so the two teams walk toward
		// each other.
		if(characterType == CharacterType.OPPONENT)
		{
			originalDir = new Vector2(-1f, 0f);
		}
		else
		{
			originalDir = new Vector2(1f, 0f);
		}

		// direction must be set before the two spacing rolls below, because both multiply by
		// -direction.x.
		direction = originalDir;

		SetFlyValue();

		// Rolls a random follower gap. Through SetSortingOrder this also assigns an initial sprite
		// order.
		SetTargetDistanceToLeader();
		SetTargetAttackRange();

		isMove = false;
		isAttack = false;
		isSkill = false;
		isHit = false;
		isWin = false;
		isLose = false;
		isRun = false;
		isBack = false;
		// All state flags start cleared and attacking is enabled; EnableAttack can turn attacking
		// off later.
		enableAttack = true;
	}

	 // 매 프레임마다 호출
	protected virtual void Update()
	{
		// While paused nothing runs, so no timer gets Time.deltaTime added and all effects freeze
		// in place.
		if(GameManager.I.isPause)
		{
			return;
		}

		// Stun runs first so that expired stuns are already removed when the skill and attack
		// checks call IsStun later in the same frame.
		Update_Stun();

		Update_Skill();

		Update_Hit();

		Update_Dot();

		Update_Buff();

		// Attack runs last, so a skill that Update_Skill started this frame has already set
		// isSkill and blocks a basic attack on the same frame.
		Update_Attack();
	}

	 // 기본 공격 업데이트
	protected virtual bool Update_Attack()
	{
		// Attack phase: wait until the attack animation is finished. Idle phase: count the delay
		// and fire when a target is in range.
		if(isAttack)
		{
			_attackTime += Time.deltaTime;
			// The 0.5 s minimum means the state check only runs after the trigger set in Attack
			// has had time to move the animator into "Attack". Without it, isAttack could clear
			// before the animation even started.
			if(_attackTime >= 0.5f)
			{
				if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
				{
					isAttack = false;
					// Zeroing here starts the idle delay count fresh. For example, with
					// attackDelayTime 0.8 the next Attack can fire no sooner than 0.8 s after the
					// animation leaves "Attack".
					_attackTime = 0;
				}
			}
		}
		else
		{
			// 활성화 여부 체크
			if(!enableAttack)
			{
				return false;
			}

			if(isWin)
			{
				return false;
			}

			if(isLose)
			{
				return false;
			}

			if(isRun)
			{
				return false;
			}

			if(isBack)
			{
				return false;
			}		

			if(isSkill)
			{
				return false;
			}

			if(IsStun())
			{
				return false;
			}

			// Reads the team's shared hp pool. For any characterType other than USER or OPPONENT,
			// hp stays 0 and the hero never attacks.
			var hp = 0f;
			if(characterType == CharacterType.USER)
			{
				hp = GameManager.I.userData.hp;
			}
			else if(characterType == CharacterType.OPPONENT)
			{
				hp = GameManager.I.opponentData.hp;
			}

			if(hp > 0)
			{
				// The timer keeps growing while no target is in range. A hero that has waited out
				// its delay therefore attacks on the first frame a target comes in range.
				_attackTime += Time.deltaTime;
				if(_attackTime >= attackDelayTime)
				{
					if(IsInAttackRange())
					{
						// Attack sets isAttack and zeroes _attackTime, which switches this method
						// to its animation-wait phase.
						Attack();
					}
				}
			}
		}

		return true;
	}

	 // 스킬 업데이트
	protected virtual bool Update_Skill()
	{
		if(isSkill)
		{
			_skillTime += Time.deltaTime;
			// The 0.2 s minimum lets the "isSkill" trigger reach the animator before the method
			// checks that the "Skill" state has ended.
			if(_skillTime >= 0.2f)
			{
				if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Skill"))
				{
					// EndSkill undoes the kinematic and trigger settings that Skill applied.
					EndSkill();
				}
			}
		}
		else
		{
			// 자동 스킬 체크
			if(IsEnableAutoSkill())
			{
				Skill();
			}
		}

		// 스킬 쿨다운 체크
		if(skillCoolDownTime > 0)
		{
			// The cooldown keeps counting during the skill animation, but only while the game is
			// in the PLAY state.
			if(GameManager.I.gameState == GameManager.GameState.PLAY)
			{
				skillCoolDownTime -= Time.deltaTime;
				if(skillCoolDownTime < 0)
				{
					// Clamping to 0 matters because the auto-skill check compares with 0 exactly.
					// A small negative remainder would otherwise block auto-cast forever.
					skillCoolDownTime = 0;
				}
			}
		}

		return true;
	}

	 // Hit 업데이트
	protected virtual bool Update_Hit()
	{
		// 맞는 상태 종료
		if(isHit)
		{
			_hitTime += Time.deltaTime;
			// isHit lasts 0.2 s. While it is set, HitHero plays no clash sound.
			if(_hitTime >= 0.2f)
			{
				isHit = false;
				_hitTime = 0;
			}
		}

		// 히트 데이터
		for(int i = 0; i < _hitDataList.Count; i++)
		{
			HitData hit_data = _hitDataList[i];

			// An entry expires delayTime seconds after its recorded time. For example, an entry
			// made at 10.0 with a 0.2 delay is dropped on the first frame after 10.2.
			if(Time.time > (hit_data.time + hit_data.delayTime))
			{
				_hitDataList.Remove(hit_data);
				// Stepping back after Remove keeps the element that shifted into slot i from being
				// skipped.
				i--;
			}
		}

		return true;
	}

	 // 기절 업데이트
	protected virtual bool Update_Stun()
	{
		// 기절 체크
		for(int i = 0; i < stunInfoList.Count; i++)
		{
			StunInfo stun_info = stunInfoList[i];

			// Each stun advances its own timer. When it reports enable false, its effect is
			// destroyed and the entry is removed, which ends IsStun for that stun.
			stun_info.Update();

			// 기절 종료 시
			if(stun_info.enable == false)
			{
				// 이펙트 삭제
				Object.Destroy(stun_info.effectObject);

				// 리스트 삭제
				stunInfoList.Remove(stun_info);
				i--;
			}
		}

		return true;
	}

	 // 버프 업데이트
	protected virtual bool Update_Buff()
	{
		// 버프 체크
		for(int i = 0; i < buffInfoList.Count; i++)
		{
			BuffInfo buff_info = buffInfoList[i];

			// Same expiry pattern as the stuns. Removing a buff immediately stops GetBuffValue
			// from counting it.
			buff_info.Update();

			// 버프 종료 시
			if(buff_info.enable == false)
			{
				// 이펙트 삭제
				Object.Destroy(buff_info.effectObject);

				// 리스트 삭제
				buffInfoList.Remove(buff_info);
				i--;
			}
		}

		return true;
	}

	 // 도트 업데이트
	protected virtual bool Update_Dot()
	{
		// 도트 체크
		for(int i = 0; i < dotAttackInfoList.Count; i++)
		{
			DotAttackInfo dot_attack_info = dotAttackInfoList[i];
			// Update returns true on the frames where a tick is due. Outside the PLAY state the
			// tick passes without damage, but the dot still runs down.
			if(dot_attack_info.Update() == true)
			{
				// 틱마다 데미지 처리
				if(GameManager.I.gameState == GameManager.GameState.PLAY)
				{
					// 공격력 계산
					float atk_min = Util.RandomMinMax(dot_attack_info.valueMin, dot_attack_info.valueMax);	// 공격력 범위 내에서 임의의 값 구하기

					// 크리티컬 계산
					bool is_critical = Util.GetPercent() < dot_attack_info.criticalPercent;			// 크리티컬 확율 체크
					if(is_critical)
					{
						// Worked example: with a rolled 100 and critical 0.5, a crit makes it 150.
						atk_min += atk_min * (dot_attack_info.critical);			// 크리티컬 확율 당첨 시 공격력 증가
					}

					// 상성 계산
					float atk_synastry_damage = atk_min * GetAtkSynastryValue(dot_attack_info.characterId);	// 상성 값 구하기
					float buff_damage = atk_min * GetBuffValue(BuffInfo.Type.DEF_UP);					// 쉴드 버프 값 구하기
					float resistance = atk_min * GetResistanceValue(dot_attack_info.type);			// 데미지 계산
					// Continuing the example: synastry 0.2 adds 30, DEF_UP buffs totalling 0.1
					// subtract 15, and resistance 0.25 subtracts 37.5, giving 127.5. All three
					// terms are fractions of the post-crit value.
					atk_min += atk_synastry_damage - buff_damage - resistance;					// 상성으로 데미지 적용

					// Resistances and buffs can add up to more than the damage, so the result is
					// floored at 0 and never heals.
					if(atk_min < 0)
					{
						atk_min = 0;
					}

					// 데미지 처리
					if(characterType == CharacterType.USER)
					{
						// 체력 감소
						GameManager.I.userData.hp -= atk_min;
						// The team pool is clamped at 0, so repeated ticks never push it negative.
						if(GameManager.I.userData.hp <= 0)
						{
							GameManager.I.userData.hp = 0;
						}

						// 공격력 적용
						if(dot_attack_info.characterType == CharacterType.OPPONENT)
						{
							// Credits the damage to the attacking opponent hero. Its characterId
							// must be a key in the opponent heroList dictionary.
							GameManager.I.opponentData.heroList.dic[dot_attack_info.characterId].atkPoint += atk_min;
						}
					}
					else if(characterType == CharacterType.OPPONENT)
					{
						// 체력 감소
						GameManager.I.opponentData.hp -= atk_min;
						if(GameManager.I.opponentData.hp <= 0)
						{
							GameManager.I.opponentData.hp = 0;
						}

						// 공격력 적용
						if(dot_attack_info.characterType == CharacterType.USER)
						{
							GameManager.I.userData.heroList.dic[dot_attack_info.characterId].atkPoint += atk_min;
						}
					}

					// 히트 넘버 생성
					EffectManager.I.CreateHitNumberEffect(gameObject, 0, (int)atk_min, is_critical);
				}
			}

			// 도트 종료 시
			if(dot_attack_info.enable == false)
			{
				// 이펙트 삭제
				Object.Destroy(dot_attack_info.effectObject);

				dotAttackInfoList.Remove(dot_attack_info);
				i--;
			}
		}

		return true;
	}

	 // 물리 연산
	protected virtual void FixedUpdate()
	{
		if(GameManager.I.isPause)
		{
			return;
		}

		// Fly runs first because it resets gravityScale every physics step. The later steps then
		// move the hero horizontally on top of that.
		FixedUpdate_Fly();

		FixedUpdate_Run();

		FixedUpdate_Back();

		FixedUpdate_Move();

		// 바닥 밑으로 안 들어가게 한다.
        Vector3 pos = transform.position;
        // If the hero's pivot drops below groundYPos, it is snapped so its collider sits on the
        // ground. For example, with ground 100 and a collider 80 tall, y becomes 140.
        if(pos.y < GameBGManager.I.groundYPos)
        {
			transform.position = new Vector3(transform.position.x, GameBGManager.I.groundYPos + collider2D.bounds.size.y / 2, transform.position.z);
        }
	}

	 // 나는 타입 물리 연산
	protected virtual bool FixedUpdate_Fly()
	{
		// Gravity is set to 300 every step, so grounded heroes and stunned flyers fall. Only a
		// flyer that is not stunned gets gravity 0 below.
		rigidbody2D.gravityScale = 300;

		if(heroData.high == 0)
		{
			return false;
		}

		if(IsStun())
		{
			return false;
		}

		rigidbody2D.gravityScale = 0;

		Vector3 tmp = transform.localPosition;
		Vector3 dir = direction;

		// A flyer bobs 0.5 units per step along direction.y and reverses at the band edges. For
		// example, high 1 on ground 0 gives a band from 65 to 95.
		tmp.y = tmp.y + (dir.y * 0.5f);
		
		if(dir.y > 0)
		{
			if(tmp.y >= (GameBGManager.I.groundYPos + flyHeight + flyAmplitude/2))
			{
				dir.y = -1;
			}
		}
		else
		{
			// A y of 0, as from originalDir, is handled like downward, so a flyer at or below the
			// lower edge is set rising.
			if(tmp.y <= (GameBGManager.I.groundYPos + flyHeight - flyAmplitude/2))
			{
				dir.y = 1;
			}
		}

		transform.localPosition = tmp;
		direction = dir;

		return true;
	}

	 // 이동 물리 연산
	protected virtual bool FixedUpdate_Move()
	{
		// No walking during a skill, win, lose, run, retreat or stun. Those states either drive
		// their own movement or stand still.
		if(isSkill)
		{
			return false;
		}
		
		if(isWin)
		{
			return false;
		}

		if(isLose)
		{
			return false;
		}

		if(isRun)
		{
			return false;
		}

		if(isBack)
		{
			return false;
		}

		if(IsStun())
		{
			return false;
		}

		// Base speed is 8 units per physics step.
		float speed = 8.0f;	// 기본 속도

		// A WARDEN always walks at full speed and skips the range and leader spacing below.
		if(heroData.classType != ClassType.WARDEN)
		{
			if(isAttack)
			{
				// Ranged and magic heroes stop while attacking; melee heroes keep walking during
				// the attack animation.
				if(heroData.classType == ClassType.RANGE || heroData.classType == ClassType.MAGIC)
				{
					speed = 0f;
				}
			}
			else
			{
				// IsInAttackRange only returns true when GetNearTarget is non-null, so near_target
				// is valid here.
				if(IsInAttackRange())
				{
					GameObject near_target = GetNearTarget();

					BoxCollider2D my_box = GetComponent<BoxCollider2D>();
					BoxCollider2D nt_box = near_target.GetComponent<BoxCollider2D>();

					// The gap is measured from this hero's front edge to the target's near edge,
					// using each box's center offset and half width along the facing.
					float my_forward_pos = transform.position.x + my_box.center.x + my_box.size.x * 0.5f * direction.x;
					float nt_backward_pos = near_target.transform.position.x + nt_box.center.x + nt_box.size.x * 0.5f * -direction.x;
					
					float distance = my_forward_pos - nt_backward_pos;
					// Example facing right with rolled range 120 (targetAttackRange -120): a front
					// edge at 100 and target edge at 200 give 20, so the hero backs off at 4. A
					// target edge at 250 gives -30, so it creeps forward at 4. Within ±10 it
					// stops.
					float to_my_distance = (distance - targetAttackRange) * direction.x;
					float half_distance = 10f;

					if(to_my_distance > half_distance)
					{
						speed *= -0.5f;
					}
					else if(to_my_distance < -half_distance)
					{
						speed *= 0.5f;
					}
					else
					{
						speed = 0;

						// Once the hero has settled, the stopping gap is rerolled, which keeps
						// heroes from lining up at identical distances.
						SetTargetAttackRange();
					}
				}
				else if(GetLeader() != this)
				{
					HeroBase leader = GetLeader();

					float distance = transform.position.x - leader.transform.position.x;
					// Example facing right with a target gap of -240 and the leader at 1000: at x
					// 700 the value is -60, so the hero speeds up to 9.6. At 800 it is 40, so the
					// hero slows to 6.4. Within ±5 the gap is rerolled.
					float to_my_distance = (distance - targetDistanceToLeader) * direction.x;
					float half_distance = 5;

					if(to_my_distance > half_distance)
					{
						speed *= 0.8f;
					}
					else if(to_my_distance < -half_distance)
					{
						speed *= 1.2f;
					}
					else
					{
						SetTargetDistanceToLeader();
					}
				}
			}
		}

		float target_speed = 0;
		// Without SetMove(true) the hero stays in place, but it still flips to face its direction
		// below.
		if(isMove)
		{
			target_speed = direction.x * speed;
		}

		if(target_speed != 0)
		{
			Vector3 pos = transform.localPosition;

			pos.x = pos.x + target_speed;

			// In arena play, positions are kept between 70 and 1978.
			if(Main.I.gameType == GameType.ARENA)
			{
				if(GameManager.I.gameState == GameManager.GameState.PLAY)
				{
					float min = 70f;
					float max = 1978f;
					
					if(pos.x < min)
					{
						pos.x = min;
					}
					else if(pos.x > max)
					{
						pos.x = max;
					}
				}
			}

			transform.localPosition = pos;

			animator.SetBool("isWalk", true);
		}
		else
		{
			animator.SetBool("isWalk", false);
		}

		// 좌우 반전
		Vector3 scale = transform.localScale;
		// scale.x is 1 when facing left and -1 otherwise, which mirrors the sprite to match the
		// movement.
		if(direction.x < 0)
		{
			scale.x = 1;
		}
		else
		{
			scale.x = -1;
		}
		transform.localScale = scale;

		return true;
	}

	 // 뒤로 튕겨져 나가는 물리 연산
	protected virtual bool FixedUpdate_Run()
	{
		// Runs only after Run, which has already reversed direction.
		if(isRun == false)
		{
			return false;
		}

		float speed = 8.0f;	// 기본 속도		

		Vector3 position = transform.position;
		// Movement stops once the hero is at or left of the camera x minus 840, whichever way it
		// faces.
		if(position.x <= Camera.main.transform.position.x - 640f - 200f)
		{
			speed = 0;
		}
		
		Vector2 dir = direction;

		float target_speed = dir.x * speed;

		if(target_speed != 0)
		{
			Vector3 pos = transform.localPosition;

			pos.x = pos.x + target_speed;

			transform.localPosition = pos;

			animator.SetBool("isWalk", true);
		}
		else
		{
			animator.SetBool("isWalk", false);
		}

		// 좌우 반전
		Vector3 scale = transform.localScale;
		if(direction.x < 0)
		{
			scale.x = 1;
		}
		else
		{
			scale.x = -1;
		}
		transform.localScale = scale;
		
		return true;
	}

	 // 뒤로 도망가는 물리 연산
	protected virtual bool FixedUpdate_Back()
	{
		// isBack is not in this gate because this method both starts and carries out the retreat.
		if(isSkill)
		{
			return false;
		}

		if(isWin)
		{
			return false;
		}

		if(isLose)
		{
			return false;
		}

		if(isRun)
		{
			return false;
		}

		if(IsStun())
		{
			return false;
		}

		if(isBack)
		{
			// A retreat moves 16 units per step, twice the walking speed, along the direction that
			// Back already reversed.
			float speed = 16f;	// 기본 속도

			float target_speed = direction.x * speed;

			if(target_speed != 0)
			{
				Vector3 pos = transform.localPosition;

				pos.x = pos.x + target_speed;

				if(Main.I.gameType == GameType.ARENA)
				{
					if(GameManager.I.gameState == GameManager.GameState.PLAY)
					{
						float min = 70f;
						float max = 1978f;
						if(pos.x < min)
						{
							pos.x = min;
							// Reaching an arena bound ends the retreat early.
							isBack = false;
						}
						else if(pos.x > max)
						{
							pos.x = max;
							isBack = false;
						}
					}
				}

				transform.localPosition = pos;

				animator.SetBool("isWalk", true);
			}
			else
			{
				animator.SetBool("isWalk", false);
			}

			// 좌우 반전
			Vector3 scale = transform.localScale;
			if(direction.x < 0)
			{
				scale.x = 1;
			}
			else
			{
				scale.x = -1;
			}
			transform.localScale = scale;

			GameObject near_target = GetNearTarget();
			if(near_target != null)
			{
				BoxCollider2D target_box = near_target.GetComponent<BoxCollider2D>();
				
				float target_distance = (transform.position.x - near_target.transform.position.x) * direction.x;
				// Worked example: facing right at 500 with the target at 450, Back flips to -1 and
				// rolls a range of, say, 100. With a target box 80 wide, the retreat ends once (x
				// - 450) * -1 exceeds 150, so at x below 300.
				if(target_distance > targetAttackRange + target_box.size.x/2 + 10)
				{
					isBack = false;
				}
			}
			else
			{
				isBack = false;
			}

			// Ending a retreat faces the hero forward again and restores solid, non-kinematic
			// physics, undoing Back.
			if(isBack == false)
			{
				_backTime = 0;

				Vector2 dir = direction;
				dir.x = dir.x * -1;
				direction = dir;

				SetSortingOrder();
				rigidbody2D.isKinematic = false;
				GetComponent<BoxCollider2D>().isTrigger = false;
			}
		}
		else
		{
			GameObject near_target = GetNearTarget();
			if(near_target != null)
			{
				// A negative value means the nearest target is behind this hero. If that lasts 0.1
				// s, Back is called.
				float distance = (near_target.transform.position.x - transform.position.x) * direction.x;
				if(distance < 0)
				{
					_backTime += Time.deltaTime;
					if(_backTime >= 0.1f)
					{
						Back();
					}
				}
				else
				{
					_backTime = 0;
				}
			}
		}
		
		return true;
	}


	 // 충돌 트리거
	protected virtual void OnCollisionStay2D(Collision2D collision_)
	{
		// No contact handling while paused, running, retreating or using a skill. During a skill
		// or retreat the box is a trigger anyway.
		if(GameManager.I.isPause)
		{
			return;
		}

		if(isRun)
		{
			return;
		}

		if(isBack)
		{
			return;
		}

		if(isSkill)
		{
			return;
		}

		if(characterType == CharacterType.USER)
		{
			if(collision_.gameObject.tag == "Monster" || collision_.gameObject.tag == "Boss")
			{
				Monster monster = collision_.gameObject.GetComponent<Monster>();

				// Damage applies only if this monster collider has no live entry in _hitDataList.
				bool is_damage = true;
				for(int i = 0; i < _hitDataList.Count; i++)
				{
					if(_hitDataList[i].collider2D.Equals(collision_.collider))
					{
						is_damage = false;
						break;
					}
				}

				// An entry is added on every stay frame, so continuous contact keeps renewing the
				// 0.2 s window. Damage then lands only when no entry for that collider is younger
				// than 0.2 s, while the push in HitMonster still runs on every call.
				_hitDataList.Add(new HitData(collision_.collider, 0.2f));

				HitMonster(monster, is_damage);
			}
			else if(collision_.gameObject.tag == "Hero")
			{
				// User heroes only react to opponent heroes, and opponent heroes only to user
				// heroes, so teammates never push each other here.
				HeroBase hero = collision_.gameObject.GetComponent<HeroBase>();
				if(hero.characterType == CharacterType.OPPONENT)
				{
					HitHero(hero);
				}
			}
		}
		else if(characterType == CharacterType.OPPONENT)
		{
			if(collision_.gameObject.tag == "Hero")
			{
				HeroBase hero = collision_.gameObject.GetComponent<HeroBase>();
				if(hero.characterType == CharacterType.USER)
				{
					HitHero(hero);
				}
			}
		}
	}

	 // 충돌 트리거
	protected virtual void OnTriggerStay2D(Collider2D collider_)
	{
		if(GameManager.I.isPause)
		{
			return;
		}

		if(isWin)
		{
			return;
		}

		if(isLose)
		{
			return;
		}

		if(isRun)
		{
			return;
		}

		if(isBack)
		{
			return;
		}

		if(isSkill)
		{
			return;
		}

		// A collider that was already set to ignore this hero has hit once and is skipped.
		if(Physics2D.GetIgnoreCollision(rigidbody2D.collider2D, collider_) == true)
		{
			return;
		}

		// Any collider still inside its hit window is skipped as well.
		for(int i = 0; i < _hitDataList.Count; i++)
		{
			if(_hitDataList[i].collider2D.Equals(collider_))
			{
				return;
			}
		}

		if(collider_.gameObject.tag == "HeroAttack")
		{
			AttackInfo attack_info = collider_.gameObject.GetComponent<AttackInfo>();

			// Attack objects from the same team pass through without effect.
			if(attack_info.characterType == characterType)
			{
				return;
			}

			// 공격력 계산
			float atk_min = Util.RandomMinMax(attack_info.atkMin, attack_info.atkMax);	// 공격력 범위 내에서 임의의 값 구하기
			bool is_critical = Util.GetPercent() < attack_info.criticalRate;	// 크리티컬 확율 체크
			if(is_critical)
			{
				atk_min += atk_min * attack_info.critical;	// 크리티컬 확율 당첨 시 공격력 증가
			}

			// 상성 계산
			float buff_damage = atk_min * GetBuffValue(BuffInfo.Type.DEF_UP);
			float resistance = atk_min * GetResistanceValue(attack_info.atkSubType);
			// Basic attacks apply the crit, DEF_UP and resistance steps like the other damage
			// paths but have no synastry term. For example, 100 with 0.1 DEF_UP and 0.2 resistance
			// becomes 70.
			atk_min += -buff_damage - resistance; // 상성으로 데미지 적용

			if(atk_min < 0)
			{
				atk_min = 0;
			}

			// 데미지 처리
			if(characterType == CharacterType.USER)
			{
				// 체력 감소
				GameManager.I.userData.hp -= atk_min;
				if(GameManager.I.userData.hp <= 0)
				{
					GameManager.I.userData.hp = 0;
				}

				// 공격량 적용
				if(attack_info.characterType == CharacterType.OPPONENT)
				{
					// The damage counts toward the attacker's atkPoint only across teams.
					GameManager.I.opponentData.heroList.dic[attack_info.characterId].atkPoint += atk_min;
				}
			}
			else if(characterType == CharacterType.OPPONENT)
			{
				// 체력 감소
				GameManager.I.opponentData.hp -= atk_min;
				if(GameManager.I.opponentData.hp <= 0)
				{
					GameManager.I.opponentData.hp = 0;
				}

				// 공격량 적용
				if(attack_info.characterType == CharacterType.USER)
				{
					GameManager.I.userData.heroList.dic[attack_info.characterId].atkPoint += atk_min;
				}
			}

			// 히트 이펙트
			EffectManager.I.CreateHitEffect(this.gameObject, attack_info);

			// 히트 넘버 생성
			EffectManager.I.CreateHitNumberEffect(gameObject, -direction.x, (int)atk_min, is_critical);
			
			// A disposable attack object is destroyed after one hit. Any other attack object is
			// ignored by this hero's collider from then on, so it damages each hero once.
			if(attack_info.disposable == true)
			{
				// 삭제
				Destroy(collider_.gameObject);
			}
			else
			{
				Physics2D.IgnoreCollision(rigidbody2D.collider2D, collider_, true);
				_hitDataList.Add(new HitData(collider_, 0.2f));
			}

			// Hit sounds are chosen by hitEffect; any other value plays no sound.
			if(attack_info.hitEffect == HitEffect.KNIFE)
			{
				SoundManager.I.PlaySound("HitSword");
			}
			else if(attack_info.hitEffect == HitEffect.LAUNCH)
			{
				SoundManager.I.PlaySound("HitBow");
			}
			else if(attack_info.hitEffect == HitEffect.STRIKE)
			{
				SoundManager.I.PlaySound("HitPunch");
			}
			else if(attack_info.hitEffect == HitEffect.MAGIC)
			{
				SoundManager.I.PlaySound("HitMagic");
			}
			else if(attack_info.hitEffect == HitEffect.CANNON)
			{
				SoundManager.I.PlaySound("HitBomb");
			}

			// Basic hits set isHit without the "isHit" animator trigger; only skill hits fire the
			// trigger.
			isHit = true;
			_hitTime = 0;
		}
		else if(collider_.gameObject.tag == "HeroSkill" || collider_.gameObject.tag == "BossSkill")
		{
			SkillAttackInfo skill_attack_info = collider_.gameObject.GetComponent<SkillAttackInfo>();

			if(skill_attack_info.characterType == characterType)
			{
				return;
			}

			// 몬스터 스킬
			if(skill_attack_info.skillType == SkillType.STROKE ||
			   skill_attack_info.skillType == SkillType.DOC ||
			   skill_attack_info.skillType == SkillType.DOM)
			{
				// 공격력 계산
				float atk_min = Util.RandomMinMax(skill_attack_info.atkMin, skill_attack_info.atkMax);	// 공격력 범위 내에서 임의의 값 구하기
				bool is_critical = Util.GetPercent() < skill_attack_info.criticalRate;	// 크리티컬 확율 체크
				if(is_critical)
				{
					atk_min += atk_min * skill_attack_info.critical;	// 크리티컬 확율 당첨 시 공격력 증가
				}

				// 상성 계산
				float atk_synastry_damage = atk_min * GetAtkSynastryValue(skill_attack_info.characterId);	// 상성 값 구하기
				float buff_damage = atk_min * GetBuffValue(BuffInfo.Type.DEF_UP);
				float resistance = atk_min * GetResistanceValue(skill_attack_info.atkSubType);
				atk_min += atk_synastry_damage - buff_damage - resistance;	// 상성으로 데미지 적용

				if(atk_min < 0)
				{
					atk_min = 0;
				}

				// 데미지 처리
				if(characterType == CharacterType.USER)
				{
					// 체력 감소
					GameManager.I.userData.hp -= atk_min;
					if(GameManager.I.userData.hp <= 0)
					{
						GameManager.I.userData.hp = 0;
					}

					// 공격량 적용
					if(skill_attack_info.characterType == CharacterType.OPPONENT)
					{
						GameManager.I.opponentData.heroList.dic[skill_attack_info.characterId].atkPoint += atk_min;
					}
				}
				else if(characterType == CharacterType.OPPONENT)
				{
					// 체력 감소
					GameManager.I.opponentData.hp -= atk_min;
					if(GameManager.I.opponentData.hp <= 0)
					{
						GameManager.I.opponentData.hp = 0;
					}

					// 공격량 적용
					if(skill_attack_info.characterType == CharacterType.USER)
					{
						GameManager.I.userData.heroList.dic[skill_attack_info.characterId].atkPoint += atk_min;
					}
				}

				// 히트 이펙트
				EffectManager.I.CreateHitEffect(this.gameObject, skill_attack_info);

				// 히트 넘버 생성
				EffectManager.I.CreateHitNumberEffect(gameObject, -direction.x, (int)atk_min, is_critical);
			}
			
			// 도트 처리
			SetDotAttack(skill_attack_info);

			// 기절 체크
			SetStun(skill_attack_info);

			if(skill_attack_info.disposable == true)
			{
				// 삭제
				Destroy(collider_.gameObject);
			}
			else if(skill_attack_info.skillType == SkillType.DOC)
			{
				// DOC skill objects are not ignored. They can hit again once their hit window
				// expires, using the same division time that SetSkillAttackInfo uses to split DOC
				// damage.
				_hitDataList.Add(new HitData(collider_, Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[1].value));
			}
			else
			{
				Physics2D.IgnoreCollision(rigidbody2D.collider2D, collider_, true);
			}

			// Repeated DOC hits play no sound; only STROKE and DOM hits do.
			if(skill_attack_info.skillType == SkillType.STROKE || skill_attack_info.skillType == SkillType.DOM)
			{
				if(skill_attack_info.hitEffect == HitEffect.KNIFE)
				{
					SoundManager.I.PlaySound("HitSword");
				}
				else if(skill_attack_info.hitEffect == HitEffect.LAUNCH)
				{
					SoundManager.I.PlaySound("HitBow");
				}
				else if(skill_attack_info.hitEffect == HitEffect.STRIKE)
				{
					SoundManager.I.PlaySound("HitPunch");
				}
				else if(skill_attack_info.hitEffect == HitEffect.MAGIC)
				{
					SoundManager.I.PlaySound("HitMagic");
				}
				else if(skill_attack_info.hitEffect == HitEffect.CANNON)
				{
					SoundManager.I.PlaySound("HitBomb");
				}
			}

			// 밀려나는 처리
			if(skill_attack_info.knockbackType == KnockbackType.NORMAL)
			{
				rigidbody2D.velocity = Vector2.zero;
				rigidbody2D.AddForce(new Vector2(300 * -direction.x, 0), ForceMode2D.Impulse);
			}
			else if(skill_attack_info.knockbackType == KnockbackType.STRONG)
			{
				rigidbody2D.velocity = Vector2.zero;
				rigidbody2D.AddForce(new Vector2(600 * -direction.x, 0), ForceMode2D.Impulse);
			}
			else if(skill_attack_info.knockbackType == KnockbackType.AIRBORNE)
			{
				// AIRBORNE lifts only grounded heroes with 900 upward. Flyers only get the
				// horizontal 900 push.
				if(heroData.high == 0)
				{
					rigidbody2D.velocity = Vector2.zero;
					rigidbody2D.AddForce(new Vector2(900 * -direction.x, 900), ForceMode2D.Impulse);
				}
				else
				{
					rigidbody2D.velocity = Vector2.zero;
					rigidbody2D.AddForce(new Vector2(900 * -direction.x, 0), ForceMode2D.Impulse);
				}
			}

			isHit = true;
			_hitTime = 0;

			animator.SetTrigger("isHit");
		}
	}


	// 몬스터와 부딪혔을 때 호출 (몬스터가 호출할 수 도 있으므로 virtual 함수로 만든다.)
	public virtual void HitMonster(Monster monster_base, bool is_damage)
	{
		// A dead monster causes no push and no damage.
		if(monster_base.isDeath)
		{
			return;
		}

		// The push-back is applied on every call, even when the hit window suppresses damage.
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.AddForce((new Vector2(-direction.x, 0.3f)) * 1000, ForceMode2D.Impulse);

		// 몬스터에게 받는 데미지 처리
		if(is_damage == false)
		{
			return;
		}

		// 기절 상태 체크
		if(monster_base.IsStun())
		{
			return;
		}

		// 몬스터에게 맞는 상태 처리
		{
			isHit = true;
			_hitTime = 0;
		}

		// 공격력 계산
		float atk_min = Util.RandomMinMax(monster_base.atkMin, monster_base.atkMax);	// 공격력 범위 내에서 임의의 값 구하기
		bool is_critical = Util.GetPercent() < monster_base.criticalRate;			// 크리티컬 확율 체크
		if(is_critical)
		{
			atk_min += atk_min * monster_base.critical; // 크리티컬 확율 당첨 시 공격력 증가
		}

		// 상성 계산
		float atk_synastry_damage = atk_min * GetAtkSynastryValue(monster_base.id); // 상성 값 구하기
		float buff_damage = atk_min * GetBuffValue(BuffInfo.Type.DEF_UP);
		// Monster contact uses AttackSubType.NONE, so only damageResistance reduces it.
		float resistance = atk_min * GetResistanceValue(AttackSubType.NONE);
		atk_min += atk_synastry_damage - buff_damage - resistance;	// 상성으로 데미지 적용

		if(atk_min < 0)
		{
			atk_min = 0;
		}

		// 체력 감소
		GameManager.I.userData.hp -= atk_min;
		if(GameManager.I.userData.hp <= 0)
		{
			GameManager.I.userData.hp = 0;
		}

		// 히트 넘버 생성
		EffectManager.I.CreateHitNumberEffect(gameObject, -direction.x, (int)atk_min, is_critical);

		// 히트 사운드
		SoundManager.I.PlaySound("HitClash");
	}

	// 모험가와 부딪혔을 때 호출 (모험가가 호출할 수 도 있으므로 virtual 함수로 만든다.)
	public virtual void HitHero(HeroBase hero_)
	{
		// Heroes in the run state are ignored.
		if(hero_.isRun)
		{
			return;
		}

		// Only reacts when the other hero is in front along this hero's facing. With direction.x
		// exactly 0 there is no filter.
		Vector3 direction_ = hero_.transform.position - transform.position;

		if(direction.x < 0)
		{
			if(direction_.x >= 0)
			{
				return;
			}
		}
		else if(direction.x > 0)
		{
			if(direction_.x <= 0)
			{
				return;
			}
		}
		
		// Clashing heroes only push back; no damage is dealt here.
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.AddForce((new Vector2(-direction.x, 0.3f)) * 1000, ForceMode2D.Impulse);

		if(isHit)
		{
			return;
		}

		// 히트 사운드
		SoundManager.I.PlaySound("HitClash");
	}


	 // 공격 액션
	public virtual void Attack()
	{
		// Does not check enableAttack, isWin or isLose; Update_Attack checks those before calling.
		if(isRun)
		{
			return;
		}

		if(isBack)
		{
			return;
		}

		if(isSkill)
		{
			return;
		}

		if(IsStun())
		{
			return;
		}

		isAttack = true;
		_attackTime = 0;
		
		// The attack point's AttackInfo is refreshed before the trigger fires, so the hit carries
		// the current attack stats and ATK_UP buffs.
		AttackInfo attack_info = attackPoint.GetComponent<AttackInfo>();
		SetAttackInfo(ref attack_info);
		
		animator.SetTrigger("isAttack");

		// 공격 사운드
		SoundManager.I.PlaySound(attackSoundName);
	}

	 // 스킬 액션
	public virtual bool Skill()
	{
		// 활성화 여부 체크
		if(!enableAttack)
		{
			return false;
		}

		if(isRun)
		{
			return false;
		}

		if(isBack)
		{
			return false;
		}

		if(isSkill)
		{
			return false;
		}

		if(skillCoolDownTime > 0)
		{
			return false;
		}

		if(IsStun())
		{
			return false;
		}

		// 스킬은 모션이 중요하기 때문에 공격을 멈춰준다!
		isAttack = false;
		_attackTime = 0;

		isSkill = true;
		_skillTime = 0;
		// The cooldown restarts at cast time, not when the skill ends.
		skillCoolDownTime = GetMaxCoolDownTime();

		// isSkill is already true here, so SetSortingOrder draws the hero at order 20, above the
		// others.
		SetSortingOrder();
		// During the skill the body is kinematic and its box is a trigger, so it passes through
		// others. This is why OnCollisionStay2D ignores skill frames.
		rigidbody2D.isKinematic = true;
		GetComponent<BoxCollider2D>().isTrigger = true;

		animator.SetTrigger("isSkill");

		// 스킬 사운드
		SoundManager.I.PlaySound(skillSoundName);

		return true;
	}

	 // 스킬 종료
	protected virtual void EndSkill()
	{
		isSkill = false;
		_skillTime = 0;

		// Called after isSkill is cleared, so the hero gets a normal sort order again.
		SetSortingOrder();
		rigidbody2D.isKinematic = false;
		GetComponent<BoxCollider2D>().isTrigger = false;

		// 스킬 사용 후 뒤집혀서 보여 지는 부분 버그 처리
		float camera_x = Camera.main.transform.position.x - 740f * direction.x;
		if(direction.x > 0)
		{
			Vector3 pos = transform.position;
			if(pos.x < camera_x)
			{
				Vector3 tmp = transform.position;
				tmp.x = Camera.main.transform.position.x - 740f * direction.x;
				transform.position = tmp;
			}
		}
		else
		{
			if(direction.x < 0)
			{
				Vector3 pos = transform.position;

				if(pos.x > camera_x)
				{
					Vector3 tmp = transform.position;
					tmp.x = Camera.main.transform.position.x - 740f * direction.x;
					transform.position = tmp;
				}
			}
		}
	}

	 // 승리
	public virtual void Win()
	{
		// isWin blocks attacks, skills, movement and triggers from here on. Nothing in this class
		// clears it.
		isWin = true;
		_winTime = 0;

		animator.SetBool("isWalk", false);
		animator.SetBool("isWin", true);

		// 버프 리스트 삭제
		ClearBuffInfoList();

		// 도트 리스트 삭제
		ClearDotAttackInfoList();

		// 기절 리스트 삭제
		ClearStunInfoList();
	}

	 // 패배
	public virtual void Lose()
	{
		// Mirrors Win with the isLose flag and animation.
		isLose = true;
		_loseTime = 0;

		animator.SetBool("isWalk", false);
		animator.SetBool("isLose", true);

		// 버프 리스트 삭제
		ClearBuffInfoList();

		// 도트 리스트 삭제
		ClearDotAttackInfoList();

		// 기절 리스트 삭제
		ClearStunInfoList();
	}

	 // 부딪혀서 뒤로 멀어지는 처리
	public virtual void Run()
	{
		isRun = true;
		_runTime = 0;

		// Running reverses the facing, and FixedUpdate_Run then moves the hero that way at speed
		// 8.
		Vector2 dir = direction;
		dir.x = dir.x * -1;
		direction = dir;

		// Grounded heroes have a 50% chance of a jump, delayed by RandomMinMax(0, 5) tenths of a
		// second and called by name through Invoke.
		if(heroData.high == 0)
		{
			if(Util.GetPercent() < 50)
			{
				Invoke("Run_Jump", Util.RandomMinMax(0, 5)*0.1f);
			}
		}

		// 버프 리스트 삭제
		ClearBuffInfoList();

		// 도트 리스트 삭제
		ClearDotAttackInfoList();

		// 기절 리스트 삭제
		ClearStunInfoList();
	}

	 // 제자리 점프
	protected virtual void Run_Jump()
	{
		// Applies a random upward force of 30000 to 40000 in the default force mode.
		rigidbody2D.AddForce(new Vector2(0, Util.RandomMinMax(30000, 40000)));
	}

	 // 뒤로 도망가는 기능
	public virtual void Back()
	{
		// Starts a retreat. The facing is reversed, and FixedUpdate_Back moves the hero until it
		// is far enough past the target.
		isBack = true;
		_backTime = 0;

		Vector2 dir = direction;
		dir.x = dir.x * -1;
		direction = dir;

		// With isBack set, SetSortingOrder draws the hero at order 0, behind the others. The body
		// becomes kinematic and the box becomes a trigger so it can pass through.
		SetSortingOrder();
		rigidbody2D.isKinematic = true;
		GetComponent<BoxCollider2D>().isTrigger = true;

		// Both spacing values are rerolled with the reversed facing. FixedUpdate_Back uses the new
		// targetAttackRange to decide when the retreat ends.
		SetTargetAttackRange();
        SetTargetDistanceToLeader();
	}


	 // 평타 AttackInfo 설정
	public void SetAttackInfo(ref AttackInfo attack_info)
	{
		// ATK_UP buffs are summed as a fraction. For example, atkMin 100 with 0.2 in buffs gives
		// 120.
		float buff_value = GetBuffValue(BuffInfo.Type.ATK_UP);

		// The "HeroAttack" tag is what OnTriggerStay2D checks to route this object to basic-attack
		// damage.
		attack_info.gameObject.tag = "HeroAttack";
		attack_info.characterType = characterType;
		attack_info.characterId = heroData.id;
		attack_info.atkMainType = heroData.atkMainType;
		attack_info.atkSubType = heroData.atkSubType;
		attack_info.atkMin = atkMin + (atkMin * buff_value);
		attack_info.atkMax = atkMax + (atkMax * buff_value);
		attack_info.critical = critical;
		attack_info.criticalRate = criticalRate;
		attack_info.hitEffect = heroData.hitEffect;
	}

	 // 스킬 공격 SkillAttackInfo 설정
	public void SetSkillAttackInfo(ref SkillAttackInfo skill_attack_info, int skill_index)
	{
		float buff_value = GetBuffValue(BuffInfo.Type.ATK_UP);

		// 스킬 타입
		float skill_value = GetSkillValue(skill_index);
		// The skill value is added flat to both attack bounds, before the ATK_UP scaling.
		float atk_min = atkMin + skill_value;
		float atk_max = atkMax + skill_value;

		// 도트 타입
		float dot_value = GetDotValue(skill_index);
		float dot_atk_min = atkMin + dot_value;
		float dot_atk_max = atkMax + dot_value;

		skill_attack_info.gameObject.tag = "HeroSkill";
		skill_attack_info.characterType = characterType;
		skill_attack_info.characterId = heroData.id;
		skill_attack_info.atkMainType = skillData[skill_index].atkMainType;
		skill_attack_info.atkSubType = skillData[skill_index].atkSubType;
		skill_attack_info.atkMin = atk_min + (atk_min * buff_value);
		skill_attack_info.atkMax = atk_max + (atk_max * buff_value);

		// 도트 데미지, 출혈 데미지 나누기
		if(skillData[skill_index].skillType == SkillType.DOC)
		{
			// 출혈 데미지 계산식
			int val = (int)Mathf.Max(1, skillData[skill_index].skillCount / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[1].value);
			skill_attack_info.atkMin = skill_attack_info.atkMin / val;
			skill_attack_info.atkMax = skill_attack_info.atkMax / val;
		}
		else if(skillData[skill_index].skillType == SkillType.DOM)
		{
			// 연격 데미지 계산식
			skill_attack_info.atkMin = skill_attack_info.atkMin / skillData[skill_index].skillCount;
			skill_attack_info.atkMax = skill_attack_info.atkMax / skillData[skill_index].skillCount;
		}

		skill_attack_info.critical = critical;
		skill_attack_info.criticalRate = criticalRate;
		skill_attack_info.characterId = id;
		skill_attack_info.skillType = skillData[skill_index].skillType;
		skill_attack_info.skillLevel = skillLevel[skill_index];
		skill_attack_info.dotTime = skillData[skill_index].dotTime;
		skill_attack_info.dotAtkMin = dot_atk_min + (dot_atk_min * buff_value);
		skill_attack_info.dotAtkMax = dot_atk_max + (dot_atk_max * buff_value);
		skill_attack_info.stunTime = skillData[skill_index].stunTime;
		// The rune stun bonus is added to the skill's base stun rate.
		skill_attack_info.stunRate = skillData[skill_index].stunRate + stunRateEquipRate;
		skill_attack_info.knockbackType = skillData[skill_index].knockbackType;
		skill_attack_info.height = skillData[skill_index].height;
	}

	 // 도트 딜 세팅
	public override void SetDotAttack(SkillAttackInfo skill_attack_info)
	{
		// 공격 스킬 체크
		if(skill_attack_info.dotTime == 0)
		{
			return;
		}
		
		// 히트박스
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
		
		DotAttackInfo.Type type = DotAttackInfo.Type.NONE;
		if(skill_attack_info.atkSubType == AttackSubType.BLEEDING)
		{
			type = DotAttackInfo.Type.BLEEDING;
		}
		else if(skill_attack_info.atkSubType == AttackSubType.FIRE)
		{
			type = DotAttackInfo.Type.FIRE;
		}
		else if(skill_attack_info.atkSubType == AttackSubType.ICE)
		{
			type = DotAttackInfo.Type.ICE;
		}
		else if(skill_attack_info.atkSubType == AttackSubType.POISON)
		{
			type = DotAttackInfo.Type.POISON;
		}
		else if(skill_attack_info.atkSubType == AttackSubType.LIGHTNING)
		{
			type = DotAttackInfo.Type.LIGHTNING;
		}

		// Only bleeding, fire, ice, poison and lightning subtypes produce a dot.
		if(type == DotAttackInfo.Type.NONE)
		{
			return;
		}

		// A dot of the same type from the same attacker is not stacked or refreshed; the new one
		// is dropped.
		if(IsSameDot(skill_attack_info.characterType, skill_attack_info.characterId, type) == true)
		{
			return;
		}

		DotAttackInfo dot_attack_info = new DotAttackInfo();
		dot_attack_info.characterType = skill_attack_info.characterType;
		dot_attack_info.characterId = skill_attack_info.characterId;
		if(type == DotAttackInfo.Type.BLEEDING)
		{
			dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Bleeding");
		}
		else if(type == DotAttackInfo.Type.FIRE)
		{
			dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Fire");
		}
		else if(type == DotAttackInfo.Type.ICE)
		{
			dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Ice");
		}
		else if(type == DotAttackInfo.Type.POISON)
		{
			dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Poision");
		}
		else if(type == DotAttackInfo.Type.LIGHTNING)
		{
			dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Lightning");
		}

		// The particle follows the image object. Bleeding sits at the top of the hit box, and the
		// other types sit at the image origin.
		dot_attack_info.effectObject.transform.parent = character.transform;
		if(type == DotAttackInfo.Type.BLEEDING)
		{
			dot_attack_info.effectObject.transform.localPosition = new Vector3(0, collider.size.y, 0);
		}
		else
		{
			dot_attack_info.effectObject.transform.localPosition = Vector3.zero;
		}
		dot_attack_info.effectObject.transform.localScale = Vector3.one;

		dot_attack_info.type = type;
		dot_attack_info.durationTime = skill_attack_info.dotTime;
		// The total dot damage is split into ticks. For example, dotTime 5 with a division time of
		// 1 gives 5 ticks, each a fifth of the total. When dotTime is shorter than the division
		// time, one tick carries everything.
		int val = (int)Mathf.Max(1, skill_attack_info.dotTime / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[0].value);
		dot_attack_info.valueMin = skill_attack_info.dotAtkMin / val;
		dot_attack_info.valueMax = skill_attack_info.dotAtkMax / val;
		dot_attack_info.critical = skill_attack_info.critical;
		dot_attack_info.criticalPercent = skill_attack_info.criticalRate;	

		dotAttackInfoList.Add(dot_attack_info);
		
		// In stage mode, the rubSign UI object is shown whenever a dot is added.
		if(Main.I.gameType == GameType.STAGE)
		{
			GameUIManager.I.rubSign.SetActive(true);
		}
	}

	 // 기절 세팅
	public override void SetStun(SkillAttackInfo skill_attack_info)
	{
		// 기절 스킬 체크
		if(skill_attack_info.stunTime == 0)
		{
			return;
		}

		StunInfo.Type type = StunInfo.Type.NORMAL;
		if(skill_attack_info.atkSubType == AttackSubType.ICE)
		{
			type = StunInfo.Type.FROST;
		}
		else if(skill_attack_info.atkSubType == AttackSubType.LIGHTNING)
		{
			type = StunInfo.Type.ELECTRO;
		}
		else
		{
			type = StunInfo.Type.NORMAL;
		}

		// 살아 있는 기절 리스트 체크 (중복 체크)
		if(IsSameStun(skill_attack_info.characterId, type) == true)
		{
			return;
		}

		// 기절 확률 체크
		float random_value = skill_attack_info.stunRate - stunResistance;
		if(Util.GetPercent() >= random_value)
		{
			return;
		}

		// 기절 상태 중이면 기절 시간 갱신 후 종료
		StunInfo stun_info;
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();

		for(int i = 0; i < stunInfoList.Count; i++)
		{
			stun_info = stunInfoList[i];

			// A live stun of the same type from another attacker only gets its duration reset; no
			// second stun is added.
			if(stun_info.type == type)
			{
				stun_info.ResetDurationTime(skill_attack_info.stunTime);

				return;
			}
		}

		// 기절 동록 후
		stun_info = new StunInfo();
		stun_info.characterId = skill_attack_info.characterId;

		if(type == StunInfo.Type.FROST)
		{
			stun_info.effectObject = EffectManager.I.CreateEffect("Effect_Stun-Frost");

			// The frost effect uses sprite 0 at the feet for grounded heroes and sprite 1 at the
			// pivot for flyers.
			if(heroData.high == 0)
			{
				stun_info.effectObject.GetComponent<SingleSprite>().SetSprite(0);
				stun_info.effectObject.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2, 0);
			}
			else
			{
				stun_info.effectObject.GetComponent<SingleSprite>().SetSprite(1);
				stun_info.effectObject.transform.position = transform.position;
			}
		}
		else
		{
			stun_info.effectObject = EffectManager.I.CreateEffect("Effect_Stun-Normal");
			stun_info.effectObject.transform.position = transform.position + new Vector3(0, collider.center.y + collider.size.y/2, 0);
		}

		// The stun effect is parented to the hero so it moves with it. Update_Stun destroys it
		// when the stun ends.
		stun_info.effectObject.transform.parent = transform;
		stun_info.type = type;
		stun_info.durationTime = skill_attack_info.stunTime;

		stunInfoList.Add(stun_info);
	}

	 // 버프 세팅 : 버프, 치유 (체력 회복, 효과)
	public void SetBuff(SkillType skill_type, float buff_time, float buff_value)
	{
		BuffInfo.Type type = BuffInfo.Type.NONE;
		if(skill_type == SkillType.ATK_UP)
		{
			type = BuffInfo.Type.ATK_UP;
		}
		else if(skill_type == SkillType.DEF_UP)
		{
			type = BuffInfo.Type.DEF_UP;
		}
		else if(skill_type == SkillType.INVINCIBLE)
		{
			type = BuffInfo.Type.INVINCIBLE;
		}
		else
		{
			type = BuffInfo.Type.NONE;
		}

		// Only ATK_UP, DEF_UP and INVINCIBLE skills make a buff; any other skill type does
		// nothing.
		if(type == BuffInfo.Type.NONE)
		{
			return;
		}

		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();

		// 버프 세팅
		BuffInfo buff_info = new BuffInfo();
		buff_info.type = type;
		buff_info.durationTime = buff_time;
		buff_info.value = buff_value;

		if(buff_info.type == BuffInfo.Type.ATK_UP)
		{
			buff_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect-Buff-AtkUp");
			buff_info.effectObject.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2, 0);
		}
		else if(buff_info.type == BuffInfo.Type.DEF_UP)
		{
			buff_info.effectObject = EffectManager.I.CreateEffect("Effect_Buff-DefUp");
			buff_info.effectObject.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2 + 40, 0);
		}

		// INVINCIBLE gets no dedicated effect, so its effectObject stays null and is not parented.
		if(buff_info.effectObject != null)
		{
			buff_info.effectObject.transform.parent = transform;
		}

		buffInfoList.Add(buff_info);

		// 버프 이펙트
		GameObject buff_effect = EffectManager.I.CreateEffect("Effect_Buff");
		buff_effect.transform.parent = transform;
		buff_effect.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2, 0);
		// Index 1 selects the buff variant of the shared "Effect_Buff" animation; SetHeal uses 2.
		buff_effect.GetComponent<Animator>().SetInteger("Index", 1);
	}

	 // 힐 세팅
	public void SetHeal(HealInfo heal_info)
	{
		// 힐링 효과
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
		// Adds only the visuals here. The particle is added to the shared HealInfo's
		// effectObjectList, while CastHeal hands the actual healing to GameManager.
		GameObject particle_effect = EffectManager.I.CreateParticle("ParticleEffect-Heal");
		particle_effect.transform.parent = transform;
		particle_effect.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2, 0);
		
		heal_info.effectObjectList.Add(particle_effect);

		// 버프 이펙트
		GameObject buff_effect = EffectManager.I.CreateEffect("Effect_Buff");
		buff_effect.transform.parent = transform;
		buff_effect.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y/2, 0);
		buff_effect.GetComponent<Animator>().SetInteger("Index", 2);
	}


	 // 버프 스킬 업 체크
	protected float GetBuffValue(BuffInfo.Type buff_type)
	{
		// Returns 0 when no buff of the type is active. For example, two DEF_UP buffs of 0.1 and
		// 0.15 give 0.25.
		float buff_value = 0;
		for(int i = 0; i < buffInfoList.Count; i++)
		{
			BuffInfo buff_info = buffInfoList[i];
			if(buff_info.type == buff_type)
			{
				buff_value += buff_info.value;
			}
		}

		return buff_value;
	}

	 // 속성 저항 체크
	protected float GetResistanceValue(AttackSubType attack_sub_type)
	{
		// Every hit is reduced by damageResistance plus the matching element resistance. Note that
		// Init scales damageResistance by 0.01, while the element resistances are used as stored.
		float resist_value = this.damageResistance;
		switch(attack_sub_type)
		{
			case AttackSubType.FIRE: 		resist_value += this.fireResistance; 	break;
			case AttackSubType.ICE: 		resist_value += this.iceResistance; 	break;
			case AttackSubType.LIGHTNING: 	resist_value += this.lightningResistance; break;
			case AttackSubType.POISON: 		resist_value += this.poisonResistance; 	break;
			case AttackSubType.BLEEDING: 	resist_value += this.bleedingResistance; 	break;
		}

		return resist_value;
	}

	 // 속성 저항 체크
	protected float GetResistanceValue(DotAttackInfo.Type dot_attack_type)
	{
		// Same rule as the overload above, keyed by dot type instead of attack subtype.
		float resist_value = this.damageResistance;
		switch(dot_attack_type)
		{
			case DotAttackInfo.Type.FIRE: 		resist_value += this.fireResistance; 	break;
			case DotAttackInfo.Type.ICE: 		resist_value += this.iceResistance; 	break;
			case DotAttackInfo.Type.LIGHTNING: 	resist_value += this.lightningResistance; break;
			case DotAttackInfo.Type.POISON: 	resist_value += this.poisonResistance; 	break;
			case DotAttackInfo.Type.BLEEDING: 	resist_value += this.bleedingResistance; 	break;
		}

		return resist_value;
	}

	 // 버프 스킬 사용
	protected void CastBuff(int skill_index)
	{
		ListEx<int, HeroBase> hero_list;
		if(characterType == CharacterType.USER)
		{
			hero_list = GameManager.I.userData.heroList;
		}
		else
		{
			hero_list = GameManager.I.opponentData.heroList;
		}

		// Every hero on the caster's team, the caster included, receives the buff for skillCount
		// seconds at the GetBuffValue(int) fraction.
		for(int i = 0; i < hero_list.list.Count; i++)
		{
			HeroBase hero = hero_list.list[i];

			SkillType skill_type = skillData[skill_index].skillType;
			float skill_count = skillData[skill_index].skillCount;
			float value = GetBuffValue(skill_index);

			hero.SetBuff(skill_type, skill_count, value);
		}
	}

	 // 힐 스킬 사용
	protected void CastHeal(int skill_index)
	{
		ListEx<int, HeroBase> hero_list;
		if(characterType == CharacterType.USER)
		{
			hero_list = GameManager.I.userData.heroList;
		}
		else
		{
			hero_list = GameManager.I.opponentData.heroList;
		}

		// One HealInfo is shared by the whole team. Every hero adds its particle to it, and
		// GameManager applies it to the team pool.
		HealInfo heal_info = new HealInfo();
		heal_info.durationTime = skillData[skill_index].skillCount;
		// The heal is split into ticks. For example, a heal value of 300 over 3 with a division
		// time of 1 gives 100 per tick.
		int val = (int)Mathf.Max(1, heal_info.durationTime / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[2].value);
		heal_info.value = GetHealValue(skill_index) / val;
		heal_info.critical = critical;
		heal_info.criticalPercent = criticalRate;

		for(int i = 0; i < hero_list.list.Count; i++)
		{
			HeroBase hero = hero_list.list[i];

			hero.SetHeal(heal_info);
		}

		if(characterType == CharacterType.USER)
		{
			GameManager.I.UserHeal(heal_info);
		}
		else if(characterType == CharacterType.OPPONENT)
		{
			GameManager.I.OpponentHeal(heal_info);
		}
	}


	 // 스킬 가동 가능 여부
	protected virtual bool IsEnableAutoSkill()
	{
		// 활성화 여부 체크
		if(!enableAttack)
		{
			return false;
		}

		if(isWin)
		{
			return false;
		}

		if(isLose)
		{
			return false;
		}

		if(isRun)
		{
			return false;
		}

		if(isBack)
		{
			return false;
		}
		
		if(IsStun())
		{
			return false;
		}

		// Auto-cast only happens during PLAY.
		if(GameManager.I.gameState != GameManager.GameState.PLAY)
		{
			return false;
		}

		// User heroes auto-cast only while the auto-skill toggle is on; opponent heroes always
		// auto-cast. Both need a cooldown of exactly 0 and a target in range.
		if(characterType == CharacterType.USER)
		{
			if(GameUIManager.I.autoSkillButton.isOn && skillCoolDownTime == 0)
			{
				if(IsInAttackRange())
				{
					return true;
				}
			}
		}
		else
		{
			if(skillCoolDownTime == 0)
			{
				if(IsInAttackRange())
				{
					return true;
				}
			}
		}

		return false;
	}

	 // 사정거리 체크
	protected virtual bool IsInAttackRange()
	{
		GameObject near_target = GetNearTarget();
		if(near_target != null)
		{
			BoxCollider2D my_box = GetComponent<BoxCollider2D>();
			BoxCollider2D nt_box = near_target.GetComponent<BoxCollider2D>();
		
			float my_forward_pos = transform.position.x + my_box.center.x + my_box.size.x * 0.5f * direction.x;
			float nt_backward_pos = near_target.transform.position.x + nt_box.center.x + nt_box.size.x * 0.5f * -direction.x;
			
			float distance = my_forward_pos - nt_backward_pos;
			// The expression works out to the gap times the facing plus atkRange. For example,
			// facing right with the gap at -150: atkRange 200 gives 50, which is in range, while
			// atkRange 120 gives -30, which is not.
			float to_my_distance = (distance - heroData.atkRange * -direction.x) * direction.x;

			// This uses the full atkRange, while FixedUpdate_Move closes in further to the rolled
			// targetAttackRange once in range.
			if(to_my_distance >= 0)
			{
				return true;
			}
		}
		
		return false;
	}


	 // 정보 초기화
	public virtual void Init(CharacterType character_type, 
							 int star_, 
							 int level_, 
							 int exp_, 
							 int[] skill_level, 
							 ListEx<int, UserInfo.UserHeroData> hero_data_list, 
							 ListEx<int, UserInfo.UserRuneData> rune_data_list, 
							 int position_)
	{
		characterType 	= character_type;
		star 			= star_;
		level 			= level_;
		exp 			= exp_;

		// The hero's row is looked up by the inherited id, so id must be set before Init and be a
		// key in heroTable.
		heroData = Main.I.heroTable.dic[id];

		// Only one skill slot is filled. A skill id of 0 leaves that slot unset.
		for(int i = 0; i < 1; i++)
		{
			if(heroData.skillId[i] == 0)
			{
				continue;
			}

			skillLevel[i] = skill_level[i];
			skillData[i] = Main.I.heroSkillTable.dic[heroData.skillId[i]];
		}

		// 정보 적용
		UserInfo.UserHeroData hero_data = hero_data_list.dic[heroData.id];

		// 기본 정보
		heroHp				= hero_data.GetStatValue(StatType.HP, rune_data_list);
		// Attack bounds come from the table by star and level. The rune ATK rate then raises them
		// by a percentage; for example, 100 with 15 becomes 115.
		atkMin 				= HeroTable.GetHeroAtkMin(heroData.id, star, level);
		atkMax 				= HeroTable.GetHeroAtkMax(heroData.id, star, level);
		atkSpeed 			= HeroTable.GetStatValue(StatType.ATK_SPD, heroData.id, star, level);
		heal 				= HeroTable.GetStatValue(StatType.HEAL, heroData.id, star, level);
		critical 			= hero_data.GetStatValue(StatType.CRT, rune_data_list);
		criticalRate 		= hero_data.GetStatValue(StatType.CRT_RATE, rune_data_list);
		bleedingResistance	= hero_data.GetStatValue(StatType.BLEEDING_RES, rune_data_list);
		iceResistance		= hero_data.GetStatValue(StatType.ICE_RES, rune_data_list);
		fireResistance 		= hero_data.GetStatValue(StatType.FIRE_RES, rune_data_list);
		poisonResistance 	= hero_data.GetStatValue(StatType.POISON_RES, rune_data_list);
		lightningResistance = hero_data.GetStatValue(StatType.LIGHTNING_RES, rune_data_list);
		damageResistance 	= hero_data.GetEquipRate(RuneEffectType.DEF_UP, rune_data_list) * 0.01f;
		stunResistance 		= hero_data.GetEquipRate(RuneEffectType.STUN_RES, rune_data_list);
		skillUpEquipRate	= hero_data.GetEquipRate(RuneEffectType.SKILL_UP, rune_data_list) * 0.01f;
		skillCoolEquipRate	= hero_data.GetEquipRate(RuneEffectType.SKILL_COOL, rune_data_list) * 0.01f;
		stunRateEquipRate	= hero_data.GetEquipRate(RuneEffectType.STUN_UP, rune_data_list);

		// 장비 수치 계산
		float atk_rate = hero_data.GetEquipRate(StatType.ATK, rune_data_list) * 0.01f;
		atkMin += atkMin * atk_rate;
		atkMax += atkMax * atk_rate;

		// Attack speed and heal get equipment bonuses only when their base value is positive, so a
		// hero without that stat keeps 0.
		if(atkSpeed > 0)
		{
			atkSpeed += hero_data.GetEquipValue(StatType.ATK_SPD, rune_data_list);
		}

		if(heal > 0)
		{
			heal += hero_data.GetEquipValue(StatType.HEAL, rune_data_list);
		}

		// 공격 시간 계산
		attackDelayTime = (atkSpeed != 0) ? (Main.I.baseValueTable.dic[(int)BaseValueTable.Type.ATK_SPEED_VALUE].value[0].value - atkSpeed)/100 : 0;

		position			= position_;

		// The cooldown starts full, so the first skill waits a whole cooldown after Init.
		skillCoolDownTime 	= GetMaxCoolDownTime();
	}


	 // 나는 히어로 높이 & 진폭 설정
	protected virtual void SetFlyValue()
	{
		// Heights 1 to 3 give flight bands 80, 180 and 280 above the ground, each 30 wide. Any
		// other value leaves the previous numbers in place.
		switch(heroData.high)
		{
			case 0: flyHeight = 0; 		flyAmplitude = 0; 		break;
			case 1: flyHeight = 80; 	flyAmplitude = 30; 		break;
			case 2: flyHeight = 180; 	flyAmplitude = 30; 		break;
			case 3: flyHeight = 280; 	flyAmplitude = 30; 		break;
		}
	}

	 // 뒤에 따라오는 캐릭터의 간격 설정
	protected virtual void SetTargetDistanceToLeader()
	{
		// For example, slot 2 facing right with a roll of 0 gives -240, which is 240 units behind
		// the leader.
		targetDistanceToLeader = (position * 120 + Util.RandomMinMax(-60, 120)) * -direction.x;

		// During a skill the order stays at 20 rather than being rerolled.
		if(isSkill == false)
		{
			SetSortingOrder();
		}
	}

	 // 공격 사정거리(공격 간격) 설정
	protected virtual void SetTargetAttackRange()
	{
		// The sign is opposite to the facing, which is what the gap formulas in FixedUpdate_Move
		// and FixedUpdate_Back expect.
		targetAttackRange = Util.RandomMinMax(heroData.atkRange * 0.5f, heroData.atkRange) * -direction.x;
	}

	 // 케릭터의 뎁스 설정
	protected virtual void SetSortingOrder()
	{		
		// Skill takes priority over retreat, which takes priority over the class and weight bands.
		// Heavier heroes get lower orders and are drawn behind lighter ones.
		if(isSkill)
		{
			character.GetComponent<SpriteRenderer>().sortingOrder = 20;
		}
		else if(isBack)
		{
			character.GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
		else if(heroData.classType == ClassType.WARDEN)
		{
			character.GetComponent<SpriteRenderer>().sortingOrder = 13;
		}
		else
		{
			switch(heroData.weight)
			{
				case Weight.LIGHT: 
				{
					character.GetComponent<SpriteRenderer>().sortingOrder = Util.RandomMinMax(9, 12);
					break;
				}
				case Weight.MIDDLE: 
				{
					character.GetComponent<SpriteRenderer>().sortingOrder = Util.RandomMinMax(5, 8);
					break;
				}
				case Weight.HEAVY: 
				{
					character.GetComponent<SpriteRenderer>().sortingOrder = Util.RandomMinMax(1, 4);
					break;
				}
			}
		}
	}

	 // 움직임 설정하기
	public virtual void SetMove(bool move_)
	{
		isMove = move_;
	}
	
	 // 자동 실행 설정
	public virtual void EnableAttack(bool enable_)
	{
		enableAttack = enable_;
	}
	

	 // 리더 가져오기
	protected HeroBase GetLeader()
	{
		if(characterType == CharacterType.USER)
		{
			return GameManager.I.userData.leader;
		}
		else if(characterType == CharacterType.OPPONENT)
		{
			return GameManager.I.opponentData.leader;
		}

		return null;
	}

	 // 가까이있는 타겟 정보 가져오기
	protected GameObject GetNearTarget()
	{
		// In stage mode every hero targets GameManager's nearest monster whatever its team; in
		// arena mode each team targets the other's nearest hero.
		if(Main.I.gameType == GameType.STAGE)
		{
			return GameManager.I.nearMonster;
		}

		if(characterType == CharacterType.USER)
		{
			return GameManager.I.nearOpponentHero;
		}
		else if(characterType == CharacterType.OPPONENT)
		{
			return GameManager.I.nearUserHero;
		}

		return null;
	}

	 // 타겟 가져오기
	protected void GetTargetList(ref List<GameObject> target_list)
	{
		// 스테이지 타겟 정보
		if(Main.I.gameType == GameType.STAGE)
		{
			// Appends to the list without clearing it. In stage mode it takes only monsters whose
			// x is less than the camera x plus 640; in arena mode it takes every hero of the other
			// team.
			for(int i = 0; i < GameManager.I.monsterList.Count; i++)
			{
				GameObject monster = GameManager.I.monsterList[i];
				
				if(monster.transform.position.x < Camera.main.transform.position.x + 640f)
				{
					target_list.Add(monster);
				}
			}
		}
		// 아레나 타겟 정보
		else
		{
			// 내가 유저
			if(characterType == CharacterType.USER)
			{
				for(int i = 0; i < GameManager.I.opponentData.heroList.list.Count; i++)
				{
					GameObject hero = GameManager.I.opponentData.heroList.list[i].gameObject;
					
					target_list.Add(hero);
				}
			}
			// 내가 상대
			else if(characterType == CharacterType.OPPONENT)
			{
				for(int i = 0; i < GameManager.I.userData.heroList.list.Count; i++)
				{
					GameObject hero = GameManager.I.userData.heroList.list[i].gameObject;
					
					target_list.Add(hero);
				}
			}
		}
	}

	public float GetMaxCoolDownTime()
	{
		// Reads slot 0 only. For example, a 10 s cooldown with a rune rate of 0.2 gives 8 s.
		return skillData[0].coolDownTime - ((skillData[0].coolDownTime) * skillCoolEquipRate);
	}

	protected float GetSkillValue(int skill_index)
	{
		// Each level above 1 adds skillUpValue percent of the base, then the rune rate scales the
		// total. For example, 50 with 10% at level 3 gives 60, and a rune rate of 0.1 makes it 66.
		return (skillData[skill_index].skillValue + (((skillLevel[skill_index] - 1) * (skillData[skill_index].skillValue * (skillData[skill_index].skillUpValue * 0.01f))))) + ((skillData[skill_index].skillValue + (((skillLevel[skill_index] - 1) * (skillData[skill_index].skillValue * (skillData[skill_index].skillUpValue * 0.01f))))) * skillUpEquipRate);
	}

	protected float GetDotValue(int skill_index)
	{
		// Same level and rune scaling as GetSkillValue, applied to the dot value.
		return (skillData[skill_index].dotValue + (((skillLevel[skill_index] - 1) * (skillData[skill_index].dotValue * (skillData[skill_index].dotUpValue * 0.01f))))) + ((skillData[skill_index].dotValue + (((skillLevel[skill_index] - 1) * (skillData[skill_index].dotValue * (skillData[skill_index].dotUpValue * 0.01f))))) * skillUpEquipRate);
	}

	protected float GetHealValue(int skill_index)
	{
		// Here each level adds skillUpValue as a flat amount. For example, 200 + 2 × 20 = 240,
		// which a rune rate of 0.1 raises to 264.
		return (skillData[skill_index].skillValue + ((skillLevel[skill_index] - 1) * skillData[skill_index].skillUpValue)) + ((skillData[skill_index].skillValue + ((skillLevel[skill_index] - 1) * skillData[skill_index].skillUpValue)) * skillUpEquipRate);
	}
	
	protected float GetBuffValue(int skill_index)
	{
		// Flat per-level growth like GetHealValue, returned as a fraction. For example, 20 + 2 × 5
		// = 30 becomes 0.3.
		return ((skillData[skill_index].skillValue + ((skillLevel[skill_index] - 1) * skillData[skill_index].skillUpValue)) + ((skillData[skill_index].skillValue + ((skillLevel[skill_index] - 1) * skillData[skill_index].skillUpValue)) * skillUpEquipRate)) * 0.01f;
	}

	protected float GetAtkSynastryValue(int monster_id)
	{
		float value = 0;
		// Only ids of 40000 and above are looked up in bossTable; any other id gives 0. Heroes
		// whose heroType has no matching case also get 0.
		if(monster_id >= 40000)
		{
			BossTable.BossData bossData = Main.I.bossTable.dic[monster_id];
			switch(heroData.heroType)
			{
				case HeroType.FLIGHT: 		value += bossData.atkSynastry[0]; break;
				case HeroType.MACHINE: 		value += bossData.atkSynastry[1]; break;
				case HeroType.SUMMONER: 	value += bossData.atkSynastry[2]; break;
				case HeroType.WILD_BEAST: 	value += bossData.atkSynastry[3]; break;
				case HeroType.TRAINER: 		value += bossData.atkSynastry[4]; break;
			}
		}
		
		// The table values are percentages, so the result is a fraction of the damage to add.
		return value * 0.01f;
	}
}
