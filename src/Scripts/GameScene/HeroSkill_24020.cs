/*
 * A skill object whose behaviour comes entirely from MagicBallObject.
 */
using UnityEngine;

public class HeroSkill_24020 : MagicBallObject {
}
