using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: loads the scenes, runs the frames, and takes typed commands,
/// one a line, as the player's input. Each command runs at least one frame.
/// </summary>
public class Player
{
    const string Usage = "commands: look [all] | key NAME [SECONDS] | point X Y | click X Y | call OBJECT METHOD [ARG] | wait SECONDS | quit";
    // A character per tile type, in the order of HLMapGenerator.HLMapElementType; None is the border tile.
    const string Legend = "B.#~SFVCKHW";

    readonly TextWriter output;
    // The tile that the mouse stays over while the camera moves.
    HLBlock pointed;

    public Player(TextWriter output, string scene)
    {
        this.output = output;
        Scenes.Register();
        Engine.Reset();
        Engine.LoadScene(scene);
        Frame();
    }

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Player player = new Player(Console.Out, args.Length > 0 ? args[0] : "start");
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null && player.Run(line)) { }
    }

    /// <summary>
    /// Runs one command; false once it is quit. A scene that it loads runs its first frame before
    /// the next command, as the player shows it before it takes input.
    /// </summary>
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string scene = Engine.SceneName;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "look":
                    Frame();
                    Look(words.Length > 1 && words[1] == "all");
                    break;
                case "key":
                    KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                    Input.Press(key);
                    Input.Hold(key, true);
                    Wait(words.Length > 2 ? words[2] : "0");
                    Input.Hold(key, false);
                    break;
                case "point":
                case "click":
                    Point(int.Parse(words[1]), int.Parse(words[2]), words[0] == "click");
                    break;
                case "call":
                    Call(words[1], words[2], words.Length > 3 ? words[3] : null);
                    Frame();
                    break;
                case "wait":
                    Wait(words[1]);
                    break;
                default:
                    output.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            output.WriteLine(Usage);
        }
        if (Engine.SceneName != scene) Frame();
        return true;
    }

    void Wait(string seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Time.deltaTime));
        for (int i = 0; i < frames; i++) Frame();
    }

    // Keeps the mouse over the middle of the pointed tile's top face, then runs a frame.
    void Frame()
    {
        if (pointed != null && Camera.main != null)
        {
            Vector3 top = pointed.transform.position;
            top.y = pointed.GetComponent<Renderer>().bounds.max.y;
            Input.mousePosition = Camera.main.WorldToScreenPoint(top);
        }
        Engine.Frame();
    }

    void Point(int x, int y, bool click)
    {
        pointed = null;
        foreach (HLBlock block in Tiles())
            if (block.X == x && block.Y == y) pointed = block;
        if (pointed == null) output.WriteLine("no tile " + x + "," + y);
        else if (click) Input.Click();
        Frame();
    }

    // Calls a public method of the object's components, as a button wired in the scene would.
    void Call(string objectName, string methodName, string arg)
    {
        GameObject target = Named(objectName);
        if (target == null)
        {
            output.WriteLine("no active object " + objectName);
            return;
        }
        int given = arg == null ? 0 : 1;
        foreach (Component component in target.GetComponents<Component>())
        {
            foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] ps = method.GetParameters();
                if (method.Name != methodName || ps.Length < given || (ps.Length > given && !ps[given].IsOptional)) continue;
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = i < given ? Convert(arg, ps[i].ParameterType) : ps[i].DefaultValue;
                try
                {
                    method.Invoke(component, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
                return;
            }
        }
        output.WriteLine("no method " + methodName + " on " + objectName);
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(GameObject)) return Named(arg);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    // The newest active object of that name, as the one drawn on top.
    public static GameObject Named(string name)
    {
        for (int i = Engine.Objects.Count - 1; i >= 0; i--)
            if (Engine.Objects[i].name == name && Engine.Objects[i].activeInHierarchy) return Engine.Objects[i];
        return null;
    }

    public static List<HLBlock> Tiles()
    {
        List<HLBlock> tiles = new List<HLBlock>();
        foreach (GameObject o in Engine.Objects)
            if (o.GetComponent<HLBlock>() != null) tiles.Add(o.GetComponent<HLBlock>());
        return tiles;
    }

    // The scene, the camera, the map (all: also under the covers), then the texts and images on screen.
    void Look(bool all)
    {
        output.WriteLine("scene " + Engine.SceneName);
        if (Camera.main != null) output.WriteLine("camera " + Camera.main.transform.position);
        List<HLBlock> tiles = Tiles();
        if (tiles.Count > 0)
        {
            int width = 0, height = 0;
            foreach (HLBlock t in tiles)
            {
                width = Math.Max(width, t.X + 1);
                height = Math.Max(height, t.Y + 1);
            }
            char[,] map = new char[width, height];
            foreach (HLBlock t in tiles)
                map[t.X, t.Y] = !all && t.unrevealedObj.activeInHierarchy ? '?' : Legend[(int)t.Type];
            HLParty party = UnityEngine.Object.FindObjectOfType(typeof(HLParty)) as HLParty;
            if (party != null && party.X < width && party.Y < height) map[party.X, party.Y] = '@';
            StringBuilder row = new StringBuilder("   ");
            for (int x = 0; x < width; x++) row.Append(x % 10);
            output.WriteLine(row);
            for (int y = height - 1; y >= 0; y--)
            {
                row.Clear().Append(y.ToString().PadLeft(2)).Append(' ');
                for (int x = 0; x < width; x++) row.Append(map[x, y] == '\0' ? ' ' : map[x, y]);
                output.WriteLine(row);
            }
        }
        foreach (GameObject o in Engine.Objects)
        {
            if (!o.activeInHierarchy) continue;
            if (o.GetComponent<Text>() != null) output.WriteLine(o.name + ": " + o.GetComponent<Text>().text.Replace("\n", " | "));
            if (o.GetComponent<Image>() != null) output.WriteLine(o.name + ": " + o.GetComponent<Image>().sprite);
        }
    }
}
