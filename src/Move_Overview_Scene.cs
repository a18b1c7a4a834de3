/*
 * Fills an overview panel of Mr X's moves from the board's Game_Manager, with one text slot per
 * recorded stop and one image per turn showing the transport used. Update_Movement_List gives the
 * masked view, naming stops only at fixed entries. Show_Full_Movement_List toggles between that
 * view and a list of every recorded stop. The movesShowing flag ties the toggle to its label, and
 * OpenCloseOverview resets both whenever the panel opens or closes. ShowQuit and HideQuit swap
 * which buttons are visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class Move_Overview_Scene : MonoBehaviour
{
    /// <summary>
    /// Each slot i reads GameBoardPosition[i], so that array must be at least as long as this one.
    /// </summary>
    public Text[] Nodes_Visited;
    /// <summary>
    /// Index-matched to MrXMovementTypeOnTurn; a null entry shows the Mask sprite instead of a
    /// transport icon.
    /// </summary>
    public GameObject[] Mode_Of_Transportation;
    public GameObject GameBoard;

    public Sprite taxi_sprite;
    public Sprite bus_sprite;
    public Sprite tube_sprite;
    public Sprite question_sprite;

    public GameObject ShowMovesText;
    public GameObject QuitButton;

    public GameObject playbackMovesButton;
    public GameObject backToBoardButton;

    public Sprite Mask;

    /// <summary>
    /// True while the full list is on screen; it decides which branch the next
    /// Show_Full_Movement_List call takes.
    /// </summary>
    bool movesShowing;

    /// <summary>
    /// Starts with only the back-to-board button visible, which is the same button state HideQuit
    /// sets.
    /// </summary>
    void Awake()
    {
        backToBoardButton.SetActive(true);
        playbackMovesButton.SetActive(false);
    }

	/// <summary>
	/// Masked view: a stop name appears only at indices 2, 7, 12 and 17, and every other slot is
	/// cleared even when a position is recorded there. Transport icons are still shown for every
	/// turn.
	/// </summary>
	public void Update_Movement_List() {
        for(int i = 0; i < Nodes_Visited.Length; i++) {
            if(GameBoard.GetComponent<Game_Manager>().GameBoardPosition[i] != null) {
                // For example, with five recorded positions only slot 2 shows a name; slots 0, 1,
                // 3 and 4 stay blank.
                if(i == 2 || i == 7 || i == 12 || i == 17) {
                    Nodes_Visited[i].text = GameBoard.GetComponent<Game_Manager>().GameBoardPosition[i].name;
                } else {
                    Nodes_Visited[i].text = string.Empty;
                }
            } else {
                Nodes_Visited[i].text = string.Empty;
            }
        }
        // A string other than the four known ones leaves the image's previous sprite in place.
        for (int i = 0; i < Mode_Of_Transportation.Length; i++) {
            if (GameBoard.GetComponent<Game_Manager> ().MrXMovementTypeOnTurn [i] != null) {
                if (GameBoard.GetComponent<Game_Manager> ().MrXMovementTypeOnTurn [i] == "taxi") {
                    Mode_Of_Transportation [i].GetComponent<Image> ().sprite = taxi_sprite;
                } else if (GameBoard.GetComponent<Game_Manager> ().MrXMovementTypeOnTurn [i] == "bus") {
                    Mode_Of_Transportation [i].GetComponent<Image> ().sprite = bus_sprite;
                } else if (GameBoard.GetComponent<Game_Manager> ().MrXMovementTypeOnTurn [i] == "tube") {
                    Mode_Of_Transportation [i].GetComponent<Image> ().sprite = tube_sprite;
                } else if (GameBoard.GetComponent<Game_Manager> ().MrXMovementTypeOnTurn [i] == "thames") {
                    // A "thames" move shows the question sprite rather than a dedicated icon.
                    Mode_Of_Transportation [i].GetComponent<Image> ().sprite = question_sprite;
                }
            } else {
                Mode_Of_Transportation[i].GetComponent<Image> ().sprite = Mask;
            }
        }
	}

    /// <summary>
    /// Clears the names but leaves the transport icons as they are.
    /// </summary>
    public void Hide_Full_Movement_List()
    {
        for (int i = 0; i < Nodes_Visited.Length; i++)
        {
            Nodes_Visited[i].text = string.Empty;
        }
        HideQuit();
    }

    /// <summary>
    /// ShowQuit runs on both branches, so the quit and playback buttons are visible after either
    /// toggle.
    /// </summary>
    public void Show_Full_Movement_List() {
        ShowQuit();
        if(movesShowing) {
            movesShowing = false;
            ShowMovesText.GetComponent<Text>().text = "Show All Moves";
            // Rewrites every name, so stops revealed by the full list do not linger outside the
            // reveal turns.
            Update_Movement_List();
        } else {
            ShowMovesText.GetComponent<Text>().text = "Hide All Moves";
            movesShowing = true;
            // Unlike Update_Movement_List, every recorded position is named here, not just the
            // fixed indices.
            for (int i = 0; i < Nodes_Visited.Length; i++) {
                if (GameBoard.GetComponent<Game_Manager>().GameBoardPosition[i] != null) {
                    Nodes_Visited[i].text = GameBoard.GetComponent<Game_Manager>().GameBoardPosition[i].name;
                }
                else {
                    Nodes_Visited[i].text = string.Empty;
                }
            }
            // Uses the same icon mapping as Update_Movement_List.
            for (int i = 0; i < Mode_Of_Transportation.Length; i++) {
                if (GameBoard.GetComponent<Game_Manager>().MrXMovementTypeOnTurn[i] != null) {
                    if (GameBoard.GetComponent<Game_Manager>().MrXMovementTypeOnTurn[i] == "taxi") {
                        Mode_Of_Transportation[i].GetComponent<Image>().sprite = taxi_sprite;
                    }
                    else if (GameBoard.GetComponent<Game_Manager>().MrXMovementTypeOnTurn[i] == "bus") {
                        Mode_Of_Transportation[i].GetComponent<Image>().sprite = bus_sprite;
                    }
                    else if (GameBoard.GetComponent<Game_Manager>().MrXMovementTypeOnTurn[i] == "tube") {
                        Mode_Of_Transportation[i].GetComponent<Image>().sprite = tube_sprite;
                    }
                    else if (GameBoard.GetComponent<Game_Manager>().MrXMovementTypeOnTurn[i] == "thames") {
                        Mode_Of_Transportation[i].GetComponent<Image>().sprite = question_sprite;
                    }
                }
                else {
                    Mode_Of_Transportation[i].GetComponent<Image>().sprite = Mask;
                }
            }
        }
    }

    /// <summary>
    /// Toggles panel visibility and always returns to the masked view with the label reset, so a
    /// reopened panel never starts in the full-list state.
    /// </summary>
    public void OpenCloseOverview()
    {
        this.gameObject.SetActive(!this.gameObject.activeSelf);
        movesShowing = false;
        HideQuit();
        ShowMovesText.GetComponent<Text>().text = "Show All Moves";
        // Runs even when the panel is being hidden, which leaves the slots refreshed for its next
        // display.
        Update_Movement_List();
    }

    /// <summary>
    /// ShowQuit and HideQuit set the three buttons to opposite states: back-to-board is visible
    /// exactly when quit and playback are not.
    /// </summary>
    public void ShowQuit()
    {
        QuitButton.SetActive(true);
        playbackMovesButton.SetActive(true);
        backToBoardButton.SetActive(false);
    }

    public void HideQuit()
    {
        QuitButton.SetActive(false);
        playbackMovesButton.SetActive(false);
        backToBoardButton.SetActive(true);
    }

}
