using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Heroes, runes and items (jobs J21-J31), driven by the taps a user sends; gold, items and runes come from the
// game's own developer console.
public class HeroesTests
{
    static UserInfo User { get { return Main.I.userInfo; } }
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }

    // A veteran in Main's idle step, whose leader has that level (set on the server, read back with the console).
    static void EnterMain(string deviceId, int leaderLevel = 20)
    {
        Play.EnterMain(deviceId);
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && MainUIManager.I != null);
        Account.Hero(10000).level = leaderLevel;
        Command("get user info");
    }

    // Types a line into the developer console and enters it.
    static void Command(string line)
    {
        Play.Tap("MainUIManager", "OnCommandBtnClick");
        Play.Until(() => MainUIManager.I.commandDlg.IsActive());
        MainUIManager.I.commandDlg.inputField.text = line;
        Play.Tap("MainUIManager/commandDlg", "OnEnterBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && !MainUIManager.I.commandDlg.IsActive());
    }

    // The path of one of a list's cloned boxes (named alike), after naming it for the tap.
    static string PathOf(Component c)
    {
        c.gameObject.name = c.GetType().Name + "-" + c.GetInstanceID();
        string path = c.gameObject.name;
        for (Transform t = c.transform.parent; t != null; t = t.parent)
            path = t.gameObject.name + "/" + path;
        return path;
    }

    static void TapOn(Component c, string handler, string argument = null)
    {
        Play.Tap(PathOf(c), handler, argument);
    }

    static void Yes()
    {
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        Play.Tap("MainUIManager/messageBoxDlg", "OnYesBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
    }

    static string Message()
    {
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        return MainUIManager.I.messageBoxDlg.messageText.text;
    }

    [Fact]
    public void Explore()
    {
        EnterMain("heroes-explore");
        Command("insert gold -5000");
        Command("insert rune -101001");
        Assert.Equal(5000, User.gold.value);
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        Play.Until(() => MainUIManager.I.heroListDlg.IsActive());
        EngineLoop.Run(2);
        System.Console.WriteLine(EngineLoop.Show());
        var box = MainUIManager.I.heroListDlg.heroInfoBoxList.First(b => b.heroId == 11010);
        System.Console.WriteLine("BOX " + PathOf(box) + " hire " + box.hireButton.gameObject.activeSelf);
        TapOn(box, "OnBtnClick");
        EngineLoop.Run(2);
        System.Console.WriteLine(EngineLoop.Show());
    }
}
