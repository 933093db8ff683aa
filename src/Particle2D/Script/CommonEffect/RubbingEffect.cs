using UnityEngine;

public class RubbingEffect : MonoBehaviour {
	public string layerName = "Effect";
	public int sortingOrder = 1;
	
	void Awake() {
		renderer.sortingLayerName = layerName;
		renderer.sortingOrder = sortingOrder;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
