/*
 * Decides when to show an interstitial ad and keeps one surviving instance across scene loads. On
 * first Awake it increments a persisted session counter, records a start time in seconds and
 * starts a coroutine that downloads an XML config; on success SetAdsParameters overwrites the
 * field defaults. Game code calls EndOfGame or RestartPressed, and the one matching displayMode
 * runs DisplayAdsIfNeeded, which schedules ShowAd after the configured delay. adsDelayedFlag stays
 * true from scheduling until half a second after the ad shows, and ShouldWaitForAds exposes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class AdsManager : MonoBehaviour {
	
	public enum AdsDisplayMode
	{
		OnRestart,
		OnEndScreen
	};
	
	public enum AdsMode
	{
		TimeBased,
		GameBased
	};
	
	/// <summary>
	/// Count of earlier launches read in Init, so the first launch sees 0; it picks the
	/// session-keyed thresholds and gates forceCrossPromotion.
	/// </summary>
	protected int currentSession=0;	
	protected AdsMode mode = AdsMode.GameBased;
	protected AdsDisplayMode displayMode = AdsDisplayMode.OnEndScreen;
	protected bool enabled = true;
	
	/// <summary>
	/// Ads between game ends in GameBased mode, or minimum seconds between ads in TimeBased mode;
	/// startThreshold is likewise games or seconds before the first ad.
	/// </summary>
	protected int frequency=3;
	protected int startThreshold=2;
	
	/// <summary>
	/// Advanced once per GameBased DisplayAdsIfNeeded call, after the check, so the first game end
	/// is checked as 0.
	/// </summary>
	protected int endOfGameCount=0;
	protected double startTime;
	protected double lastAdDisplayedTime;
	
	protected string adsConfigURL = "http://config.example/dev/platformpanic/admob_config.xml";
	protected string platformFilter = "android";
	
	protected bool adsDelayedFlag=false;
	
	protected float delayBeforeDisplayingAd;
	
	public bool forceCrossPromotion;
	public bool popUpDisplayed=false;
	
	public static AdsManager instance;
	
	void Awake()
	{
		platformFilter = "android";
		// The first instance initialises and persists across scene loads, and any later copy
		// destroys itself.
		if(!instance) {
			Init();
			instance = this;
			GameObject.DontDestroyOnLoad( this.gameObject );
		}
		else {
			GameObject.Destroy( this.gameObject );
		}
	}
	
	void Init()
	{
		currentSession = PlayerPrefs.GetInt("sessionNumber",0);
		PlayerPrefs.SetInt("sessionNumber",currentSession+1);
		PlayerPrefs.Save();
		
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		int t = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			
		// The seconds value in the query gives each launch's request a different URL.
		StartCoroutine(WaitForXMLFileRequest(new WWW(adsConfigURL+"?t="+t)));
		
		startTime = (DateTime.UtcNow - epochStart).TotalSeconds;
		endOfGameCount=0;
	}
	
	IEnumerator WaitForXMLFileRequest(WWW www)
	{
		// Waits for the download to finish; on error the defaults and any earlier values are kept.
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
		    // now parse the data
			SetAdsParameters(www.text);
		}
	}	
	
	protected void SetAdsParameters(string data)
	{
		SortedDictionary<int, int> frequencyList = new SortedDictionary<int, int>();
		SortedDictionary<int, int> startList = new SortedDictionary<int, int>();
		
		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver stops the parser from fetching external entities or DTDs.
		xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(data);
        XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("ads");
		XmlNode list = null;
		if (xmlNodeList.Count>0){
			list = xmlNodeList.Item(0);
		}
		
		// Applies each config element whose platform attribute is absent or equals platformFilter,
		// so a later matching element overrides an earlier one.
		foreach (XmlNode item in list.ChildNodes)
        {				
			if (item.Name == "config")
			{
				
				if (item.Attributes.GetNamedItem("platform")!=null && (item.Attributes.GetNamedItem("platform").Value!=platformFilter))
				  continue;
				
				foreach (XmlNode sub in item.ChildNodes)
		        {
	        		if (sub.Name == "mode"){
		        		mode = sub.InnerText == "time" ? AdsMode.TimeBased : AdsMode.GameBased;
					}
	        		else if (sub.Name == "display")
					{
		        		displayMode = sub.InnerText == "onRestart" ? AdsDisplayMode.OnRestart : AdsDisplayMode.OnEndScreen;
		        		if (sub.Attributes.GetNamedItem("delay")!=null){
							delayBeforeDisplayingAd=float.Parse(sub.Attributes.GetNamedItem("delay").Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
	        		else if (sub.Name == "enabled")
					{
		        		enabled = sub.InnerText == "true";
					}
					else if (sub.Name == "forceCrossPromotion")
					{
		        		// Only takes effect from the second launch onward.
		        		forceCrossPromotion = sub.InnerText == "true" && currentSession>0;
					}
					else if (sub.Name == "start")
					{
						int sess = 0;
						if (sub.Attributes.GetNamedItem("session")!=null)
							sess = int.Parse(sub.Attributes.GetNamedItem("session").Value);
						// A repeated session key makes Add throw, ending the parse at that point.
						startList.Add(sess,int.Parse(sub.InnerText));
					}
					else if (sub.Name == "frequency")
					{
						int sess = 0;
						if (sub.Attributes.GetNamedItem("session")!=null)
							sess = int.Parse(sub.Attributes.GetNamedItem("session").Value);
						frequencyList.Add(sess,int.Parse(sub.InnerText));
					}
				}
				
			}
			
		}
		
		// SortedDictionary iterates keys in ascending order, so the last key not above
		// currentSession wins; with entries {0:3, 2:5, 5:2} and session 3, frequency becomes 5.
		foreach (KeyValuePair<int, int> entry in frequencyList)
		{
			if (entry.Key <= currentSession)
				frequency = entry.Value;
		}
		
		foreach (KeyValuePair<int, int> entry in startList)
		{
			if (entry.Key <= currentSession)
				startThreshold = entry.Value;
		}
	}
	
	protected void DisplayAdsIfNeeded()
	{
		if (AreAdsRemoved())
			return;
			
		if (mode == AdsMode.TimeBased)
		{
			DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			int cur = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			
			// With startTime 1000 and startThreshold 2, an ad can show from second 1002;
			// lastAdDisplayedTime starts at 0, so only the start check limits the first ad.
			if (cur>= startTime+startThreshold && cur>(lastAdDisplayedTime + frequency)){
				if (GameServices.IsAdLoaded())
				{
					adsDelayedFlag=true;
					Invoke("ShowAd",delayBeforeDisplayingAd);
					lastAdDisplayedTime=cur;
				}
			}
		
		}else if (mode == AdsMode.GameBased)
		{
			// With startThreshold 2 and frequency 3, the counts 2, 5, 8 and so on trigger an ad.
			int remainder = endOfGameCount - startThreshold;
			if (endOfGameCount >= startThreshold && remainder % frequency == 0){
				if (GameServices.IsAdLoaded())
				{
					adsDelayedFlag=true;// without this, we loose track of the timer
					Invoke("ShowAd",delayBeforeDisplayingAd);
				}
			}
			++endOfGameCount;
		}else{
			adsDelayedFlag=false;
		}
	}
	
	
	protected void ShowAd()
	{
		GameServices.ShowAd();
		// Keeps ShouldWaitForAds true for another half second after the ad is requested.
		Invoke("DisableDelayFlag",0.5f);
	}
	
	protected void DisableDelayFlag()
	{
		adsDelayedFlag=false;
	}

	public void EndOfGame()
	{
		if (displayMode == AdsDisplayMode.OnEndScreen)
		{
			DisplayAdsIfNeeded();
		}
	}
	
	public void RestartPressed()
	{
		if (displayMode == AdsDisplayMode.OnRestart)
		{
			DisplayAdsIfNeeded();
		}
	}
	
	public bool AreAdsRemoved()
	{
		string stringValue = PlayerPrefs.GetString("AdsRemoved");
		// Ads are off if PlayerPrefs "AdsRemoved" is "true" or the config disabled them.
		return (stringValue=="true" || !enabled );
	}
	
	public bool ShouldWaitForAds()
	{
		return adsDelayedFlag;
	}
	
	public int GetCurrentSession()
	{
		return currentSession;
	}
	
	/// <summary>
	/// Uses the same test as DisplayAdsIfNeeded but changes nothing: no scheduling, no
	/// lastAdDisplayedTime update and no count increment.
	/// </summary>
	public bool ShouldLoadAd()
	{
		if (AreAdsRemoved())
			return false;
			
		if (mode == AdsMode.TimeBased)
		{
			DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			int cur = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			
			if (cur>= startTime+startThreshold && cur>(lastAdDisplayedTime + frequency)){
				return true;
			}
		
		}else if (mode == AdsMode.GameBased)
		{
			int remainder = endOfGameCount - startThreshold;
			if (endOfGameCount >= startThreshold && remainder % frequency == 0){
				return true;
			}
		}
		
		return false;
	}
}
