/*
 * Runs the board screen: menu panels, one-finger dragging, two-finger zoom, player setup, the
 * ticket-choice panel, Mr. X's move log, undo and an animated replay of his route. Update is gated
 * by the static canInteract flag; while the static movementTypeSelected is false it shows the
 * movement panel instead of reading touches. Each ticket button sets that flag back, stores its
 * choice in the static movement string and passes it to the Player on the selected token. Setup
 * runs in order: a SetPlayersTo button shuffles starts and names, then CloseMrXMenu places the
 * tokens and colours them from the palette array shared with Colour_Selector_Panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game_Manager : MonoBehaviour
{

    public GameObject MainMenu;
    public GameObject CharSelMenu;
    public GameObject MrXMenu;

    public bool gameOver;

    /// <summary>
    /// World position of the finger on the previous frame; Drag_Object moves by the change since
    /// then and resets it, so it must be set when the touch begins.
    /// </summary>
    Vector3 initial_Finger_Position;
    /// <summary>
    /// Set only when a token is touched, never the board, so UndoLastMove always acts on the last
    /// token picked up.
    /// </summary>
    GameObject LastSelectedPlayerPiece;
    private bool game_object_selected;
    private GameObject Selected_Game_Object;

    public GameObject[] Starting_Nodes;

    /// <summary>
    /// Slot 0 is Mr. X's start and slot n is the node of his move n; TracePath replays them in
    /// order.
    /// </summary>
    public GameObject[] GameBoardPosition;
    public string[] MrXMovementTypeOnTurn;

    /// <summary>
    /// False means a token is waiting for a ticket choice; Update then shows MovementPanel and
    /// ignores touches until a ticket button or CancelChoosen sets it true.
    /// </summary>
    public static bool movementTypeSelected = false;
    /// <summary>
    /// Name of the most recent ticket chosen; RecordMrXPosition logs it and UndoLastMove passes it
    /// back to the Player.
    /// </summary>
    public static string movement;
	
	public Text Taxi_Counter, Bus_Counter, Tube_Counter, MrX_Counter, DoubleMove_Counter;

    public GameObject ColourPanel;
    public Color[] Palette;

    public GameObject[] Player_Info;
    public GameObject[] Player_Tokens;
    public GameObject[] Camera_Shortcuts;
    public GameObject[] Player_Selector;
    public string[] DetectiveNames;

    public GameObject MovementPanel;
    public GameObject NotificationPanel;
    bool shownNotification = false;

    /// <summary>
    /// Hides the double-move button after one is spent, until the next single ticket is chosen.
    /// </summary>
    private bool doubleSelected = false;

    public int numberOfPlayers;
    /// <summary>
    /// Count of Mr. X moves recorded so far; the next move's node goes to
    /// GameBoardPosition[currentMrXMove + 1].
    /// </summary>
    int currentMrXMove = 0;

    /// <summary>
    /// Cleared during the replay, so no touches, zoom or panel updates happen while the route is
    /// traced.
    /// </summary>
    public static bool canInteract = true;

    Vector3 touchPosWorld;

    public float perspectiveZoomSpeed;
    public float orthoZoomSpeed;

    public GameObject background;

    private void Awake()
    {
        Application.targetFrameRate = 30;
        TurnOnBackround();
        Init();
    }

    /// <summary>
    /// Resets the screen for a new game. Among this object's children it hides nodes, removes drawn
    /// trail lines and resets tickets on the tokens. Palette is taken as a reference to the colour
    /// panel's array, so later swaps there show here.
    /// </summary>
    public void Init()
    {
        MainMenu.SetActive(true);
        MovementPanel.SetActive(false);
        // True so that Update starts by reading touches rather than showing the panel.
        movementTypeSelected = true;
        canInteract = true;

        Palette = ColourPanel.GetComponent<Colour_Selector_Panel>().Colours;
        currentMrXMove = 0;
        // 25 board slots hold the start node plus 24 recorded moves; the ticket-type array has one
        // slot a move, so move n's ticket is at n - 1 and its node at n.
        GameBoardPosition = new GameObject[25];
        MrXMovementTypeOnTurn = new string[24];

        foreach (Transform child in transform)
        {
            if (child.tag == "Node")
            {
                child.gameObject.SetActive(false);
            }
            else if (child.tag == "Line")
            {
                // Destroy takes effect at the end of the frame, so removing children inside this
                // loop does not disturb the iteration.
                Destroy(child.gameObject);
            }
            else if (child.gameObject.tag == "PlayerIcon" || child.tag == "MrX")
            {
                child.GetComponent<Player>().InitPlayerTickets();
            }
        }
    }

    /// <summary>
    /// Lines are parented here by DrawLine, so scanning this object's children finds all of them.
    /// </summary>
    public void DestroyLines()
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.tag == "Line")
            {
                Destroy(child.gameObject);
            }
        }
    }

    private void Update()
    {
        if (canInteract)
        {
            if (!movementTypeSelected)
            {
                // Run every frame while waiting, so the buttons track the selected token's current
                // tickets.
                ShowProperConnectionTickets();
                MovementPanel.SetActive(true);
            }
            else
            {
                // Touch is read before zoom; a two-finger pinch then clears the selection, so no
                // drag happens that frame.
                Check_For_Obj_Touch();
                Check_For_Zoom();

                if (game_object_selected)
                {
                    Drag_Object(Selected_Game_Object);
                }
            }
        }
    }

    /// <summary>
    /// Runs after the count is incremented, so it fires after moves 2, 7, 12 and 17 and shows the
    /// name of the node just recorded: after the second move, GameBoardPosition[2].
    /// </summary>
    void Check_For_Notification()
    {
        if (currentMrXMove == 2 || currentMrXMove == 7 || currentMrXMove == 12 || currentMrXMove == 17)
        {
            NotificationPanel.SetActive(true);
            NotificationPanel.transform.GetChild(1).GetComponent<Text>().text = GameBoardPosition[currentMrXMove].name;
        }
    }

    /// <summary>
    /// Pinch zoom compares the finger gap with last frame's gap. With 300 px before and 200 px now,
    /// zoom is 100, so the orthographic size grows by 100 times orthoZoomSpeed and the view widens;
    /// spreading the fingers gives a negative value and zooms in.
    /// </summary>
    void Check_For_Zoom()
    {
        if (Input.touchCount == 2)
        {
            game_object_selected = false;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            float zoom = prevTouchDeltaMag - touchDeltaMag;

            if (Camera.main.orthographic)
            {
                Camera.main.orthographicSize += zoom * orthoZoomSpeed;
                // Keeps the size above zero; a size at or below zero would collapse or invert the
                // view.
                Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize, 0.1f);
            }
            else
            {
                Camera.main.fieldOfView += zoom * perspectiveZoomSpeed;
                Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView, 0.1f, 179.9f);
            }

        }
    }

    /// <summary>
    /// When one finger goes down, every collider under it is raycast. While the game is not over,
    /// any token among the hits wins: the loop returns as soon as one is found, even after an
    /// earlier board hit set the selection. Otherwise the first hit is selected and dragged. When
    /// that finger lifts, a token is released and asked to check its new spot.
    /// </summary>
    void Check_For_Obj_Touch()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                initial_Finger_Position = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

                Vector2 pos = new Vector2(initial_Finger_Position.x, initial_Finger_Position.y);

                // RaycastAll returns every collider along the ray, not just the nearest, so a
                // token lying over the board can still be found.
                RaycastHit2D[] hit = Physics2D.RaycastAll(pos, Camera.main.transform.forward);

                if (hit != null)
                {
                    foreach (RaycastHit2D h in hit)
                    {
                        if(!gameOver)
                        {
                            if(h.collider.tag == "PlayerIcon" || h.collider.tag == "MrX")
                            {
                                Debug.Log("Touched a player");
                                game_object_selected = true;
                                Selected_Game_Object = h.transform.gameObject;

                                LastSelectedPlayerPiece = Selected_Game_Object;
                                Selected_Game_Object.GetComponent<Player>().player_selected = true;
                                return;
                            }
                        }
                        
                        Debug.Log("Touched the board");

                        game_object_selected = true;
                        // After the game is over this is the only branch reached, so tokens are
                        // dragged like any other object.
                        Selected_Game_Object = hit[0].transform.gameObject;
                    }
                }
                return;
            }

        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                game_object_selected = false;

                // Selected_Game_Object is left set on release; the ticket buttons and
                // ShowProperConnectionTickets work on it afterwards.
                if (Selected_Game_Object != null)
                {
                    if (Selected_Game_Object.tag == "PlayerIcon" || Selected_Game_Object.tag == "MrX")
                    {
                        Selected_Game_Object.GetComponent<Player>().player_selected = false;
                        Selected_Game_Object.GetComponent<Player>().Check_For_Valid_Space();
                    }


                }
            }

        }

        return;
    }

    /// <summary>
    /// Moves by the finger's world-space change since the last frame and then resets the reference,
    /// so the object keeps its offset from the finger instead of jumping to it.
    /// </summary>
    void Drag_Object(GameObject obj)
    {
        Vector3 curPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) - initial_Finger_Position;
        obj.transform.position += curPos;
        initial_Finger_Position = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
    }

    /// <summary>
    /// Only writes the five numbers to their labels; nothing is stored here.
    /// </summary>
    public void UpdateUICounter(int taxi, int bus, int tube, int mrx, int dm)
    {
        Taxi_Counter.text = taxi.ToString();
        Bus_Counter.text = bus.ToString();
        Tube_Counter.text = tube.ToString();
        MrX_Counter.text = mrx.ToString();
        DoubleMove_Counter.text = dm.ToString();
    }

    /// <summary>
    /// Index 0 is Mr. X and is never toggled here; indices 1 to 5 are detectives, so 3 players
    /// means Mr. X and detectives 1 and 2. numberOfPlayers includes Mr. X, which AnyoneOnThisNode
    /// relies on. Each choice reshuffles starts and names.
    /// </summary>
    public void SetPlayersTo3()
    {
        numberOfPlayers = 3;
        Player_Info[1].SetActive(true);
        Player_Tokens[1].SetActive(true);
        Camera_Shortcuts[1].SetActive(true);
        Player_Info[2].SetActive(true);
        Player_Tokens[2].SetActive(true);
        Camera_Shortcuts[2].SetActive(true);
        Player_Info[3].SetActive(false);
        Player_Tokens[3].SetActive(false);
        Camera_Shortcuts[3].SetActive(false);
        Player_Info[4].SetActive(false);
        Player_Tokens[4].SetActive(false);
        Camera_Shortcuts[4].SetActive(false);
        Player_Info[5].SetActive(false);
        Camera_Shortcuts[5].SetActive(false);
        Player_Tokens[5].SetActive(false);

        SetPlayerInitialPositions();
    }

    /// <summary>
    /// Same pattern as SetPlayersTo3, with detectives 1 to 3 active.
    /// </summary>
    public void SetPlayersTo4()
    {
        numberOfPlayers = 4;
        Player_Info[1].SetActive(true);
        Player_Tokens[1].SetActive(true);
        Camera_Shortcuts[1].SetActive(true);
        Player_Info[2].SetActive(true);
        Player_Tokens[2].SetActive(true);
        Camera_Shortcuts[2].SetActive(true);
        Player_Info[3].SetActive(true);
        Player_Tokens[3].SetActive(true);
        Camera_Shortcuts[3].SetActive(true);
        Player_Info[4].SetActive(false);
        Player_Tokens[4].SetActive(false);
        Camera_Shortcuts[4].SetActive(false);
        Player_Info[5].SetActive(false);
        Player_Tokens[5].SetActive(false);
        Camera_Shortcuts[5].SetActive(false);

        SetPlayerInitialPositions();
    }

    /// <summary>
    /// Same pattern, with detectives 1 to 4 active.
    /// </summary>
    public void SetPlayersTo5()
    {
        numberOfPlayers = 5;
        Player_Info[1].SetActive(true);
        Player_Tokens[1].SetActive(true);
        Camera_Shortcuts[1].SetActive(true);
        Player_Info[2].SetActive(true);
        Player_Tokens[2].SetActive(true);
        Camera_Shortcuts[2].SetActive(true);
        Player_Info[3].SetActive(true);
        Player_Tokens[3].SetActive(true);
        Camera_Shortcuts[3].SetActive(true);
        Player_Info[4].SetActive(true);
        Player_Tokens[4].SetActive(true);
        Camera_Shortcuts[4].SetActive(true);
        Player_Info[5].SetActive(false);
        Player_Tokens[5].SetActive(false);
        Camera_Shortcuts[5].SetActive(false);

        SetPlayerInitialPositions();
    }

    /// <summary>
    /// Same pattern, with all five detectives active.
    /// </summary>
    public void SetPlayersTo6()
    {
        numberOfPlayers = 6;
        Player_Info[1].SetActive(true);
        Player_Tokens[1].SetActive(true);
        Camera_Shortcuts[1].SetActive(true);
        Player_Info[2].SetActive(true);
        Player_Tokens[2].SetActive(true);
        Camera_Shortcuts[2].SetActive(true);
        Player_Info[3].SetActive(true);
        Player_Tokens[3].SetActive(true);
        Camera_Shortcuts[3].SetActive(true);
        Player_Info[4].SetActive(true);
        Player_Tokens[4].SetActive(true);
        Camera_Shortcuts[4].SetActive(true);
        Player_Info[5].SetActive(true);
        Player_Tokens[5].SetActive(true);
        Camera_Shortcuts[5].SetActive(true);

        SetPlayerInitialPositions();
    }

    /// <summary>
    /// These handlers flip the current state, so they depend on the state Init leaves: MainMenu
    /// shown and the others hidden.
    /// </summary>
    public void MainMenuToCharSelect()
    {
        MainMenu.SetActive(!MainMenu.activeSelf);
        CharSelMenu.SetActive(!CharSelMenu.activeSelf);
    }

    public void CharSelToMrX()
    {
        CharSelMenu.SetActive(!CharSelMenu.activeSelf);
        MrXMenu.SetActive(!MrXMenu.activeSelf);
    }

    public void MrXToMain()
    {
        MainMenu.SetActive(true);
        MrXMenu.SetActive(false);
    }

    /// <summary>
    /// Places every token, then centres the camera on Mr. X at depth -1, the same depth each focus
    /// method uses.
    /// </summary>
    public void CloseMrXMenu()
    {
        MrXMenu.SetActive(!MrXMenu.activeSelf);
        SetPlayerPositions();

        Camera.main.transform.position = new Vector3(Player_Tokens[0].transform.position.x, Player_Tokens[0].transform.position.y, -1);
    }

    /// <summary>
    /// All five detectives are placed and coloured even when inactive. Detective i takes Palette[i
    /// - 1], so the colour panel's slot 0 colours detective 1. Mr. X gets no colour, and his start
    /// is stored as GameBoardPosition[0] so that the replay begins there.
    /// </summary>
    void SetPlayerPositions()
    {
        Player_Tokens[1].GetComponent<Player>().Current_Node = Starting_Nodes[1];
        Player_Tokens[1].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[1]);
        Player_Tokens[1].GetComponent<SpriteRenderer>().color = Palette[0];
        Player_Selector[1].GetComponent<Image>().color = Palette[0];

        Player_Tokens[2].GetComponent<Player>().Current_Node = Starting_Nodes[2];
        Player_Tokens[2].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[2]);
        Player_Tokens[2].GetComponent<SpriteRenderer>().color = Palette[1];
        Player_Selector[2].GetComponent<Image>().color = Palette[1];

        Player_Tokens[3].GetComponent<Player>().Current_Node = Starting_Nodes[3];
        Player_Tokens[3].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[3]);
        Player_Tokens[3].GetComponent<SpriteRenderer>().color = Palette[2];
        Player_Selector[3].GetComponent<Image>().color = Palette[2];

        Player_Tokens[4].GetComponent<Player>().Current_Node = Starting_Nodes[4];
        Player_Tokens[4].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[4]);
        Player_Tokens[4].GetComponent<SpriteRenderer>().color = Palette[3];
        Player_Selector[4].GetComponent<Image>().color = Palette[3];

        Player_Tokens[5].GetComponent<Player>().Current_Node = Starting_Nodes[5];
        Player_Tokens[5].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[5]);
        Player_Tokens[5].GetComponent<SpriteRenderer>().color = Palette[4];
        Player_Selector[5].GetComponent<Image>().color = Palette[4];

        Player_Tokens[0].GetComponent<Player>().Current_Node = Starting_Nodes[0];
        Player_Tokens[0].GetComponent<Player>().Set_Player_To_Node(Starting_Nodes[0]);

        GameBoardPosition[0] = Starting_Nodes[0];
    }

    /// <summary>
    /// Both arrays are shuffled whole, so slot 0 of Starting_Nodes, Mr. X's start, is drawn from
    /// the same pool and never shown on a detective label. Both arrays need at least six entries.
    /// </summary>
    void SetPlayerInitialPositions()
    {
        Shuffle(Starting_Nodes);
        Shuffle(DetectiveNames);

		Player_Info[1].transform.GetChild(0).GetComponent<Text>().text = "Start: " + Starting_Nodes[1].name;
		Player_Info[1].transform.GetChild(1).GetComponent<Text>().text = "Det. " + DetectiveNames[1];

		Player_Info[2].transform.GetChild(0).GetComponent<Text>().text = "Start: " + Starting_Nodes[2].name;
		Player_Info[2].transform.GetChild(1).GetComponent<Text>().text = "Det. " + DetectiveNames[2];

		Player_Info[3].transform.GetChild(0).GetComponent<Text>().text = "Start: " + Starting_Nodes[3].name;
		Player_Info[3].transform.GetChild(1).GetComponent<Text>().text = "Det. " + DetectiveNames[3];

		Player_Info[4].transform.GetChild(0).GetComponent<Text>().text = "Start: " + Starting_Nodes[4].name;
		Player_Info[4].transform.GetChild(1).GetComponent<Text>().text = "Det. " + DetectiveNames[4];

		Player_Info[5].transform.GetChild(0).GetComponent<Text>().text = "Start: " + Starting_Nodes[5].name;
		Player_Info[5].transform.GetChild(1).GetComponent<Text>().text = "Det. " + DetectiveNames[5];
    }

    /// <summary>
    /// Random.Range with int bounds excludes its max, so the draw runs to i + 1 and an element may
    /// stay in its own slot; a uniform Fisher-Yates shuffle.
    /// </summary>
    public static void Shuffle<T>(T[] array)
    {
        // For arrays of length 0 or 1 the loop never runs and the array is unchanged.
        for (int i = array.Length - 1; i > 0; i--)
        {
            int index = Random.Range(0, i + 1);
            T temp = array[i];
            array[i] = array[index];
            array[index] = temp;
        }
    }

    /// <summary>
    /// Each focus method moves the camera to a token's x and y only, leaving depth at -1.
    /// </summary>
    public void FocusCameraOnP1()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[1].transform.position.x, Player_Tokens[1].transform.position.y, -1);
    }

    public void FocusCameraOnP2()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[2].transform.position.x, Player_Tokens[2].transform.position.y, -1);
    }

    public void FocusCameraOnP3()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[3].transform.position.x, Player_Tokens[3].transform.position.y, -1);
    }

    public void FocusCameraOnP4()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[4].transform.position.x, Player_Tokens[4].transform.position.y, -1);
    }

    public void FocusCameraOnP5()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[5].transform.position.x, Player_Tokens[5].transform.position.y, -1);
    }

    public void FocusCameraOnMrX()
    {
        Camera.main.transform.position = new Vector3(Player_Tokens[0].transform.position.x, Player_Tokens[0].transform.position.y, -1);
    }

    #region ControllingMrXs Movement

    /// <summary>
    /// Reads token 0's Current_Node as the node just reached, so it belongs after Mr. X's move is
    /// applied. With currentMrXMove 4, the node goes to slot 5, the ticket to slot 4, and the count
    /// becomes 5. The 24th move raises the count to 24, which passes the check below.
    /// </summary>
    public void RecordMrXPosition()
    {
        GameBoardPosition[currentMrXMove + 1] = Player_Tokens[0].GetComponent<Player>().Current_Node;
        MrXMovementTypeOnTurn[currentMrXMove] = movement;

        currentMrXMove += 1;

        Check_For_Notification();

        if (currentMrXMove > 23)      //At the end of the game, Mr.Xs has lived to see another day.
            MrXWins();      
    }

    /// <summary>
    /// Every ticket button follows the same steps: mark the choice as made so Update returns to
    /// touches, store the ticket name, hide the panel, then hand the ticket to the selected
    /// Player's counter and update methods. Clearing doubleSelected lets the double button show
    /// again.
    /// </summary>
    public void taxiMoveChoosen()
    {
        movementTypeSelected = true;
        movement = "taxi";
        MovementPanel.SetActive(false);
        Selected_Game_Object.GetComponent<Player>().UpdatePlayerCounter(movement);
        Selected_Game_Object.GetComponent<Player>().Update_Player();
        doubleSelected = false;
    }

    /// <summary>
    /// Same steps as taxiMoveChoosen with the bus ticket.
    /// </summary>
    public void busMoveChoosen()
    {
        movementTypeSelected = true;
        movement = "bus";
        MovementPanel.SetActive(false);
        Selected_Game_Object.GetComponent<Player>().UpdatePlayerCounter(movement);
        Selected_Game_Object.GetComponent<Player>().Update_Player();
        doubleSelected = false;
    }

    /// <summary>
    /// Same steps as taxiMoveChoosen with the tube ticket.
    /// </summary>
    public void tubeMoveChoosen()
    {
        movementTypeSelected= true;
        movement = "tube";
        MovementPanel.SetActive(false);
        Selected_Game_Object.GetComponent<Player>().UpdatePlayerCounter(movement);
        Selected_Game_Object.GetComponent<Player>().Update_Player();
        doubleSelected = false;
    }

    /// <summary>
    /// Same steps as taxiMoveChoosen with the thames ticket name.
    /// </summary>
    public void thamesMoveChoosen()
    {
        movementTypeSelected = true;
        movement = "thames";
        MovementPanel.SetActive(false);
        Selected_Game_Object.GetComponent<Player>().UpdatePlayerCounter(movement);
        Selected_Game_Object.GetComponent<Player>().Update_Player();
        doubleSelected = false;
    }


    /// <summary>
    /// Spends one double-move ticket at once and leaves movementTypeSelected false, so the panel
    /// stays up to choose the ticket for this leg; doubleSelected stops the next frames from
    /// showing the double button again.
    /// </summary>
    public void doubleMoveChoosen()
    {
        doubleSelected = true;
        MovementPanel.transform.GetChild(0).gameObject.SetActive(false);
        Selected_Game_Object.GetComponent<Player>().DoubleMove_Tickets -= 1;
    }

    /// <summary>
    /// Returns the token through Reset_Player with no ticket change, and ends the wait for a
    /// choice.
    /// </summary>
    public void CancelChoosen()
    {
        movementTypeSelected = true;
        Selected_Game_Object.GetComponent<Player>().Reset_Player();
        MovementPanel.SetActive(false);
    }

    void MrXWins()
    {
        Debug.Log("Mr.X Wins");
    }

    /// <summary>
    /// The try returns when nothing with a Player is selected. Every button is hidden first so none
    /// stays from an earlier panel. A transport button then shows only if Next_Node's name matches
    /// one of Current_Node's connections of that kind and at least one such ticket is left. The Mr.
    /// X button needs only a ticket, whatever the connection.
    /// </summary>
    public void ShowProperConnectionTickets()
    {
        GameObject node;
        try { node = Selected_Game_Object.GetComponent<Player>().Current_Node;}
        catch
        {
            return;
        }
        

        string next_node_string = Selected_Game_Object.GetComponent<Player>().Next_Node.name;

        MovementPanel.transform.GetChild(0).gameObject.SetActive(false);    //Doubles
        MovementPanel.transform.GetChild(1).gameObject.SetActive(false);    //Taxi
        MovementPanel.transform.GetChild(2).gameObject.SetActive(false);    //Bus
        MovementPanel.transform.GetChild(3).gameObject.SetActive(false);    //Tube
        MovementPanel.transform.GetChild(4).gameObject.SetActive(false);    //MrX

        // Nodes are compared by name, so two distinct nodes with the same name count as a match.
        foreach (GameObject potential_node in node.GetComponent<Node>().Taxi_Connections)
        {
            if(next_node_string == potential_node.name)
            {
                if(Selected_Game_Object.GetComponent<Player>().Taxi_Tickets > 0)
                {
                    MovementPanel.transform.GetChild(1).gameObject.SetActive(true);
                }
            }
        }

        foreach (GameObject potential_node in node.GetComponent<Node>().Bus_Connections)
        {
            if (next_node_string == potential_node.name)
            {
                if (Selected_Game_Object.GetComponent<Player>().Bus_Tickets > 0)
                {
                    MovementPanel.transform.GetChild(2).gameObject.SetActive(true);
                }
            }
        }

        foreach (GameObject potential_node in node.GetComponent<Node>().Tube_Connections)
        {
            if (next_node_string == potential_node.name)
            {
                if (Selected_Game_Object.GetComponent<Player>().Tube_Tickets > 0)
                {
                    MovementPanel.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
        }

        if(Selected_Game_Object.GetComponent<Player>().MrX_Tickets > 0)
        {
            MovementPanel.transform.GetChild(4).gameObject.SetActive(true);
        }

        if(Selected_Game_Object.GetComponent<Player>().DoubleMove_Tickets > 0 && !doubleSelected)
        {
            MovementPanel.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void OpenCloseNotification()
    {
        NotificationPanel.SetActive(!NotificationPanel.activeSelf);
    }

    /// <summary>
    /// Checks tokens 0 to numberOfPlayers - 1, Mr. X included, by node name; with 4 players that is
    /// tokens 0 to 3, exactly those SetPlayersTo4 activates.
    /// </summary>
    public bool AnyoneOnThisNode(GameObject node)
    {
        //Checks if anyone is on the node 
        for (int i = 0; i < numberOfPlayers; i++)
        {
            if (Player_Tokens[i].GetComponent<Player>().Current_Node.name == node.name)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
    /// <summary>
    /// Undoes one step of the last token picked up. Past_Node is cleared afterwards, so a second
    /// undo does nothing until another move, and nothing happens once the game is over.
    /// </summary>
    public void UndoLastMove()
    {
        if (LastSelectedPlayerPiece == null)
            return;
        Player last_player_moved = LastSelectedPlayerPiece.GetComponent<Player>();

        if (last_player_moved.Past_Node != null && !gameOver)
        {
            if (last_player_moved.tag == "MrX")
            {
                // Drops the newest log entry: with a count of 5 it becomes 4, and slots 5 and 4
                // are cleared, the same ones RecordMrXPosition filled.
                currentMrXMove -= 1;
                GameBoardPosition[currentMrXMove + 1] = null;
                MrXMovementTypeOnTurn[currentMrXMove] = null;
            }


            //Move the player back to its last posiiton, Reset the player's Past_Node to null.
            last_player_moved.Current_Node = last_player_moved.Past_Node;
            last_player_moved.Past_Node = null;
            last_player_moved.Reset_Player();
            last_player_moved.UndoPlayerCounter(movement);
        }
    }

    public void PlayBackMrXMovement()
    {
        
        // Setting gameOver blocks undo and stops touches from picking up tokens during and after
        // the replay.
        gameOver = true;
        StartCoroutine(TracePath());
    }

    public void QuitGame()
    {
        // Loads the scene by name; it must be listed in the build settings.
        SceneManager.LoadScene("_MrX_Player_View");
    }

    /// <summary>
    /// Takes this object's first child as Mr. X, puts him back on the recorded start and disables
    /// input and old trails. It then moves him node by node, waiting on hasReachedTarget between
    /// steps; the first step targets GameBoardPosition[0], his start.
    /// </summary>
    IEnumerator TracePath()
    {
        GameObject mrx = gameObject.transform.GetChild(0).gameObject;
        movementTypeSelected = true;

        Player mrx_script = mrx.GetComponent<Player>();

        mrx_script.Current_Node = GameBoardPosition[0];
        mrx_script.Reset_Player();

        canInteract = false;

        DestroyLines();

        // Replay stops at the first empty slot, which marks the end of the recorded moves, or after
        // the last slot; either way it then restores interaction.
        foreach(GameObject node in GameBoardPosition)
        {
            if(node == null)
            {
                canInteract = true;
                yield break;
            }
            // StartCoroutine runs MoveTo up to its first yield at once, so hasReachedTarget is
            // already false when the wait below starts and the previous step's true is not seen.
            StartCoroutine(MoveTo(mrx.transform, node.transform.position, 1));
            while (!hasReachedTarget)
            {
                yield return null;
            }
        }
        canInteract = true;
    }

    /// <summary>
    /// Set false as each MoveTo starts and true when it ends; TracePath polls it between steps.
    /// </summary>
    bool hasReachedTarget = false;
    public GameObject trail;

    /// <summary>
    /// t grows by deltaTime / timeToTake each frame, so with timeToTake 1 at 30 frames a second it
    /// gains about 0.033 a frame and the move takes about 30 frames. Vector3.Lerp clamps t at 1, so
    /// the final overshoot lands exactly on the target. The token and the line end sit at the node
    /// plus (0.2, 0.5), and the camera follows at depth -1.
    /// </summary>
    IEnumerator MoveTo(Transform objectToMove, Vector3 targetPosition, float timeToTake)
    {
        float t = 0f;

        Vector3 originalPosition = objectToMove.position;
        DrawLine(originalPosition, targetPosition + new Vector3(0.2f, 0.5f, 0));
        hasReachedTarget = false;
        while (t < 1f)
        {
            t += Time.deltaTime / timeToTake;

            objectToMove.position = Vector3.Lerp(originalPosition, targetPosition + new Vector3(0.2f, 0.5f, 0), t);             //Move token
            Camera.main.transform.position = Vector3.Lerp(new Vector3(originalPosition.x, originalPosition.y, -1), new Vector3(targetPosition.x + 0.2f, targetPosition.y + 0.5f, -1), t);   //Move camera
            yield return null;
        }

        hasReachedTarget = true;
    }

    void DrawLine(Vector3 start, Vector3 end)
    {
        // Parenting under this object lets DestroyLines and Init find and remove the line later.
        GameObject myLine = Instantiate(trail, new Vector3(-0.2f, -0.5f, -1.5f), Quaternion.identity);     //Create the line to draw  (Currently parented)
        LineRenderer lr = myLine.GetComponent<LineRenderer>();
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);
        myLine.transform.parent = gameObject.transform;
    }

    /// <summary>
    /// Turns off the background object that Awake turns on.
    /// </summary>
    public void TurnOffBackround()
    {
        background.SetActive(false);
    }

    public void TurnOnBackround()
    {
        background.SetActive(true);
    }
}
