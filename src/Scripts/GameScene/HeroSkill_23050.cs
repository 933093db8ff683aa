/*
 * A skill object whose behaviour comes entirely from ProjectileObject.
 */
using UnityEngine;

public class HeroSkill_23050 : ProjectileObject {
}
