/*
 * Generates maps through the running game and checks them using only the tiles: a walled border,
 * one start and one finish set far apart, every walkable tile joined, land on area corners, a long
 * narrow map, and the cell-by-cell judging pass. Generator settings live on the shared singleton,
 * and "wait 0" runs after each GenerateMap before tiles are read again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Kind = HLMapGenerator.HLMapElementType;

public class MapTests
{
    [Fact]
    public void GeneratedMapsAreWalledRoundWithOneCaveAndEndsFartherApartThanTheLongerSide()
    {
        Player player = Game.Start();
        for (int i = 0; i < 3; i++)
        {
            Dictionary<(int, int), HLBlock> map = Game.Tiles().ToDictionary(t => (t.X, t.Y));
            // x % 29 == 0 selects columns 0 and 29, so this border check fits a map whose cells
            // run from 0 to 29.
            Assert.All(map.Values.Where(t => t.X % 29 == 0 || t.Y % 29 == 0), t => Assert.Equal(Kind.Wall, t.Type));
            HLBlock start = map.Values.Single(t => t.Type == Kind.StartPoint);
            HLBlock finish = map.Values.Single(t => t.Type == Kind.FinishPoint);
            // Comparing squared distance with 30 squared avoids a root; start (1,1) and finish
            // (28,28) give 729 + 729 = 1458, which passes.
            Assert.True(Math.Pow(start.X - finish.X, 2) + Math.Pow(start.Y - finish.Y, 2) > 30 * 30);
            HashSet<(int, int)> reached = new HashSet<(int, int)> { (start.X, start.Y) };
            Queue<(int, int)> next = new Queue<(int, int)>(reached);
            while (next.Count > 0)
            {
                (int x, int y) = next.Dequeue();
                // The lookup has no bounds check and cannot miss, because the wall assertion above
                // keeps every walkable cell off the border.
                foreach ((int, int) cell in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                    if (map[cell].Walkable && reached.Add(cell)) next.Enqueue(cell);
            }
            // The flood fill reaching as many cells as there are walkable tiles shows they form
            // one connected cave.
            Assert.Equal(map.Values.Count(t => t.Walkable), reached.Count);
            HLSingleton<HLMapGenerator>.Instance.GenerateMap();
            player.Run("wait 0");
        }
    }

    [Fact]
    public void ALongNarrowMapIsGeneratedThoughItsEndsCannotBeFartherApartThanItsLongerSide()
    {
        Player player = Game.Start();
        HLMapGenerator gen = HLSingleton<HLMapGenerator>.Instance;
        gen.MapWidth = 100;
        gen.MapHeight = 20;
        // Running generation on a task makes a map that never finishes fail after 60 seconds
        // instead of hanging; 100 by 20 gives the 2000 tiles checked below.
        Assert.True(Task.Run(gen.GenerateMap).Wait(TimeSpan.FromSeconds(60)));
        player.Run("wait 0");
        Assert.Equal(2000, Game.Tiles().Count);
        Assert.Single(Game.Tiles(), t => t.Type == Kind.StartPoint);
        Assert.Single(Game.Tiles(), t => t.Type == Kind.FinishPoint);
    }

    [Fact]
    public void PlacesLandOnTheLastRowAndColumnOfTheirAreas()
    {
        Player player = Game.Start();
        bool corner = false;
        for (int i = 0; i < 10 && !corner; i++)
        {
            // Kind >= Village counts Village and every later member as land; remainder 2 by 3
            // marks the last row and column of each 3 by 3 area.
            corner = Game.Tiles().Any(t => t.Type >= Kind.Village && t.X % 3 == 2 && t.Y % 3 == 2);
            HLSingleton<HLMapGenerator>.Instance.GenerateMap();
            player.Run("wait 0");
        }
        Assert.True(corner);
    }

    [Fact]
    public void StepJudgeJudgesACellAtATimeAndStopsAfterTheLastPass()
    {
        Player player = new Player(TextWriter.Null, "test");
        HLMapGenerator gen = HLSingleton<HLMapGenerator>.Instance;
        gen.MapWidth = gen.MapHeight = 5;
        gen.FillProbability = 0;
        gen.IterationA = gen.IterationB = 1;
        gen.StepJudgeInteval = 0;
        player.Run("call MapGenerator DebugGenerateMap");
        Assert.Equal((Kind.Wall, Kind.Ground), (Game.Tile(1, 1).Type, Game.Tile(2, 2).Type));
        player.Run("wait 1");
        // One pass of each kind leaves CurIteration at 2 once judging has finished.
        Assert.Equal(2, gen.CurIteration);
        UnityEngine.Transform map = Game.Tile(1, 1).transform.parent;
        player.Run("wait 0.1");
        // The same parent after another tenth of a second shows no new map was built after the
        // last pass.
        Assert.True(map == Game.Tile(1, 1).transform.parent);
    }
}
