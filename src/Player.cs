/*
 * Controls one piece on the board: its ticket stock, its drag-to-move check and the highlighting
 * of reachable nodes. While player_selected is true, FixedUpdate keeps the neighbours it can
 * afford lit. Check_For_Valid_Space then picks the neighbour its collider touches, after which
 * Update_Player commits the move or Reset_Player snaps the piece back. Tickets spent by other
 * pieces go to the first child of the parent object and are taken back from it on undo. The parent
 * must carry a Game_Manager, which every UI update goes through.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	/// <summary>
	/// Must be set before Show_Available_Moves or Hide_Available_Moves runs, since both read its
	/// connections.
	/// </summary>
	public GameObject Current_Node;
	public GameObject Next_Node;
    /// <summary>
    /// Set only by Update_Player; Set_Player_To_Node leaves it unchanged.
    /// </summary>
    public GameObject Past_Node;

	public int Taxi_Tickets;
	public int Bus_Tickets;
	public int Tube_Tickets;
	/// <summary>
	/// Also works as a wildcard: any count above zero lets taxi, bus and tube moves show, and it is
	/// the only ticket that opens Thames connections.
	/// </summary>
	public int MrX_Tickets;
	public int DoubleMove_Tickets;

	/// <summary>
	/// col is the piece's own collider, tested against node colliders; click_box is turned off
	/// while the piece is selected.
	/// </summary>
	CircleCollider2D col;
	BoxCollider2D click_box;

	public bool player_selected = false;
	Vector3 initial_mouse_position;
	Vector3 original_position;

	void Start() {
		col = GetComponent<CircleCollider2D> ();
		click_box = GetComponent<BoxCollider2D> ();
		InitPlayerTickets();
	}

    /// <summary>
    /// The tag sets the starting stock. MrX gets 4 taxi, 3 bus and 3 tube tickets plus 2 MrX and 2
    /// double-move tickets. Any other tag gets 10, 8 and 4, with none of the last two.
    /// </summary>
    public void InitPlayerTickets() {
        if(this.tag == "MrX") {
            Taxi_Tickets = 4;
            Bus_Tickets = 3;
            Tube_Tickets = 3;
            MrX_Tickets = 2;
            DoubleMove_Tickets = 2;
        }
        else {
            Taxi_Tickets = 10;
            Bus_Tickets = 8;
            Tube_Tickets = 4;
            MrX_Tickets = 0;
            DoubleMove_Tickets = 0;
        }
        
    }

	/// <summary>
	/// Re-activates the reachable nodes on every physics step while the piece is selected.
	/// </summary>
	void FixedUpdate() {
		if (player_selected) {
		    click_box.enabled = false;
			Show_Available_Moves ();
		} else {
			click_box.enabled = true;
		}
	}

	/// <summary>
	/// Each list is scanned in full, and any touching node overwrites the earlier pick. If the
	/// collider touches several nodes, the last match in the order taxi, bus, tube, thames wins.
	/// </summary>
	public void Check_For_Valid_Space() {
        GameObject node_to_move_to = null;

		foreach (GameObject next_node in Current_Node.GetComponent<Node>().Taxi_Connections) {
		    if (next_node.GetComponent<CircleCollider2D>().IsTouching(col)) {
				Debug.Log("We're touching a taxi spot");
                node_to_move_to = next_node;
            }
		}

		foreach (GameObject next_node in Current_Node.GetComponent<Node>().Bus_Connections) {
			if (col.IsTouching(next_node.GetComponent<CircleCollider2D>())) {
				Debug.Log ("We're touching a bus spot");
                node_to_move_to = next_node;
            }
		}

        foreach (GameObject next_node in Current_Node.GetComponent<Node>().Tube_Connections) {
            if (col.IsTouching(next_node.GetComponent<CircleCollider2D>())) {
                Debug.Log("We're touching a train spot");
                node_to_move_to = next_node;
            }
        }

        foreach (GameObject next_node in Current_Node.GetComponent<Node>().Thames_Connections) {
            if (col.IsTouching(next_node.GetComponent<CircleCollider2D>())) {
                Debug.Log("We're touching a thames spot");
                node_to_move_to = next_node;
            }
        }

        // A found node is only stored, and Update_Player must be called to move there. With no
        // match the piece returns to its current node.
        if (node_to_move_to != null) {
            Game_Manager.movementTypeSelected = false;
            Next_Node = node_to_move_to;
        }
        else {
            Reset_Player();
        }

    }

    public void Reset_Player() {
        Hide_Available_Moves();
        // All three placement methods use the (0.2, 0.5, 0) offset, so a piece sits at the same
        // spot relative to any node.
        this.transform.position = Current_Node.transform.position + new Vector3(0.2f, 0.5f, 0);
    }

    /// <summary>
    /// Hide_Available_Moves runs first because it reads Current_Node's neighbours; after the swap
    /// it would darken the wrong set. Next_Node must be non-null here.
    /// </summary>
    public void Update_Player() {
        Hide_Available_Moves();
        this.transform.position = Next_Node.transform.position + new Vector3(0.2f, 0.5f, 0);
        Past_Node = Current_Node;

        Current_Node = Next_Node;
        Next_Node = null;

        // MrX records its position and refreshes its own counters. Any other piece instead hands
        // the ticket type in Game_Manager.movement to the first child.
        if (this.tag == "MrX") {
            Game_Manager thisGameManager = this.transform.parent.gameObject.GetComponent<Game_Manager>();
            thisGameManager.RecordMrXPosition();
            thisGameManager.UpdateUICounter(Taxi_Tickets, Bus_Tickets, Tube_Tickets, MrX_Tickets, DoubleMove_Tickets);
        }
        else {
            GiveTicketsToMrX(Game_Manager.movement);
        }
    }

    /// <summary>
    /// Places a piece directly, without recording a move, spending a ticket or setting Past_Node.
    /// </summary>
    public void Set_Player_To_Node(GameObject node) {
        Hide_Available_Moves();
        this.transform.position = node.transform.position + new Vector3(0.2f, 0.5f, 0);
        Current_Node = node;

        if (this.tag == "MrX") {
            Game_Manager thisGameManager = this.transform.parent.gameObject.GetComponent<Game_Manager>();
            thisGameManager.UpdateUICounter(Taxi_Tickets, Bus_Tickets, Tube_Tickets, MrX_Tickets, DoubleMove_Tickets);
        }
    }

	/// <summary>
	/// A neighbour lights only if a matching ticket or a MrX ticket is left and no piece stands on
	/// it. canMove stays false when every neighbour fails, for example for a piece with zero taxi,
	/// bus, tube and MrX tickets.
	/// </summary>
	void Show_Available_Moves() {
        bool canMove = false;
        Game_Manager thisGameManager = this.transform.parent.gameObject.GetComponent<Game_Manager>();
        foreach (GameObject node in Current_Node.GetComponent<Node>().Taxi_Connections) {
            if (Taxi_Tickets > 0 || MrX_Tickets > 0) {
                if (!thisGameManager.AnyoneOnThisNode(node)) {
                    node.SetActive(true);
                    canMove = true;
                }
            }
        }

        foreach (GameObject node in Current_Node.GetComponent<Node>().Bus_Connections) {
            if (Bus_Tickets > 0 || MrX_Tickets > 0) {
                if (!thisGameManager.AnyoneOnThisNode(node)) {
                    node.SetActive(true);
                    canMove = true;
                }
            }
        }

        foreach (GameObject node in Current_Node.GetComponent<Node>().Tube_Connections) {
            if (Tube_Tickets > 0 || MrX_Tickets > 0) {
                if (!thisGameManager.AnyoneOnThisNode(node)) {
                    node.SetActive(true);
                    canMove = true;
                }
            }
        }

        foreach (GameObject node in Current_Node.GetComponent<Node>().Thames_Connections) {
            if (MrX_Tickets > 0) {
                if (!thisGameManager.AnyoneOnThisNode(node)) {
                    node.SetActive(true);
                    canMove = true;
                }
            }
        }

        if(!canMove) {
            Debug.Log("You can't move");
            PlayerCannotMove();
        }
	}

    void PlayerCannotMove() {
    }

	/// <summary>
	/// Deactivates every neighbour regardless of tickets, undoing whatever Show_Available_Moves
	/// lit.
	/// </summary>
	void Hide_Available_Moves() {
		foreach (GameObject node in Current_Node.GetComponent<Node>().Taxi_Connections) {
			node.SetActive (false);
		}	
		foreach (GameObject node in Current_Node.GetComponent<Node>().Bus_Connections) {
			node.SetActive (false);
		}

		foreach (GameObject node in Current_Node.GetComponent<Node>().Tube_Connections) {
			node.SetActive (false);
		}

        foreach (GameObject node in Current_Node.GetComponent<Node>().Thames_Connections) {
            node.SetActive(false);
        }
    }

	/// <summary>
	/// Unknown move strings change nothing, and "thames" spends a MrX ticket. No count is checked
	/// here; Show_Available_Moves is where availability is tested.
	/// </summary>
	public void UpdatePlayerCounter(string move) {
		if (move == "taxi") {
			Taxi_Tickets--;
		}
		else if (move == "bus") {
			Bus_Tickets--;
		}
		else if (move == "tube"){
			Tube_Tickets--;
		}
		else if (move == "thames") {
			MrX_Tickets--;
		}
	}

	public void UndoPlayerCounter(string move) {
        // Child 0 of the parent is the same piece that receives tickets in GiveTicketsToMrX.
        Player firstPlayer = transform.parent.GetChild(0).GetComponent<Player>();
		if (move == "taxi") {
			Taxi_Tickets++;
            // For any other piece, the ticket passed to the first child is taken back. For
            // example, undoing a bus move takes this piece's Bus_Tickets from 7 to 8 and the first
            // child's from 4 to 3.
            if (this.tag != "MrX") {
                firstPlayer.Taxi_Tickets--;
            }

        }
		else if (move == "bus") {
			Bus_Tickets++;
            if (this.tag != "MrX") {
                firstPlayer.Bus_Tickets--;
            }
		}
		else if (move == "tube"){
			Tube_Tickets++;
            if (this.tag != "MrX") {
                firstPlayer.Tube_Tickets--;
            }
		}
		else if (move == "thames") {
			// A "thames" undo touches only this piece, matching GiveTicketsToMrX, which passes on
			// no thames ticket.
			MrX_Tickets++;
		}
        // The UI always shows the first child's counts, whichever piece was undone.
        this.transform.parent.GetComponent<Game_Manager>().UpdateUICounter(firstPlayer.Taxi_Tickets, firstPlayer.Bus_Tickets, firstPlayer.Tube_Tickets, firstPlayer.MrX_Tickets, firstPlayer.DoubleMove_Tickets);
    }

    /// <summary>
    /// Only taxi, bus and tube tickets are passed on; any other string just refreshes the UI.
    /// </summary>
    public void GiveTicketsToMrX(string move) {
        Player firstPlayer = transform.parent.GetChild(0).GetComponent<Player>();
        Debug.Log("A player just used " + move);
        if (move == "taxi") {
            firstPlayer.Taxi_Tickets++;
        }
        else if (move == "bus") {
            firstPlayer.Bus_Tickets++;
        }
        else if (move == "tube") {
            firstPlayer.Tube_Tickets++;
        }
        this.transform.parent.GetComponent<Game_Manager>().UpdateUICounter(firstPlayer.Taxi_Tickets, firstPlayer.Bus_Tickets, firstPlayer.Tube_Tickets, firstPlayer.MrX_Tickets, firstPlayer.DoubleMove_Tickets);
    }
}
