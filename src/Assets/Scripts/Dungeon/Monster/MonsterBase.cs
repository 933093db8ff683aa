/*
 * Shared behaviour for dungeon monsters: Init scales stats from the monster table by level, and
 * each frame Update runs hit recovery, stun and damage-over-time timers and the anger phases,
 * while FixedUpdate handles hovering and walking. Damage arrives through OnTriggerStay2D from
 * colliders tagged HeroAttack or HeroSkill, and through damage-over-time ticks; both paths
 * subtract from hp, show a number, refresh the HP gauge and call Death once hp reaches zero or
 * below. Death sets isDeath, awards score and gold and unregisters the monster from GameManager.
 * Init must run before Start, because SetFlyValue reads monsterData there.
 */
using UnityEngine;
using System.Collections.Generic;

///<sammary>
///モンスター共通クラス
///</sammary>
public class MonsterBase : Monster
{
    /// <summary>
    /// character is the parent for damage-over-time particles; the two anger objects are shown by
    /// Update_Angry and hidden again on death.
    /// </summary>
    public GameObject pivot;
    public GameObject character;
    public GameObject angrySteam;
    public GameObject angryEffect;
    public MonsterHPGauge hpGauge;

    /// <summary>
    /// Row for this monster's id, set in Init; later reads of high, stats and rewards all depend on
    /// it.
    /// </summary>
    public MonsterTable.MonsterData monsterData { get; protected set; }

    // Output--------------------------------------------------------------------
    public Animator animator { get; protected set; }
    public Vector2 direction { get; protected set; }
    public float flyHeight { get; protected set; }
    public float flyAmplitude { get; protected set; }

    /// <summary>
    /// Colliders that recently hit this monster; OnTriggerStay2D ignores a collider while it is
    /// listed, and Update_Hit drops each entry once its time plus delayTime has passed.
    /// </summary>
    private List<HitData> _hitDataList = new List<HitData>();

    /// <summary>
    /// Starts both anger objects hidden, caches the Animator and clears the move, hit and death
    /// flags before any Init call.
    /// </summary>
    protected virtual void Awake()
    {
        characterType = CharacterType.MONSTER;

        if (angrySteam != null)
            angrySteam.SetActive(false);

        if (angryEffect != null)
            angryEffect.SetActive(false);

        animator = GetComponent<Animator>();

        isMove = false;
        isHit = false;
        isDeath = false;
    }

    protected virtual void Start()
    {
        // Faces left (x = -1), which FixedUpdate_Move uses as the walking direction.
        direction = new Vector2(-1, 0);
        SetFlyValue();
    }

    /// <summary>
    /// Timers and damage ticks run before Update_Angry, so a tick that lowers hp can start an anger
    /// phase in the same frame; nothing runs while paused.
    /// </summary>
    protected virtual void Update()
    {
        if (GameManager.I.isPause) return;

        Update_Hit();
        Update_Stun();
        Update_Dot();
        Update_Angry();
        Update_Death();
    }

    ///<sammary>
    ///HItのアップデート
    ///</sammary>
    protected virtual bool Update_Hit()
    {
        if (isHit)
        {
            _hitTime += Time.deltaTime;
            // The flinch lasts 0.2 s; while isHit is set, FixedUpdate_Move keeps the monster
            // still.
            if (_hitTime >= 0.2f)
            {
                isHit = false;
                _hitTime = 0;
            }
        }

        // Stepping i back after a removal keeps the next entry from being skipped.
        for (int i = 0; i < _hitDataList.Count; i++)
        {
            var hitData = _hitDataList[i];
            if (Time.time > hitData.time + hitData.delayTime)
            {
                _hitDataList.Remove(hitData);
                --i;
            }
        }

        return true;
    }

    ///<sammary>
    ///気絶のアップデート
    ///</sammary>
    protected virtual bool Update_Stun()
    {
        // Each stun ticks its own timer; finished ones lose their effect object and leave the
        // list, with i stepped back after the removal.
        for (int i = 0; i < stunInfoList.Count; i++)
        {
            var stun_info = stunInfoList[i];
            stun_info.Update();

            if (!stun_info.enable)
            {
                Destroy(stun_info.effectObject);
                stunInfoList.Remove(stun_info);
                --i;
            }
        }

        return true;
    }

