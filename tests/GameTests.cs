/*
 * Plays whole rounds of the game through the Player helper and checks the party, the tiles, the
 * camera, the panels and scene changes against fixed numbers. A fresh game starts with 1000 troops
 * and 10 morale on a map of 900 tiles, and each check is measured from there: a move costs one
 * morale and 8 to 12 troops, or three times that loss once morale is spent. Many tests set the
 * party's fields or tile states directly, through Game.Beside or Reveal, so that a chosen tile is
 * in or out of reach before the click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void NewGameStandsThePartyOnTheStartWithTheStartEvent()
    {
        Player player = Game.Start();
        HLParty party = Game.Party;
        HLBlock start = HLSingleton<HLMapController>.Instance.StartBlock.GetComponent<HLBlock>();
        Assert.Equal(900, Game.Tiles().Count);
        // The party stands on the start tile both by grid coordinates and by world position.
        Assert.Equal((start.X, start.Y, start.transform.position), (party.X, party.Y, party.transform.position));
        // Exactly the tiles within 3 of the party in both X and Y are revealed, a 7 by 7 square of
        // 49 tiles away from the edges, and every other tile stays covered.
        foreach (HLBlock tile in Game.Tiles())
            Assert.Equal(Math.Abs(tile.X - party.X) <= 3 && Math.Abs(tile.Y - party.Y) <= 3, tile.Revealed);
        Assert.Equal(Game.Events("Start").Single(), Game.Text("Description"));
        Assert.Equal(("发动群众", "离开"), (Game.Text("Choice0"), Game.Text("Choice1")));
        AudioSource bgm = HLSingleton<HLGameController>.Instance.bgm;
        // The music is still silent at 14.9 seconds and playing by 15, so it starts within that
        // last 0.1 seconds.
        player.Run("wait 14.9");
        Assert.False(bgm.isPlaying);
        player.Run("wait 0.1");
        Assert.True(bgm.isPlaying);
    }

    [Fact]
    public void StatLineShowsTroopsMoraleAndWhetherTheTileUnderTheMouseIsInReach()
    {
        Player player = Game.Playing();
        HLBlock near = Game.Reachable();
        player.Run("point " + near.X + " " + near.Y);
        player.Run("wait 0");
        // A tile in reach gives troops, morale and 可以移动; the party's own tile reads as out of
        // reach, just as CanMove refuses it further below.
        Assert.Equal("兵力：1000\n革命意志： 10\n可以移动", Game.Text("UIStat"));
        player.Run("point " + Game.Party.X + " " + Game.Party.Y);
        player.Run("wait 0");
        Assert.EndsWith("超出范围", Game.Text("UIStat"));
    }

    [Fact]
    public void ClickMovesThePartyAtTheCostOfMoraleAndTroopsAndReveals()
    {
        Player player = Game.Playing();
        HLParty party = Game.Party;
        HLBlock target = Game.Reachable();
        player.Click(target);
        Assert.Equal((target.X, target.Y, target.transform.position), (party.X, party.Y, party.transform.position));
        // One move costs exactly one morale, 10 down to 9, and between 8 and 12 troops.
        Assert.Equal(9, party.Morale);
        Assert.InRange(party.Troops, 1000 - 12, 1000 - 8);
        Assert.All(Game.Tiles().Where(t => Math.Abs(t.X - target.X) <= 3 && Math.Abs(t.Y - target.Y) <= 3), t => Assert.True(t.Revealed));
    }

    [Fact]
    public void MoveIsRefusedOntoWallsCoveredOrDistantTilesAndTheOwnTile()
    {
        Player player = Game.Playing();
        HLParty party = Game.Party;
        // Because both tiles have Y above 1, Game.Beside puts the party on the row below each of
        // them.
        HLBlock ground = Game.Tiles().First(t => t.Type == HLMapGenerator.HLMapElementType.Ground && t.Y > 1);
        HLBlock wall = Game.Tiles().First(t => t.Type == HLMapGenerator.HLMapElementType.Wall && t.Y > 1);
        // Beside(ground) also reveals ground, so ground stays uncovered for the checks below even
        // after the party moves beside the wall.
        Game.Beside(ground);
        Game.Beside(wall);
        Assert.False(party.CanMove(wall));
        // With the party on the same row, a gap of 3 columns is out of reach while a gap of 2 is
        // in reach.
        party.X = ground.X + 3;
        party.Y = ground.Y;
        Assert.False(party.CanMove(ground));
        party.X = ground.X + 2;
        Assert.True(party.CanMove(ground));
        // Covering the tile again makes it unreachable, and clicking it then changes neither the
        // party's position nor its troops nor its morale.
        ground.Reveal(false);
        Assert.False(party.CanMove(ground));
        player.Click(ground);
        Assert.Equal((ground.X + 2, 1000, 10), (party.X, party.Troops, party.Morale));
        // Even revealed, the party's own tile is refused.
        party.X = ground.X;
        ground.Reveal();
        Assert.False(party.CanMove(ground));
    }

    [Fact]
    public void SpentMoraleTriplesTheTroopLoss()
    {
        Player player = Game.Playing();
        // At morale 0 the morale stays at 0 and the troop loss triples, 8 to 12 becoming 24 to 36.
        Game.Party.Morale = 0;
        player.Click(Game.Reachable());
        Assert.Equal(0, Game.Party.Morale);
        Assert.InRange(Game.Party.Troops, 1000 - 36, 1000 - 24);
    }

    [Fact]
    public void CameraFollowsTheParty()
    {
        Player player = Game.Playing();
        // Moves the party directly, then gives the camera 2 seconds to follow.
        Game.Party.transform.position = new Vector3(20, 0, 22);
        player.Run("wait 2");
        Camera cam = Camera.main;
        // Casts from screen point (400, 300) and keeps the single hit on an object tagged Terrain;
        // Assert.Equal with precision 1 compares after rounding to one decimal place.
        RaycastHit ground = Physics.RaycastAll(cam.ScreenPointToRay(new Vector3(400, 300, 0))).Single(h => h.transform.CompareTag("Terrain"));
        Assert.Equal(20, ground.point.x, 1);
        Assert.Equal(22, ground.point.z, 1);
    }

    [Fact]
    public void APlaceOpensAnEventOfItsTypeOnTheFirstStepOnly()
    {
        Player player = Game.Playing();
        // The finish tile is also an HLBlockPlace, so it is left out here.
        HLBlockPlace place = (HLBlockPlace)Game.Tiles().First(t => t is HLBlockPlace && !(t is HLBlockFinish));
        Game.Beside(place);
        // The description must be one of the events listed for the place's type in events.xml.
        Assert.Contains(player.Click(place), Game.Events(place.Type.ToString()));
        Assert.True(place.Visited);
        // Closes the panel in code and waits 1 second before the second visit.
        Game.Named("UIEventPanel(Clone)").GetComponent<HLUI>().Close(true);
        player.Run("wait 1");
        Game.Beside(place);
        // The second step opens no panel, so no Description text is found, yet the party still
        // moves onto the place.
        Assert.Null(player.Click(place));
        Assert.Equal((place.X, place.Y), (Game.Party.X, Game.Party.Y));
    }

    [Fact]
    public void RunningOutOfTroopsEndsTheGameAndRestartGoesBackToStart()
    {
        Player player = Game.Playing();
        // Five troops are below the 8 that a move costs at least, so the click shows the GameOver
        // event and the party stays off the target.
        Game.Party.Troops = 5;
        HLBlock target = Game.Reachable();
        Assert.Equal(Game.Events("GameOver").Single(), player.Click(target));
        Assert.NotEqual((target.X, target.Y), (Game.Party.X, Game.Party.Y));
        Assert.Equal("重新革命", Game.Text("Choice0"));
        player.Run("call Choice0 OnButtonClick");
        Assert.Equal("start", Engine.SceneName);
        // A lost game leaves Win false in the static data after the scene change.
        Assert.False(HLSingleton<HLStaticData>.Instance.Win);
    }

    [Fact]
    public void TheFinishWinsAndLeadsThroughTheFinishSceneBackToStart()
    {
        Player player = Game.Playing();
        HLBlock finish = HLSingleton<HLMapController>.Instance.FinishBlock.GetComponent<HLBlock>();
        Game.Beside(finish);
        // Reaching the finish shows the Finish event and sets Win before any button is pressed.
        Assert.Equal(Game.Events("Finish").Single(), player.Click(finish));
        Assert.True(HLSingleton<HLStaticData>.Instance.Win);
        player.Run("call Choice0 OnButtonClick");
        Assert.Equal("Finish", Engine.SceneName);
        // The Finish scene is still loaded at 9.9 seconds and has gone back to start by 10.1.
        player.Run("wait 9.9");
        Assert.Equal("Finish", Engine.SceneName);
        player.Run("wait 0.2");
        Assert.Equal("start", Engine.SceneName);
    }

    [Fact]
    public void PurchasePanelBuysTroopsAndMoraleAndHoldsTheMap()
    {
        Player player = Game.Playing();
        // Key D opens the purchase panel; one AddTroop and one AddMorale take 1000 and 10 up to
        // 2000 and 15.
        player.Run("key D");
        Assert.NotNull(Game.Named("PurchasePanel"));
        player.Run("call GameController AddTroop");
        player.Run("call GameController AddMorale");
        Assert.Equal((2000, 15), (Game.Party.Troops, Game.Party.Morale));
        HLBlock target = Game.Reachable();
        // While the panel is open a click spends no troops; after D closes it, the same tile takes
        // the party.
        player.Click(target);
        Assert.Equal(2000, Game.Party.Troops);
        player.Run("key D");
        Assert.Null(Game.Named("PurchasePanel"));
        player.Click(target);
        Assert.Equal((target.X, target.Y), (Game.Party.X, Game.Party.Y));
    }

    [Fact]
    public void WorldViewLooksDownOnTheWholeMapAndBack()
    {
        Player player = Game.Playing();
        Vector3 follow = Camera.main.transform.position;
        // The world view puts the camera at (15, 120, 15), turned 90 degrees about x, and drops
        // the follow target; the second call makes the party the target again and restores the
        // earlier camera height.
        player.Run("call MapController SwitchView");
        Assert.Equal((new Vector3(15, 120, 15), new Vector3(90, 0, 0)), (Camera.main.transform.position, Camera.main.transform.eulerAngles));
        Assert.Null(HLSingleton<HLCameraController>.Instance.FollowTarget);
        player.Run("call MapController SwitchView");
        Assert.Equal(Game.Party.gameObject, HLSingleton<HLCameraController>.Instance.FollowTarget);
        Assert.Equal(follow.y, Camera.main.transform.position.y);
    }

    [Fact]
    public void DebugCallsRevealAllShowBordersAndTeleport()
    {
        Player player = Game.Playing();
        player.Run("call MapController SwitchRevealAll");
        // Revealing all hides every tile's cover; the second call shows covers again exactly on
        // the tiles that are not revealed.
        Assert.All(Game.Tiles(), t => Assert.False(t.unrevealedObj.activeInHierarchy));
        player.Run("call MapController SwitchRevealAll");
        Assert.All(Game.Tiles(), t => Assert.Equal(!t.Revealed, t.unrevealedObj.activeInHierarchy));

        player.Run("call MapController DebugShowBorder");
        Dictionary<(int, int), HLMapGenerator.HLMapElementType> map = Game.Tiles().ToDictionary(t => (t.X, t.Y), t => t.Type);
        // The border view keeps all 900 tiles and gives at least one of them type None.
        Assert.Equal(900, map.Count);
        Assert.Contains(HLMapGenerator.HLMapElementType.None, map.Values);
        // Each in-map neighbour along the four sides of a Wall or Water tile is of the same type,
        // None or Wall, so Water may touch Wall but Wall touches only Wall or None.
        foreach (KeyValuePair<(int, int), HLMapGenerator.HLMapElementType> cell in map.Where(c => c.Value == HLMapGenerator.HLMapElementType.Wall || c.Value == HLMapGenerator.HLMapElementType.Water))
            foreach ((int dx, int dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                if (map.TryGetValue((cell.Key.Item1 + dx, cell.Key.Item2 + dy), out HLMapGenerator.HLMapElementType next))
                    Assert.Contains(next, new[] { cell.Value, HLMapGenerator.HLMapElementType.None, HLMapGenerator.HLMapElementType.Wall });

        // Teleporting puts the party's grid coordinates on the finish tile.
        player.Run("call GameController TeleportToFinish");
        HLBlock finish = HLSingleton<HLMapController>.Instance.FinishBlock.GetComponent<HLBlock>();
        Assert.Equal((finish.X, finish.Y), (Game.Party.X, Game.Party.Y));
    }
}
