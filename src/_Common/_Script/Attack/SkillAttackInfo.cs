using UnityEngine;

public class SkillAttackInfo : AttackInfo {
	/// <summary>
	/// 데미지를 입히는 주체
	/// </summary>
	/// <value>The skill type.</value>
	[HideInInspector]
	public SkillType skillType;
	
	/// <summary>
	/// 쓰인 스킬의 레벨 정보
	/// </summary>
	[HideInInspector]
	public int skillLevel;
	
	[HideInInspector]
	public float dotTime;
	
	[HideInInspector]
	public float dotAtkMin;
	
	[HideInInspector]
	public float dotAtkMax;
	
	[HideInInspector]
	public float stunTime;
	
	[HideInInspector]
	public float stunRate;
	
	/// <summary>
	/// 넉백 종류. None이 아니면 넉백이 된다.
	/// </summary>
	[HideInInspector]
	public KnockbackType knockbackType;
	
	/// <summary>
	/// 몇층의 몬스터까지 때릴 것인지
	/// </summary>
	[HideInInspector]
	public int height;
}
