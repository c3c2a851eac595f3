/*
 * Drives the event panel and its guess game through the Player helper, then checks the party's
 * troops and morale, the panel's texts and which objects are left. Guess opens the Start event's
 * first choice and reveals exactly three of the nine guess buttons, taking those typed Good first,
 * so each test sets how many picks land on the hidden line. Expected descriptions come from
 * events.xml through Game.Event, with the applied changes appended after two spaces. The tests
 * touch shared singletons such as HLGameController, and the assembly setting in Game.cs runs them
 * one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
    // Opens the Start event's guess and presses as many cells on its hidden line as asked, the rest off it.
    static void Guess(Player player, int onLine)
    {
        player.Run("call Choice0 OnButtonClick");
        // Groups buttons 0 to 8 by whether their type is Good; a key with no buttons gives an
        // empty sequence, so Take then just yields fewer.
        ILookup<bool, int> cells = Enumerable.Range(0, 9).ToLookup(i => Game.Named("HLUIGuessButton" + i).GetComponent<HLUIGuessButton>().Type == HLUIGuessButton.HLUIGuessButtonType.Good);
        // There are always three reveals in total: with onLine 1, one Good button and then two of
        // the others, and with onLine 0, none from the line.
        foreach (int i in cells[true].Take(onLine).Concat(cells[false].Take(3 - onLine)))
            player.Run("call HLUIGuessButton" + i + " Reveal");
    }

    [Fact]
    public void AGuessOfTheWholeLineGivesTheGreatEffectAndShowsItsEvent()
    {
        Player player = Game.Start();
        Guess(player, 3);
        // From the starting 1000 troops and 10 morale, the shown gains of 200 and 3 give 1200 and
        // 13; the single button is relabelled as a close button and the cloned guess panel is
        // gone.
        Assert.Equal((1200, 13), (Game.Party.Troops, Game.Party.Morale));
        Assert.Equal(Game.Event(101) + "  兵力 200 革命意志 3", Game.Text("Description"));
        Assert.Equal("关闭", Game.Text("Choice0"));
        Assert.Null(Game.Named("UIGuess(Clone)"));
    }

    [Fact]
    public void AGuessWithOneCellOnTheLineGivesHalfTheBadEffect()
    {
        Player player = Game.Start();
        Guess(player, 1);
        // The losses of 50 and 1 shown in the text take 1000 and 10 down to 950 and 9.
        Assert.Equal((950, 9), (Game.Party.Troops, Game.Party.Morale));
        Assert.Equal(Game.Event(103) + "  兵力 -50 革命意志 -1", Game.Text("Description"));
    }

    [Fact]
    public void AGuessThatEndsTheTroopsOpensTheGameOverEvent()
    {
        Player player = Game.Start();
        // Starting from 50 troops, the guess with no cell on the line leaves -50, so it costs 100
        // troops, and troops are allowed to go below zero.
        Game.Party.Troops = 50;
        Guess(player, 0);
        Assert.Equal(-50, Game.Party.Troops);
        // Event 9's text replaces the result with no changes appended, and its first button loads
        // the start scene.
        Assert.Equal(Game.Event(9), Game.Text("Description"));
        Assert.Null(Game.Named("UIGuess(Clone)"));
        player.Run("call Choice0 OnButtonClick");
        Assert.Equal("start", Engine.SceneName);
    }

    [Fact]
    public void AChoiceWithoutAGuessShowsItsNextEventWhoseButtonCloses()
    {
        Player player = Game.Playing();
        // Opens a Village event directly on the party; the 打听消息 button is found by its text,
        // because the test accepts it as either Choice0 or Choice1.
        HLSingleton<HLGameEventController>.Instance.RunEvent(HLGameEventController.HLGameEventType.Village, Game.Party.gameObject);
        player.Run("call " + (Game.Text("Choice0") == "打听消息" ? "Choice0" : "Choice1") + " OnButtonClick");
        Assert.Equal(Game.Event(104), Game.Text("Description"));
        Assert.Null(Game.Named("Choice1"));
        player.Run("call Choice0 OnButtonClick");
        // The panel is checked only after a wait of 0.3 seconds, and by then both the panel and
        // any open UI must be gone.
        player.Run("wait 0.3");
        Assert.Null(Game.Named("UIEventPanel(Clone)"));
        Assert.False(HLSingleton<HLUIController>.Instance.AnyUIOpened());
    }

    [Fact]
    public void AnEventWithFewerChoicesThanButtonsHidesTheButtonsLeftOver()
    {
        Game.Start();
        HLUIEventPanel panel = Game.Named("UIEventPanel(Clone)").GetComponent<HLUIEventPanel>();
        // Init gets a made-up event with a single choice, ID 3; the first button takes that
        // choice's text 打听消息 and the second is no longer found by name.
        panel.Init(HLSingleton<HLGameController>.Instance.gameObject, new HLGameEventController.HLGameEventData { Description = "x", ChoiceList = new List<int> { 3 } });
        Assert.Equal("打听消息", Game.Text("Choice0"));
        Assert.Null(Game.Named("Choice1"));
    }

    [Fact]
    public void EveryPooledEventOfATypeComesUp()
    {
        Game.Start();
        HLGameEventController events = HLSingleton<HLGameEventController>.Instance;
        // Draws 60 Village events and keeps the sorted distinct IDs; the test fails if any other
        // ID comes up, or if 2 or 3 is never drawn.
        int[] drawn = Enumerable.Range(0, 60).Select(i => events.GetRandomEventDataByType(HLGameEventController.HLGameEventType.Village).ID).Distinct().OrderBy(id => id).ToArray();
        Assert.Equal(new[] { 2, 3 }, drawn);
    }
}
