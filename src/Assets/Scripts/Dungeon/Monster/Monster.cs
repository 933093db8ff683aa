/*
 * Abstract holder of monster state: level, combat numbers, point and gold rewards, move, hit and
 * death flags, and hit and death timers for subclasses.
 */
using UnityEngine;

///<sammary>
///モンスターとボスの共通データ（MonsterBase、BossBaseが継承）
///</sammary>
public abstract class Monster : Character
{
    public int level;
    public MonsterType monsterType;

    public float hp;
    public float maxHp;
    public float atkMin;
    public float atkMax;
    public float critical;
    public float criticalRate;
    public float speed;
    public int point;
    public int gold;

    public bool isMove;
    public bool isHit;
    public bool isDeath;

    protected float _hitTime;
    protected float _deathTime;
}
