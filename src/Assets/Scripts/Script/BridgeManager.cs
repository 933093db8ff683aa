/*
 * Runs a timed loading screen between levels. A static setter stores the next level's name, Start
 * resets the gauge and frees memory, and Update fills the gauge over loadingTime seconds before
 * asking Main to load that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BridgeManager : MonoBehaviour
{
	private static BridgeManager _instance;
	
	public Image loadingGauge;
	public Text loadingText;
	public Text tipText;
	public float loadingTime;
	private static string _nextLevelName = string.Empty;
	
	private int _step;
	private float _stepTime;
	
	public static BridgeManager I
	{
		get
		{
			return GetInstance();
		}
	}
	
	static BridgeManager GetInstance()
	{
		// Searches for the named object on every access and creates one if none is found, so
		// _instance is overwritten on each call.
		var gameObject = GameObject.Find("BridgeManager");
		if(gameObject != null)
		{
			_instance = gameObject.GetComponent<BridgeManager>();
		}
		else
		{
			_instance = new GameObject("BridgeManager").AddComponent<BridgeManager>();
		}
		
		return _instance;
	}
	
	void Start()
	{
		loadingGauge.fillAmount = 0;
		loadingText.text = "0%";
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		SetStep(0);
	}
	
	void Update()
	{
		_stepTime += Time.deltaTime;
		int percent;
		switch (_step)
		{
		case 0:
			// With loadingTime 2, at 0.5 seconds the fill is 0.25 and the text reads 25%.
			if (_stepTime < loadingTime)
			{
				loadingGauge.fillAmount = _stepTime / loadingTime;
				percent = (int)(loadingGauge.fillAmount * 100);
				loadingText.text = percent + "%";
			}
			else 
			{
				loadingGauge.fillAmount = 1;
				loadingText.text = "100%";
				Main.I.LoadLevel(_nextLevelName);
				// Step 1 does nothing, so LoadLevel runs only once.
				SetStep(1);
			}
			break;
		case 1:
			break;
		}
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	public static void SetNextLevel(string next_level_name)
	{
		_nextLevelName = next_level_name;
	}
	
	void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0;
	}
}
