/*
 * A lazily created singleton that, on Android only, gets the Unity player activity in Awake and
 * forwards method calls to it. On other platforms every call does nothing, and typed calls return
 * default.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour 
{
	private AndroidJavaObject currentActivity;
	private static AndroidManager _instance;
	public static AndroidManager I
	{
		get { return GetInstance(); }
	}
	private static AndroidManager GetInstance()
	{
		// AddComponent runs Awake straight away, so the activity is fetched before the new
		// instance is returned.
		if(_instance==null)
		{
			GameObject go = new GameObject("AndroidManager");
			_instance = go.AddComponent<AndroidManager>();
		}
		return _instance;
	}

	void Awake()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass c = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = c.GetStatic<AndroidJavaObject>("currentActivity");
		}
   	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public AndroidJavaObject GetActivity()
	{
		return currentActivity;
	}
	
	public void Call(string funcName, params object[] args)
	{
		if(currentActivity!=null)
			currentActivity.Call(funcName, args);
	}

	public T Call<T>(string funcName, params object[] args)
	{
		// With no activity, the caller gets default(T): null for references and 0 for numbers.
		T ret = default(T);		
		if(currentActivity!=null)
			ret = currentActivity.Call<T>(funcName, args);
		return ret;
	}

	public void CallStatic(string funcName, params object[] args)
	{
		if(currentActivity!=null)
			currentActivity.CallStatic(funcName, args);
	}
	
	public T CallStatic<T>(string funcName, params object[] args)
	{
		T ret = default(T);		
		if(currentActivity!=null)
			ret = currentActivity.CallStatic<T>(funcName, args);
		return ret;
	}
}
