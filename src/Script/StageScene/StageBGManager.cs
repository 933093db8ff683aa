/*
 * Sets up the far, near and ground background layers for the current stage from an inspector table
 * chosen by the stage's background type. Awake assigns each layer's sprite, records widths and
 * scroll values in inherited fields, and can spawn a particle effect under the main camera. Start
 * runs the base setup and then puts a copy of each layer one texture width to its right.
 */
using UnityEngine;

public class StageBGManager : GameBGManager {
	[System.Serializable]
	public class GameBgData {
		public Sprite farBackground;
		[Range(0.0f, 1.0f)]
		public float farBackgroundValue;
		
		public Sprite nearBackground;
		[Range(0.0f, 1.0f)]
		public float nearBackgroundValue;
		
		public Sprite ground;
		
		public GameObject particleEffectPrefab;
		public Vector3 particlePos;
	}
		
	public BgEffect bgEffect;
	
	public GameBgData[] gameBgData;

	[HideInInspector]
	public int bgIndex = 0;
	
	void Awake() {
		// Background types count from one, so type 1 selects entry 0 of gameBgData.
		bgIndex = Main.I.stageTable.dic[Main.I.playStageId].bgType - 1;
		
		// farBackground
		farBackground.GetComponent<SpriteRenderer>().sprite = gameBgData[bgIndex].farBackground;
		// The width is in texture pixels, read from the sprite's texture rect.
		farBackgroundWidth = farBackground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		farBackgroundValue = gameBgData[bgIndex].farBackgroundValue;
		
		// nearBackground
		nearBackground.GetComponent<SpriteRenderer>().sprite = gameBgData[bgIndex].nearBackground;
		nearBackgroundWidth = nearBackground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		nearBackgroundValue = gameBgData[bgIndex].nearBackgroundValue;
		
		// ground
		ground.GetComponent<SpriteRenderer>().sprite = gameBgData[bgIndex].ground;
		groundWidth = ground.GetComponent<SpriteRenderer>().sprite.textureRect.width;
		// The ground collider's height is used as the ground Y position.
		groundYPos = groundCollider.size.y;
		
		// 파티클 이펙트 스폰
		if(gameBgData[bgIndex].particleEffectPrefab != null) {
			// 이펙트 스폰
			GameObject particleEffect = (GameObject)Instantiate(gameBgData[bgIndex].particleEffectPrefab);
			// Parented to the camera so the effect moves with the view; particlePos is relative to
			// the camera.
			particleEffect.transform.parent = Camera.main.transform;
			particleEffect.transform.localPosition = gameBgData[bgIndex].particlePos;
		}
	}
	
	// Use this for initialization
	protected override void Start () {
		// The copies are made after Awake assigned the sprites, so each clone shows the stage's
		// sprite.
		base.Start();
		
		// 이미지 깔아주기
		// farBackground
		GameObject farBackgroundClone = (GameObject)Instantiate(farBackground);
		farBackgroundClone.transform.parent = farBackground.transform;
		// Set after parenting, so the offset is in the original's local space and a unit scale
		// matches the parent.
		farBackgroundClone.transform.localPosition = new Vector3(farBackgroundWidth, 0.0f, 0.0f);
		farBackgroundClone.transform.localScale = Vector3.one;
		
		// nearBackground
		GameObject nearBackgroundClone = (GameObject)Instantiate(nearBackground);
		nearBackgroundClone.transform.parent = nearBackground.transform;
		nearBackgroundClone.transform.localPosition = new Vector3(nearBackgroundWidth, 0.0f, 0.0f);
		nearBackgroundClone.transform.localScale = Vector3.one;

		// ground
		GameObject groundClone = (GameObject)Instantiate(ground);
		groundClone.transform.parent = ground.transform;
		groundClone.transform.localPosition = new Vector3(groundWidth, 0.0f, 0.0f);
		groundClone.transform.localScale = Vector3.one;
	}
}
