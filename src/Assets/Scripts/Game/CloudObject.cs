/*
 * Moves a cloud and its shadow left at a random speed; once fully off screen, it re-randomizes and
 * re-enters past x 2048 at a random height.
 */
using UnityEngine;

public class CloudObject : MonoBehaviour 
{
    public float speed { get; private set; }

    public SingleSprite cloud;
    public SingleSprite shadow;

	// Use this for initialization
	void Start () 
    {
        Init();
	}
	
	// Update is called once per frame
	void Update () 
    {
        Vector3 pos = transform.position;

        pos.x -= Time.deltaTime * speed;

        if (pos.x < -cloud.spriteRenderer.sprite.bounds.size.x)
        {
            Init();

            pos.x = 2048 + cloud.spriteRenderer.sprite.bounds.size.x;
            pos.y = Util.RandomMinMax(100, 620);
        }

        transform.position = pos;
	}

    public void Init()
    {
        // The shadow reuses the cloud's index, so its sprite list must be at least as long.
        int sprite_id = Random.Range(0, cloud.spriteList.Count);

        cloud.SetSprite(sprite_id);
        shadow.SetSprite(sprite_id);

        speed = Util.RandomMinMax(20, 50);

        float scale = Util.RandomMinMax(60, 100) * 0.01f;

        transform.localScale = new Vector3(scale, scale, 1);
    }
}
