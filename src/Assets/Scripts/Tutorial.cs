/*
 * Plays a looping swipe-gesture hint, one fixed tick at a time: a chain of counters hands control
 * from a long wait to a hand fade-in, a slide, and a fade-out. The direction cycles left, right,
 * then up, and each time the slide ends the hand resets and waits again. While sliding, the hand
 * drops triangle objects under the main camera, and each triangle plays its own sprite sequence
 * before it is destroyed. The hint hides itself once the score is positive and all three swipe
 * flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
	public struct TRIANGLE
	{
		public GameObject obj;
		public int timer;
	}
	private enum PHASES
	{
		MOVE_RIGHT,
		MOVE_LEFT,
		MOVE_UP
	}

	private List<TRIANGLE> triangles = new List<TRIANGLE>();
	
	public Sprite[] handSprites;
	public Sprite[] triangleHorizontalSprites;
	public Sprite[] triangleVerticalSprites;
	public Sprite[] keysSprites;
	public GameObject trianglePrefab;

	private int longPauseTimer = 1;
	private int nTrianglesInLine;

	private int appearTimer;
	private int moveTimer;
	private int pauseTimer;

	private PHASES phase = PHASES.MOVE_LEFT;
	
	private float speed;
	private float distanceCovered;

	private SpriteRenderer spriteRenderer;
	private Vector3 posStart;

	private int keysTimer;
	private float keysOpacity;

	void Start ()
	{
		spriteRenderer = renderer as SpriteRenderer;
		posStart = transform.localPosition;
	}

	void FixedUpdate ()
	{
		// Setting a counter to 1 starts its stage. The long wait runs from 1 to 80 and then starts
		// the fade-in.
		if (longPauseTimer > 0) {
			longPauseTimer++;
			if (longPauseTimer == 80) {
				longPauseTimer = 0;
				appearTimer = 1;
			}
		}

		if (appearTimer > 0) {
			appearTimer++;
			// An appearTimer value of 2 shows handSprites[0], and values 3 to 7 show
			// handSprites[1] to [5], so at least six hand sprites are needed.
			if (appearTimer == 2) {
				spriteRenderer.enabled = true;
				spriteRenderer.sprite = handSprites [0];
			}
			if (appearTimer > 2) {
				spriteRenderer.sprite = handSprites [appearTimer - 2];
			}
			if (appearTimer == 7) {
				appearTimer = 0;
				moveTimer = 1;
			}
		}
		
		if (moveTimer > 0) {
			moveTimer++;

			float xMul = 0f;
			float yMul = 0f;
			if (phase == PHASES.MOVE_RIGHT) {
				xMul = 1;
				yMul = 0;
			} else if (phase == PHASES.MOVE_LEFT) {
				xMul = -1;
				yMul = 0;
			} else if (phase == PHASES.MOVE_UP) {
				xMul = 0;
				yMul = 1;
			}

			// On moveTimer 2 to 30, speed rises 0.2 per tick and reaches the 3.8 cap after 19
			// ticks. After that it falls 0.3 per tick and drops below zero after 13 ticks, which
			// ends the slide.
			if (moveTimer > 30)
				speed -= 0.3f;
			else
				speed += 0.2f;

			if (speed > 3.8f)
				speed = 3.8f;

			if (speed < 0) {
				speed = 0;
				moveTimer = 0;
				pauseTimer = 1;
			}

			// Speed is in pixels per tick, so it is divided by pixelsPerUnit to get world units.
			transform.localPosition += new Vector3 (speed * xMul / GameController.pixelsPerUnit, speed * yMul / GameController.pixelsPerUnit);

			distanceCovered += speed;
			// Triangles are placed 18 pixels apart. Because distanceCovered starts at 0, the first
			// one appears on the first moving tick.
			if (distanceCovered >= nTrianglesInLine * 18) {

				GameObject newObj = Instantiate (trianglePrefab) as GameObject;
				if (phase == PHASES.MOVE_LEFT) {
					Vector3 localScale = newObj.transform.localScale;
					localScale.x *= -1;
					newObj.transform.localScale = localScale;
				}

				newObj.transform.parent = Camera.main.transform;
				triangles.Add (new TRIANGLE () {
					obj = newObj,
					timer = 0
				});

				if (phase == PHASES.MOVE_UP) {
					newObj.transform.localPosition = transform.localPosition + new Vector3 (-31 / GameController.pixelsPerUnit, 26 / GameController.pixelsPerUnit, 0);
				} else if (phase == PHASES.MOVE_RIGHT) {
					newObj.transform.localPosition = transform.localPosition + new Vector3 (-15 / GameController.pixelsPerUnit, 30 / GameController.pixelsPerUnit, 0);
				} else if (phase == PHASES.MOVE_LEFT) {
					newObj.transform.localPosition = transform.localPosition + new Vector3 (-25 / GameController.pixelsPerUnit, 30 / GameController.pixelsPerUnit, 0);
				}
				nTrianglesInLine++;
			}
		}
		
		if (pauseTimer > 0) {
			// This check runs only while the pause stage is active, so the hint can only disappear
			// between slides.
			if (Persistent.instance.score > 0 && GameController.hasSwipedUp == 1 && GameController.hasSwipedLeft == 1 && GameController.hasSwipedRight == 1) {
				hide ();
				return;
			}

			pauseTimer++;

			// pauseTimer values 2 to 7 play hand sprites 5 down to 0, which reverses the fade-in.
			if (pauseTimer <= 7) {
				spriteRenderer.sprite = handSprites [5 - (pauseTimer - 2)];
			}

			if (pauseTimer == 8) {
				spriteRenderer.enabled = false;
			}

			if (pauseTimer == 35) {
				pauseTimer = 0;
				appearTimer = 1;

				// The up slide starts 40 pixels further left. After it, the hand returns to
				// posStart and the long wait restarts.
				if (phase == PHASES.MOVE_LEFT) {
					phase = PHASES.MOVE_RIGHT;
				} else if (phase == PHASES.MOVE_RIGHT) {
					phase = PHASES.MOVE_UP;
					transform.localPosition -= new Vector3 (40 / GameController.pixelsPerUnit, 0, 0);
				} else if (phase == PHASES.MOVE_UP) {
					phase = PHASES.MOVE_LEFT;
					appearTimer = 0;
					longPauseTimer = 1;
					transform.localPosition = posStart;
				}

				nTrianglesInLine = 0;
				distanceCovered = 0;
			}
		}

		updateTriangles ();
	}

	private void updateTriangles()
	{
		// The loop runs backwards so that RemoveAt does not skip items. Timers 0 to 16 index the
		// sprite arrays, so each array needs 17 sprites, and the current phase picks which set is
		// used.
		for (int i = triangles.Count - 1; i >= 0; i--) {
			if (triangles[i].timer <= 16) {
				SpriteRenderer sr = triangles[i].obj.renderer as SpriteRenderer;
				if (phase == PHASES.MOVE_UP) {
					sr.sprite = triangleVerticalSprites [triangles [i].timer];
				} else {
					sr.sprite = triangleHorizontalSprites [triangles [i].timer];
				}
				triangles[i] = new TRIANGLE() { obj = triangles[i].obj, timer=triangles[i].timer + 1 };
			} else {
				Destroy(triangles[i].obj);
				triangles.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The triangles are deactivated here but not destroyed.
	/// </summary>
	public void hide()
	{
		this.gameObject.SetActive (false);
		for (int i = triangles.Count - 1; i >= 0; i--) {
			triangles[i].obj.SetActive(false);
		}
	}
}
