/*
 * Keeps one object alive across scene loads that holds the rooms parsed from the room files, the
 * state of the current run, and the number sprites and sound clips loaded from Resources. The
 * first call to create builds it: a new GameObject kept by DontDestroyOnLoad, this component, then
 * load, then resetGame. Later calls return the same instance. resetGame reads startRoom, so it
 * only gives a start room once load has run.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's state that outlives scene loads: the rooms, the run, and the sprites and sounds that the scripts share
public class Persistent : MonoBehaviour
{
	/// <summary>
	/// Null until the first create call, which sets it once.
	/// </summary>
	public static Persistent instance;

	public RoomData[] sideTopRooms;
	public RoomData[] sideBottomRooms;
	public RoomData[] topRooms;
	/// <summary>
	/// Set by load to the last room file read whose kind is "start". It stays null if there is
	/// none, and resetGame then leaves currentRoomData null.
	/// </summary>
	private RoomData startRoom;

	// the run
	public RoomData currentRoomData;
	public bool currentRoomIsFlipped;
	public bool currentRoomIsHard;
	public int score;
	public float timeScale;
	public int totalUsedContinue;
	public bool isPlayingLongFall;
	public int totalCoinsInRun;
	public int totalCoinsCollectedInRun;

	/// <summary>
	/// The array length decides which files load: numbers/number_0 up to number_41.
	/// </summary>
	public Sprite[] numberSprites = new Sprite[42];

	public AudioClip jumpAudioClip;
	public AudioClip landAudioClip;
	public AudioClip switchDirectionAudioClip;
	public AudioClip deathAudioClip;
	public AudioClip coinAudioClip;
	public AudioClip crumbleAudioClip;
	public AudioClip springAudioClip;
	public AudioClip spiketrapAudioClip;
	public AudioClip explosionAudioClip;
	public AudioClip bulletAudioClip;
	public AudioClip doorCloseAudioClip;
	public AudioClip doorHitAudioClip;
	public AudioClip newBestAudioClip;
	public AudioClip trapdoorFallShortAudioClip;

	public static Persistent create ()
	{
		if (instance == null) {
			GameObject obj = new GameObject ("Persistent");
			DontDestroyOnLoad (obj);
			instance = obj.AddComponent<Persistent> ();
			// This order matters: resetGame copies startRoom, which load fills.
			instance.load ();
			instance.resetGame ();
		}
		return instance;
	}

	void load ()
	{
		for (int i = 0; i < numberSprites.Length; i++) {
			// Resources.Load gives null for a name with no sprite, so a missing number file leaves
			// a null entry.
			numberSprites[i] = Resources.Load<Sprite> ("numbers/number_" + i);
		}

		// The as cast gives null when the asset is missing or is not an AudioClip.
		jumpAudioClip = Resources.Load ("sfx/jump") as AudioClip;
		landAudioClip = Resources.Load ("sfx/land") as AudioClip;
		switchDirectionAudioClip = Resources.Load ("sfx/switch_direction") as AudioClip;
		deathAudioClip = Resources.Load ("sfx/death") as AudioClip;
		coinAudioClip = Resources.Load ("sfx/coin") as AudioClip;
		crumbleAudioClip = Resources.Load ("sfx/crumble") as AudioClip;
		springAudioClip = Resources.Load ("sfx/spring") as AudioClip;
		spiketrapAudioClip = Resources.Load ("sfx/spiketrap") as AudioClip;
		explosionAudioClip = Resources.Load ("sfx/explosion") as AudioClip;
		bulletAudioClip = Resources.Load ("sfx/bullet") as AudioClip;
		doorCloseAudioClip = Resources.Load ("sfx/door_close") as AudioClip;
		doorHitAudioClip = Resources.Load ("sfx/door_hit") as AudioClip;
		newBestAudioClip = Resources.Load ("sfx/new_best") as AudioClip;
		trapdoorFallShortAudioClip = Resources.Load ("sfx/trapdoor_fall_short") as AudioClip;

		List<RoomData> sideTop = new List<RoomData> ();
		List<RoomData> sideBottom = new List<RoomData> ();
		List<RoomData> top = new List<RoomData> ();
		// Each file is sorted into a list by its kind line. A kind other than the four below is
		// parsed and then dropped.
		foreach (TextAsset file in Resources.LoadAll<TextAsset> ("rooms")) {
			RoomData room = RoomData.parse (file.text);
			if (room.kind == "start") {
				startRoom = room;
			}
			else if (room.kind == "side_top") {
				sideTop.Add (room);
			}
			else if (room.kind == "side_bottom") {
				sideBottom.Add (room);
			}
			else if (room.kind == "top") {
				top.Add (room);
			}
		}
		sideTopRooms = sideTop.ToArray ();
		sideBottomRooms = sideBottom.ToArray ();
		topRooms = top.ToArray ();
	}

	// A new run: in the start room, unflipped and easy, with no score
	public void resetGame ()
	{
		currentRoomData = startRoom;
		currentRoomIsFlipped = false;
		currentRoomIsHard = false;
		score = 0;
		timeScale = 1;
		totalUsedContinue = 0;
		isPlayingLongFall = false;
		totalCoinsInRun = 0;
		totalCoinsCollectedInRun = 0;
	}
}
