using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the player, as a user would, and reads the scene's objects.
/// </summary>
static class Game
{
    // The start screen, then Space: the "main" scene after its first frame, the Start event open.
    public static Player Start()
    {
        Player player = new Player(TextWriter.Null, "start");
        player.Run("key Space");
        return player;
    }

    // Main, with the Start event left and the camera settled on the party.
    public static Player Playing()
    {
        Player player = Start();
        player.Run("call Choice1 OnButtonClick");
        player.Run("wait 1");
        return player;
    }

    public static HLParty Party { get { return HLSingleton<HLGameController>.Instance.Party.GetComponent<HLParty>(); } }

    public static List<HLBlock> Tiles() { return Player.Tiles(); }

    public static HLBlock Tile(int x, int y) { return Tiles().Single(b => b.X == x && b.Y == y); }

    // A tile the party may move to now.
    public static HLBlock Reachable() { return Tiles().First(b => Party.CanMove(b)); }

    // Puts the party beside the tile, which it then may step on.
    public static void Beside(HLBlock tile)
    {
        Party.X = tile.X;
        Party.Y = tile.Y > 1 ? tile.Y - 1 : tile.Y + 1;
        tile.Reveal();
    }

    public static GameObject Named(string name) { return Player.Named(name); }

    public static string Text(string name) { return Named(name)?.GetComponent<Text>().text; }

    public static string Click(this Player player, HLBlock tile)
    {
        player.Run("click " + tile.X + " " + tile.Y);
        return Text("Description");
    }

    // The descriptions of the events of a type in the shipped events.xml.
    public static List<string> Events(string type) { return Events(e => (string)e.Element("Type") == type); }

    public static string Event(int id) { return Events(e => (int)e.Element("ID") == id).Single(); }

    static List<string> Events(System.Func<XElement, bool> which)
    {
        XDocument doc = XDocument.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "events.xml"));
        return doc.Root.Elements().Where(which).Select(e => (string)e.Element("Description")).ToList();
    }
}
