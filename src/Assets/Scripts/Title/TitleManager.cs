/*
 * Runs the title scene as a small timed step machine. Start initializes Main, reads the stored
 * policy flag and enters step 0, and Update adds frame time to the step timer. After one second in
 * step 0, the policy dialog opens only when the flag is 0 and the country code is "KR". Step 1
 * waits until that dialog is inactive, then saves the flag, requests a version check and parks in
 * step 99. ReadyGame and StartGame switch the title UI held by TitleUIManager.I.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

public class TitleManager : MonoBehaviour
{
	private int _policyFlag = 0;
	private int _step = 0;
	private float _stepTime = 0f;


	private static TitleManager _instance		= null;
	public static TitleManager I { get { return GetInstance(); }}
	
	
	/// <summary>
	/// 객체를 반환한다.
	/// </summary>
	/// <returns>
	/// 객체.
	/// </returns>
    static TitleManager GetInstance()
    {
        GameObject target = GameObject.Find("TitleManager");

        if (target != null)
        {
            _instance = target.GetComponent<TitleManager>();
        }
        else
        {
            // With no object named "TitleManager" in the scene, a new one is created and returned.
            _instance = new GameObject("TitleManager").AddComponent<TitleManager>();
        }


        return _instance;
    }
	
	
	/// <summary>
	/// 시작
	/// </summary>
	void Start()
	{
		Main.I.Init();

		// A saved value overrides the default of 0.
		_policyFlag = PlayerPrefs.GetInt("policy_flag", _policyFlag);
		
		SetStep(0);
	}

	/// <summary>
	/// 업데이트.
	/// </summary>
	void Update()
	{
		_stepTime += Time.deltaTime;
		switch(_step)
		{
		case 0:		// enter contents
			if(_stepTime >= 1.0f)
			{
				if(_policyFlag == 0 && Main.I.countryCode == "KR")
				{
					TitleUIManager.I.policyDlg.Enable();
				}
				
				SetStep(1);
			}
			break;
		case 1:
			// If step 0 opened no dialog, this is already false on the first frame of step 1.
			if(TitleUIManager.I.policyDlg.IsActive() == false)
			{
				_policyFlag = 1;
				PlayerPrefs.SetInt("policy_flag", _policyFlag);
				
				NetworkManager.I.CheckVersion(1);
				// No case handles step 99, so from here Update only grows _stepTime.
				SetStep(99);
			}
			break;
		}
	}

	/// <summary>
	/// 파괴
	/// </summary>
	void OnDestroy()
	{
        _instance = null;
	}

	/// <summary>
	/// 게임 준비
	/// </summary>
	public void ReadyGame()
	{
		Main.I.userInfo.gameOption.LoadOption();
		Main.I.userInfo.userStageInfo.LoadSelectHero();
		Main.I.userInfo.userArenaInfo.LoadOffenceSelectHero();


		
		TitleUIManager.I.touchTheScreen.SetActive(true);
		TitleUIManager.I.startButton.interactable = true;
		
		SoundManager.I.PlayBgm("Bgm03");
	}
	
	/// <summary>
	/// 게임 시작
	/// </summary>
	public void StartGame()
	{
		TitleUIManager.I.touchTheScreen.SetActive(false);
		TitleUIManager.I.startButton.interactable = false;

		Main.I.LoadLevel("Main");


	}
	
	/// <summary>
	/// 게임 종료.
	/// </summary>
	public void GameExit()
	{
		Main.I.GameExit();
	}
	
	/// <summary>
	/// 단계를 설정한다.
	/// </summary>
	/// <param name='step_'>
	/// Step.
	/// </param>
	private void SetStep(int step_)
	{
		_step = step_;
		// The one second wait in step 0 is counted from this reset.
		_stepTime = 0f;
	}
}
