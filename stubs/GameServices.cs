// Stand-in for the ads, analytics, leaderboard, achievements, share, billing, sign-in and exit-confirm
// plug-in that the game calls as GameServices. No such service is reached here: each call is printed,
// sign-in only changes a flag, and billing gives no prices and answers every purchase unpaid.
using UnityEngine;

public static class GameServices
{
	static bool adLoaded;
	static bool signedIn;

	static void print(string call, params object[] args)
	{
		System.Console.WriteLine("GameServices." + call + "(" + string.Join(", ", args) + ")");
	}

	public static void LoadAd(string adUnitId)
	{
		print("LoadAd", adUnitId);
		adLoaded = true;
	}

	public static bool IsAdLoaded()
	{
		return adLoaded;
	}

	public static void ShowAd()
	{
		print("ShowAd");
		adLoaded = false;
	}

	public static bool IsAdDisplayed()
	{
		return false;
	}

	public static void TrackScreenView(string screen)
	{
		print("TrackScreenView", screen);
	}

	public static void TrackEvent(string category, string action, string label)
	{
		print("TrackEvent", category, action, label);
	}

	public static void SubmitScore(string leaderboardId, int score)
	{
		print("SubmitScore", leaderboardId, score);
	}

	public static void ShowLeaderboard(string leaderboardId)
	{
		print("ShowLeaderboard", leaderboardId);
	}

	public static void ShowAchievements()
	{
		print("ShowAchievements");
	}

	public static void ReportAchievement(string achievementId)
	{
		print("ReportAchievement", achievementId);
	}

	public static void SocialShareWithScreenshot(string network, string message)
	{
		print("SocialShareWithScreenshot", network, message);
	}

	public static bool IsPlayerSignedIn()
	{
		return signedIn;
	}

	public static void ForceSignIn()
	{
		print("ForceSignIn");
		signedIn = true;
		stateUpdated();
	}

	public static void ForceSignOut()
	{
		print("ForceSignOut");
		signedIn = false;
		stateUpdated();
	}

	// the plug-in tells the title screen when the sign-in state changes
	static void stateUpdated()
	{
		if (TitleScreen.instance != null) {
			TitleScreen.instance.GoogleServicesStateUpdated(signedIn ? "signed in" : "signed out");
		}
	}

	public static void PurchaseInApp(string productId)
	{
		print("PurchaseInApp", productId);
		System.Console.WriteLine("billing: " + productId + " not paid");
	}

	public static void RemoveAdsInApp()
	{
		print("RemoveAdsInApp");
		System.Console.WriteLine("billing: remove ads not paid");
	}

	public static void RestoreInApp()
	{
		print("RestoreInApp");
		System.Console.WriteLine("billing: nothing to restore");
	}

	public static void ShowExitConfirm()
	{
		print("ShowExitConfirm");
		if (TitleScreen.instance != null) {
			TitleScreen.instance.Quit("confirmed");
		}
	}
}
