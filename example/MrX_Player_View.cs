// The scene "_MrX_Player_View", built in code where the engine would load it from its scene file:
// a small map of fifteen stops with every kind of link, the six tokens and the menus and panels
// whose objects the scripts are given. Art is blank placeholder sprites.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build creates every object in one call while Engine.Load holds Awake back, so scripts first wake
/// with all their fields already wired. Each stop gets its position from its number and its links
/// from the Links table. Menus, HUD labels and panels are parented so that hiding one hides its
/// contents, and several start inactive until handlers switch them on. The helpers at the end name,
/// tag, parent and activate every object the same way. Object names are what the host's commands
/// and the tests look up.
/// </summary>
public static class MrX_Player_View
{
    /// <summary>
    /// Key under which Host.Start registers Build, and the name it then loads.
    /// </summary>
    public const string Name = "_MrX_Player_View";

    // Stops 1..15 lie on a grid of five columns and three rows, two units apart.
    static readonly string[] Links =
    {
        "taxi 1-2 2-3 3-4 4-5 6-7 7-8 9-10 11-12 12-13 13-14 14-15 1-6 6-11 2-7 7-12 3-8 8-13 4-9 9-14 5-10 10-15",
        "bus 1-3 2-3 3-5 7-9 11-13 5-15",
        "tube 1-13 5-11 8-15",
        "river 8-9 12-14",
    };
    /// <summary>
    /// Stop numbers taken in seat order for Starting_Nodes: Mr X on 1, Detective1 on 3, and so on.
    /// </summary>
    static readonly int[] Starts = { 1, 3, 5, 11, 13, 15 };
    static readonly string[] Detectives = { "Holmes", "Poirot", "Marple", "Morse", "Columbo", "Maigret" };

    /// <summary>
    /// Five colours, read both as the selector's palette and by Host.Show to name a colour it
    /// prints.
    /// </summary>
    public static readonly Dictionary<string, Color> Colours = new Dictionary<string, Color>
    {
        ["red"] = new Color(1, 0, 0), ["blue"] = new Color(0, 0, 1), ["green"] = new Color(0, 1, 0),
        ["yellow"] = new Color(1, 1, 0), ["purple"] = new Color(0.5f, 0, 0.5f),
    };

