/*
 * Puts the attached particle system on the chosen sorting layer and order on wake, and destroys
 * its object once the particles finish.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Particle2DObject : MonoBehaviour {
	public string layerName = "Effect";
	public int sortingOrder = 1;
	
	void Awake() {
		particleSystem.renderer.sortingLayerName = layerName;
		particleSystem.renderer.sortingOrder = sortingOrder;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.I.isPause)
			return;
		
		// Update also runs in the editor here, so this guard keeps edit mode from destroying scene
		// objects.
		if(Application.isPlaying == true) {
			if(particleSystem.IsAlive() == false) {
				Destroy(gameObject);
			}
		}
	}
}
