/*
 * Builds each game scene as objects in the engine and registers each builder under the name a
 * level load uses. Builders make objects with Make, set script fields as inspector values, and
 * wire references between objects. Tile, EventPanel and GuessPanel build object trees and pass
 * them to Engine.Prefab, which takes them out of the scene's object list so they get no messages
 * until copied. LoadScene runs a builder while Awake is held back, so every script added here
 * wakes only after the whole scene exists and its fields are set. Register must run before the
 * first LoadScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built as the Unity editor would hold them: each object with its inspector
/// values, prefabs made once per scene. Objects that a command may call are named after their
/// script without the HL prefix.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The keys must match the requested scene name exactly, since the dictionary lookup is
        // case-sensitive; "Finish" is capitalised unlike the others, and the player loads "start"
        // when given no argument.
        Engine.Scenes["start"] = StartScene;
        Engine.Scenes["main"] = MainScene;
        Engine.Scenes["Finish"] = FinishScene;
        Engine.Scenes["test"] = TestScene;
    }

    static void StartScene()
    {
        Make("StaticData").AddComponent<HLStaticData>();
        HLStartScene slides = Make("StartScene").AddComponent<HLStartScene>();
        slides.SwitchInterval = 3;
        slides.RandomBGList = new List<GameObject>();
        // Three backgrounds are made as children of the slide script's object, and only BG0 starts
        // active, so one shows before the first switch.
        for (int i = 0; i < 3; i++)
        {
            GameObject bg = Make("BG" + i, slides.gameObject);
            bg.AddComponent<Image>().sprite = new Sprite { name = "background" + i };
            bg.SetActive(i == 0);
            slides.RandomBGList.Add(bg);
        }
        GameObject button = Make("StartButton");
        button.AddComponent<HLGameStartBtn>();
        button.AddComponent<Text>().text = "开始革命";
        // The camera stands 10 units back on z with no rotation; a second MakeCamera in the same
        // scene would compete for Camera.main.
        MakeCamera(new Vector3(0, 0, -10), Vector3.zero);
    }

    static void MainScene()
    {
        GameObject party = Make("Party");
        HLParty stats = party.AddComponent<HLParty>();
        stats.Troops = 1000;
        stats.Morale = 10;
        stats.MoveRange = 2;
        stats.RevealRange = 3;
        stats.MoraleLossPerStep = 1;
        stats.TroopLossPerStep = 10;
        party.AddComponent<AudioSource>();

        // The camera is tilted 60 degrees about x and follows the party object set just below.
        HLCameraController follow = MakeCamera(new Vector3(15, 15, 5), new Vector3(60, 0, 0)).AddComponent<HLCameraController>();
        follow.FollowTarget = party;
        follow.FollowSpeed = 5;
        MakeTerrain();
        MakeMap();

        HLUIController ui = Make("UIController").AddComponent<HLUIController>();
        ui.UIEventPrefab = EventPanel();
        ui.UIGuessPrefab = GuessPanel();
        // This one Text object is both a child of UIController and GameController.UIStat, so both
        // scripts write to the same text.
        GameObject stat = Make("UIStat", ui.gameObject);
        stat.AddComponent<Text>();
        stat.AddComponent<HLUIStat>();
        GameObject purchase = Make("PurchasePanel", ui.gameObject);
        Make("AddTroop", purchase).AddComponent<Text>().text = "兵力 +1000";
        Make("AddMorale", purchase).AddComponent<Text>().text = "革命意志 +5";
        // The panel is turned off after its children are made, so they stay inactive in the
        // hierarchy and Look skips their texts until the panel is shown.
        purchase.SetActive(false);

        HLGameController game = Make("GameController").AddComponent<HLGameController>();
        game.Party = party;
        game.UIStat = stat;
        // The music source is a second AudioSource on the GameController, apart from the party's
        // own.
        game.bgm = game.gameObject.AddComponent<AudioSource>();
        game.PurchasePanel = purchase;
        Make("GameEventController").AddComponent<HLGameEventController>();
        Make("GameChoiceController").AddComponent<HLGameChoiceController>();
    }

    static void FinishScene()
    {
        Make("FinishScene").AddComponent<HLFinishScene>();
        MakeCamera(new Vector3(0, 0, -10), Vector3.zero);
    }

    static void TestScene()
    {
        // The Rigidbody moves MainChar by its velocity on each frame's physics step, starting from
        // (15,3,15).
        GameObject hero = Make("MainChar");
        hero.transform.position = new Vector3(15, 3, 15);
        hero.AddComponent<Rigidbody>();
        hero.AddComponent<Renderer>();
        TestController test = Make("TestController").AddComponent<TestController>();
        test.mainChar = hero;
        test.MoveSpeed = 5;
        // No FollowTarget is set here, unlike in MainScene.
        MakeCamera(new Vector3(15, 15, 5), new Vector3(60, 0, 0)).AddComponent<HLCameraController>().FollowSpeed = 5;
        MakeTerrain();
        MakeMap();

        GameObject combined = Make("CombineMesh");
        combined.AddComponent<CombineMesh>();
        combined.AddComponent<MeshFilter>();
        combined.AddComponent<MeshCollider>();
        combined.AddComponent<Renderer>();
        GameObject pieces = Make("Pieces");
        MakePiece("PieceA", pieces, new Vector3(2, 0, 0));
        MakePiece("PieceB", pieces, new Vector3(0, 0, 2));

        // BoxA and BoxB are placed relative to CombineBound at (10,0,10) rather than at world
        // positions.
        GameObject bound = Make("CombineBound");
        bound.transform.position = new Vector3(10, 0, 10);
        bound.AddComponent<CombineBound>();
        Make("BoxA", bound).AddComponent<Renderer>().transform.localPosition = new Vector3(-1, 0, 0);
        Make("BoxB", bound).AddComponent<Renderer>().transform.localPosition = new Vector3(1, 0, 1);
    }

    /// <summary>
    /// The local position is reset after parenting, so a child starts at its parent's origin and
    /// callers that need another spot set it afterwards.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject made = new GameObject(name);
        if (parent != null) made.transform.parent = parent.transform;
        made.transform.localPosition = Vector3.zero;
        return made;
    }

    static GameObject MakeCamera(Vector3 position, Vector3 angles)
    {
        // Camera.main returns the first active object tagged MainCamera that has a Camera, so the
        // tag is required for this camera to be found.
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = position;
        cam.transform.eulerAngles = angles;
        return cam;
    }

    // A large flat collider under the map, for the camera's aim.
    static void MakeTerrain()
    {
        GameObject terrain = Make("Terrain");
        terrain.tag = "Terrain";
        // The engine treats the collider as a box centred on the position and sized by the scale:
        // here y runs from -1.5 to -0.5 and x from -485 to 515, well past the 30x30 map.
        terrain.AddComponent<BoxCollider>();
        terrain.transform.position = new Vector3(15, -1, 15);
        terrain.transform.localScale = new Vector3(1000, 1, 1000);
    }

    // A 30x30 map with a place in about every other 3x3 area.
    static void MakeMap()
    {
        // These values are set as inspector values would be; the generator reads them when its own
        // code runs.
        HLMapGenerator gen = Make("MapGenerator").AddComponent<HLMapGenerator>();
        gen.MapWidth = 30;
        gen.MapHeight = 30;
        gen.FillProbability = 45;
        gen.IterationA = 4;
        gen.IterationB = 3;
        gen.ExpandRange = 1;
        gen.BornRange = 2;
        gen.ExpandCountA = 5;
        gen.BornCountA = 2;
        gen.ExpandCountB = 5;
        gen.BornCountB = -1;
        gen.VillageSpawnWeight = 3;
        gen.CitySpawnWeight = 2;
        gen.FortressSpawnWeight = 1;
        gen.CaveSpawnWeight = 2;
        gen.WonderSpawnWeight = 1;
        gen.MinPlacePerBlock = 0;
        gen.MaxPlacePerBlock = 1;
        gen.StepJudgeInteval = 0.1f;
        gen.TinyAreaCutSize = 12;
        gen.ValidMiniumFillPercent = 35;

        HLMapController map = Make("MapController").AddComponent<HLMapController>();
        // Each prefab is built once per scene, and the map controller copies it for every tile of
        // that kind; walkable and place are the two flags Tile takes.
        map.GroundPrefab = Tile("Ground", typeof(HLBlock), true, false);
        map.WallPrefab = Tile("Wall", typeof(HLBlockMountain), false, false);
        map.WaterPrefab = Tile("Water", typeof(HLBlock), false, false);
        map.StartPrefab = Tile("Start", typeof(HLBlock), true, true);
        map.FinishPrefab = Tile("Finish", typeof(HLBlockFinish), true, true);
        map.VillagePrefab = Tile("Village", typeof(HLBlockPlace), true, true);
        map.CityPrefab = Tile("City", typeof(HLBlockPlace), true, true);
        map.FortressPrefab = Tile("Fortress", typeof(HLBlockPlace), true, true);
        map.CavePrefab = Tile("Cave", typeof(HLBlockPlace), true, true);
        map.WonderPrefab = Tile("Wonder", typeof(HLBlockPlace), true, true);
        // Its type stays None, which the map shows as B.
        map.BorderPrefab = Tile("Border", typeof(HLBlockMountain), false, false);
    }

    /// <summary>
    /// The script type must derive from HLBlock, or the cast on the AddComponent result throws
    /// while the scene is built.
    /// </summary>
    static GameObject Tile(string name, Type script, bool walkable, bool place)
    {
        GameObject tile = Make(name);
        tile.tag = "Block";
        ((HLBlock)tile.AddComponent(script)).Walkable = walkable;
        tile.AddComponent<BoxCollider>();
        // The material is named after the tile, so a tile copy can be told apart by its material's
        // name.
        tile.AddComponent<Renderer>().material = new Material { name = name };
        Make("Unrevealed", tile).AddComponent<Renderer>();
        // Only place tiles get the PlaceGround child with normal and visited materials, plus an
        // Avatar child.
        if (place)
        {
            GameObject ground = Make("PlaceGround", tile);
            ground.AddComponent<Renderer>();
            HLPlaceGround look = ground.AddComponent<HLPlaceGround>();
            look.MatNormal = new Material { name = "normal" };
            look.MatVisited = new Material { name = "visited" };
            Make("Avatar", tile).AddComponent<Renderer>();
        }
        // Prefab removes the whole tree from the scene, so none of these scripts wake or update;
        // only copies do.
        return Engine.Prefab(tile);
    }

    static GameObject EventPanel()
    {
        GameObject panel = Make("UIEventPanel");
        HLUIEventPanel events = panel.AddComponent<HLUIEventPanel>();
        events.CloseTime = 0.2f;
        Make("Description", panel).AddComponent<Text>();
        events.ChoiceButtons = new List<GameObject>();
        // Two choice buttons are made, and the list keeps the order in which they were created.
        for (int i = 0; i < 2; i++)
        {
            GameObject button = Make("Choice" + i, panel);
            button.AddComponent<HLUIChoiceButton>();
            button.AddComponent<Text>();
            events.ChoiceButtons.Add(button);
        }
        return Engine.Prefab(panel);
    }

    static GameObject GuessPanel()
    {
        GameObject panel = Make("UIGuess");
        panel.AddComponent<HLUIGuess>();
        Make("LongDescription", panel).AddComponent<Text>();
        // One set of three sprites is shared by all nine guess buttons.
        Sprite normal = new Sprite { name = "normal" }, good = new Sprite { name = "good" }, bad = new Sprite { name = "bad" };
        for (int i = 0; i < 9; i++)
        {
            GameObject cell = Make("HLUIGuessButton" + i, panel);
            HLUIGuessButton button = cell.AddComponent<HLUIGuessButton>();
            button.SpriteNormal = normal;
            button.SpriteGood = good;
            button.SpriteBad = bad;
            cell.AddComponent<Image>();
        }
        return Engine.Prefab(panel);
    }

    static void MakePiece(string name, GameObject parent, Vector3 position)
    {
        GameObject piece = Make(name, parent);
        piece.transform.localPosition = position;
        Mesh quad = new Mesh { name = name };
        // The vertices form a unit square centred on the origin in the xz plane; CombineMeshes
        // moves them by each part's matrix.
        quad.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(-0.5f, 0, 0.5f) };
        piece.AddComponent<MeshFilter>().mesh = quad;
        piece.AddComponent<Renderer>().material = new Material { name = name + "Material" };
    }
}
