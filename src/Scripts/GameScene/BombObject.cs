/*
 * Runs a thrown bomb through a timed fuse. Start gives it one impulse. Update then counts time
 * through a three-step state machine that drives the Animator's Action value, and destroys the
 * object when the pop animation finishes. A hit on a Hero, Monster or Boss skips straight to the
 * pop step. FixedUpdate mirrors the sprite to match the horizontal direction, and nothing runs
 * while the game is paused.
 */
using UnityEngine;

public class BombObject : ProjectileObject {
    public float popTime;

    private int _step;
    private float _stepTime;

    public Animator animator { get; protected set; }

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Use this for initialization
    protected override void Start ()
    {
        // This is a single impulse, so after it the bomb flies on physics alone; direction and
        // speed are inherited members.
        rigidbody2D.AddForce(direction * speed, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    protected override void Update ()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        base.Update();

        _stepTime += Time.deltaTime;
        // The two timed steps split popTime 60/40, and SetStep zeroes the clock between them. With
        // popTime 2, step 0 ends at 1.2 s and step 1 ends 0.8 s later, 2 s in total.
        switch(_step)
        {
            case 0:
                {
                    if(_stepTime >= popTime*0.6f)
                    {
                        animator.SetInteger("Action", 1);
                        SetStep(1);
                    }
                }
                break;
            case 1:
                {
                    if (_stepTime >= popTime * 0.4f)
                    {
                        // Kinematic plus trigger stops the body moving and colliding solidly while
                        // it pops.
                        rigidbody2D.isKinematic = true;
                        collider2D.isTrigger = true;

                        animator.SetInteger("Action", 2);
                        SetStep(2);
                    }
                }
                break;
            case 2:
                {
                    if(animator.GetCurrentAnimatorStateInfo(0).IsName("Bomb-Pop"))
                    {
                        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                        float time = stateInfo.normalizedTime;
                        if (time >= 0.99f)
                        {
                            Destroy(gameObject);
                        }
                    }
                }
                break;
        }
	}

    protected override void FixedUpdate()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        Vector3 scale = transform.localScale;
        Vector3 moveDir = direction;
        // An x below zero gives a positive scale.x and above zero a negative one; an x of zero
        // leaves the facing as it was.
        if (moveDir.x < 0)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        else if (moveDir.x > 0)
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        transform.localScale = scale;

        direction = moveDir;
    }

    private void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0;
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision_)
    {
        // Once the bomb is popping, further hits are ignored so the pop is not restarted.
        if (_step == 2)
        {
            return;
        }

        if (collision_.gameObject.tag == "Hero" || collision_.gameObject.tag == "Monster" || collision_.gameObject.tag == "Boss")
        {
            rigidbody2D.isKinematic = true;
            collider2D.isTrigger = true;

            animator.SetInteger("Action", 2);
            SetStep(2);
        }
    }
}
