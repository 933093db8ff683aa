/*
 * Arena version of the background manager. Awake reads the far, near and ground sprite widths and
 * the ground collider height, and sets far and near values of 0.2 and 0.
 */
using UnityEngine;

public class ArenaBGManager : GameBGManager 
{
	public GameObject leftCollider;
	public GameObject rightCollider;
	
	void Awake()
	{
		farBackgroundWidth = farBackground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		farBackgroundValue = 0.2f;
		nearBackgroundWidth = nearBackground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		nearBackgroundValue = 0.0f;
		groundWidth = ground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		groundYPos = groundCollider.size.y;
	}
	
	/// <summary>
	/// The empty override drops the base class's per-frame work.
	/// </summary>
	override protected void Update()
	{
	}
}
