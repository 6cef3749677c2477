using UnityEngine;

public class Character : MonoBehaviour {
	private enum CHARACTERS {ROSY_BOY=0, KNIGHT=1, RADD_BRADD=2, BLUE_RODENT=3, SPACEGIRL=4, CLIVE=5, PLUMBER=6, NINJA=7, MR_SMOOTH=8};
	private enum DIRECTIONS {LEFT=1, RIGHT, UP, DOWN};

	private const int DELAYED_JUMP = 10;

	public int xPos;
	public int yPos;

	public float maxSpeed = 1.1f;
	private float maxSpeedL = 1.1f;
	private float maxSpeedR = 1.1f;
	private float currentSpeed;

	private bool facingRight = true;
	private bool grounded = false;
	private int groundedTimer = 0;
	private int animFallTimer = 0;
	public Transform groundCheck;
	public Transform rightCheck;
	private float groundRadius = 0.08f;
	public LayerMask groundCollisionMask;

	public bool goingLeft;
	private int jumpTimer =0;
	private int deadTimer = 0;
	private int notGroundedTimer = 1;
	private int swipeDetectionTimer = 0;
	private Vector2 touchSwipeStartPos;
	private DIRECTIONS lastSwipe;
	private int wallHitTimer = 0;
	private int noCollisionTime = 1;

	private int delayedJumpTimer =0;
	private int onMovingTileTimer = 0;

	private bool hasStoppedSwipe = true; 	// swipe cannot occur until finger is lifted from touch screen (or slowed down enough to not detect gesture)

	Character.CHARACTERS character = (CHARACTERS)GameController.currentCharacterID;

	private bool jumpLoop = true;	 		// loop the jump animation while player is still moving up
	private bool fallLoop = true;			// loop the fall animation while falling

	private bool hasHitGroundFirstTime = false;
	private bool hasSwipedFirstTime = false;
	public int disableSwipeTimer = 0;

	private SpriteRenderer spriteRenderer;
	public Sprite[] blue_runSprites;
	public Sprite[] blue_jumpSprites;
	public Sprite[] blue_fallSprites;
	public Sprite[] blue_deadSprites;

	public Sprite[] rosy_runSprites;
	public Sprite[] rosy_jumpSprites;
	public Sprite[] rosy_fallSprites;
	public Sprite[] rosy_deadSprites;

	public Sprite[] knight_runSprites;
	public Sprite[] knight_jumpSprites;
	public Sprite[] knight_fallSprites;
	public Sprite[] knight_deadSprites;

	public Sprite[] clive_runSprites;
	public Sprite[] clive_deadSprites;

	public Sprite[] spacegirl_runSprites;
	public Sprite[] spacegirl_jumpSprites;
	public Sprite[] spacegirl_fallSprites;
	public Sprite[] spacegirl_deadSprites;

	public Sprite[] ninja_runSprites;
	public Sprite[] ninja_jumpSprites;
	public Sprite[] ninja_fallSprites;
	public Sprite[] ninja_deadSprites;

	public Sprite[] radd_bradd_runSprites;
	public Sprite[] radd_bradd_jumpSprites;
	public Sprite[] radd_bradd_fallSprites;
	public Sprite[] radd_bradd_deadSprites;

	public Sprite[] mr_smooth_runSprites;
	public Sprite[] mr_smooth_jumpSprites;
	public Sprite[] mr_smooth_fallSprites;
	public Sprite[] mr_smooth_deadSprites;
	public Sprite[] mr_smooth_getUpSprites;

	public Sprite[] plumber_runSprites;
	public Sprite[] plumber_jumpSprites;
	public Sprite[] plumber_fallSprites;
	public Sprite[] plumber_deadSprites;

	private SpriteRenderer puffRenderer;
	public Sprite[] landingPuffSprites;			// Sprites for the landing puff animation
	public Transform landingPuffPosRef;			// Landing puff position in relation to the character. So it won't show up in front of eg. the spikes
	private int landingPuffTimer=0;

	private SpriteRenderer deathImpactRenderer;
	public Sprite[] deathImpactSprites;

	private Sprite[] runSprites;
	private Sprite[] jumpSprites;
	private Sprite[] fallSprites;
	private Sprite[] deadSprites;
	private Sprite[] getUpSprites;

	public Sprite[] skateSprites;

	public Vector2 enterRoomPos = Vector2.zero;
	
