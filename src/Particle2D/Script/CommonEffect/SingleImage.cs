using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (UnityEngine.UI.Image))]
public class SingleImage : MonoBehaviour {
	
	[System.Serializable]
	public class ImageData {
		public int id;
		public Sprite sprite;
	}
	
	public UnityEngine.UI.Image image;
	public List<ImageData> imageList = new List<ImageData>();
	public Dictionary<int, ImageData> imageDic = new Dictionary<int, ImageData>();
	
	public int currentId { get; private set; }
	
	public bool randomStart;
	
	void Awake() {
		Init();
	}
		
	// Use this for initialization
	void Start () {
		if(randomStart == true) {
			int random = Random.Range(0, imageList.Count);
			SetImage(imageList[random].id);
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	public void SetImage(int id_) {
		Init();
		
		try {
			currentId = id_;
			image.sprite = imageDic[currentId].sprite;
		}
		catch(System.Exception e) {
			Debug.Log("Exception : " + id_ + " " + gameObject.name + " - " + e.ToString());
			throw;
		}
	}
	
	public Sprite GetImage(int id_) {
		return imageDic[id_].sprite;
	}
	
	/// <summary>
	/// 리스트에서 딕셔너리를 만든다.
	/// </summary>
	private void Init() {
		if(imageDic.Count != imageList.Count) {
			// 개수가 다르면 뭔가 문제가 있다는 뜻이므로 리스트를 참조해 딕셔너리를 다시 만든다.
			imageDic.Clear();
			
			for(int i = 0;i < imageList.Count;i++) {
				imageDic.Add(imageList[i].id, imageList[i]);
			}
		}
	}
}
