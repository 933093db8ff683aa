using UnityEngine;

// Hero 14020's skill: a large magic ball.
public class HeroSkill_24020 : MagicBallObject {
}
