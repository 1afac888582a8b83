/*
 * Each test starts the title screen through Play, optionally with saved prefs given as key=value
 * strings, then checks drawn text lines, printed sound lines and the prefs left behind.
 * Play.Restart starts again on the saved prefs, which is how the tests check what is kept.
 */
using System.Linq;
using Xunit;

public class TitleTests
{
    [Fact]
    public void StartIsRefusedWithoutANameAndGoesToTheFirstRoomWithOne()
    {
        Play.Start();
        // The click at (512, 384) is the start button; with an empty name it is refused with a
        // message and the No1 sound at 0.2.
        Play.Do("mouse 512 384", "click");
        Assert.Contains(Play.Drawn, d => d.Contains("\"Please Enters Name\""));
        Assert.Contains("sound effectNo1 0.2", Play.Output);
        Assert.Equal(0, UnityEngine.Application.loadedLevel);

        // The click at (600, 144) focuses the name field. A valid start saves the name as LastName
        // and Key as 2, the value the table needs to survive.
        Play.Do("mouse 600 144", "click", "type Ada", "mouse 512 384", "click", "wait 2");
        Assert.Equal("Ada", Play.Prefs()["LastName"]);
        Assert.Equal("2", Play.Prefs()["Key"]);
        Assert.Equal(1, UnityEngine.Application.loadedLevel);
        Assert.NotNull(UnityEngine.GameObject.Find("PlayerCharacter"));
    }

    [Fact]
    public void NameFieldTakesTypingOnlyAfterAClickAndKeepsAtMost24Characters()
    {
        Play.Start();
        // Before the field is clicked, typing only beeps and the field stays empty.
        Play.Do("type Bob");
        Assert.Contains(Play.Drawn, d => d.StartsWith("text styleNameText 342,584") && d.Contains("\"\""));
        Assert.Contains("sound effectBeep4 0.1", Play.Output);

        Play.Do("mouse 600 144", "click", "type abcdefghijklmnopqrstuvwxyz");
        Assert.Equal("abcdefghijklmnopqrstuvwx", MainMenu.nameText);
    }

    [Fact]
    public void MoreThanEightScoresDrawInTwoColumnsWithTheLastScoreLit()
    {
        // Nine scores from 900 down to 100 belong to P0 to P8. The first column holds eight rows,
        // so P8 heads the second column at x 534.
        string[] prefs = Enumerable.Range(0, 9).SelectMany(i => new[] { "Score" + i + "=" + (900 - i * 100), "Name" + i + "=P" + i }).Concat(new[] { "Key=2", "LastName=Ada" }).ToArray();
        Play.Start(prefs);
        Play.Do("wait 1");
        Assert.Contains("text styleScoreText 234,424 200x20 \"P0\"", Play.Drawn);
        Assert.Contains("text styleScoreText 534,424 200x20 \"P8\"", Play.Drawn);

        // 450 ranks sixth, after 900 to 500, so it takes row index 5: 424 + 5 × 18 = 514. It is
        // lit as the last inserted score.
        MainMenu.InsertScore("Ada", 450);
        Play.Do("wait 1");
        Assert.Contains("text styleScoreHilight 234,514 200x20 \"Ada\"", Play.Drawn);
        Assert.Contains("text styleScoreHilight 430,514 60x20 \"450\"", Play.Drawn);
    }

    [Fact]
    public void EightScoresOrFewerDrawInOneCentredColumn()
    {
        Play.Start("Key=2", "Score0=70", "Name0=Zed");
        Play.Do("wait 1");
        Assert.Contains("text styleScoreText 374,424 200x20 \"Zed\"", Play.Drawn);
        Assert.Contains("text styleScoreText 584,424 60x20 \"70\"", Play.Drawn);
    }

    [Fact]
    public void MuteStopsMusicAndSoundsAndIsKeptForTheNextStart()
    {
        Play.Start();
        // m toggles sound, saving soundon as 1 when off and 2 when back on. While sound is off,
        // neither the start click nor the tap of a prints a sound line.
        Play.Do("tap m");
        Assert.Contains("music stopped", Play.Output);
        Assert.Equal("1", Play.Prefs()["soundon"]);
        int before = Play.Output.Count;
        Play.Do("mouse 512 384", "click", "tap a");
        Assert.DoesNotContain(Play.Output.Skip(before), l => l.StartsWith("sound "));

        Play.Restart();
        Play.Do("wait 1");
        Assert.DoesNotContain("music musicMenu", Play.Output);
        Play.Do("tap m");
        Assert.Equal("2", Play.Prefs()["soundon"]);
        Assert.Contains("music musicMenu", Play.Output);
    }

    [Fact]
    public void TypingMInTheFocusedNameFieldDoesNotMute()
    {
        Play.Start();
        Play.Do("mouse 600 144", "click", "type m");
        Assert.Equal("m", MainMenu.nameText);
        Assert.False(Play.Prefs().ContainsKey("soundon"));
        Assert.DoesNotContain("music stopped", Play.Output);
    }

    [Fact]
    public void InsertScoreKeepsTheTableSortedAndSavedForTheNextStart()
    {
        Play.Start("Key=2", "Score0=500", "Name0=A", "Score1=300", "Name1=B");
        Play.Do("wait 1");
        // C ties with B at 300 and is listed after it, D at 900 goes first, and E at 0 does not
        // appear. The order is read after a restart, so it comes from the saved prefs.
        MainMenu.InsertScore("C", 300);
        MainMenu.InsertScore("D", 900);
        MainMenu.InsertScore("E", 0);

        Play.Restart();
        Play.Do("wait 1");
        string[] names = Play.Drawn.Where(d => d.StartsWith("text styleScore") && d.Contains(" 200x20 ")).Select(d => d.Split('"')[1]).ToArray();
        Assert.Equal(new[] { "D", "A", "B", "C" }, names);
    }

    [Fact]
    public void AppendingStopsAtSixteenScores()
    {
        // Sixteen scores from 1600 down to 100 fill the table. 50 is below them all and is
        // dropped, while 2000 goes to the top and pushes P15 out, leaving P14 in the last slot.
        string[] prefs = Enumerable.Range(0, 16).SelectMany(i => new[] { "Score" + i + "=" + (1600 - i * 100), "Name" + i + "=P" + i }).Concat(new[] { "Key=2" }).ToArray();
        Play.Start(prefs);
        Play.Do("wait 1");
        MainMenu.InsertScore("Low", 50);
        Assert.DoesNotContain("Low", Play.Prefs().Values);
        MainMenu.InsertScore("High", 2000);
        Assert.Equal("High", Play.Prefs()["Name0"]);
        Assert.Equal("P14", Play.Prefs()["Name15"]);
    }

    [Fact]
    public void AStoredKeyOtherThanTwoWipesTheTable()
    {
        // Key 1 clears all sixteen slots to 0 and forgets the name, and rows scored 0 are not
        // drawn.
        Play.Start("Key=1", "Score0=500", "Name0=A", "LastName=Ada");
        Play.Do("wait 1");
        Assert.Equal("0", Play.Prefs()["Score0"]);
        Assert.Equal("0", Play.Prefs()["Score15"]);
        Assert.Equal("", MainMenu.nameText);
        Assert.DoesNotContain(Play.Drawn, d => d.StartsWith("text styleScore"));
    }
}