    public static void Build()
    {
        // Camera.main matches the MainCamera tag, and z -1 keeps the camera in front of the board
        // at z 0. With the default orthographic size 5 and a 600-pixel screen, one pixel is 1/60
        // of a unit.
        GameObject camera = Make("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -1);

        GameObject board = Make("GameBoard");
        Game_Manager game = board.AddComponent<Game_Manager>();
        // The 12 by 8 box spans x -6..6 and y -4..4, covering every stop and the token row at y
        // -3.5, so a touch on empty board still hits it.
        board.AddComponent<BoxCollider2D>().size = new Vector2(12, 8);

        game.Player_Tokens = Enumerable.Range(0, 6).Select(i => Token(i == 0 ? "MrX" : "Detective" + i, board, i)).ToArray();

        GameObject[] stops = Enumerable.Range(1, 15).Select(n => Make(n.ToString(), board, "Node")).ToArray();
        foreach (GameObject stop in stops)
        {
            int n = int.Parse(stop.name) - 1;
            // Index n runs 0..14, with column n % 5 and row n / 5: stop 8 (n 7) sits at (0, 0),
            // stop 1 at (-4, 2) and stop 15 at (4, -2).
            stop.transform.position = new Vector3((n % 5 - 2) * 2, (1 - n / 5) * 2, 0);
            stop.AddComponent<CircleCollider2D>().radius = 0.3f;
            Node node = stop.AddComponent<Node>();
            // Keeps the pairs in that kind's entry that name this stop exactly (array Contains, so
            // 1 does not match 11) and maps each to its other end, so every link works both ways:
            // stop 3's taxi pairs 2-3, 3-4 and 3-8 give stops 2, 4 and 8.
            GameObject[] Linked(string kind) => Links.First(l => l.StartsWith(kind)).Split(' ').Skip(1)
                .Select(l => l.Split('-')).Where(l => l.Contains(stop.name))
                .Select(l => stops[int.Parse(l[0] == stop.name ? l[1] : l[0]) - 1]).ToArray();
            node.Taxi_Connections = Linked("taxi");
            node.Bus_Connections = Linked("bus");
            node.Tube_Connections = Linked("tube");
            node.Thames_Connections = Linked("river");
        }
        game.Starting_Nodes = Starts.Select(n => stops[n - 1]).ToArray();
        // ToArray copies, so reordering DetectiveNames in place leaves Detectives as listed for
        // the next load.
        game.DetectiveNames = Detectives.ToArray();

        game.MainMenu = Make("MainMenu");
        Label("Buttons", game.MainMenu, "MainMenuToCharSelect");

        game.CharSelMenu = Make("CharSelMenu", active: false);
        Label("Buttons", game.CharSelMenu, "SetPlayersTo3..6, OpenCloseColourPalet, P1Picked..P5Picked, CharSelToMrX");
        // Each seat gets its Start label as child 0 and its Name label as child 1, the order the
        // tests read.
        game.Player_Info = Seats("Info", game.CharSelMenu, seat => { Label("Start", seat); Label("Name", seat); });
        game.ColourPanel = Make("ColourPanel", game.CharSelMenu);
        Colour_Selector_Panel colours = game.ColourPanel.AddComponent<Colour_Selector_Panel>();
        colours.Colours = Colours.Values.ToArray();
        GameObject swatches = Make("Swatches", game.ColourPanel);
        colours.ColourPalet = Make("Palette", game.ColourPanel, active: false);
        // Slot i holds Colours[i], matching Swatch i+1; there are five slots for the five colours.
        string[] slots = { "TopLeft", "TopRight", "MidLeft", "MidRight", "Bot" };
        for (int i = 0; i < 5; i++)
        {
            Picture("Swatch" + (i + 1), swatches).color = colours.Colours[i];
            Picture(slots[i], colours.ColourPalet).color = colours.Colours[i];
        }
        Label("Buttons", colours.ColourPalet, "TopLeftPicked, TopRightPicked, MidLeftPicked, MidRightPicked, BotPicked, UpdateColours");

        game.MrXMenu = Make("MrXMenu", active: false);
        Label("Buttons", game.MrXMenu, "CloseMrXMenu, MrXToMain");

        GameObject hud = Make("HUD");
        Label("Buttons", hud, "UndoLastMove, OpenCloseOverview, OpenCloseNotification, FocusCameraOnMrX, FocusCameraOnP1..P5, TurnOffBackround, TurnOnBackround");
        game.Taxi_Counter = Label("TaxiCounter", hud);
        game.Bus_Counter = Label("BusCounter", hud);
        game.Tube_Counter = Label("TubeCounter", hud);
        game.MrX_Counter = Label("BlackCounter", hud);
        game.DoubleMove_Counter = Label("DoubleCounter", hud);
        game.Camera_Shortcuts = Seats("Shortcut", hud, seat => { });
        game.Player_Selector = Seats("Selector", hud, seat => seat.AddComponent<Image>());

        game.MovementPanel = Make("MovementPanel");
        foreach (string button in new[] { "Double", "Taxi", "Bus", "Underground", "Black", "Cancel" })
            Make(button, game.MovementPanel);
        game.NotificationPanel = Make("NotificationPanel", active: false);
        Label("Title", game.NotificationPanel, "Mr X was seen at");
        Label("Stop", game.NotificationPanel);

        GameObject overview = Make("MoveOverview", active: false);
        Move_Overview_Scene moves = overview.AddComponent<Move_Overview_Scene>();
        moves.GameBoard = board;
        // There are 25 stop labels against 24 ticket images: Stop0 is the starting stop, and
        // Ticket i is the ticket for the move ending on Stop i.
        moves.Nodes_Visited = Enumerable.Range(0, 25).Select(i => Label("Stop" + i, overview)).ToArray();
        moves.Mode_Of_Transportation = Enumerable.Range(1, 24).Select(i => Picture("Ticket" + i, overview).gameObject).ToArray();
        moves.taxi_sprite = new Sprite("taxi");
        moves.bus_sprite = new Sprite("bus");
        moves.tube_sprite = new Sprite("underground");
        moves.question_sprite = new Sprite("black");
        moves.Mask = new Sprite("blank");
        moves.ShowMovesText = Label("ShowMovesText", overview, "Show All Moves").gameObject;
        moves.QuitButton = Make("QuitButton", overview);
        moves.playbackMovesButton = Make("PlaybackButton", overview);
        moves.backToBoardButton = Make("BackToBoardButton", overview);

        game.background = Make("Background");
        game.background.AddComponent<Image>().sprite = new Sprite("map");
        // The trail template lives under an inactive Prefabs root, so it neither shows nor runs;
        // Instantiate copies it as an active root.
        game.trail = Make("Trail", Make("Prefabs", active: false), "Line");
        game.trail.AddComponent<LineRenderer>();
        // These set the size or degrees changed per pixel of pinch: closing a pinch by 50 pixels
        // grows size 5 to 5.5.
        game.perspectiveZoomSpeed = 0.1f;
        game.orthoZoomSpeed = 0.01f;
    }

    static GameObject Token(string name, GameObject board, int seat)
    {
        // Seat 0 is tagged MrX and the others PlayerIcon; tokens wait in a row at y -3.5, with x
        // from -3 for Mr X to 2 for Detective5.
        GameObject token = Make(name, board, seat == 0 ? "MrX" : "PlayerIcon");
        token.transform.position = new Vector3(seat - 3, -3.5f, 0);
        token.AddComponent<Player>();
        token.AddComponent<CircleCollider2D>().radius = 0.3f;
        token.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        token.AddComponent<SpriteRenderer>();
        return token;
    }

    static GameObject[] Seats(string name, GameObject parent, System.Action<GameObject> fill) =>
        Enumerable.Range(0, 6).Select(i =>
        {
            GameObject seat = Make(name + (i == 0 ? "MrX" : "P" + i), parent);
            fill(seat);
            return seat;
        }).ToArray();

    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        GameObject o = new GameObject(name) { tag = tag };
        if (parent != null)
            o.transform.parent = parent.transform;
        o.SetActive(active);
        return o;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, GameObject parent) => Make(name, parent).AddComponent<Image>();
}
