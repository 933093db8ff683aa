/*
 * A tappable ghost whose activeTime acts as its health in seconds. _currentTime grows with
 * unpaused time and by one per tap, and the HP gauge shows what is left. IsDeath turns true once
 * _currentTime reaches activeTime. BossSkill_GhostAttack polls IsDeath and calls Destroy, which
 * leaves an explosion behind.
 */
using UnityEngine;

public class GhostAttackObject : MonoBehaviour {
    public SingleSprite ghost;
    public SingleSprite aura;
    public MonsterHPGauge monsterHpGauge;

    [HideInInspector]
    public float activeTime;

    private float _currentTime;
    public Animator animator { get; private set; }

	void Start ()
    {
        animator = GetComponent<Animator>();
        // Starts the clip at a random normalized offset from 0 to 1. Ghost and aura get the same
        // random sprite, both transparent until Update fades them in.
        animator.Play("BossSkill-GhostAttack", 0, Util.RandomMinMax(0, 100) * 0.01f);
        int index = Random.Range(0, ghost.spriteList.Count);
        ghost.SetSprite(index);
        ghost.spriteRenderer.color = new Color(1, 1, 1, 0);
        aura.SetSprite(index);
        aura.spriteRenderer.color = new Color(1, 1, 1, 0);
    }
	
	void Update ()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        if(IsDeath())
        {
            return;
        }

        // Once the player is dead or play has stopped, the ghost freezes, and the owning skill
        // removes it.
        if(GameManager.I.userData.hp == 0 || GameManager.I.gameState != GameManager.GameState.PLAY)
        {
            return;
        }

	    for(int i = 0;  i < GameManager.I.touchInfoList.Count; i++)
        {
            TouchInfo touchInfo = GameManager.I.touchInfoList[i];
            if(touchInfo.collider.gameObject == ghost.gameObject)
            {
                TouchDamage();
                // At most one tap counts per frame.
                break;
            }
        }

        // The ghost fades in over its first 0.5 s of accumulated time; taps add to that time, so a
        // tap also speeds up the fade.
        if(_currentTime < 0.5f)
        {
            ghost.spriteRenderer.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, _currentTime / 0.5f);
        }
        else
        {
            ghost.spriteRenderer.color = Color.white;
        }

        aura.spriteRenderer.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, Util.T(2));

        _currentTime += Time.deltaTime;
        if (_currentTime < activeTime)
        {
            // With activeTime 10, 3 s alive and two taps give _currentTime 5 and a gauge of 0.5.
            // After death the gauge keeps its last value.
            monsterHpGauge.hpValue = 1 - (_currentTime / activeTime);
        }
	}

    private void CreateTikEffect(Vector3 pos_)
    {
        GameObject obj = EffectManager.I.CreateEffect("Effect-Tik");
        obj.transform.parent = GameManager.I.gameRoot.transform;
        obj.transform.position = ghost.transform.position;

        // One of two hit sounds is picked by comparing Util.GetPercent with 50.
        if(Util.GetPercent() < 50)
        {
            SoundManager.I.PlaySound("HitBoss01");
        }
        else
        {
            SoundManager.I.PlaySound("HitBoss02");
        }
    }

    public bool IsDeath()
    {
        if(_currentTime >= activeTime)
        {
            return true;
        }

        return false;
    }

    public void TouchDamage()
    {
        CreateTikEffect(transform.position);

        _currentTime += 1;
    }

    public void Destroy()
    {
        GameObject effect = EffectManager.I.CreateEffect("Effect_Explosion");
        effect.transform.parent = transform.parent;
        effect.transform.position = ghost.transform.position;
        effect.transform.localScale = Vector3.one;
        effect.GetComponent<Animator>().SetInteger("Index", 3);
        Destroy(gameObject);
    }
}
