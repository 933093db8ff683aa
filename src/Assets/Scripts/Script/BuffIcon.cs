/*
 * Shows one child icon per active buff and lays the visible ones out in a row centred on the
 * parent's origin, re-laying them after each toggle.
 */
using UnityEngine;

public class BuffIcon : MonoBehaviour {
	public float gap;
	public GameObject[] buffIcon;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void EnableIcon(BuffInfo.Type buff_type, bool enable_)
	{
		// The enum value minus one picks the slot, so value 1 is element 0.
		buffIcon[(int)buff_type - 1].SetActive(enable_);
		SetIconPosition();
	}
	
	private void SetIconPosition()
	{
		int enableIconCount = 0;
		for (int i = 0; i < buffIcon.Length; i++)
		{
			if (buffIcon[i].activeSelf)
			{
				enableIconCount++;
			}
		}
		
		Vector3 startIconPosition = Vector3.zero;
		// Centres the row: three icons with gap 2 start at -2 and sit at -2, 0 and 2.
		startIconPosition.x -= (enableIconCount-1) * (gap*0.5f);
		
		for (int i = 0; i < buffIcon.Length; i++)
		{
			if (buffIcon[i].activeSelf)
			{
				buffIcon[i].transform.localPosition = startIconPosition;
				startIconPosition.x += gap;
			}
		}
	}
	
	public bool IsEnable()
	{
		int enableIconCount = 0;
		for (int i = 0; i < buffIcon.Length; i++)
		{
			if (buffIcon[i].activeSelf)
			{
				enableIconCount++;
			}
		}
		
		if (enableIconCount > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void Init()
	{
		for (int i = 0; i < buffIcon.Length; i++)
		{
			buffIcon[i].SetActive(false);
		}
	}
}
