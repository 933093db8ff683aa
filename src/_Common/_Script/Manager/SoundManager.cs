/*
 * Plays background music and one-shot effects through one AudioSource, finding clips by clip name
 * in dictionaries built on Awake. The accessor finds a scene object named SoundManager or creates
 * one. Each effect has a repeat counter that Update lowers by one every 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class SoundManager : MonoBehaviour {
	[System.Serializable]
	public class SoundData {
		public AudioClip clip;
		public float volume;
		
		public int playCount { get; internal set; }
		
		private float _countTime;
		
		public void Update() {
			if(playCount == 0)
				return;
			
			_countTime += Time.deltaTime;
			
			// Example: four quick plays set playCount to 4, and it falls back to 0 after about 0.4
			// seconds without plays.
			if(_countTime >= 0.1f) {
				--playCount;
				_countTime = 0.0f;
			}
		}
	}
	
	#region singleton
	private static SoundManager _instance;
	
	public static SoundManager I {
		get {
			return GetInstance();
		}
	}

	/// <summary>
	/// Searches the scene by name on every access to I.
	/// </summary>
	private static SoundManager GetInstance() {
		GameObject soundManager = GameObject.Find("SoundManager");
		
		if(soundManager != null) {
			_instance = soundManager.GetComponent<SoundManager>();
		}
		else {
			_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
		}
		
		return _instance;
	}
	#endregion

	public List<SoundData> bgmList = new List<SoundData>();
	public Dictionary<string, SoundData> bgmDic = new Dictionary<string, SoundData>();
	
	public List<SoundData> audioList = new List<SoundData>();
	public Dictionary<string, SoundData> audioDic = new Dictionary<string, SoundData>();
	
	void Awake() {
		for(int i = 0;i < bgmList.Count;i++) {
			// Duplicate clip names make Add throw, so names must be unique within each list.
			bgmDic.Add(bgmList[i].clip.name, bgmList[i]);
		}
		
		for(int i = 0;i < audioList.Count;i++) {
			audioDic.Add(audioList[i].clip.name, audioList[i]);
		}
	}
	
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		for(int i = 0;i < audioList.Count;i++) {
			// Only effect entries are counted down; bgm entries are never counted.
			audioList[i].Update();
		}
	}
	
	void OnDestroy() {
		_instance = null;
	}

	public void PlayBgm(string bgm_name) {
		if(bgmDic.ContainsKey(bgm_name) == false)
			return;
		
		// With BGM turned off, this returns before Stop, so any track already playing keeps
		// playing.
		if(Main.I.userInfo.gameOption.playBgm == false)
			return;
		
		try {
			audio.Stop();
			audio.clip = bgmDic[bgm_name].clip;
			audio.volume = bgmDic[bgm_name].volume;
			audio.Play();
		}
		catch(System.Collections.Generic.KeyNotFoundException e) {
			Debug.Log("KeyNotFoundException : " + bgm_name + " - " + e.ToString());
			throw;
		}
	}
	
	public void StopBgm() {
		audio.Stop();
	}

	public void PlaySound(string audio_name) {
		if(audioDic.ContainsKey(audio_name) == false)
			return;
		
		if(Main.I.userInfo.gameOption.playSound == false)
			return;
		
		try {
			// 한 프레임에 같은 사운드가 4번 넘게 재생되지 않도록 한다.
			if(audioDic[audio_name].playCount > 3)
				return;
			
			// A playCount of 0 to 3 still plays; reaching 4 blocks the clip until Update lowers
			// the count.
			audio.PlayOneShot(audioDic[audio_name].clip, audioDic[audio_name].volume);
			audioDic[audio_name].playCount++;
		}
		catch(System.Collections.Generic.KeyNotFoundException e) {
			Debug.Log("KeyNotFoundException : " + audio_name + " - " + e.ToString());
			throw;
		}
	}
}
