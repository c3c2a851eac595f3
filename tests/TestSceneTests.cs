using System.IO;
using UnityEngine;
using Xunit;

public class TestSceneTests
{
    [Fact]
    public void ArrowKeysMoveTheCharacterWithTheCameraAndGenerateMakesAMap()
    {
        Player player = new Player(TextWriter.Null, "test");
        GameObject hero = HLSingleton<TestController>.Instance.mainChar;
        Transform cam = Camera.main.transform;
        player.Run("wait 1");
        Vector3 from = hero.transform.position, camFrom = cam.position;
        player.Run("key LeftArrow 1");
        Assert.Equal((from.x, from.z + 5), (hero.transform.position.x, (float)System.Math.Round(hero.transform.position.z, 3)));
        Assert.True(cam.position.z > camFrom.z + 2);
        player.Run("call TestController Generate");
        Assert.Equal(3, hero.transform.position.y);
        Assert.Equal(900, Game.Tiles().Count);
    }
}