	// Use this for initialization
	void Start () {
		GameController.instance.character = this;

		spriteRenderer = this.renderer as SpriteRenderer;

		puffRenderer = GameController.instance.landingPuff.renderer as SpriteRenderer;
		puffRenderer.enabled = false;

		deathImpactRenderer = GameController.instance.deathImpact.renderer as SpriteRenderer;
		deathImpactRenderer.enabled = false;

		GameController.instance.skateboard.gameObject.SetActive(false);
		
		character = (CHARACTERS)GameController.currentCharacterID;
		switch(character)
		{
			case CHARACTERS.BLUE_RODENT:
			runSprites = blue_runSprites;
			jumpSprites = blue_jumpSprites;
			fallSprites = blue_fallSprites;
			deadSprites = blue_deadSprites;
			jumpLoop = true;
			fallLoop = true;
			break;
			
			case CHARACTERS.ROSY_BOY:
			runSprites = rosy_runSprites;
			jumpSprites = rosy_jumpSprites;
			fallSprites = rosy_fallSprites;
			deadSprites = rosy_deadSprites;
			jumpLoop = false;
			fallLoop = false;
			break;
			
			case CHARACTERS.KNIGHT:
			runSprites = knight_runSprites;
			jumpSprites = knight_jumpSprites;
			fallSprites = knight_fallSprites;
			deadSprites = knight_deadSprites;
			jumpLoop = false;
			fallLoop = false;
			break;
			
			case CHARACTERS.CLIVE:
			runSprites = clive_runSprites;
			deadSprites = clive_deadSprites;
			jumpLoop = true;
			fallLoop = true;
			break;
			
			case CHARACTERS.SPACEGIRL:
			runSprites = spacegirl_runSprites;
			jumpSprites = spacegirl_jumpSprites;
			fallSprites = spacegirl_fallSprites;
			deadSprites = spacegirl_deadSprites;
			jumpLoop = false;
			fallLoop = false;
			break;
			
			case CHARACTERS.NINJA:
			runSprites = ninja_runSprites;
			jumpSprites = ninja_jumpSprites;
			fallSprites = ninja_fallSprites;
			deadSprites = ninja_deadSprites;
			jumpLoop = true;
			fallLoop = false;
			break;
			
			case CHARACTERS.RADD_BRADD:
			runSprites = radd_bradd_runSprites;
			jumpSprites = radd_bradd_jumpSprites;
			fallSprites = radd_bradd_fallSprites;
			deadSprites = radd_bradd_deadSprites;
			jumpLoop = false;
			fallLoop = false;
			break;
			
			case CHARACTERS.MR_SMOOTH:
			runSprites = mr_smooth_runSprites;
			jumpSprites = mr_smooth_jumpSprites;
			fallSprites = mr_smooth_fallSprites;
			getUpSprites = mr_smooth_getUpSprites;
			deadSprites = mr_smooth_deadSprites;
			jumpLoop = false;
			fallLoop = true;
			break;
			
			case CHARACTERS.PLUMBER:
			runSprites = plumber_runSprites;
			jumpSprites = plumber_jumpSprites;
			fallSprites = plumber_fallSprites;
			deadSprites = plumber_deadSprites;
			jumpLoop = false;
			fallLoop = false;
			break;
		}

		if(Persistent.instance.currentRoomIsFlipped == true)
		{ //flipped start
			this.transform.Translate(new Vector3(GameController.tileSize/2.0f-0.1f, -GameController.tileSize/2+(6.0f)/GameController.pixelsPerUnit, 0));
		}
		else
		{ //normal start
			this.transform.Translate(new Vector3(GameController.tileSize/2.0f+0.1f, -GameController.tileSize/2+(6.0f)/GameController.pixelsPerUnit, 0));
		}


		float resH = (float)Screen.height;
		float resW = (float)Screen.width;
		float ratio = resH/resW;
		float oldCenter = 2.5f;
		float newCenter = ratio/1.5f;
		if(this.transform.position.y > -0.04f)
		{
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + ((newCenter*2.5f)-oldCenter-0.6f), this.transform.position.z);
			if(character != CHARACTERS.CLIVE)
				spriteRenderer.sprite = fallSprites[0];
		}
		else
			spriteRenderer.sprite = runSprites[0];


		if(Persistent.instance.currentRoomIsFlipped == true)
		{
			goingLeft = true;
			Flip();
		}

