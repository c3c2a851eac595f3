/*
 * Drives the start scene through a Player and checks that background slides switch one at a time
 * and wrap, and that both Space and the start button open the main scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartSceneTests
{
    [Fact]
    public void SlidesShowOneBackgroundAtATimeAndWrap()
    {
        Player player = new Player(TextWriter.Null, "start");
        HLStartScene slides = (HLStartScene)Object.FindObjectOfType(typeof(HLStartScene));
        // FindIndex gives -1 when no background is active, which fails every check below.
        int Shown() { return slides.RandomBGList.FindIndex(bg => bg.activeInHierarchy); }
        Assert.Equal(0, Shown());
        foreach (int next in new[] { 1, 2, 0 })
        {
            // Waiting a tenth past SwitchInterval lets each switch happen first; the order 1, 2, 0
            // checks the wrap back to the first background.
            player.Run("wait " + (slides.SwitchInterval + 0.1f));
            Assert.Equal(next, Shown());
            Assert.Single(slides.RandomBGList, bg => bg.activeInHierarchy);
        }
    }

    [Fact]
    public void SpaceStartsTheGameAndKeepsTheStaticData()
    {
        Player player = new Player(TextWriter.Null, "start");
        HLStaticData data = HLSingleton<HLStaticData>.Instance;
        player.Run("key Space");
        Assert.Equal("main", Engine.SceneName);
        // Same object after loading the main scene, so the static data survives the scene change.
        Assert.True(HLSingleton<HLStaticData>.Instance == data);
    }

    [Fact]
    public void TheStartButtonStartsTheGame()
    {
        Player player = new Player(TextWriter.Null, "start");
        player.Run("call StartButton Click");
        Assert.Equal("main", Engine.SceneName);
    }
}
