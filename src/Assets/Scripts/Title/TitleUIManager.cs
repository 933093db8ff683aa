/*
 * Holds the title scene's dialogs, wait indicator, touch prompt and start button as serialized
 * fields, reached through I, which finds an object named "TitleUIManager" on each access or
 * creates one. Start makes the start button non-interactive until TitleManager.ReadyGame enables
 * it. OnEscapeClick, an override from EscapeKeyProcess, opens the exit dialog. The start button's
 * click goes to TitleManager.StartGame. The message box and wait helpers pass their arguments
 * straight to the dialog components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TitleUIManager : EscapeKeyProcess
{
	public UIPolicyDlg				policyDlg				= null;
	public UISignUpDlg				signUpDlg				= null;
	public UIDialogBase				gameExitDlg				= null;
	public UIMessageBoxDlg			messageBoxDlg			= null;
	public UIWaitMessage			waitMessage				= null;
	public GameObject				touchTheScreen			= null;
	public GameObject				uiRoot					= null;
	public Button					startButton				= null;
	
	private static TitleUIManager	_instance				= null;
	public static TitleUIManager I { get { return GetInstance(); }}


	/// <summary>
	/// 객체를 반환한다.
	/// </summary>
	/// <returns>
	/// 객체.
	/// </returns>
    static TitleUIManager GetInstance()
    {
        GameObject target = GameObject.Find("TitleUIManager");

        if (target != null)
        {
            _instance = target.GetComponent<TitleUIManager>();
        }
        else
        {
            _instance = new GameObject("TitleUIManager").AddComponent<TitleUIManager>();
        }


        return _instance;
    }

	/// <summary>
	/// 시작
	/// </summary>
	protected override void Start()
	{
		startButton.interactable = false;
	}
	
	/// <summary>
	/// 업데이트.
	/// </summary>
	protected override void Update()
	{
		// Calling the base keeps EscapeKeyProcess's per-frame work running for this object.
		base.Update();
	}

	/// <summary>
	/// 파괴
	/// </summary>
	protected void OnDestroy()
	{
        _instance = null;
	}

	/// <summary>
	/// Raises the escape click event.
	/// </summary>
	protected override void OnEscapeClick()
	{
		gameExitDlg.Enable();
	}

	public void OnStartBtnClick()
	{
		TitleManager.I.StartGame();
	}

	public void WaitMessage(bool enable_)
	{
		waitMessage.Enable(enable_);
	}

	/// <summary>
	/// Two-choice form: the caller gives separate callbacks for yes and no.
	/// </summary>
	public void MessageBox(string title_text, string message_text, Action yes_action, Action no_action)
	{
		messageBoxDlg.Enable(title_text, message_text, yes_action, no_action);
	}

	/// <summary>
	/// Single-choice form with one callback for confirmation.
	/// </summary>
	public void MessageBox(string title_text, string message_text, Action ok_action)
	{
		messageBoxDlg.Enable(title_text, message_text, ok_action);
	}
}
