/*
 * Settings panel shown in the title screen's popup. It toggles music and sound effects and
 * persists each choice to PlayerPrefs as 1 or 0. Each frame it first shows whichever button of
 * each on/off pair matches SoundManager's current flag, then handles presses, so a toggle's swap
 * appears on the next frame.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour
{
	public SimpleButton backButton;
	public SimpleButton ralnozoLink;

	public SimpleButton musicOnButton;
	public SimpleButton musicOffButton;

	public SimpleButton sfxOnButton;
	public SimpleButton sfxOffButton;

	public SimpleButton restorePurchasesButton;

	void Start()
	{
		TitleScreen.instance.inGamePopup.darkBackground.SetActive(true);
		GameServices.TrackScreenView ("Settings");
	}

	void Update()
	{
		// All input, the back button included, is ignored while an ad popup is displayed.
		if(AdsManager.instance.popUpDisplayed == true)
		{
			return;
		}

		if(backButton.isPressed())
		{
			// The dark background is hidden right away, before close starts sliding the popup out.
			TitleScreen.instance.inGamePopup.darkBackground.SetActive(false);
			TitleScreen.instance.inGamePopup.close ();		
		}

		if(ralnozoLink.isPressed())
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Ralnozo");
		}

		if(SoundManager.instance.musicEnabled == 1)
		{
			musicOffButton.gameObject.SetActive(false);
			musicOnButton.gameObject.SetActive(true);
		}
		else
		{
			musicOnButton.gameObject.SetActive(false);
			musicOffButton.gameObject.SetActive(true);	
		}

		if(SoundManager.instance.sfxEnabled == 1)
		{
			sfxOffButton.gameObject.SetActive(false);
			sfxOnButton.gameObject.SetActive(true);
		}
		else
		{
			sfxOnButton.gameObject.SetActive(false);
			sfxOffButton.gameObject.SetActive(true);	
		}

		// A visible On button means the setting is enabled, so pressing it turns the setting off;
		// the matching Off button turns it back on.
		if(musicOnButton.isPressed())
		{	
			SoundManager.instance.fadeOutMusic();
			SoundManager.instance.musicEnabled = 0;
			PlayerPrefs.SetInt("music on", SoundManager.instance.musicEnabled);
			PlayerPrefs.Save();
		}

		// Enabling saves the flag first and then restarts the music clip at 0.85 volume; disabling
		// fades the music out before saving.
		if(musicOffButton.isPressed())
		{			
			SoundManager.instance.musicEnabled = 1;
			PlayerPrefs.SetInt("music on", SoundManager.instance.musicEnabled);
			PlayerPrefs.Save();
			SoundManager.instance.playMusic(SoundManager.instance.musicAudioClip, 0.85f);
		}

		if(sfxOnButton.isPressed())
		{
			SoundManager.instance.sfxEnabled = 0;
			PlayerPrefs.SetInt("sfx on", SoundManager.instance.sfxEnabled);
			PlayerPrefs.Save();
		}

		if(sfxOffButton.isPressed())
		{
			SoundManager.instance.sfxEnabled = 1;
			PlayerPrefs.SetInt("sfx on", SoundManager.instance.sfxEnabled);
			PlayerPrefs.Save();
		}

		if(restorePurchasesButton.isPressed())
		{
			GameServices.RestoreInApp();
		}
	}
}
