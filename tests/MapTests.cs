using System;
using System.Collections.Generic;
using System.Linq;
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
            Assert.All(map.Values.Where(t => t.X % 29 == 0 || t.Y % 29 == 0), t => Assert.Equal(Kind.Wall, t.Type));
            HLBlock start = map.Values.Single(t => t.Type == Kind.StartPoint);
            HLBlock finish = map.Values.Single(t => t.Type == Kind.FinishPoint);
            Assert.True(Math.Pow(start.X - finish.X, 2) + Math.Pow(start.Y - finish.Y, 2) > 30 * 30);
            HashSet<(int, int)> reached = new HashSet<(int, int)> { (start.X, start.Y) };
            Queue<(int, int)> next = new Queue<(int, int)>(reached);
            while (next.Count > 0)
            {
                (int x, int y) = next.Dequeue();
                foreach ((int, int) cell in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                    if (map[cell].Walkable && reached.Add(cell)) next.Enqueue(cell);
            }
            Assert.Equal(map.Values.Count(t => t.Walkable), reached.Count);
            HLSingleton<HLMapGenerator>.Instance.GenerateMap();
            player.Run("wait 0");
        }
    }
}
