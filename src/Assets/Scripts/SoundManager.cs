/*
 * Plays sound effects and one looping music track through a single instance that survives scene
 * loads. Awake reads on/off flags from PlayerPrefs and adds five effect sources and one music
 * source. The fade methods only set flags, which Update turns into volume steps each frame;
 * musicIsPlaying gates playMusic and both fades.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	
	/// <summary>
	/// Used in turn, so up to five effects overlap and a sixth reuses the oldest source.
	/// </summary>
	protected AudioSource[] audioSources = new AudioSource[5]; //5 sfx per volta
	protected AudioClip lastSoundPlayed;
	/// <summary>
	/// Frames since the last effect started; Update increments it.
	/// </summary>
	protected int lastSoundTimer;
	protected int indexSound;
	
	public AudioClip musicAudioClip;
	protected AudioSource musicAudioSource; //ready for bgmusic
	
	private float musicCurrentVolume = 0.85f;
	private bool musicFadingOut;
	private bool musicFadingIn;
	public bool musicIsPlaying;
	
	public static SoundManager instance;
	
	public int musicEnabled;
	public int sfxEnabled;

	
	void Awake ()
	{
			
		if (instance)
			return;
		instance = this;
		// Missing keys default to 1 (on); 0 turns the sound off.
		musicEnabled = PlayerPrefs.GetInt ("music on", 1);
		sfxEnabled = PlayerPrefs.GetInt ("sfx on", 1);
	
		for (int t=0; t<5; t++)
			audioSources [t] = gameObject.AddComponent<AudioSource> ();
		
		musicAudioSource = gameObject.AddComponent<AudioSource> ();
		musicAudioClip = Resources.Load ("music/endless_platformer_mas") as AudioClip;
		DontDestroyOnLoad (gameObject);
	}
	
	void Update ()
	{	
		lastSoundTimer++;
		
		// Fade-out runs first and clears fade-in, so it wins when both are set; from 0.85 at 0.02
		// per frame it reaches zero in about 43 frames.
		if (musicFadingOut) {
			musicFadingIn = false;
			musicCurrentVolume -= 0.02f;
			if (musicCurrentVolume <= 0) {
				musicCurrentVolume = 0;
				musicFadingOut = false;
				musicIsPlaying = false;
			}
			musicAudioSource.volume = musicCurrentVolume;
		}
		
		if (musicFadingIn) {
			musicFadingOut = false;
			musicIsPlaying = true;
			musicCurrentVolume += 0.03f;
			if (musicCurrentVolume >= 0.85f) {
				musicCurrentVolume = 0.85f;
				musicFadingIn = false;	
			}
			musicAudioSource.volume = musicCurrentVolume;
		}
	}
	
	public void playSound (AudioClip clip, float v = 1.0f, bool loop = false)
	{
		if (sfxEnabled == 0)
			return;
			
		// The same clip is ignored within 8 frames of its last start.
		if (clip == lastSoundPlayed && lastSoundTimer < 8) //to prevent some double sfx with coins and so
			return;
		
		audioSources [indexSound].volume = v;
		audioSources [indexSound].clip = clip;
		audioSources [indexSound].loop = loop;
		
		audioSources [indexSound].Play ();
		
		lastSoundPlayed = clip;
		lastSoundTimer = 0;
		
		// Index 4 wraps to 0.
		indexSound++;
		if (indexSound == 5)
			indexSound = 0;
	}
	
	public void playMusic (AudioClip music, float v = 0.85f) //play forced
	{	
		if (musicEnabled == 0)
			return;
		
		if (musicIsPlaying)
			return;
			
		Debug.Log ("play music");
		musicCurrentVolume = v;
		musicAudioSource.clip = music;
		musicAudioSource.volume = musicCurrentVolume;
		musicAudioSource.loop = true;
		musicAudioSource.Play ();
			
		musicIsPlaying = true;
	}
	
	public void fadeOutMusic ()
	{
		if (musicEnabled == 0)
			return;
		
		if (!musicIsPlaying)
			return;

		if (!musicFadingOut)
			musicFadingOut = true;
	}
	
	public void fadeInMusic ()
	{
		if (musicEnabled == 0)
			return;
		
		if (musicIsPlaying)
			return;
		
		// Fade-in only raises the music source's volume and never calls Play.
		if (!musicFadingIn)
			musicFadingIn = true;
	}
}
