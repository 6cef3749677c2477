/*
 * Moves a fired projectile through its room's tile grid and kills the character on contact. reset
 * binds it to the parent Room and its grid and sets its speed. FixedUpdate moves and animates it
 * only while its room is current, and Update tests the character's distance and the tile just
 * ahead. impact starts the impact animation once, and when that ends GameController.destroyBullet
 * removes the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public Sprite[] animSprites;
	
	private float speed = 0.03f;
	
	private SpriteRenderer spriteRenderer;
	private int timer = 0;
	private int impactTimer = 0;
	
	
	public int rotation;
	
	GameObject room;
	private RoomData roomData;
	private Room roomScript;
		
	void Start () 
	{
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];
	}

	public void reset()
	{
		room = transform.parent.gameObject;
		roomScript = room.GetComponent<Room>();
		roomData = roomScript.roomData;
		timer = 0;
		impactTimer = 0;
		// Bullets rotated 90 travel faster than all other directions.
		if(rotation == 90)
		{
			speed = 0.04f;
		}
		else
		{
			speed = 0.03f;
		}
	}

	void FixedUpdate () 
	{
		GameObject room = transform.parent.gameObject;
		
		if(room != GameController.instance.currentRoom)
			return;
		
		if(impactTimer == 0)
		{
			// Moves along the local negative x axis, so the transform's rotation sets the
			// direction of travel.
			transform.Translate(new Vector3(-speed,0,0));
		}
		
		if(impactTimer == 0)
		{
			// Flight loops frames 0 to 15, and impact plays frames 16 to 32 while impactTimer runs
			// from 1 to 17, so animSprites needs 33 sprites.
			spriteRenderer.sprite = animSprites[ (timer / 1) % 16 ];
		}
		else
		{
			spriteRenderer.sprite = animSprites[impactTimer+15];
			impactTimer++;
			if(impactTimer == 18)
			{
				GameController.instance.destroyBullet(this);
			}
			
		}

	}
	
	void Update()
	{
		if(GameController.instance.character == null)
			return;
		
		Character c = GameController.instance.character;
		
		// Character position is taken relative to the room origin and compared against a hit
		// radius of 15 pixels.
		Vector2 distance = (Vector2)( c.transform.position - GameController.instance.currentRoom.transform.position - transform.localPosition );
		float mag = distance.magnitude;
		
		if(mag < 15f/GameController.pixelsPerUnit)
		{
			if(impactTimer == 0)
			{
				c.die();
				impact();
			}
		}
		
		timer++;
		
		int tx = 0;
		int ty = 0;
		
		// Samples the tile 0.08 units ahead in the travel direction; y is negated because grid
		// rows grow downward.
		if(rotation == -90)
		{
			tx = (int)(transform.localPosition.x * GameController.tilesPerUnit);
			ty = -(int)((transform.localPosition.y + 0.08f) * GameController.tilesPerUnit );
		}
		
		if(rotation == 0)
		{
			tx = (int)((transform.localPosition.x-0.08f) * GameController.tilesPerUnit);
			ty = -(int)(transform.localPosition.y * GameController.tilesPerUnit );
		}
		
		if(rotation == 180)
		{
			tx = (int)((transform.localPosition.x+0.08f) * GameController.tilesPerUnit);
			ty = -(int)(transform.localPosition.y * GameController.tilesPerUnit );
		}
		
		if(rotation == 90)
		{
			tx = (int)(transform.localPosition.x * GameController.tilesPerUnit);
			ty = -(int)((transform.localPosition.y-0.08f) * GameController.tilesPerUnit );
		}
		
		if(roomScript.flipped)
		{
			// Mirrors the column so that flipped rooms index the unflipped grid.
			tx = RoomData.COLUMNS - tx - 1;
		}
		
		// Leaving the grid counts as an impact.
		if (tx < 0 || tx >= RoomData.COLUMNS || ty < 0 || ty >= RoomData.ROWS) {
			impact ();
			return;
		}
		
		
		if(roomData.tGrid[tx,ty] != null)
		{
			if(roomData.tGrid[tx,ty].variant == 0 ||
				roomData.tGrid[tx,ty].tileName == "tile_door" || 
				roomData.tGrid[tx,ty].tileName == "door_collider" ||
				roomData.tGrid[tx,ty].tileName == "cannon")
			{
				impact();
			}
		}
		
	}

	void impact()
	{
		// The guard keeps the explosion sound to a single play.
		if(impactTimer == 0)
		{
			impactTimer = 1;
			SoundManager.instance.playSound(Persistent.instance.explosionAudioClip, 0.2f, false);
		}
	}
}
