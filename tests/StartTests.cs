using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleReadsEveryTable()
    {
        Play.Start("start");
        Play.Until(() => Main.I.isInit);
        Assert.True(Main.I.heroTable.dic[10000].statDic.ContainsKey(30));
    }
}
