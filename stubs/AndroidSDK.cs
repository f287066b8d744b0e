// Stand-in of the Android plug-in bridge (ads, share, leaderboard, rating, more games, mail,
// screenshot): there is no Android device here, so each call only prints a line naming itself
// and its arguments.
using UnityEngine;

public static class AndroidSDK
{
	public static void showChartboostInterstitial () => Engine.Log ("AndroidSDK.showChartboostInterstitial()");

	public static void vungleVideoAD () => Engine.Log ("AndroidSDK.vungleVideoAD()");

	public static void airShare () => Engine.Log ("AndroidSDK.airShare()");

	public static void SendEmail () => Engine.Log ("AndroidSDK.SendEmail()");

	public static void moreGame () => Engine.Log ("AndroidSDK.moreGame()");

	public static void openGameCenter () => Engine.Log ("AndroidSDK.openGameCenter()");

	public static void openRateView () => Engine.Log ("AndroidSDK.openRateView()");

	public static void reporScore (int score, int board) => Engine.Log ("AndroidSDK.reporScore(" + score + ", " + board + ")");

	public static void ScreenShot () => Engine.Log ("AndroidSDK.ScreenShot()");
}

// Stand-in of the bridge's answers to the game: the player has not rated the game.
public static class SdkToU3d
{
	public static bool GetIfRate () => false;
}
