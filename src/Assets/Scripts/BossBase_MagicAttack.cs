/*
 * Runs a boss attack cycle. While idle, time builds up until the current skill's cool-down passes
 * and the player has hp left; then the animator's isAttack flag is set. When the "Attack" state
 * nearly ends, the flag and timer reset and the stage background effect is switched off. Skill
 * spawns the magic attack prefab, sets it up for the chosen skill, plays its sound and switches
 * the effect on.
 */
using UnityEngine;

//-------------------------------------------------------
public class BossBase_MagicAttack : BossBase 
{
	//-------------------------------------------------------
	public GameObject magicAttackPrefab;
	public GameObject  magicAttackPoint;
	public bool	childMagicAttack;
	public string skillSoundName;
	
	//-------------------------------------------------------
	protected override bool  Update_Attack()
	{
		if(isDeath)
		{
			return false;
		}
		
		if(isAttack)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack") == true)
			{
				AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
				// A normalizedTime of 0.99 or more means the clip has almost played through once,
				// so the attack ends before the clip loops.
				if(state.normalizedTime >= 0.99f)
				{
					isAttack = false;
					_attackTime = 0;
					animator.SetBool("isAttack", false);

					GameBGManager.I.gameObject.GetComponent<StageBGManager>().bgEffect.Enable(false);
				}
			}
		}
		else
		{
			_attackTime += Time.deltaTime;
			
			if(_attackTime >= skillData[_skillIndex].coolDownTime && GameManager.I.userData.hp > 0)
			{
				isAttack = true;
				_attackTime = 0;
				animator.SetBool("isAttack", true);
			}
		}
		
		return true;
	}
	
	//-------------------------------------------------------
	public void  Skill(int skill_index)
	{
		if(GameManager.I.userData.hp == 0 || GameManager.I.gameState != GameManager.GameState.PLAY)
			return;

		_skillIndex = skill_index;

		Vector3 createPos;

		if(magicAttackPoint != null)
		{
			createPos = magicAttackPoint.transform.position;
		}
		else
		{
			// Camera at (3, 1, -10) spawns at (3, 1, 0).
			createPos = new Vector3
				(Camera.main.transform.position.x
				 , Camera.main.transform.position.y
				 , 0);
		}

		GameObject magicAttack = (GameObject)GameObject.Instantiate(magicAttackPrefab
		                                                            ,createPos
		                                                            ,Quaternion.identity);
		if(childMagicAttack)
		{
			// This branch needs magicAttackPoint to be set.
			magicAttack.transform.parent = magicAttackPoint.transform;
		}
		else
		{
			magicAttack.transform.parent  = this.transform.parent;
		}

		SkillAttackInfo	skillAttackInfo = magicAttack.GetComponent<SkillAttackInfo>();
		SetSkillAttackInfo(ref skillAttackInfo, _skillIndex);

		if(skillSoundName.Length >0)
		{
			SoundManager.I.PlaySound(skillSoundName);
		}

		GameBGManager.I.gameObject.GetComponent<StageBGManager>().bgEffect.Enable(true);
	}
}
