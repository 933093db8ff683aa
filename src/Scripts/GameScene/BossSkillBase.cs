/*
 * Base for boss skills that live for activeTime seconds. Update accumulates unpaused time. When
 * that reaches activeTime, it spawns one attack object from the prefab at the camera position
 * under the same parent, copies this object's SkillAttackInfo onto it, and destroys itself.
 * Subclasses that override Update must call base.Update for the timer and the spawn to happen.
 */
using UnityEngine;

public class BossSkillBase : MonoBehaviour {
    public GameObject bossSkillAttackObjectPrefab;
    public float activeTime;
    /// <summary>
    /// Seconds elapsed while unpaused; subclasses read it, but it only advances inside base.Update.
    /// </summary>
    protected float _currentActiveTime;
	
    protected virtual void Start ()
    {
	
	}
	
	protected virtual void Update ()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        _currentActiveTime += Time.deltaTime;
        // The spawn and the destroy happen in the same frame, so this path spawns at most one
        // attack object per instance.
        if (_currentActiveTime >= activeTime)
        {
            CreateBossSkillAttackObject();

            Destroy(gameObject);
        }
    }

    protected void CreateBossSkillAttackObject()
    {
        GameObject objSkillAttack = Instantiate(bossSkillAttackObjectPrefab) as GameObject;
        objSkillAttack.transform.parent = transform.parent;
        objSkillAttack.transform.position = Camera.main.transform.position;

        SkillAttackInfo skillAttackInfo = objSkillAttack.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref skillAttackInfo);
    }

    protected void SetSkillAttackInfo(ref SkillAttackInfo skill_attack_info)
    {
        // Both this object and the spawned prefab need a SkillAttackInfo. The new one gets the
        // BossSkill tag and this object's attack, critical, damage-over-time, stun, knockback and
        // height values.
        SkillAttackInfo skillAttackInfo = GetComponent<SkillAttackInfo>();

        skill_attack_info.gameObject.tag = "BossSkill";
        skill_attack_info.characterType = skillAttackInfo.characterType;
        skill_attack_info.atkMainType = skillAttackInfo.atkMainType;
        skill_attack_info.atkSubType = skillAttackInfo.atkSubType;
        skill_attack_info.atkMin = skillAttackInfo.atkMin;
        skill_attack_info.atkMax = skillAttackInfo.atkMax;
        skill_attack_info.atkMin = skillAttackInfo.atkMin;
        skill_attack_info.atkMax = skillAttackInfo.atkMax;
        skill_attack_info.critical = skillAttackInfo.critical;
        skill_attack_info.criticalRate = skillAttackInfo.criticalRate;
        skill_attack_info.characterId = skillAttackInfo.characterId;
        skill_attack_info.skillType = skillAttackInfo.skillType;
        skill_attack_info.skillLevel = skillAttackInfo.skillLevel;
        skill_attack_info.dotTime = skillAttackInfo.dotTime;
        skill_attack_info.dotAtkMin = skillAttackInfo.dotAtkMin;
        skill_attack_info.dotAtkMax = skillAttackInfo.dotAtkMax;
        skill_attack_info.stunTime = skillAttackInfo.stunTime;
        skill_attack_info.stunRate = skillAttackInfo.stunRate;
        skill_attack_info.knockbackType = skillAttackInfo.knockbackType;
        skill_attack_info.height = skillAttackInfo.height;
    }
}