		if(this.transform.position.y > -1.5f)	// below this y-position there is a row that the player has not passed yet (relative to the player) in the start room
		{										// relative to room that doesn't have row under player: position is -2.5f
			disableSwipeTimer = 0;
		}
		else
		{
			disableSwipeTimer = 1;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		noCollisionTime = 0;
		GameObject obj = collision.gameObject;
		if(obj.tag == "spring")
		{
			SpringTile spring = obj.GetComponent<SpringTile>();
			spring.trigger();
		}
		if(obj.tag == "crumble")
		{
			CrumbleTile crumble = obj.GetComponent<CrumbleTile>();
			crumble.crumble();
		}
	}

	private void OnCollisionStay2D(Collision2D collision)
	{
		noCollisionTime = 0;
		GameObject obj = collision.gameObject;
		if(obj.tag == "moving_tile")
		{
			if(obj.transform.position.y + GameController.tileSize/2.0f < this.transform.position.y)
			{
				MovingTile mvTile = obj.GetComponent<MovingTile>();
				if(mvTile.direction == EntityOnPath.DIRECTIONS.LEFT)
				{
					maxSpeedL = (1.1f+0.5f);
					maxSpeedR = (1.1f-0.5f);
				}
				else if(mvTile.direction == EntityOnPath.DIRECTIONS.RIGHT)
				{
					maxSpeedL = 1.1f-0.5f;
					maxSpeedR = 1.1f+0.5f;
				}
				onMovingTileTimer = 1;
				
				if(mvTile.direction == EntityOnPath.DIRECTIONS.UP && jumpTimer > 2 && deadTimer == 0)
				{
					Vector3 posGoal = new Vector3(this.transform.position.x, obj.transform.position.y+ 24.0f/GameController.pixelsPerUnit, this.transform.position.z);
					Vector3 diff = posGoal - this.transform.position;

					this.rigidbody2D.velocity = (diff*100);
				}
			}
		}
	}

	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "deadly")
		{
			GameObject obj = other.gameObject;
			Icicle icicle = obj.GetComponent<Icicle>();
			Mine mine = obj.GetComponent<Mine>();
			if(icicle)
			{
				icicle.destroyOnImpact();
			}
			else if(mine)
			{
				mine.explode();
			}
			die ();
		}
		else if(other.tag == "coin")
		{
			GameObject obj = other.gameObject;
			Coin coin = obj.GetComponent<Coin>();
			coin.collect();
		}
		else if(other.tag == "trap")
		{
			SpikeTrap spikeTrap = other.GetComponent<SpikeTrap>();
			spikeTrap.trigger();
			if(spikeTrap.getOut() == true)
			{
				die ();
			}
		}
	}

	void FixedUpdate () {
		animationControl();
		if(deadTimer > 0)
		{
			if(deadTimer == 1)
			{
				deathImpactRenderer.enabled = true;
				GameController.instance.deathImpact.transform.position = this.transform.position + new Vector3(0, 16.0f/GameController.pixelsPerUnit, 1);
			}
			if(deadTimer <= 47)
				deathImpactRenderer.sprite = deathImpactSprites[deadTimer/2];
			else
				deathImpactRenderer.enabled = false;
			deadTimer++;
			if(deadTimer == 50)
			{
				if(GameController.hasSeenContinue == 1 || GameController.totalCoins >= ContinuePanel.CONTINUE_COST)
				{
					GameController.instance.popup.open(InGamePopup.POPUP_ID.CONTINUE);
					PlayerPrefs.SetInt("has seen continue", 1);
				}
				else
					GameController.instance.popup.open(InGamePopup.POPUP_ID.SCORE);
			}
			grounded = false;
			// radd bradd's corpse is a skateboard lying on the ground until he respawns
			if(character == CHARACTERS.RADD_BRADD)
			{
				SpriteRenderer skateRenderer = GameController.instance.skateboard.renderer as SpriteRenderer;
				skateRenderer.sprite = skateSprites[(GameController.instance.timer/2)%25];
			}
			return;
		}

		// don't allow swiping right after entering a room
		if(disableSwipeTimer > 0)
		{
			disableSwipeTimer++;
			if(disableSwipeTimer == 16)
			{
				disableSwipeTimer = 0;
			}
		}

		// limit falling speed
		if(this.rigidbody2D.velocity.y < -3.4f)
		{
			this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x, -3.4f);
		}

		// count how many frames the player has been in the air, so it can still jump if they jump just before touching the ground
		if(groundedTimer > 0)
		{
			groundedTimer++;	
		}
		if(notGroundedTimer > 0)
		{
			notGroundedTimer++;
		}

		// check if player is on the ground by shooting a small circle down
		grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundCollisionMask);
		if(grounded)
		{
			if(groundedTimer == 0)
			{
				groundedTimer = 1;
				if(landingPuffTimer == 0)
				{
					if(this.rigidbody2D.velocity.y < -1.5f)
					{
						if(character != CHARACTERS.CLIVE)
						{
							landingPuffTimer = 1;
							puffRenderer.enabled = true;
							GameController.instance.landingPuff.transform.position = landingPuffPosRef.position;
						}
						SoundManager.instance.playSound(Persistent.instance.landAudioClip, 0.4f);
					}
				}
			}

			hasHitGroundFirstTime = true;
			hasSwipedFirstTime = true;
			notGroundedTimer = 0;
		}
		else
		{
			if(notGroundedTimer == 0)
			{
				notGroundedTimer = 1;
			}
			groundedTimer = 0;
		}

		if(groundedTimer == 3)
		{
			if(delayedJumpTimer > 0) // if player pressed jump just before hitting the ground
			{
				jump();
				Debug.Log("delayed jump");
			}
		}
		
		// animation when spawning in a new room and landing
		if(landingPuffTimer > 0)
		{
			landingPuffTimer++;
			if(landingPuffTimer > 14)
			{
				landingPuffTimer = 0;
				puffRenderer.enabled = false;
			}
			else
			{
				puffRenderer.sprite = landingPuffSprites[(landingPuffTimer-2)/1];
			}
		}

		// make the character turn around if it hits a wall while running
		bool wallCheck = Physics2D.OverlapCircle(rightCheck.position, groundRadius, groundCollisionMask);
		if(wallHitTimer > 7) // must hit the wall for x frames before turning around (needed on devices that have unpredictable response time when colliding with objects!)
		{
			switchDirection();
			wallHitTimer = 0;
		}
		if(wallCheck)
		{
			wallHitTimer++;
			currentSpeed *= 0.6f;
		}
		if(!wallCheck)
		{
			wallHitTimer = 0;
		}
		
		// if hitting the wall while jumping/falling, don't turn around. Will cause problems below spikes. Crashes a bit with moving tiles, but moving tiles smooth the hitting the wall drop down anyway
		if(!grounded)
		{
			wallHitTimer = 5;
		}
		
		noCollisionTime++;
		
		// make the player accelerate faster if on a moving tile
		if(onMovingTileTimer > 0)
		{
			onMovingTileTimer++;
			if(onMovingTileTimer >= 3) // must be on moving tile for x frames
			{
				onMovingTileTimer = 0;
				maxSpeedL = (1.1f);
				maxSpeedR = (1.1f);
			}
		}

		// move the player left or right
		if(hasSwipedFirstTime == true)
		{
			if(goingLeft == true)
			{
				if(grounded == true)
				{
					currentSpeed = -1.0f;
				}
				else
				{
					currentSpeed -= 0.09f;
					if(currentSpeed > 0) currentSpeed = 0;
					if(currentSpeed < -1.0f) currentSpeed = -1.0f;
				}
				this.rigidbody2D.velocity = new Vector2(currentSpeed*maxSpeedL, this.rigidbody2D.velocity.y);
			}
			if(goingLeft == false)
			{
				if(grounded == true)
				{
					currentSpeed = 1.0f;
				}
				else
				{
					currentSpeed += 0.09f;
					if(currentSpeed < -0.0f) currentSpeed = -0.0f;
					if(currentSpeed > 1.0f) currentSpeed = 1.0f;
				}
				this.rigidbody2D.velocity = new Vector2(currentSpeed*maxSpeedR, this.rigidbody2D.velocity.y);
			}
			// flip character if they are not facing the direction they are moving
			if(goingLeft == false && facingRight == false)
			{
				Flip();
			}
			if(goingLeft == true && facingRight == true)
			{
				Flip();
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// save x and y pos (relative to room) in units (tile size)
		xPos = (int)( (this.transform.position.x - GameController.instance.currentRoom.transform.position.x) * GameController.tilesPerUnit);
		yPos = -(int)( (this.transform.position.y - GameController.instance.currentRoom.transform.position.y) * GameController.tilesPerUnit);

		Room rm = GameController.instance.currentRoom.GetComponent<Room>();
		// If level is flipped, invert x position
		if(rm.flipped == true)
		{
			xPos = RoomData.COLUMNS-1 - xPos;
		}

		if(deadTimer > 0)
		{
			return;
		}

		// delayed jump (to handle cases when player presses jump before hitting ground)
		if(delayedJumpTimer > 0)
		{
			delayedJumpTimer++;
			if(delayedJumpTimer > DELAYED_JUMP)
			{
				delayedJumpTimer = 0;
			}
		}

		// jump
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			delayedJumpTimer = 1;
			if(grounded || (notGroundedTimer < 6 && jumpTimer > DELAYED_JUMP))
			{
				jump();
			}
		}

		// turn around left if left arrow is pressed
		if(Input.GetKeyDown (KeyCode.LeftArrow) && disableSwipeTimer == 0)
		{
			switchDirection((int)DIRECTIONS.LEFT -1);
			hasSwipedFirstTime = true;
			if(GameController.hasSwipedLeft == 0)
			{
				GameController.hasSwipedLeft = 1;
			}
		}
		
		// turn around right if right arrow is pressed
		if(Input.GetKeyDown (KeyCode.RightArrow) && disableSwipeTimer == 0)
		{
			switchDirection((int)DIRECTIONS.RIGHT -1);
			hasSwipedFirstTime = true;
			if(GameController.hasSwipedRight == 0)
			{
				GameController.hasSwipedRight = 1;
			}
		}
		
		// count timer for how long a swipe has happened
		if(swipeDetectionTimer > 0)
		{
			swipeDetectionTimer++;
		}
		
		// check if the player has pressed their finger down
		if(Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				touchSwipeStartPos = Input.GetTouch(0).position;
				swipeDetectionTimer = 1;
				hasStoppedSwipe = true;
			}
		}
		
		// check if the player has lifted their finger
		bool liftedFinger = false;
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				liftedFinger = true;
				swipeDetectionTimer = 0;
			}
		}
		
		jumpTimer++;
		
		float touchDiff = 0;
		if(Input.touches.Length > 0)
		{
			Vector2 diff = Input.GetTouch(0).position - touchSwipeStartPos;
			touchDiff = diff.magnitude;
		}
		
		if(swipeDetectionTimer > 5 || liftedFinger == true || touchDiff > 30.0f)
		{
			if(disableSwipeTimer == 0)
			{
				if(touchDiff > 30.0f)
				{
					float swipeDistY = Input.GetTouch(0).position.y - touchSwipeStartPos.y;
					float swipeDistX = Input.GetTouch(0).position.x - touchSwipeStartPos.x;
					
					// player swiped up
					if(swipeDistY > Mathf.Abs (swipeDistX))
					{
						if(lastSwipe != DIRECTIONS.UP || hasStoppedSwipe == true)
						{
							delayedJumpTimer = 1;
							if(grounded || (notGroundedTimer < 6 && jumpTimer > DELAYED_JUMP))
							{
								lastSwipe = DIRECTIONS.UP;
								hasStoppedSwipe = false;
								jump();
							}
						}
					}
					
					// right swipe
					else
					{
						if(swipeDistX > 30.0f)
						{
							if(lastSwipe != DIRECTIONS.RIGHT || hasStoppedSwipe == true)
							{
								switchDirection((int)DIRECTIONS.RIGHT -1);
								lastSwipe = DIRECTIONS.RIGHT;
								hasStoppedSwipe = false;
								hasSwipedFirstTime = true;
								if(GameController.hasSwipedRight == 0)
								{
									GameController.hasSwipedRight = 1;
								}
							}
						}
						else if(swipeDistX < -30.0f)
						{
							if(lastSwipe != DIRECTIONS.LEFT || hasStoppedSwipe == true)
							{
								switchDirection((int)DIRECTIONS.LEFT -1);
								lastSwipe = DIRECTIONS.LEFT;
								hasStoppedSwipe = false;
								hasSwipedFirstTime = true;
								if(GameController.hasSwipedLeft == 0)
								{
									GameController.hasSwipedLeft = 1;
								}
							}
						}
					}
					swipeDetectionTimer = 1;
					touchSwipeStartPos = Input.GetTouch(0).position;
				}
				
				// if player has stopped swiping and then swiped again in the same direction, it will not be detected without this
				if(touchDiff < 9.0f)
				{
					hasStoppedSwipe = true;
				}
			}
		}
	}
	
	public void animationControl()
	{
		// DEAD
		if(deadTimer > 0)
		{
			spriteRenderer.sprite = deadSprites[(GameController.instance.timer/2)%deadSprites.Length];
			return;
		}

		// ON GROUND (IDLE OR RUNNING)
		if(grounded == true || character == CHARACTERS.CLIVE)
		{
			// RUNNING ONTO THE SCREEN AFTER SPAWN
			if(getUpSprites != null && getUpSprites.Length > 0)
			{
				if(groundedTimer <= getUpSprites.Length)
				{
					spriteRenderer.sprite = getUpSprites[groundedTimer-1];
				}
				else
				{
					spriteRenderer.sprite = runSprites[(int)(GameController.instance.timer*1.2f)%runSprites.Length];
				}
				animFallTimer = 0;
			}

			// RUNNING NORMALLY
			else
			{
				spriteRenderer.sprite = runSprites[(GameController.instance.timer/2)%runSprites.Length];
				animFallTimer = 0;
			}
		}
		// NOT GROUNDED (FALLING OR JUMPING)
		else
		{
			// JUMPING UP
			// character has notGroundedTimer of 0 or negative number while on ground (posiitve number while off ground)
			if(rigidbody2D.velocity.y >= 0 && (character != CHARACTERS.MR_SMOOTH || notGroundedTimer <= jumpSprites.Length*2))
			{
				animFallTimer = 0;
				if(jumpLoop == true)
				{
					spriteRenderer.sprite = jumpSprites[((GameController.instance.timer/2)%jumpSprites.Length)];
				}
				else
				{
					int jumpSpriteNum = (notGroundedTimer-1)/2;
					if(jumpSpriteNum >= jumpSprites.Length-1)
						jumpSpriteNum = jumpSprites.Length-1;
					spriteRenderer.sprite = jumpSprites[jumpSpriteNum] ;
				}
			}
			// FALLING DOWN
			else // velocity.y < 0
			{
				if(fallLoop == true)
				{ // looping fall animation. no permanent animation expression
					spriteRenderer.sprite = fallSprites[(GameController.instance.timer/2)%fallSprites.Length];
				}
				else
				{ // animation stops. no transition to idle animation
					int fallSpriteNum = animFallTimer/2;
					if(fallSpriteNum > fallSprites.Length-1)
						fallSpriteNum = fallSprites.Length-1;
					spriteRenderer.sprite = fallSprites[fallSpriteNum];
				}
				animFallTimer++;
			}
		}
	}

	public void switchDirection(int dir = -1)
	{
		if(dir == -1)
		{
			goingLeft = !goingLeft;
		}
		else if(dir == 0)
		{
			goingLeft = true;
		}
		else if(dir == 1)
		{
			goingLeft = false;
		}
	}

	private void jump()
	{
		if(this.rigidbody2D.velocity.y > 3.9f) return; // prevent double jump if character passed through tile above

		wallHitTimer = 0;
		float jumpHeight = 4.05f;
		this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x, jumpHeight);
		delayedJumpTimer = 0;
		jumpTimer = 0;
		if(GameController.hasSwipedUp == 0)
		{
			GameController.hasSwipedUp = 1;
		}
		SoundManager.instance.playSound(Persistent.instance.jumpAudioClip, 0.2f);
	}

	void Flip()
	{
		facingRight = !facingRight;
		Vector3 theScale = this.transform.localScale;
		theScale.x *= -1;
		this.transform.localScale = theScale;
		SoundManager.instance.playSound(Persistent.instance.switchDirectionAudioClip, 0.7f);
	}

	public void die()
	{
		if(deadTimer == 0)
		{
			deadTimer = 1;

			if(character == CHARACTERS.CLIVE)
				this.rigidbody2D.velocity = new Vector2(0, 3.8f);
			else
				this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x/4, 3.8f);
			Collider2D col = this.GetComponent<Collider2D>();
			col.enabled = false;

			this.transform.Translate(new Vector3(0, 0, -9));
			GameController.instance.screenShake(5, -1);

			if(character == CHARACTERS.RADD_BRADD)
			{
				GameController.instance.skateboard.gameObject.SetActive(true);
				GameController.instance.skateboard.transform.position = landingPuffPosRef.position;
				GameController.instance.skateboard.rigidbody2D.velocity = new Vector2(-2.5f*this.rigidbody2D.velocity.x, 5 );
			}
			puffRenderer.enabled = false;

			SoundManager.instance.playSound(Persistent.instance.deathAudioClip, 0.7f);
		}
	}

	public bool isDead()
	{
		return deadTimer > 0;
	}
}
