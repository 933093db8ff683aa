/*
 * Holds one attack's data: owner side and character, attack types, damage range, critical values
 * and hit effect. Code fills the hidden fields; the Inspector sets only hitPoint, disposable and
 * itemBox.
 */
using UnityEngine;

public class AttackInfo : MonoBehaviour 
{
	// Direction
	[HideInInspector] 
	public CharacterType characterType;
	// Common
	[HideInInspector] 
	public int characterId;
	[HideInInspector] 
	public AttackMainType atkMainType;
	[HideInInspector] 
	public AttackSubType atkSubType;
	// Special
	[HideInInspector] 
	public float atkMin;
	[HideInInspector] 
	public float atkMax;
	[HideInInspector] 
	public float critical;
	[HideInInspector] 
	public float criticalRate;
	[HideInInspector] 
	public HitEffect hitEffect;

	public Transform hitPoint;
	public bool disposable;
	public bool itemBox;
}
