using UnityEngine;

// Hero 13050's skill shot: a piercing projectile.
public class HeroSkill_23050 : ProjectileObject {
}
