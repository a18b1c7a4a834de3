/*
 * Plays the game through Host.Do with the same text commands as the console, then reads state back
 * from scene objects found by name and from Game_Manager and Player fields. Each test begins with
 * Host.Start or Play, which reload the scene. Play walks the menus into a game and can pin the
 * starting stops; the movement tests' expected lit stops and tickets follow from those stops and
 * the scene builder's Links table.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in engine is one shared scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game played as a user would, through the example's own scene and commands.</summary>
public class GameTests
{
    /// <summary>
    /// Looked up afresh each time, so it follows the new board after a scene reload.
    /// </summary>
    static Game_Manager Game => Host.Find("GameBoard").GetComponent<Game_Manager>();
    static Player Token(int seat) => Game.Player_Tokens[seat].GetComponent<Player>();
    static GameObject Stop(int n) => Host.Find(n.ToString());
    /// <summary>
    /// True only when the object and all its parents are active.
    /// </summary>
    static bool On(string name) => Host.Find(name).activeInHierarchy;
    static string Says(string name) => Host.Find(name).GetComponent<Text>().text;

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Do(command);
    }

    /// <summary>A new game of that many players brought into play; the shuffled starts are replaced by these stops when given.</summary>
    static void Play(int players, params int[] starts)
    {
        Host.Start();
        Do("MainMenuToCharSelect", "SetPlayersTo" + players, "CharSelToMrX");
        if (starts.Length > 0)
            Game.Starting_Nodes = starts.Concat(new[] { 10, 12, 5, 11 }).Take(6).Select(Stop).ToArray();
        Do("CloseMrXMenu");
    }

    /// <summary>
    /// Touch, drag and release each run a frame; the extra frame runs with no finger down.
    /// </summary>
    static void Drop(string token, int stop) => Do("touch " + token, "drag " + stop, "release", "frames 1");
    /// <summary>
    /// The ticket word prefixes the handler name, so taxi gives taxiMoveChoosen.
    /// </summary>
    static void Move(string token, int stop, string ticket) { Drop(token, stop); Do(ticket + "MoveChoosen"); }

    static string Log(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { play(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    static int Lines() => Game.transform.Cast<Transform>().Count(t => t.GetComponent<LineRenderer>() != null);
    static string[] Lit() => Enumerable.Range(1, 15).Where(n => Stop(n).activeSelf).Select(n => n.ToString()).ToArray();
    static string[] Offered() => new[] { "Double", "Taxi", "Bus", "Underground", "Black" }.Where(On).ToArray();

    [Fact]
    public void Starting_a_game_shows_the_main_menu_with_hidden_stops_and_full_tickets()
    {
        Host.Start();
        Assert.True(On("MainMenu") && On("Background"));
        Assert.False(On("MovementPanel"));
        Assert.Empty(Lit());
        Assert.Equal(new[] { 4, 3, 3, 2, 2 }, new[] { Token(0).Taxi_Tickets, Token(0).Bus_Tickets, Token(0).Tube_Tickets, Token(0).MrX_Tickets, Token(0).DoubleMove_Tickets });
        Assert.Equal(new[] { 10, 8, 4, 0, 0 }, new[] { Token(3).Taxi_Tickets, Token(3).Bus_Tickets, Token(3).Tube_Tickets, Token(3).MrX_Tickets, Token(3).DoubleMove_Tickets });
    }

    [Fact]
    public void Menus_lead_from_the_main_menu_to_the_players_and_mr_x_screens_and_back()
    {
        Host.Start();
        Do("MainMenuToCharSelect");
        Assert.True(On("CharSelMenu") && !On("MainMenu"));
        Do("CharSelToMrX");
        Assert.True(On("MrXMenu") && !On("CharSelMenu"));
        Do("MrXToMain");
        Assert.True(On("MainMenu") && !On("MrXMenu"));
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    public void Choosing_the_number_of_players_seats_that_many_with_shuffled_starts_and_names(int players)
    {
        Host.Start();
        Do("MainMenuToCharSelect", "SetPlayersTo" + players);
        Assert.Equal(players, Game.numberOfPlayers);
        for (int seat = 1; seat < 6; seat++)
        {
            // Only seats below the player count show a token, an info row and a camera shortcut.
            Assert.Equal(seat < players, On("Detective" + seat) && On("InfoP" + seat) && On("ShortcutP" + seat));
            Assert.Equal("Start: " + Game.Starting_Nodes[seat].name, Info(seat, 0));
            Assert.Equal("Det. " + Game.DetectiveNames[seat], Info(seat, 1));
        }
    }

    static string Info(int seat, int line) => Host.Find("InfoP" + seat).transform.GetChild(line).GetComponent<Text>().text;

    [Fact]
    public void Shuffle_keeps_the_same_elements_and_may_leave_one_in_its_slot()
    {
        Play(6);
        Assert.Equal(new[] { "1", "11", "13", "15", "3", "5" }, Game.Starting_Nodes.Select(n => n.name).OrderBy(n => n));
        Assert.Equal(new[] { "Columbo", "Holmes", "Maigret", "Marple", "Morse", "Poirot" }, Game.DetectiveNames.OrderBy(n => n));
        bool stayed = false;
        // Under a uniform shuffle, seat 0 stays put with chance 1/6 per run, so missing that in
        // all 300 runs has chance (5/6)^300, about 1.7e-24.
        for (int run = 0; run < 300; run++)
        {
            int[] seats = { 0, 1, 2, 3, 4, 5 };
            Game_Manager.Shuffle(seats);
            stayed |= seats[0] == 0;
        }
        Assert.True(stayed);
    }

    [Fact]
    public void Colour_picks_swap_slots_so_no_colour_is_held_twice()
    {
        Host.Start();
        Do("MainMenuToCharSelect", "OpenCloseColourPalet");
        Assert.True(On("Palette"));
        Color[] before = Game.Palette.ToArray();
        // Each seat-then-slot pick swaps two entries: P2 with TopLeft swaps 1 and 0, and P5 with
        // MidRight swaps 4 and 3.
        Do("P2Picked", "TopLeftPicked", "P5Picked", "MidRightPicked", "UpdateColours");
        Assert.Equal(new[] { before[1], before[0], before[2], before[4], before[3] }, Game.Palette);
        Assert.Equal(Game.Palette[0], Host.Find("Swatch1").GetComponent<Image>().color);
        Assert.Equal(Game.Palette[3], Host.Find("MidRight").GetComponent<Image>().color);
        Do("OpenCloseColourPalet");
        Assert.False(On("Palette"));
    }

    [Fact]
    public void Into_play_every_token_stands_at_its_start_in_its_colour_and_the_camera_finds_mr_x()
    {
        Play(4);
        for (int seat = 0; seat < 6; seat++)
            Assert.Equal(Game.Starting_Nodes[seat].transform.position + new Vector3(0.2f, 0.5f, 0), Game.Player_Tokens[seat].transform.position);
        Assert.Equal(Game.Palette[1], Game.Player_Tokens[2].GetComponent<SpriteRenderer>().color);
        Assert.Equal(Game.Palette[1], Game.Player_Selector[2].GetComponent<Image>().color);
        Assert.Equal(new[] { "4", "3", "3", "2", "2" }, new[] { "Taxi", "Bus", "Tube", "Black", "Double" }.Select(c => Says(c + "Counter")));
        Vector3 mrX = Game.Player_Tokens[0].transform.position;
        Assert.Equal(new Vector3(mrX.x, mrX.y, -1), Camera.main.transform.position);
        Assert.Same(Game.Starting_Nodes[0], Game.GameBoardPosition[0]);
    }

    [Fact]
    public void A_dragged_token_lights_its_free_reachable_stops_and_opens_the_panel_on_one()
    {
        Play(4, 8, 7, 14, 1);
        Do("touch MrX", "frames 1");
        // From 8, taxi reaches 3, 7 and 13, the underground reaches 15 and the river reaches 9; 7
        // is Detective1's, so 3, 9, 13 and 15 light.
        Assert.Equal(new[] { "13", "15", "3", "9" }, Lit().OrderBy(n => n));
        Do("drag 15", "release", "frames 1");
        Assert.True(On("MovementPanel"));
        // Stop 15 is linked to 8 only by underground, and Mr X is also offered double and black.
        Assert.Equal(new[] { "Double", "Underground", "Black" }, Offered());
        Do("CancelChoosen");
        // Stop 2 has no link to 8, so the drop is refused and the token goes back.
        Drop("MrX", 2);
        Assert.False(On("MovementPanel"));
        Assert.Same(Stop(8), Token(0).Current_Node);
        Assert.Equal(Stop(8).transform.position + new Vector3(0.2f, 0.5f, 0), Game.Player_Tokens[0].transform.position);
    }

    [Fact]
    public void Detectives_see_no_river_links_nor_links_they_have_no_ticket_for()
    {
        Play(4, 8, 7, 14, 1);
        Do("touch Detective2", "frames 1");
        // From 14, taxi reaches 9, 13 and 15; the river link to 12 is left out for a detective.
        Assert.Equal(new[] { "13", "15", "9" }, Lit().OrderBy(n => n));
        Do("release");
        Token(2).Taxi_Tickets = 0;
        Do("touch Detective2", "frames 1");
        Assert.Empty(Lit());
        Do("release");
        Drop("Detective3", 3);
        // From 1, stop 3 is reached by bus only, and detectives are offered neither double nor
        // black.
        Assert.Equal(new[] { "Bus" }, Offered());
    }

    [Fact]
    public void Paying_moves_the_token_spends_the_ticket_and_a_detectives_goes_to_mr_x()
    {
        Play(4, 8, 7, 14, 1);
        Move("MrX", 3, "taxi");
        Assert.Same(Stop(3), Token(0).Current_Node);
        Assert.Equal(3, Token(0).Taxi_Tickets);
        Assert.Same(Stop(3), Game.GameBoardPosition[1]);
        Assert.Equal("taxi", Game.MrXMovementTypeOnTurn[0]);
        Move("Detective2", 13, "taxi");
        // The detective's taxi ticket goes to Mr X, taking him from 3 back to 4, which the taxi
        // counter shows.
        Assert.Equal(9, Token(2).Taxi_Tickets);
        Assert.Equal(4, Token(0).Taxi_Tickets);
        Assert.Equal("4", Says("TaxiCounter"));
        // Stop 2 is reached from 3 by taxi or bus, yet paying with thames spends a black ticket, 2
        // down to 1.
        Move("MrX", 2, "thames");
        Assert.Equal(1, Token(0).MrX_Tickets);
        Assert.False(On("MovementPanel"));
    }

    [Fact]
    public void A_double_move_spends_its_ticket_and_leaves_the_panel_open_for_the_moves_ticket()
    {
        Play(4, 8, 7, 14, 1);
        Drop("MrX", 3);
        Do("doubleMoveChoosen");
        // The double ticket drops from 2 to 1 while the panel stays open, now offering only the
        // tickets for 8 to 3.
        Assert.Equal(1, Token(0).DoubleMove_Tickets);
        Assert.True(On("MovementPanel"));
        Assert.Equal(new[] { "Taxi", "Black" }, Offered());
        Do("taxiMoveChoosen");
        Assert.Same(Stop(3), Token(0).Current_Node);
    }

    [Fact]
    public void Mr_x_is_revealed_after_his_second_move_in_the_notification_and_the_overview()
    {
        Play(4, 8, 7, 14, 1);
        Move("MrX", 3, "taxi");
        Assert.False(On("NotificationPanel"));
        Move("MrX", 4, "thames");
        Assert.True(On("NotificationPanel"));
        Assert.Equal("4", Says("Stop"));
        Do("OpenCloseNotification", "OpenCloseOverview", "Update_Movement_List");
        Assert.False(On("NotificationPanel"));
        // Only the revealed move's stop is named; the thames move shows as black, and the unplayed
        // Ticket3 as blank.
        Assert.Equal(new[] { "", "", "4" }, new[] { 0, 1, 2 }.Select(i => Says("Stop" + i)));
        Assert.Equal(new[] { "taxi", "black", "blank" }, new[] { 1, 2, 3 }.Select(i => Host.Find("Ticket" + i).GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void Mr_x_wins_after_his_24th_move_and_a_full_playback_frees_the_board()
    {
        Play(4, 8, 7, 14, 1);
        int[][] legs = { new[] { 7, 6 }, new[] { 14, 15 }, new[] { 1, 2 } };
        string log = Log(() =>
        {
            for (int move = 0; move < 24; move++)
            {
                Move("MrX", move % 2 == 0 ? 3 : 8, "taxi");
                // Detectives 1 to 3 take turns, each shuttling between its pair: move 0 sends
                // Detective1 to 6, and move 3 sends it back to 7. Each taxi ticket they spend
                // returns to Mr X, so his four taxi tickets last all 24 moves.
                Move("Detective" + (move % 3 + 1), legs[move % 3][move / 3 % 2 == 0 ? 1 : 0], "taxi");
            }
        });
        Assert.Contains("Mr.X Wins", log);
        // Move 23 is odd, so the last move lands on 8.
        Assert.Same(Stop(8), Game.GameBoardPosition[24]);
        Do("PlayBackMrXMovement", "frames 900");
        Assert.True(Game_Manager.canInteract);
    }

    [Fact]
    public void Undo_takes_the_last_move_back_once_with_its_ticket_and_record()
    {
        Play(4, 8, 7, 14, 1);
        Move("MrX", 3, "taxi");
        Do("OpenCloseOverview", "Update_Movement_List", "UndoLastMove", "Update_Movement_List");
        Assert.Same(Stop(8), Token(0).Current_Node);
        Assert.Equal(4, Token(0).Taxi_Tickets);
        Assert.Null(Game.GameBoardPosition[1]);
        Assert.Equal("blank", Host.Find("Ticket1").GetComponent<Image>().sprite.name);
        // A second undo changes nothing: the taxi count stays 4.
        Do("UndoLastMove");
        Assert.Equal(4, Token(0).Taxi_Tickets);
        Move("Detective2", 13, "taxi");
        Do("UndoLastMove");
        Assert.Same(Stop(14), Token(2).Current_Node);
        // Undoing the detective's move also takes back the ticket Mr X received.
        Assert.Equal(new[] { 10, 4 }, new[] { Token(2).Taxi_Tickets, Token(0).Taxi_Tickets });
    }

    [Fact]
    public void The_overview_names_every_stop_only_while_all_moves_are_shown()
    {
        Play(4, 8, 7, 14, 1);
        Move("MrX", 3, "taxi");
        Do("OpenCloseOverview", "Update_Movement_List", "Show_Full_Movement_List");
        Assert.Equal(new[] { "8", "3" }, new[] { Says("Stop0"), Says("Stop1") });
        Assert.Equal("Hide All Moves", Says("ShowMovesText"));
        Assert.True(On("QuitButton") && On("PlaybackButton") && !On("BackToBoardButton"));
        Do("Show_Full_Movement_List");
        Assert.Equal("", Says("Stop1"));
        Assert.Equal("Show All Moves", Says("ShowMovesText"));
        // Toggling on again, then closing and reopening the overview, leaves the moves hidden and
        // the quit button off.
        Do("Show_Full_Movement_List", "OpenCloseOverview", "OpenCloseOverview");
        Assert.Equal("", Says("Stop1"));
        Assert.Equal("Show All Moves", Says("ShowMovesText"));
        Assert.False(On("QuitButton"));
    }

    [Fact]
    public void Playback_retraces_mr_x_with_a_trail_then_the_board_pans_but_no_token_is_picked()
    {
        Play(4, 8, 7, 14, 1);
        Move("MrX", 3, "taxi");
        // A few frames in, playback holds interaction off; 70 more bring Mr X to stop 3 with the
        // camera on him.
        Do("PlayBackMrXMovement", "frames 5");
        Assert.False(Game_Manager.canInteract);
        Do("frames 70");
        Vector3 at3 = Stop(3).transform.position + new Vector3(0.2f, 0.5f, 0);
        Assert.Equal(at3, Game.Player_Tokens[0].transform.position);
        Assert.Equal(new Vector3(at3.x, at3.y, -1), Camera.main.transform.position);
        Assert.Equal(2, Lines());
        // A drag that starts on Mr X now pans the board rather than selecting him.
        Do("touch MrX", "drag 0 0", "release");
        Assert.NotEqual(new Vector3(0, 0, 0), Game.transform.position);
        Assert.False(Token(0).player_selected);
    }

    [Fact]
    public void Dragging_empty_board_pans_everything_on_it_and_a_pinch_zooms_within_bounds()
    {
        Play(4, 8, 7, 14, 1);
        // Stops 6 and 7 are two units apart, 120 pixels at size 5, so the board moves 2 in x and
        // Mr X's token moves from 0.2 to 2.2.
        Do("touch 6", "drag 7", "release");
        Assert.Equal(2f, Game.transform.position.x, 3);
        Assert.Equal(2.2f, Game.Player_Tokens[0].transform.position.x, 3);
        Do("pinch 300 250");
        // Closing by 50 pixels grows size 5 by 50 × 0.01.
        Assert.Equal(5.5f, Camera.main.orthographicSize, 3);
        Do("pinch 100 2000");
        // Spreading by 1900 pixels would take 19 off size 5.5; the size stops at 0.1.
        Assert.Equal(0.1f, Camera.main.orthographicSize);
        Camera.main.orthographic = false;
        // In perspective the field of view moves 0.1 per pixel, so 2000 pixels would cross either
        // end of the 0.1 to 179.9 range.
        Do("pinch 0 2000");
        Assert.Equal(0.1f, Camera.main.fieldOfView);
        Do("pinch 2000 0");
        Assert.Equal(179.9f, Camera.main.fieldOfView);
    }

    [Fact]
    public void Camera_shortcuts_centre_on_their_token()
    {
        Play(6);
        string[] shortcuts = { "FocusCameraOnMrX", "FocusCameraOnP1", "FocusCameraOnP2", "FocusCameraOnP3", "FocusCameraOnP4", "FocusCameraOnP5" };
        // Counting down, the first shortcut moves the camera off Mr X, where Play left it.
        for (int seat = 5; seat >= 0; seat--)
        {
            Do(shortcuts[seat]);
            Vector3 token = Game.Player_Tokens[seat].transform.position;
            Assert.Equal(new Vector3(token.x, token.y, -1), Camera.main.transform.position);
        }
    }

    [Fact]
    public void The_background_turns_off_and_on()
    {
        Host.Start();
        Do("TurnOffBackround");
        Assert.False(On("Background"));
        Do("TurnOnBackround");
        Assert.True(On("Background"));
    }

    [Fact]
    public void Quitting_loads_a_fresh_game_at_the_main_menu()
    {
        Play(4, 8, 7, 14, 1);
        Game_Manager old = Game;
        Move("MrX", 3, "taxi");
        // A scene load requested by a handler happens at the end of the frame Host.Do runs after
        // it, so Game already finds the new board.
        Do("PlayBackMrXMovement", "frames 80", "QuitGame");
        Assert.NotSame(old, Game);
        Assert.True(On("MainMenu"));
        Assert.False(Game.gameOver);
        Assert.Equal(0, Lines());
        Assert.Equal(4, Token(0).Taxi_Tickets);
    }
}
