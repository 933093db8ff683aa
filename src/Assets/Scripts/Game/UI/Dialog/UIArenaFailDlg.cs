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

        for (int i = 0; i < tipWindow.Length; i++)
        {
            int it = Random.Range(0, tipList.Count);
            tipWindow[i].SetTip(tipList[it]);
            tipList.RemoveAt(it);            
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
