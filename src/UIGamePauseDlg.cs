/*
 * Pause dialog: opening it pauses the game, and the game unpauses only once the close has
 * finished. Restart or Exit send StageEnd with zero results, then Update waits for the reply
 * before clearing the stage and loading the Main level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGamePauseDlg : UIDialogBase
{
    private bool _endGame;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }
	
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Checked every frame. If the last error code is anything but NONE, the flag stays set and
        // nothing loads.
        if (_endGame && !NetworkManager.I.IsWaitingReply() && NetworkManager.I.lastErrorCode == ErrorCode.NONE)
        {
            StageManager stage_manager = GameManager.I.GetComponent<StageManager>();
            stage_manager.Clear();
            Main.I.LoadLevelBridge("Main");

            _endGame = false;
        }
    }

    public void Resume()
    {
        Enable(false);
    }

    public void Restart() {
        NetworkManager.I.StageEnd(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, StageManager.battleId, 0, 0, 0, 0, 0, 0);
        _endGame = true;
    }

    public void Exit()
    {
        // Unlike Restart, Exit also resets the game type before ending the stage.
        Main.I.gameType = GameType.NONE;
        NetworkManager.I.StageEnd(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, StageManager.battleId, 0, 0, 0, 0, 0, 0);
        _endGame = true;
    }

    protected override void EnableStartEvent()
    {
        base.EnableStartEvent();

        GameManager.I.Pause(true);
    }

    protected override void DisableEndEvent()
    {
        base.DisableEndEvent();

        GameManager.I.Pause(false);
    }

    protected override void OnEscapeClick()
    {
        Resume();
    }
}
