/*
 * Fire-casting hero. Attack starts the cast animation and sound, and Skill, once the base allows
 * it, picks a ground point for the skill. CreateFireBall launches a ball from attackPoint along
 * the facing direction. CreateSkillObject drops the skill object at the point Skill chose, so
 * Skill must run first for the drop to aim anywhere other than the initial Vector3.one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero_14050 : HeroBase {
	public GameObject fireBallPrefab;
	public GameObject skillObjectPrefab;
	private Vector3 _skillTargetPos = Vector3.one;
	
	public override void Attack() {
		// No attack starts while the hero is running or using its skill.
		if( isRun )
			return;

		if( isSkill )
			return;

		isAttack = true;
		_attackTime = 0f;
		animator.SetTrigger( "isAttack" );
		SoundManager.I.PlaySound( "MagicCast01" );
	}

	public override bool Skill() {
		if( !base.Skill() )
			return false;

		List<GameObject> list = new List<GameObject>();
		GetTargetList( ref list );
		// Aims at a random target's x on the ground line. With no targets it aims 300 units ahead
		// of the camera in the facing direction, at the hero's z.
		if( list.Count > 0 ) {
			int index = UnityEngine.Random.Range( 0, list.Count );
			GameObject monster_object = list[index];
			_skillTargetPos = monster_object.transform.position;
			_skillTargetPos.y = GameBGManager.I.groundYPos;
		}
		else {
			_skillTargetPos.x = Camera.main.transform.position.x + originalDir.x * 300f;
			_skillTargetPos.y = GameBGManager.I.groundYPos;
			_skillTargetPos.z = transform.position.z;
		}
		list.Clear();

		return true;
	}

	public void CreateFireBall() {
		GameObject fire_ball_object = (GameObject)Instantiate( fireBallPrefab );
		fire_ball_object.transform.parent = transform.parent;
		fire_ball_object.transform.position = attackPoint.transform.position;
		fire_ball_object.transform.localScale = transform.localScale;
		// Projectiles from an opponent hero are moved from the HeroAttack layer to
		// OpponentHeroAttack.
		if( characterType == CharacterType.OPPONENT ) {
			Util.SetLayerRecursively( fire_ball_object, LayerMask.NameToLayer( "HeroAttack" ), LayerMask.NameToLayer( "OpponentHeroAttack" ) );
		}
		AttackInfo attack_info = fire_ball_object.GetComponent<AttackInfo>();
		SetAttackInfo( ref attack_info );
		MagicBallObject script = fire_ball_object.GetComponent<MagicBallObject>();
		script.direction = new Vector3( originalDir.x, 0f, 0f );
	}

	public void CreateSkillObject() {
		GameObject skill_object = (GameObject)Instantiate( skillObjectPrefab );
		skill_object.transform.parent = transform.parent;
		skill_object.transform.position = _skillTargetPos;
		if( characterType == CharacterType.OPPONENT ) {
			Util.SetLayerRecursively( skill_object, LayerMask.NameToLayer( "HeroAttack" ), LayerMask.NameToLayer( "OpponentHeroAttack" ) );
		}
		SkillAttackInfo skill_attack_info = skill_object.GetComponent<SkillAttackInfo>();
		SetSkillAttackInfo( ref skill_attack_info, 0 );
	}
}
