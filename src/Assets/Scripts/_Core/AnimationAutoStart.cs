using UnityEngine;

public class AnimationAutoStart : MonoBehaviour 
{
	public int index;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		Animator anim = GetComponent<Animator>();
		if(anim!=null)
		{
			anim.SetInteger("Index", index);
		}
	}

}
