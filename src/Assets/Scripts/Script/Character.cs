/*
 * Base for combat characters, holding the damage-over-time, buff and stun entries applied to it;
 * subclasses override SetDotAttack and SetStun to add entries, which do nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Character : MonoBehaviour
{
	public int id;
	[HideInInspector]
	public CharacterType characterType;
	public List<DotAttackInfo> dotAttackInfoList = new List<DotAttackInfo>();
	public List<BuffInfo> buffInfoList = new List<BuffInfo>();
	public List<StunInfo> stunInfoList = new List<StunInfo>();
	
	public virtual void SetDotAttack(SkillAttackInfo skill_attack_info)
	{
	}
	
	public virtual void SetStun(SkillAttackInfo skill_attack_info)
	{
	}
	
	public bool IsStun()
	{
		// Any stun entry, from any source, counts as stunned.
		return stunInfoList.Count > 0;
	}
	
	public bool IsSameDot(DotAttackInfo dot_attack_info)
	{
		return IsSameDot(dot_attack_info.characterType, dot_attack_info.characterId, dot_attack_info.type);
	}
	
	/// <summary>
	/// A dot matches only when source kind, source id and dot type all agree, so one source may
	/// hold several dot types at once.
	/// </summary>
	public bool IsSameDot(CharacterType character_type, int character_id, DotAttackInfo.Type type_)
	{
		for (int i = 0; i < dotAttackInfoList.Count; i++)
		{
			var item = dotAttackInfoList[i];
			
			if (item.characterType == character_type &&
				item.characterId == character_id &&
				item.type == type_)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsSameStun(StunInfo stun_info)
	{
		return IsSameStun(stun_info.characterId, stun_info.type);
	}
	
	/// <summary>
	/// Unlike dots, stuns are matched without the source kind, so equal ids of different kinds
	/// count as the same.
	/// </summary>
	public bool IsSameStun(int character_id, StunInfo.Type type_)
	{
		for (int i = 0; i < stunInfoList.Count; i++)
		{
			var item = stunInfoList[i];
			
			if (item.characterId == character_id &&
				item.type == type_)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Destroys each entry's effect object before emptying the list, so no effect outlives its
	/// entry.
	/// </summary>
	public void ClearBuffInfoList()
	{
		for (int i = 0; i < buffInfoList.Count; i++)
		{
			var buffInfo = buffInfoList[i];
			Destroy(buffInfo.effectObject);
		}
		buffInfoList.Clear();
	}
	
	public void ClearDotAttackInfoList()
	{
		for (int i = 0; i < dotAttackInfoList.Count; i++)
		{
			var dotAttackInfo = dotAttackInfoList[i];
			Destroy(dotAttackInfo.effectObject);
		}
		dotAttackInfoList.Clear();
	}
	
	public void ClearStunInfoList()
	{
		for (int i = 0; i < stunInfoList.Count; i++)
		{
			var stunInfo = stunInfoList[i];
			Destroy(stunInfo.effectObject);
		}
		stunInfoList.Clear();
	}
}
