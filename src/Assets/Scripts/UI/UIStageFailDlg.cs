/*
 * Shows a stage-failure dialog with tips chosen at random without repeats. Replay and exit both
 * clear the StageManager and reload the Main level. Exit and the escape key also set the game type
 * to NONE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageFailDlg : UIDialogBase
{
	public UITipWindow[] tipWindow;

	protected override void Start()
	{
		base.Start();

		var samples = new List<int>();
		for(var i = 0; i < 4; i++)
		{
			samples.Add(i);
		}

		// Each pick removes its index from the pool, so at most four tip windows get distinct tips
		// from 0 to 3.
		for(var i = 0; i < tipWindow.Length; i++)
		{
			var random = UnityEngine.Random.Range(0, samples.Count);
			tipWindow[i].SetTip(samples[random]);
			samples.RemoveAt(random);
		}

		samples.Clear();
	}

	protected override void Update()
	{
		base.Update();
	}

	public void OnReplayButtonClick()
	{
		var stageManager = GameManager.I.GetComponent<StageManager>();
		stageManager.Clear();
		Main.I.LoadLevelBridge("Main");
	}

	public void OnExitButtonClick()
	{
		var stageManager = GameManager.I.GetComponent<StageManager>();
		stageManager.Clear();
		Main.I.gameType = GameType.NONE;
		Main.I.LoadLevelBridge("Main");
	}
	protected override void OnEscapeClick()
	{
		OnExitButtonClick();
	}
}
