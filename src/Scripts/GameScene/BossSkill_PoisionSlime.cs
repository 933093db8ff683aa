/*
 * Sets the Animator's Index to 1 on start and otherwise relies on the base timer to spawn the
 * attack and destroy itself.
 */
using UnityEngine;

public class BossSkill_PoisionSlime : BossSkillBase {

    public Animator animator { get; private set; }

    protected override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();
        animator.SetInteger("Index", 1);
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        base.Update();
    }
}
