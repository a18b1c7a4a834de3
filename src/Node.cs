/*
 * Holds one node's neighbours, listed separately for each of four transport types.
 */
using UnityEngine;


public class Node : MonoBehaviour {

	public GameObject[] Taxi_Connections;
	public GameObject[] Bus_Connections;
	public GameObject[] Tube_Connections;
    public GameObject[] Thames_Connections;

}
