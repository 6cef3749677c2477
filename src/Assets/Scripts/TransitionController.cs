/*
 * Draws a full-screen black fade between scenes. It starts opaque in the fade-out phase, so a
 * scene opens from black, and the object deactivates at zero opacity. fadeIn reactivates it,
 * records the target scene, and raises opacity by 0.1 per frame. At full opacity it either unloads
 * unused assets, collects garbage and loads the scene directly, or, if loadingAnim is assigned,
 * shows that animation and loads the scene asynchronously in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class TransitionController : MonoBehaviour
{
	public const string GAME = "game";
	public const string TITLE = "title_screen";
	
	private float opacity = 1;
	private int transitionPhase = 2; //1 fadein 2 fadeout
	
	private SpriteRenderer spriteRenderer;
	
	private string nextScene;
	
	private AsyncOperation asyncOp;
	private bool hasCalledCoroutine;
	
	//loadinganim
	public GameObject loadingAnim;
	public Sprite[] loadingSprites;
	private int timer;
	
	
	void Start ()
	{
		// Uses integer division, so a 1920x1080 screen gives a scale of 30x16.
		transform.localScale = new Vector2 (Screen.currentResolution.width / 64, Screen.currentResolution.height / 64); //16pix (=1 uniy sprite) * 4
		spriteRenderer = renderer as SpriteRenderer;
	}
	
	public void fadeIn (string scene = GAME)
	{
		nextScene = scene;	
		
		gameObject.SetActive (true);
		
		transitionPhase = 1;
		
		transform.localScale = new Vector2 (Screen.currentResolution.width / 64, Screen.currentResolution.height / 64); //16pix (=1 uniy sprite) * 4
		transform.position = new Vector2 (Camera.main.transform.position.x, Camera.main.transform.position.y);
	}
	
	void Update ()
	{	
		if (loadingAnim != null) {
			timer++;
			SpriteRenderer graphics = loadingAnim.renderer as SpriteRenderer;
			// Alternates the sprite every 8 frames: timer 1–7 gives sprite 0, 8–15 gives sprite 1.
			graphics.sprite = loadingSprites [timer / 8 % 2];
		}
		
		if (transitionPhase == 1) {
			opacity += 0.1f;
			if (opacity >= 1) {
				opacity = 1;
						
				if (loadingAnim == null) {
					Resources.UnloadUnusedAssets ();
					System.GC.Collect ();
					Application.LoadLevel (nextScene);
				} else {
					// Opacity stays at 1 on later frames, so this flag starts the coroutine only
					// once.
					if (!hasCalledCoroutine) {
						loadingAnim.SetActive (true);
						StartCoroutine ("LoadLevel");
						hasCalledCoroutine = true;
					}
					
				}		
			}			
		} else {
			if (transitionPhase == 2) {
				opacity -= 0.1f;
				if (opacity <= 0) {
					opacity = 0;
					gameObject.SetActive (false);
				}
			}
		}
		
		spriteRenderer.color = new Color (0, 0, 0, opacity);
	}
	
	IEnumerator LoadLevel ()
	{
		asyncOp = Application.LoadLevelAsync (nextScene);
		yield return asyncOp;
	}
}