    ///<sammary>
    ///継続ダメージのアップデート
    ///</sammary>
    protected virtual bool Update_Dot()
    {
        // DotAttack処理
        for (int i = 0; i < dotAttackInfoList.Count; i++)
        {
            var dot_attack_info = dotAttackInfoList[i];
            // True only on frames where the tick interval elapsed.
            if (dot_attack_info.Update())
            {
                // Outside PLAY the tick is still used up but deals nothing.
                if (GameManager.I.gameState == GameManager.GameState.PLAY)
                {
                    // Example: a range of 10 to 20 rolls 14; with critical 0.5 a critical tick
                    // becomes 14 + 7 = 21. The number shown is cut to int, while hp keeps the
                    // fraction.
                    float damage = Util.RandomMinMax(dot_attack_info.valueMin, dot_attack_info.valueMax);
                    bool is_critical = Util.GetPercent() < dot_attack_info.criticalPercent;
                    if (is_critical)
                        damage += damage * dot_attack_info.critical;

                    hp -= damage;

                    // ダメージ数値表示
                    EffectManager.I.CreateHitNumberEffect(gameObject, 0, (int)damage, is_critical);

                    // A tick can kill the monster without any collision.
                    if (hp <= 0)
                    {
                        // 死亡
                        Death();
                        // Stops the loop once the monster has died, which also skips the removal
                        // check for this entry.
                        break;
                    }
                    else
                    {
                        // A surviving tick restarts the 0.2 s flinch and shows the gauge at the
                        // new ratio.
                        isHit = true;
                        _hitTime = 0;

                        // HPゲージ設定
                        hpGauge.hpValue = hp / maxHp;
                        hpGauge.gameObject.SetActive(true);
                    }
                }
            }

            // 終了のものを削除
            if (!dot_attack_info.enable)
            {
                // Finished entries lose their particle object as well as their place in the list.
                Destroy(dot_attack_info.effectObject);
                dotAttackInfoList.Remove(dot_attack_info);
                --i;
            }
        }

        return true;
    }

    ///<sammary>
    ///怒りのアップデート
    ///</sammary>
    protected virtual void Update_Angry()
    {
        // Only types other than MONSTER get anger phases.
        if (monsterType == MonsterType.MONSTER)
            return;

        if (isDeath)
            return;

        // Each phase fires once, since it only runs while its object is inactive; a missing object
        // turns that phase off.
        if (angrySteam != null && angrySteam.activeSelf == false)
        {
            // With maxHp 300, the first phase starts at hp 198 or less and sets criticalRate to
            // 10; the second starts at 99 or less and raises it to 30. A hit passing both
            // thresholds runs both in one frame, leaving 30.
            if (hp <= maxHp * 0.66f)
            {
                criticalRate = 10;
                animator.SetBool("isAngry", true);
                angrySteam.SetActive(true);
            }
        }

        if (angryEffect != null && angryEffect.activeSelf == false)
        {
            if (hp <= maxHp * 0.33f)
            {
                criticalRate = 30;
                angryEffect.SetActive(true);
            }
        }
    }

    ///<sammary>
    ///死亡のアップデート
    ///</sammary>
    protected virtual void Update_Death()
    {
    }

    /// <summary>
    /// Hovering runs before walking; both stop while paused.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (GameManager.I.isPause) return;

