/*
 * Ice hero whose normal attack fires a bolt from attackPoint, and whose skill rains skill objects
 * from above at a fixed rate while isSkill is set. Update_Skill drives the spawning.
 * FixedUpdate_Move hides the skill flag from the base movement, so movement runs as if no skill
 * were active.
 */
using UnityEngine;

public class Hero_14080 : HeroBase {
	public GameObject iceBoltPrefab;
	public GameObject skillObjectPrefab;
	private float _createIceBoltTime = 0f;

	protected override bool Update_Skill() {
		base.Update_Skill();
		if( isSkill ) {
			float time = 0.1f;
			_createIceBoltTime += Time.deltaTime;
			// Spawns once every 0.1 s while the skill lasts; subtracting the interval keeps the
			// leftover time, so frame jitter does not lower the rate.
			if( _createIceBoltTime >= time ) {
				CreateSkillObject();
				_createIceBoltTime -= time;
			}
		}
		return true;
	}

	protected override bool FixedUpdate_Move() {
		bool backup = isSkill;
		// isSkill is restored right after the call, so only the base movement sees false.
		isSkill = false;
		bool ret = base.FixedUpdate_Move();
		isSkill = backup;
		return ret;
	}

	public void CreateIceBolt() {
		GameObject ice_bolt_object = (GameObject)Instantiate( iceBoltPrefab );
		ice_bolt_object.transform.parent = transform.parent;
		ice_bolt_object.transform.position = attackPoint.transform.position;
		ice_bolt_object.transform.localScale = transform.localScale;
		if( characterType == CharacterType.OPPONENT ) {
			Util.SetLayerRecursively( ice_bolt_object, LayerMask.NameToLayer( "HeroAttack" ), LayerMask.NameToLayer( "OpponentHeroAttack" ) );
		}
		AttackInfo attack_info = ice_bolt_object.GetComponent<AttackInfo>();
		SetAttackInfo( ref attack_info );
		MagicBallObject script = ice_bolt_object.GetComponent<MagicBallObject>();
		script.direction = new Vector3( originalDir.x, 0f, 0f );
		SoundManager.I.PlaySound( "IceCast01" );
	}
	
	public void CreateSkillObject() {
		GameObject skill_object = (GameObject)Instantiate( skillObjectPrefab );
		skill_object.transform.parent = transform.parent;
		// Spawns 200 to 700 units ahead along direction and 750 to 770 high (720 plus 30 to 50);
		// the flight itself follows originalDir.
		skill_object.transform.position = new Vector3( transform.position.x + Util.RandomMinMax( 200, 700 ) * direction.x, 720 + Util.RandomMinMax( 30, 50 ), 0f );
		skill_object.transform.localScale = transform.localScale;
		if( characterType == CharacterType.OPPONENT ) {
			Util.SetLayerRecursively( skill_object, LayerMask.NameToLayer( "HeroAttack" ), LayerMask.NameToLayer( "OpponentHeroAttack" ) );
		}
		SkillAttackInfo skill_attack_info = skill_object.GetComponent<SkillAttackInfo>();
		SetSkillAttackInfo( ref skill_attack_info, 0 );
		HeroSkill_24080 script = skill_object.GetComponent<HeroSkill_24080>();
		script.direction = new Vector3( originalDir.x, 0f, 0f );
	}
}
