/*
 * Holds a room's data, flipped and hard flags, active coin count and door tiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : MonoBehaviour {

	public RoomData roomData;
	
	public bool flipped;
	public bool hard;

	[HideInInspector]
	public int totalActiveCoins;


	public List<GameObject> doorTiles = new List<GameObject>();
}
