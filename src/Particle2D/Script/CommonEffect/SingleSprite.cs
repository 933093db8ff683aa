using UnityEngine;
using System.Collections.Generic;

public class SingleSprite : MonoBehaviour {
	[System.Serializable]
	public class SpriteData {
		public int id;
		public Sprite sprite;
	}
	
	public SpriteRenderer spriteRenderer;
	public List<SpriteData> spriteList = new List<SpriteData>();
	public Dictionary<int, SpriteData> spriteDic = new Dictionary<int, SpriteData>();
	
	public int currentId { get; private set; }
	
	public bool randomStart;
	
	void Awake() {
		Init();
	}
	
	// Use this for initialization
	void Start () {
		if(randomStart == true) {
			int random = Random.Range(0, spriteList.Count);
			SetSprite(spriteList[random].id);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetSprite(int id_) {
		Init();
		
		try {
			currentId = id_;
			spriteRenderer.sprite = spriteDic[currentId].sprite;
		}
		catch(System.Exception e) {
			Debug.Log("Exception : " + id_ + " " + gameObject.name + " - " + e.ToString());
			throw;
		}
	}
	
	/// <summary>
	/// 리스트에서 딕셔너리를 만든다.
	/// </summary>
	private void Init() {
		if(spriteDic.Count != spriteList.Count) {
			// 개수가 다르면 뭔가 문제가 있다는 뜻이므로 리스트를 참조해 딕셔너리를 다시 만든다.
			spriteDic.Clear();
			
			for(int i = 0;i < spriteList.Count;i++) {
				spriteDic.Add(spriteList[i].id, spriteList[i]);
			}
		}
	}
}
