/*
 * Holds the data for one grid cell. setup copies the prefab, name, grid position, rotation, flip
 * and variant into public fields. The hard, solid and isUnderHardTile fields and pathPoints are
 * left for callers to set directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile
{
	enum PROPERTIES
	{
		WALL,
		
	}
	
	public GameObject tileType; //prefab reference
	public string tileName;
	public GameObject go;
	public int rotation;
	public bool flippedX;
	public int gridX;
	public int gridY;
	public int variant = 1;
	
	public bool hard;
	public bool solid;
	public bool isUnderHardTile;
	public List<Vector2> pathPoints = new List<Vector2> ();
	
	
	void Start ()
	{
	
	}

	/// <summary>
	/// v defaults to 1, matching the field initializer, so omitting it keeps variant at 1.
	/// </summary>
	public void setup (GameObject type, int x, int y, int r, bool f, string name, int v = 1)
	{
		tileType = type;
		tileName = name;
		gridX = x;
		gridY = y;
		rotation = r;
		flippedX = f;
		variant = v;
	}
	
	public void addPathPoint (Vector2 point)
	{
		// Appends without checking for duplicates.
		pathPoints.Add (point);
	}
	
	void Update ()
	{	
	}
}
