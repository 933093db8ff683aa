/*
 * Lightning hero whose normal attack and skill both strike a ground point instead of firing
 * forward. Attack and Skill each call SetTargetPos first, and CreateLightning and
 * CreateSkillObject place their objects at the stored _skillTargetPos, so each spawn must follow a
 * target pick. The skill object also throws a burst of rubble and shakes the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero_14090 : HeroBase {
	public GameObject lightningPrefab;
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
		SetTargetPos();
		animator.SetTrigger( "isAttack" );
		SoundManager.I.PlaySound( "LightningCast" );
	}

	public override bool Skill() {
		if( !base.Skill() )
			return false;

		SetTargetPos();

		return true;
	}

	/// <summary>
	/// Chooses a random target from GetTargetList and keeps its x and z, with y snapped to the
	/// ground. With no targets it aims 300 units ahead of the camera along originalDir, at the
	/// hero's z.
	/// </summary>
	private void SetTargetPos() {
		List<GameObject> list = new List<GameObject>();
		GetTargetList( ref list );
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
	}

	public void CreateLightning() {
		GameObject lightning_object = (GameObject)Instantiate( lightningPrefab );
		lightning_object.transform.parent = transform.parent;
		lightning_object.transform.position = _skillTargetPos;
		lightning_object.transform.localScale = transform.localScale;
		if( characterType == CharacterType.OPPONENT ) {
			Util.SetLayerRecursively( lightning_object, LayerMask.NameToLayer( "HeroAttack" ), LayerMask.NameToLayer( "OpponentHeroAttack" ) );
		}
		AttackInfo attack_info = lightning_object.GetComponent<AttackInfo>();
		SetAttackInfo( ref attack_info );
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

		// Ten rubble pieces fly up and sideways: direction x from -1 to just under 1 and y from 1
		// to just under 1.5, normalised, then multiplied by 4000 to just under 6000.
		int count = 10;
		for( int i = 0; i < count; i++ ) {
			GameObject rubble_object = ObjectManager.I.CreateObject( "Object_Rubble" );
			rubble_object.transform.parent = transform.parent;
			rubble_object.transform.position = _skillTargetPos;
			Vector2 force = new Vector2( UnityEngine.Random.Range( -100, 100 ) * 0.01f, UnityEngine.Random.Range( 100, 150 ) * 0.01f );
			rubble_object.rigidbody2D.AddForce( force.normalized * UnityEngine.Random.Range( 4000, 6000 ) );
		}

		// Shakes the game root for 0.4 s with the same amplitude as BossBase.ShakeCamera.
		GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake( new Vector3( 10f, 10f, 0f ), 0.4f );
	}
}
