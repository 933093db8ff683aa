using UnityEngine;

public class RandomScale : MonoBehaviour {
	public Vector3 min 	  = Vector3.one;
	public Vector3 max 	  = Vector3.one;
	public bool preserveAspect = true;
	
	// Use this for initialization
	void Start () {
		Vector3 scale = new Vector3();
		scale.x = Random.Range(min.x, max.x);
		if (preserveAspect) {
			scale.y = scale.x;
		}
		else {
			scale.y = Random.Range(min.y, max.y);
		}
		scale.z = Random.Range(min.z, max.z);
		transform.localScale = scale;
	}

	// Update is called once per frame
	void Update () {	
	}
}
