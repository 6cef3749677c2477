/*
 * Turns a room text file into a 14 x 24 grid of Tile objects, a separate list of tiles for the
 * hard version, and movement paths on single tiles, then builds that room in the scene.
 * launchRoomCreation creates the room object and queues a GameController.RoomCreation holding the
 * position, flip and hard flags. Each call to createRoomLine with that creation then instantiates
 * one row's prefabs. createTileObject picks which tiles a version shows, mirrors columns for a
 * flipped room, and wires up coins, doors, cannons, CCTV and paths.
 */
using UnityEngine;
using System.Collections.Generic;

// A room as its room file describes it (Resources/rooms): a grid of 14 x 24 tiles, read row by row
public class RoomData
{
	/// <summary>
	/// getFlippedX pairs these by mirroring left and right: LT with RT, LB with RB, BL with BR.
	/// </summary>
	public enum PossibleExits
	{
		LT,
		LB,
		RT,
		RB,
		BL,
		BR
	}

	public const int COLUMNS = 14;
	public const int ROWS = 24;

	// the tile that each character of a room file's grid stands for: name, rotation
	static string[] legend = {
		"# 1", "= 2", ": back_1", "c coin", "^ spikes", "t spike_trap", "m mine", "i icicle",
		"< cannon 0", "s spring", "x crumble", "o moving_tile", "~ cloud", "e cctv", "* neon_star", "d tile_door"
	};

	public string roomName;
	public string kind;
	public float difficulty1;
	public float difficulty2;
	public List<PossibleExits> exits = new List<PossibleExits> ();

	/// <summary>
	/// Indexed [column, row], with rows counted downward from the top. A cell is null where the
	/// file's character matches no legend entry.
	/// </summary>
	public Tile[,] tGrid = new Tile[COLUMNS, ROWS];
	/// <summary>
	/// Kept outside tGrid, so a hard tile and the normal tile in the same cell both exist.
	/// createTileObject chooses between them.
	/// </summary>
	public List<Tile> hardTiles = new List<Tile> ();

	public static PossibleExits getFlippedX (PossibleExits exit)
	{
		switch (exit) {
			case PossibleExits.LT: return PossibleExits.RT;
			case PossibleExits.LB: return PossibleExits.RB;
			case PossibleExits.RT: return PossibleExits.LT;
			case PossibleExits.RB: return PossibleExits.LB;
			case PossibleExits.BL: return PossibleExits.BR;
			// Only BR reaches the default, and it maps to BL.
			default: return PossibleExits.BL;
		}
	}

