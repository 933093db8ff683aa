/*
 * Boss fire-breath skill whose lifetime follows its Animator. It destroys itself once a
 * non-looping state on layer 0 has played 99 percent of the way through.
 */
using UnityEngine;

public class BossSkill_FireBreath : BossSkillBase {
    
    public Animator animator { get; private set; }

    protected override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        // A zero-length state is skipped. Looping states never remove the object. base.Update is
        // not called here.
        if(stateInfo.length != 0)
        {
            if (stateInfo.loop == false)
            {
                float time = stateInfo.normalizedTime;
                if (time >= 0.99f)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
