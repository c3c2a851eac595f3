/*
 * Runs the test scene to check character and camera movement, map generation, mesh combining into
 * one mesh with a sub-mesh and material per part, and the printed bounds of combined renderers.
 */
using System;
using System.IO;
using System.Linq;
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
        // z is rounded to three places so small drift in the 5-unit move still compares exactly.
        Assert.Equal((from.x, from.z + 5), (hero.transform.position.x, (float)System.Math.Round(hero.transform.position.z, 3)));
        Assert.True(cam.position.z > camFrom.z + 2);
        player.Run("call TestController Generate");
        Assert.Equal(3, hero.transform.position.y);
        Assert.Equal(900, Game.Tiles().Count);
    }

    [Fact]
    public void CombineMakesOneMeshWithASubMeshAndAMaterialPerPart()
    {
        Player player = new Player(TextWriter.Null, "test");
        player.Run("call CombineMesh Combine Pieces");
        GameObject combined = Game.Named("CombineMesh");
        Mesh mesh = combined.GetComponent<MeshFilter>().mesh;
        // The filter's mesh and the collider's sharedMesh must be one object, so collision uses
        // the combined shape.
        Assert.True(mesh == combined.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(2, mesh.subMeshCount);
        Assert.Equal(new[] { "PieceAMaterial", "PieceBMaterial" }, combined.GetComponent<Renderer>().materials.Select(m => m.name));
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Contains(new Vector3(2.5f, 0, 0.5f), mesh.vertices);
        // The object named Pieces no longer exists after combining.
        Assert.Null(Game.Named("Pieces"));
    }

    [Fact]
    public void CombineBoundPrintsTheBoxOfItsRenderers()
    {
        Player player = new Player(TextWriter.Null, "test");
        StringWriter printed = new StringWriter();
        TextWriter console = Console.Out;
        // Output is captured only around the "wait 0" that prints the bounds, and restored in
        // finally so a throwing Run cannot leave later tests writing into this buffer.
        Console.SetOut(printed);
        try
        {
            player.Run("wait 0");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Center: (10.00, 0.00, 10.50), Extents: (1.50, 0.50, 1.00)", printed.ToString());
    }
}
