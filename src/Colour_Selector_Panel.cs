/*
 * Reorders five colours: a P button picks the slot to edit, a swatch button swaps that slot with
 * its own, and UpdateColours repaints both image rows. The array is swapped in place, and it is
 * the same array that Game_Manager.Init stores as Palette.
 */
using UnityEngine;
using UnityEngine.UI;

public class Colour_Selector_Panel : MonoBehaviour
{
    public GameObject ColourPalet;
    /// <summary>
    /// Defaults to 0, so a swatch picked before any P button swaps with slot 0.
    /// </summary>
    private int player_picked;
    public Color[] Colours;

    public void OpenCloseColourPalet()
    {
        ColourPalet.SetActive(!ColourPalet.activeSelf);
    }
    /// <summary>
    /// A swap, not a copy, so the colours stay a reordering of the originals: with player_picked 2,
    /// slot 2 gets slot 0's old colour and slot 0 gets slot 2's.
    /// </summary>
    public void TopLeftPicked()
	{
		Color tempColour = Colours[0];
		Color playerColour = Colours[player_picked];
		Colours[player_picked] = tempColour;
		Colours[0] = playerColour;
    }
    public void TopRightPicked()
    {
		Color tempColour = Colours[1];
		Color playerColour = Colours[player_picked];
		Colours[player_picked] = tempColour;
		Colours[1] = playerColour;
    }
    public void MidLeftPicked()
    {
		Color tempColour = Colours[2];
		Color playerColour = Colours[player_picked];
		Colours[player_picked] = tempColour;
		Colours[2] = playerColour;
    }
    public void MidRightPicked()
    {
		Color tempColour = Colours[3];
		Color playerColour = Colours[player_picked];
		Colours[player_picked] = tempColour;
		Colours[3] = playerColour;
    }
    public void BotPicked()
    {
		Color tempColour = Colours[4];
		Color playerColour = Colours[player_picked];
		Colours[player_picked] = tempColour;
		Colours[4] = playerColour;
    }
    /// <summary>
    /// Swaps don't repaint, so call this afterwards; it needs five colours and five children in
    /// each row.
    /// </summary>
    public void UpdateColours()
    {
        for (int i = 0; i < 5; i++)
        {
            transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().color = Colours[i];
            ColourPalet.transform.GetChild(i).GetComponent<Image>().color = Colours[i];
        }
    }
    public void P1Picked()
    {
        player_picked = 0;
    }
    public void P2Picked()
    {
        player_picked = 1;
    }
    public void P3Picked()
    {
        player_picked = 2;
    }
    public void P4Picked()
    {
        player_picked = 3;
    }
    public void P5Picked()
    {
        player_picked = 4;
    }


}
