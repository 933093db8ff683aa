using System;
using System.IO;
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

    [Theory]
    [InlineData("<dataroot><row><Section>1</Section><Interval></Interval></row></dataroot>", typeof(FormatException))]
    [InlineData("<dataroot><row><Section>1</Section></row><row><Section>1</Section></row></dataroot>", typeof(ArgumentException))]
    public void MalformedSectionRowIsRefused(string xml, Type refusal)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Xml", "Malformed.xml");
        File.WriteAllText(file, xml);
        try
        {
            Assert.Throws(refusal, () => new StageSectionTable().Init("Xml/Malformed"));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