        FixedUpdate_Fly();
        FixedUpdate_Move();
    }

    ///<sammary>
    ///浮遊運動の制御
    ///</sammary>
    protected virtual bool FixedUpdate_Fly()
    {
        // Heavy gravity is the default, so dead, stunned or ground monsters (high 0) fall; only a
        // hovering monster switches it off below.
        rigidbody2D.gravityScale = 300f;

        if (isDeath)
            return false;

        if (monsterData.high == 0)
            return false;

        if (IsStun())
            return false;

        rigidbody2D.gravityScale = 0;

        // 浮遊移動
        Vector3 translate = transform.localPosition;
        // direction is a struct property, so it is copied here, changed and written back at the
        // end.
        Vector3 direction = this.direction;
        // Moves 0.5 units per physics step while direction.y is 1 or -1; direction.y starts at 0
        // from Start.
        translate.y += direction.y * 0.5f;

        // Reverses at the band edges: for high 1 (height 50, amplitude 20) the monster bobs
        // between groundYPos + 40 and groundYPos + 60.
        if (direction.y > 0)
        {
            if (translate.y >= GameBGManager.I.groundYPos + flyHeight + flyAmplitude / 2)
                direction.y = -1;
        }
        else
        {
            if (translate.y <= GameBGManager.I.groundYPos + flyHeight - flyAmplitude / 2)
                direction.y = 1;
        }

        transform.localPosition = translate;
        this.direction = direction;

        return true;
    }

    ///<sammary>
    ///移動の制御
    ///</sammary>
    protected virtual bool FixedUpdate_Move()
    {
        if (isMove == false)
            return true;

        // direction.x is -1 from Start, so a positive speed moves the monster left by speed units
        // each physics step.
        float speed_x = direction.x * this.speed;

        // Walking stops while dead, flinching or stunned, once the player's hp reaches zero, and
        // outside PLAY; the isMove animator flag follows.
        if (speed_x != 0 && !isDeath && !isHit && !IsStun()
            && GameManager.I.userData.hp > 0
            && GameManager.I.gameState == GameManager.GameState.PLAY)
        {
            Vector3 pos = transform.localPosition;
            pos.x += speed_x;
            transform.localPosition = pos;
            animator.SetBool("isMove", true);
        }
        else
        {
            animator.SetBool("isMove", false);
        }

        return true;
    }

    ///<sammary>
    ///トリガープッシュ、プレイヤー攻撃ダメージを受ける処理
    ///</sammary>
    protected virtual void OnTriggerStay2D(Collider2D collider_)
    {
        // OnTriggerStay2D fires every physics step during an overlap, so the guards below keep one
        // attack from hitting on every step.
        if (GameManager.I.isPause) return;

        if (isDeath) return;

        // Colliders already set to ignore this monster, and ones still listed in _hitDataList, are
        // skipped.
        if (Physics2D.GetIgnoreCollision(rigidbody2D.collider2D, collider_)) return;

        for (int i = 0; i < _hitDataList.Count; i++)
        {
            var hit_data = _hitDataList[i];
            if (hit_data.collider2D.Equals(collider_))
                return;
        }

        // PlayerAttack
        if (collider_.gameObject.tag == "HeroAttack")
        {
            var atkinfo = collider_.gameObject.GetComponent<AttackInfo>();

            // Damage is rolled in the attack's range, and a critical adds damage × critical, as in
            // Update_Dot.
            float damage = Util.RandomMinMax(atkinfo.atkMin, atkinfo.atkMax);
            bool is_critical = Util.GetPercent() < atkinfo.criticalRate;

            if (is_critical)
                damage += (damage * atkinfo.critical);

            hp -= damage;

            // Hit処理
            EffectManager.I.CreateHitEffect(this.gameObject, atkinfo);

            // ダメージ数値表示
            EffectManager.I.CreateHitNumberEffect(gameObject, 1, (int)damage, is_critical);

            // A disposable attack is destroyed on hit; a lasting one has its collision with this
            // monster turned off and is also listed for 0.2 s.
            if (atkinfo.disposable == true)
            {
                Destroy(collider_.gameObject);
            }
            else
            {
                Physics2D.IgnoreCollision(rigidbody2D.collider2D, collider_, true);
                _hitDataList.Add(new HitData(collider_, 0.2f));
            }

            // The sound follows the attack's hitEffect; other values play none.
            if (atkinfo.hitEffect == HitEffect.KNIFE)
                SoundManager.I.PlaySound("HitSword");
            else if (atkinfo.hitEffect == HitEffect.LAUNCH)
                SoundManager.I.PlaySound("HitBow");
            else if (atkinfo.hitEffect == HitEffect.STRIKE)
                SoundManager.I.PlaySound("HitPunch");
            else if (atkinfo.hitEffect == HitEffect.MAGIC)
                SoundManager.I.PlaySound("HitMagic");
            else if (atkinfo.hitEffect == HitEffect.CANNON)
                SoundManager.I.PlaySound("HitBomb");

            // Survivors flinch, play the hit animation and show the HP gauge.
            if (hp <= 0)
            {
                Death();
            }
            else
            {
                isHit = true;
                _hitTime = 0;
                animator.SetTrigger("isHit");

                // HPゲージ設定
                hpGauge.hpValue = hp / maxHp;
                hpGauge.gameObject.SetActive(true);

                // Only MONSTER types are knocked back, by a 300 impulse along +x; other types are
                // made kinematic instead.
                if (monsterType == MonsterType.MONSTER)
                {
                    rigidbody2D.velocity = Vector2.zero;
                    rigidbody2D.AddForce(new Vector2(300, 0), ForceMode2D.Impulse);
                }
                else
                {
                    rigidbody2D.isKinematic = true;
                }
            }
        }
        // Player SkillAttack
        else if (collider_.gameObject.tag == "HeroSkill")
        {
            var skill_attack_info = collider_.gameObject.GetComponent<SkillAttackInfo>();

            // Only STROKE, DOC and DOM deal direct damage; other skill types go straight to the
            // damage-over-time and stun setup.
            if (skill_attack_info.skillType == SkillType.STROKE
                || skill_attack_info.skillType == SkillType.DOC
                || skill_attack_info.skillType == SkillType.DOM)
            {
                float damage = Util.RandomMinMax(skill_attack_info.atkMin, skill_attack_info.atkMax);
                bool is_critical = Util.GetPercent() < skill_attack_info.criticalRate;

                if (is_critical)
                    damage += (damage * skill_attack_info.critical);

                hp -= damage;

                // Hit処理
                EffectManager.I.CreateHitEffect(this.gameObject, skill_attack_info);

                // ダメージ数値表示
                EffectManager.I.CreateHitNumberEffect(gameObject, 1, (int)damage, is_critical);
            }

            // Both are tried on every skill hit; each returns early when its time is 0.
            SetDotAttack(skill_attack_info);
            SetStun(skill_attack_info);

            // DOC skills hit again after the value[1] interval, since they are only listed in
            // _hitDataList and keep colliding; other lasting skills stop colliding after the first
            // hit.
            if (skill_attack_info.disposable == true)
            {
                Destroy(collider_.gameObject);
            }
            else if (skill_attack_info.skillType == SkillType.DOC)
            {
                _hitDataList.Add(new HitData(collider_, Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[1].value));
            }
            else
            {
                Physics2D.IgnoreCollision(rigidbody2D.collider2D, collider_, true);
            }

            // Hit sounds play only for STROKE and DOM; DOC hits are silent.
            if (skill_attack_info.skillType == SkillType.STROKE
                || skill_attack_info.skillType == SkillType.DOM)
            {
                if (skill_attack_info.hitEffect == HitEffect.KNIFE)
                    SoundManager.I.PlaySound("HitSword");
                else if (skill_attack_info.hitEffect == HitEffect.LAUNCH)
                    SoundManager.I.PlaySound("HitBow");
                else if (skill_attack_info.hitEffect == HitEffect.STRIKE)
                    SoundManager.I.PlaySound("HitPunch");
                else if (skill_attack_info.hitEffect == HitEffect.MAGIC)
                    SoundManager.I.PlaySound("HitMagic");
                else if (skill_attack_info.hitEffect == HitEffect.CANNON)
                    SoundManager.I.PlaySound("HitBomb");
            }

            // This runs for every skill type, so a skill with no direct damage still causes
            // flinch, the gauge and knockback.
            if (hp <= 0)
            {
                Death();
            }
            else
            {
                isHit = true;
                _hitTime = 0;
                animator.SetTrigger("isHit");

                // HPゲージ設定
                hpGauge.hpValue = hp / maxHp;
                hpGauge.gameObject.SetActive(true);

                if (monsterType == MonsterType.MONSTER)
                {
                    // Knockback grows by type: NORMAL 300, STRONG 900, and AIRBORNE 1200 sideways
                    // plus 1200 upward only for ground monsters (high 0); other knockback types
                    // push nothing.
                    if(skill_attack_info.knockbackType == KnockbackType.NORMAL)
                    {
                        rigidbody2D.velocity = Vector2.zero;
                        rigidbody2D.AddForce(new Vector2(300, 0), ForceMode2D.Impulse);
                    }
                    else if (skill_attack_info.knockbackType == KnockbackType.STRONG)
                    {
                        rigidbody2D.velocity = Vector2.zero;
                        rigidbody2D.AddForce(new Vector2(900, 0), ForceMode2D.Impulse);
                    }
                    else if (skill_attack_info.knockbackType == KnockbackType.AIRBORNE)
                    {
                        if (monsterData.high == 0)
                        {
                            rigidbody2D.velocity = Vector2.zero;
                            rigidbody2D.AddForce(new Vector2(1200, 1200), ForceMode2D.Impulse);
                        }
                        else
                        {
                            rigidbody2D.velocity = Vector2.zero;
                            rigidbody2D.AddForce(new Vector2(1200, 0), ForceMode2D.Impulse);
                        }
                    }
                }
                else
                {
                    rigidbody2D.isKinematic = true;
                }
            }
        }
    }

    /// <summary>
    /// Clamps hp to 0 and sets isDeath, which OnTriggerStay2D, Update_Angry and both FixedUpdate
    /// steps check to stop damage, movement and anger. The body is made non-kinematic and launched
    /// by a (1500, 1500) impulse, and its box collider becomes a trigger. The GameObject stays in
    /// the scene; Destroy removes it.
    /// </summary>
    protected virtual void Death()
    {
        hp = 0;
        isDeath = true;
        animator.SetBool("isDeath", true);

        if (angrySteam != null)
            angrySteam.SetActive(false);

        if (angryEffect != null)
            angryEffect.SetActive(false);

        ClearDotAttackInfoList();
        ClearStunInfoList();

        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.isKinematic = false;

        rigidbody2D.AddForce(new Vector2(1500, 1500), ForceMode2D.Impulse);

        GetComponent<BoxCollider2D>().isTrigger = true;

        // Player Score   
        GameManager.I.score.value += point;

        // gold
        ObjectManager.I.CreateGold(gameObject, transform.position, gold);

        hpGauge.gameObject.SetActive(false);

        // サウンド
        float percent = Util.GetPercent();
        // The roll picks one of three death sounds: below 33, below 66, or otherwise.
        if(percent < 33)
        {
            SoundManager.I.PlaySound("MonDeath01");
        }
        else if(percent < 66)
        {
           SoundManager.I.PlaySound("MonDeath02");
        }
        else
        {
            SoundManager.I.PlaySound("MonDeath03");
        }

        // Clears GameManager's nearMonster reference and list entry so neither keeps pointing at
        // the dead monster.
        if (GameManager.I.nearMonster == gameObject)
        {
            GameManager.I.nearMonster = null;
        }

        GameManager.I.monsterList.Remove(gameObject);
    }

    protected virtual void Destroy()
    {
        Destroy(this.gameObject);
    }

    ///<sammary>
    ///初期化
    ///</sammary>
    public virtual void Init(int level_, MonsterType monster_type)
    {
        level = level_;
        monsterType = monster_type;
        monsterData = Main.I.monsterTable.dic[id];

        // Growth factor per level above 1: level 5 with upValue 10 gives (5 - 1) × 0.1 = 0.4, so
        // attackMin 50 becomes 70 and hp 1000 becomes 1400; level 1 keeps the base values.
        var upper = (level - 1) * (monsterData.upValue * 0.01f);

        atkMin = monsterData.attackMin + (monsterData.attackMin * upper);
        atkMax = monsterData.attackMax + (monsterData.attackMax * upper);
        criticalRate = 0f;
        critical = 1;
        maxHp = monsterData.hp + monsterData.hp * upper;
        hp = maxHp;

        // Speed varies per spawn by a factor of RandomMinMax(90, 110) × 0.01, about 10% either way
        // of moveSpeed.
        speed = monsterData.moveSpeed * (Util.RandomMinMax(90, 110) * 0.01f);
        // Adding 0.5 before the int cast rounds the bonus: point 25 with factor 0.4 gives 25 +
        // (int)10.5 = 35.
        point = monsterData.point + (int)((monsterData.point * upper) + 0.5f);
        gold = Util.RandomMinMax(monsterData.goldMin, monsterData.goldMax);

        // Only MONSTER types walk; others keep isMove false from Awake.
        if (monsterType == MonsterType.MONSTER)
            isMove = true;
    }

    ///<sammary>
    ///継続ダメージを設定
    ///</sammary>
    public override void SetDotAttack(SkillAttackInfo skill_attack_info)
    {
        // Skills with no damage-over-time length add nothing.
        if (skill_attack_info.dotTime == 0)
            return;

        var collider = gameObject.GetComponent<BoxCollider2D>();

        // Subtypes with no damage-over-time counterpart map to NONE and add nothing.
        DotAttackInfo.Type type;
        if (skill_attack_info.atkSubType == AttackSubType.BLEEDING)
            type = DotAttackInfo.Type.BLEEDING;
        else if (skill_attack_info.atkSubType == AttackSubType.FIRE)
            type = DotAttackInfo.Type.FIRE;
        else if (skill_attack_info.atkSubType == AttackSubType.ICE)
            type = DotAttackInfo.Type.ICE;
        else if (skill_attack_info.atkSubType == AttackSubType.POISON)
            type = DotAttackInfo.Type.POISON;
        else if (skill_attack_info.atkSubType == AttackSubType.LIGHTNING)
            type = DotAttackInfo.Type.LIGHTNING;
        else
            type = DotAttackInfo.Type.NONE;

        if (type == DotAttackInfo.Type.NONE)
            return;

        // A repeat of the same type from the same character is ignored, not refreshed or stacked.
        if (IsSameDot(skill_attack_info.characterType, skill_attack_info.characterId, type))
            return;

        // 新しい継続ダメージ情報を登録
        var dot_attack_info = new DotAttackInfo();
        dot_attack_info.characterType = skill_attack_info.characterType;
        dot_attack_info.characterId = skill_attack_info.characterId;

        // EffectSetting
        if (skill_attack_info.atkSubType == AttackSubType.BLEEDING)
            dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Bleeding");
        else if (skill_attack_info.atkSubType == AttackSubType.FIRE)
            dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Fire");
        else if (skill_attack_info.atkSubType == AttackSubType.ICE)
            dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Ice");
        else if (skill_attack_info.atkSubType == AttackSubType.POISON)
            dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Poision");
        else if (skill_attack_info.atkSubType == AttackSubType.LIGHTNING)
            dot_attack_info.effectObject = EffectManager.I.CreateParticle("ParticleEffect_Dot-Lightning");

        // Parenting to character makes the particle follow the monster; bleeding sits one collider
        // height above the character's position, other types at it.
        dot_attack_info.effectObject.transform.parent = character.transform;
        if (type == DotAttackInfo.Type.BLEEDING)
        {            
            dot_attack_info.effectObject.transform.position = character.transform.position + new Vector3(0, collider.size.y, 0);          
        }
        else
        {
            dot_attack_info.effectObject.transform.position = character.transform.position;
        }

        dot_attack_info.type = type;
        dot_attack_info.durationTime = skill_attack_info.dotTime;

        // The skill's total damage is split over the tick count: dotTime 3 with a 0.5 interval
        // gives 6 ticks, so dotAtkMin 60 becomes 10 per tick. The cast floors the count, and Max
        // keeps it at 1 when dotTime is shorter than one interval.
        int dot_count = (int)Mathf.Max(1, skill_attack_info.dotTime / Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[0].value);
        dot_attack_info.valueMin = skill_attack_info.dotAtkMin / dot_count;
        dot_attack_info.valueMax = skill_attack_info.dotAtkMax / dot_count;
        dot_attack_info.critical = skill_attack_info.critical;
        dot_attack_info.criticalPercent = skill_attack_info.criticalRate;        

        dotAttackInfoList.Add(dot_attack_info);
    }

    ///<sammary>
    ///気絶を設定
    ///</sammary>
    public override void SetStun(SkillAttackInfo skill_attack_info)
    {
        // Nothing happens when the skill has no stun time.
        if (skill_attack_info.stunTime == 0)
            return;

        // ICE maps to FROST, LIGHTNING to ELECTRO, every other subtype to NORMAL.
        StunInfo.Type type;
        if (skill_attack_info.atkSubType == AttackSubType.ICE)
            type = StunInfo.Type.FROST;
        else if (skill_attack_info.atkSubType == AttackSubType.LIGHTNING)
            type = StunInfo.Type.ELECTRO;
        else
            type = StunInfo.Type.NORMAL;

        // The same character repeating the same stun type is ignored before the chance is rolled.
        if (IsSameStun(skill_attack_info.characterId, type))
            return;

        // 確率判定
        if (Util.GetPercent() >= skill_attack_info.stunRate)
            return;

        var collider = gameObject.GetComponent<BoxCollider2D>();

        // A stun of the same type from another source is passed to ResetDurationTime with this
        // skill's stunTime instead of adding a second entry.
        for (int i = 0; i < stunInfoList.Count; i++)
        {
            var stun_info = stunInfoList[i];
            if (stun_info.type == type)
            {
                stun_info.ResetDurationTime(skill_attack_info.stunTime);
                return;
            }
        }

        // 新しい気絶情報を登録
        StunInfo _stunInfo;
        _stunInfo = new StunInfo();
        _stunInfo.characterId = skill_attack_info.characterId;

        // EffectSetting
        if (type == StunInfo.Type.FROST)
        {
            _stunInfo.effectObject = EffectManager.I.CreateEffect("Effect_Stun-Frost");
            // Ground monsters get sprite 0 at the bottom edge of the box collider; hovering ones
            // get sprite 1 at their own position.
            if (monsterData.high == 0)
            {
                _stunInfo.effectObject.GetComponent<SingleSprite>().SetSprite(0);
                _stunInfo.effectObject.transform.position = transform.position + new Vector3(0, collider.center.y - collider.size.y / 2, 0);
            }
            else
            {
                _stunInfo.effectObject.GetComponent<SingleSprite>().SetSprite(1);
                _stunInfo.effectObject.transform.position = this.transform.position;
            }
        }
        else
        {
            // NORMAL and ELECTRO stuns share this effect, placed at the box collider's top edge.
            _stunInfo.effectObject = EffectManager.I.CreateEffect("Effect_Stun-Normal");
            _stunInfo.effectObject.transform.position = this.transform.position + new Vector3(0, collider.center.y + collider.size.y / 2, 0);
        }

        // Stun effects are parented to the monster itself rather than to character.
        _stunInfo.effectObject.transform.parent = this.transform;
        _stunInfo.type = type;
        _stunInfo.durationTime = skill_attack_info.stunTime;

        stunInfoList.Add(_stunInfo);
    }

    /// <summary>
    /// Maps the table's high value to hover height and bob amplitude; 0 means a ground monster, and
    /// values outside 0 to 3 leave both unchanged.
    /// </summary>
    protected virtual void SetFlyValue()
    {
        switch (monsterData.high)
        {
            case 0:
                flyHeight = 0;
                flyAmplitude = 0;
                break;
            case 1:
                flyHeight = 50;
                flyAmplitude = 20;
                break;
            case 2:
                flyHeight = 60;
                flyAmplitude = 20;
                break;
            case 3:
                flyHeight = 70;
                flyAmplitude = 20;
                break;
        }
    }
}
