/*
 * Shows the arena defeat screen with random tips and returns to the main scene on exit or escape.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIArenaFailDlg : UIDialogBase
{
    public UITipWindow[] tipWindow;

    protected override void Start()
    {
        base.Start();

        List<int> tipList = new List<int>();
        for ( int i = 0; i < 4; i++ )
        {
            tipList.Add(i);
        }

        // Drawing and removing from the pool of tip indices 0 to 3 gives each window a different
        // tip.
        for (int i = 0; i < tipWindow.Length; i++)
        {
            int index = Random.Range(0, tipList.Count);
            tipWindow[i].SetTip(tipList[index]);
            tipList.RemoveAt(index);            
        }

        tipList.Clear();
    }
    
    protected override void Update()
    {
        base.Update();
    }

    public void OnExitButtonClick()
    {
        Main.I.LoadLevelBridge("Main");
    }

    protected override void OnEscapeClick()
    {
        OnExitButtonClick();
    }
}