	// Reads a room file: "key value" lines (name, kind, difficulty, exits), "grid" and its 24 rows,
	// then "hard column row tile" for the tiles of the hard version and
	// "path column row dx dy dx dy ..." for the path of a moving tile, in tiles from where it starts
	public static RoomData parse (string text)
	{
		RoomData room = new RoomData ();
		// Dropping \r lets files with CRLF line endings split into the same lines as LF files.
		string[] lines = text.Replace ("\r", "").Split ('\n');
		for (int l = 0; l < lines.Length; l++) {
			string[] words = lines[l].Split (new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}

			switch (words[0]) {
				case "name":
					room.roomName = words[1];
					break;
				case "kind":
					room.kind = words[1];
					break;
				case "difficulty":
					// InvariantCulture makes "0.5" parse with a dot whatever the system locale is.
					room.difficulty1 = float.Parse (words[1], System.Globalization.CultureInfo.InvariantCulture);
					room.difficulty2 = float.Parse (words[2], System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "exits":
					for (int i = 1; i < words.Length; i++) {
						// Enum.Parse throws on a word that is not one of the PossibleExits names.
						room.exits.Add ((PossibleExits)System.Enum.Parse (typeof (PossibleExits), words[i]));
					}
					break;
				case "grid":
					for (int y = 0; y < ROWS; y++) {
						// Rows are read raw, so spaces count as characters. A row shorter than 14
						// leaves the rest of the row null. Fewer than 24 lines after "grid" throws
						// IndexOutOfRangeException.
						string row = lines[l + 1 + y];
						for (int x = 0; x < COLUMNS && x < row.Length; x++) {
							room.tGrid[x, y] = createTile (row[x], x, y);
						}
					}
					// Skips the 24 grid lines so they are not read as keyword lines. The loop's
					// own l++ then steps past the last one.
					l += ROWS;
					break;
				case "hard":
					// For example, "hard 3 5 ^" makes spikes at column 3, row 5. Only the first
					// character of the fourth word is used.
					Tile hardTile = createTile (words[3][0], int.Parse (words[1]), int.Parse (words[2]));
					hardTile.hard = true;
					room.hardTiles.Add (hardTile);
					// This can only mark the normal tile if the grid was parsed first, so hard
					// lines must come after the grid section.
					if (room.tGrid[hardTile.gridX, hardTile.gridY] != null) {
						room.tGrid[hardTile.gridX, hardTile.gridY].isUnderHardTile = true;
					}
					break;
				case "path":
					// The cell must already hold a tile from the grid. An empty cell throws
					// NullReferenceException.
					Tile tile = room.tGrid[int.Parse (words[1]), int.Parse (words[2])];
					// Numbers are read in pairs, and an odd trailing number is ignored. For
					// example, "path 2 4 3 0 0 -2" adds the offsets (3, 0) and (0, -2).
					for (int i = 3; i + 1 < words.Length; i += 2) {
						tile.addPathPoint (new Vector2 (float.Parse (words[i], System.Globalization.CultureInfo.InvariantCulture), float.Parse (words[i + 1], System.Globalization.CultureInfo.InvariantCulture)));
					}
					break;
			}
		}
		return room;
	}

	static Tile createTile (char c, int x, int y)
	{
		for (int i = 0; i < legend.Length; i++) {
			if (legend[i][0] != c) {
				continue;
			}

			// Skips the character and its space. For example, "< cannon 0" gives ["cannon", "0"],
			// so the rotation is 0, and "# 1" gives ["1"], so the rotation defaults to 0.
			string[] words = legend[i].Substring (2).Split (' ');
			Tile tile = new Tile ();
			int variant = char.IsDigit (words[0][0]) ? 0 : 1;	// walls are numbered
			tile.setup (null, x, y, words.Length > 1 ? int.Parse (words[1]) : 0, false, words[0], variant);
			return tile;
		}
		// A character not in the legend, a space included, leaves the cell empty.
		return null;
	}

	// Starts building this room with its top-left corner at x, y: GameController builds it row by row
	public GameObject launchRoomCreation (float x, float y, bool flipped, bool hard, bool allAtOnce)
	{
		GameObject room = new GameObject (roomName);
		room.transform.position = new Vector3 (x, y, 0);
		Room roomScript = room.AddComponent<Room> ();
		roomScript.roomData = this;

		GameController.RoomCreation creation = new GameController.RoomCreation ();
		creation.allAtOnce = allAtOnce;
		creation.roomData = this;
		creation.xOffset = x;
		creation.yOffset = y;
		creation.roomFlippedX = flipped;
		creation.hard = hard;
		creation.room = room;
		creation.roomScript = roomScript;
		GameController.instance.roomCreations.Add (creation);

		return room;
	}

	// Creates the tiles of one row of the room
	public void createRoomLine (GameController.RoomCreation creation, int row)
	{
		// Normal tiles of the row come first, then every hard tile whose row matches.
		// createTileObject decides which of them the version shows.
		for (int x = 0; x < COLUMNS; x++) {
			createTileObject (creation, tGrid[x, row]);
		}
		for (int i = 0; i < hardTiles.Count; i++) {
			if (hardTiles[i].gridY == row) {
				createTileObject (creation, hardTiles[i]);
			}
		}
	}

	void createTileObject (GameController.RoomCreation creation, Tile tile)
	{
		// Hard tiles appear only in the hard version, and tiles marked as under a hard tile appear
		// only in the normal version.
		if (tile == null || (tile.hard && !creation.hard) || (tile.isUnderHardTile && creation.hard)) {
			return;
		}

		GameObject prefab;
		// Only wall and background tiles get the flip flag, which suggests they have separate
		// mirrored artwork. Other tiles are found by name alone.
		if (tile.variant == 0) {
			prefab = GameController.instance.getWallTile (tile.tileName, creation.roomFlippedX);
		}
		else if (tile.tileName.StartsWith ("back_")) {
			prefab = GameController.instance.getBackgroundTile (tile.tileName, creation.roomFlippedX);
		}
		else {
			prefab = GameController.instance.getTilePrefab (tile.tileName);
		}

		GameObject obj = Object.Instantiate (prefab) as GameObject;
		obj.SetActive (true);
		obj.transform.parent = creation.room.transform;
		// Mirrors the column in a flipped room: column 0 becomes 13 and 13 becomes 0.
		int column = creation.roomFlippedX ? COLUMNS - 1 - tile.gridX : tile.gridX;
		// Rows go down from the room's top-left corner. For example, row 3 sits at -3 tile sizes.
		obj.transform.localPosition = new Vector3 (column * GameController.tileSize, -tile.gridY * GameController.tileSize, 0);

		// A coin is deactivated here and collected in creation.coins instead.
		if (obj.GetComponent<Coin> ()) {
			obj.SetActive (false);
			creation.coins.Add (obj);
		}
		if (obj.GetComponent<Door> ()) {
			creation.roomScript.doorTiles.Add (obj);
		}

		CannonTile cannon = obj.GetComponent<CannonTile> ();
		if (cannon) {
			cannon.setup (tile.rotation, creation.roomFlippedX, obj.transform.position, tile.variant);
			// turn the cannon about the centre of its tile, toward where it fires
			int r = tile.rotation;
			if (creation.roomFlippedX) {
				// Mirroring reverses the direction: 0 and 180 swap, and any other angle is
				// negated, so 90 becomes -90.
				r = r == 0 ? 180 : (r == 180 ? 0 : -r);
			}
			// The pivot is half a tile right of and below the object's position, which is the
			// tile's top-left corner, so the cannon turns about its centre.
			obj.transform.RotateAround (obj.transform.position + new Vector3 (GameController.tileSize / 2, -GameController.tileSize / 2, 0), Vector3.forward, r);
		}

		CCTV cctv = obj.GetComponent<CCTV> ();
		if (cctv) {
			cctv.setup (creation.roomFlippedX);
		}

		EntityOnPath entity = obj.GetComponent<EntityOnPath> ();
		if (entity) {
			// The first point is the tile's start. Each offset is scaled from tiles to world
			// units, with y negated because rows go down and x negated in a flipped room, so "3
			// right" becomes "3 left".
			entity.path.Clear ();
			entity.path.Add (Vector3.zero);
			for (int i = 0; i < tile.pathPoints.Count; i++) {
				float dx = tile.pathPoints[i].x * GameController.tileSize;
				entity.path.Add (new Vector3 (creation.roomFlippedX ? -dx : dx, -tile.pathPoints[i].y * GameController.tileSize, 0));
			}
		}
	}
}
