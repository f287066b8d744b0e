/*
 * These tests play the end of a game: each resumes a hand-written save, taps one gap and then
 * checks the game state, the lines on the screen, the bridge calls written to the output and the
 * saved values. A full ring of seventeen ends in defeat once the centre ball goes in. A merge that
 * reaches 121 wins. Merges into new values unlock rewards, and a reward menu then shows them one
 * after another. The fixed seed makes the drawn centre values the same on every run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests : GamePlay
{
	/// <summary>
	/// These are seventeen ring values: 1 to 8 twice, then 1. The centre ball placed into them
	/// makes the eighteenth ball.
	/// </summary>
	static readonly string[] Full = Enumerable.Range (0, 17).Select (i => (i % 8 + 1).ToString ()).ToArray ();

	public EndTests ()
	{
		// xUnit builds a new instance for each test, so every test starts from this same seed.
		Random.Source = new System.Random (7);
	}

	[Fact]
	public void EighteenthBallEndsTheGameAndTheRingRetreatsKeepingTheLargest ()
	{
		// The saved score of 50 beats the best of 20, so the end should report it and show it as
		// the new best. The daily counter starts at 1.
		Start ("Game", SavedGame ("9", Full).Concat (new[] { "score=50", "bestScore=20", "playedNumerToday=1" }).ToArray ());
		Run ("wait 0.5", "tap " + Gap (0, 17), "wait 0.5");
		Assert.Equal (GameState.Defeat, MyClass.gameState);
		Assert.Contains ("BestScoreText (0, 2) text \"50\"", Screen);
		Assert.Contains ("AndroidSDK.reporScore(50, 0)\nAndroidSDK.ScreenShot()", output.ToString ().Replace ("\r", ""));
		// The ending adds one game to the daily counter, taking it from 1 to 2.
		Assert.Equal (2, MyClass.playedNumerToday);
		WaitFor ("SealBall(Clone)");
		Run ("wait 0.6");
		// Once the seal has run, no ring balls are left. Count matches by line start, so the
		// single "Ball(Clone)" is not confused with "SealBall(Clone)".
		Assert.Equal (0, GameController.Instance.currentBallNumer);
		Assert.Equal (1, Count ("Ball(Clone)"));
		Assert.Contains ("Ball(Clone) (0, 0) sprite ball009", Screen);
		Assert.Contains ("SealBall(Clone) (0, 0) sprite ball009", Screen);
		Assert.Equal (5, Count ("SealExplosion(Clone)"));
		Run ("quit");
		// Saved returns -1 for a key that was never written, so "0" proves that quitting stored
		// the auto-save as off.
		Assert.Equal ("0", Saved ("autoSaveEnable"));
		Assert.Equal ("50", Saved ("bestScore"));
	}

	[Fact]
	public void ALowerScoreIsNotReportedAndLeavesTheBest ()
	{
		// The best of 80 is above the score of 50, so no score is reported, though the screenshot
		// is still taken.
		Start ("Game", SavedGame ("9", Full).Concat (new[] { "score=50", "bestScore=80" }).ToArray ());
		Run ("wait 0.5", "tap " + Gap (0, 17), "wait 0.5");
		Assert.DoesNotContain ("reporScore", output.ToString ());
		Assert.Contains ("AndroidSDK.ScreenShot()", output.ToString ());
		Assert.Contains ("BestScoreText (0, 2) text \"80\"", Screen);
	}

	[Fact]
	public void MergeReaching121WinsTheGame ()
	{
		// Gap(1, 6) puts the plus at 90 degrees, between the two 120s.
		Start ("Game", SavedGame ("+", "2", "120", "120", "7", "121", "3"));
		Run ("wait 0.5", "tap " + Gap (1, 6), "wait 1");
		Assert.Equal (GameState.Win, MyClass.gameState);
		Assert.Contains ("AccountInterface", Screen);
		Assert.Contains ("AndroidSDK.reporScore(29766, 0)", output.ToString ());
		// A win sets all six reward flags.
		Assert.Equal (new[] { 1, 1, 1, 1, 1, 1 }, MyClass.rewardUnlockState);
		Run ("wait 3");
		Assert.Contains ("SealBall(Clone) (0, 0) sprite ball121", Screen);
	}

	[Fact]
	public void AccountScreenSharesAndStartsAFreshGame ()
	{
		// The screen must be in defeat before the account buttons are used.
		Start ("Game", SavedGame ("9", Full).Append ("score=50").ToArray ());
		Run ("wait 0.5", "tap " + Gap (0, 17), "wait 0.5", "click AccountShareButton");
		Assert.Contains ("sound AudioPlayer0: sound00\nAndroidSDK.airShare()", output.ToString ().Replace ("\r", ""));
		Run ("click NewGameButton", "wait 1");
		Assert.Equal (GameState.Playing, MyClass.gameState);
		Assert.Equal (6, GameController.Instance.currentBallNumer);
		Assert.Contains ("text \"0\"", Screen);

		// This second run checks that restarting after a defeat starts a fresh ring of six at
		// once, with no confirm dialog.
		Start ("Game", SavedGame ("9", Full));
		Run ("wait 0.5", "tap " + Gap (0, 17), "wait 0.5", "click RestartButton", "wait 1");
		Assert.DoesNotContain ("ReconfirmInterface", Screen);
		Assert.Equal (6, GameController.Instance.currentBallNumer);
	}

	[Fact]
	public void NewRewardsUnlockInTurnInTheRewardMenusAfterTheChain ()
	{
		// The plus goes between the two 12s. That unlocks rewards 0 and 1, which the menu then
		// shows one at a time.
		Start ("Game", SavedGame ("+", "2", "12", "12", "11", "13", "3"));
		Run ("wait 0.5", "tap " + Gap (1, 6), "wait 1");
		Assert.Equal (new[] { 1, 1, 0, 0, 0, 0 }, MyClass.rewardUnlockState);
		Assert.Contains ("RewardMenu1", Screen);
		// Reward slots sit on a circle of radius 2, 60 degrees apart, starting at the top. Slot 0
		// is at 90 degrees, giving (0, 2). Slot 1 is at 150 degrees, giving (2·cos150, 2·sin150) =
		// (-1.73, 1). Slot 2 would be at (-1.73, -1).
		Assert.Contains ("RewardValueImage0 (0, 2) image reward00", Screen);
		Assert.Contains ("RewardValueImage1 (-1.73, 1) image reward02", Screen);
		Run ("wait 1");
		Assert.Contains ("RewardValueImage0 (0, 2) image reward01", Screen);
		Assert.Contains ("UnlockMark0", Screen);
		Assert.Contains ("UnlockParticle(Clone) (0, 2)", Screen);
		WaitFor ("UnlockRotateParticle(Clone) (0, 2)");
		Run ("wait 0.5");
		// The rotating particle sits at 120 degrees, giving (-1, 1.73), which is halfway between
		// slot 0 and slot 1.
		Assert.Contains ("UnlockRotateParticle(Clone) (-1, 1.73) rot 30", Screen);
		Run ("wait 0.6");
		Assert.Contains ("UnlockParticle(Clone) (-1.73, 1)", Screen);
		Assert.Contains ("RewardValueImage1 (-1.73, 1) image reward02", Screen);
		Run ("wait 0.5");
		Assert.Contains ("RewardValueImage1 (-1.73, 1) image reward03", Screen);
		Assert.Contains ("UnlockMark1", Screen);
		// Reward 2 stays locked, so slot 2 never switches to its unlocked image.
		Assert.DoesNotContain ("RewardValueImage2 (-1.73, -1) image reward05", Screen);
		Run ("wait 4");
		Assert.DoesNotContain ("RewardMenu", Screen);
		// With rewards 0 and 1 unlocked, the score rate reads 1.2.
		Assert.Equal (1.2f, GameController.Instance.scoreRate, 4);

		Run ("click MenuButton", "wait 0.6");
		// On the menu's rewards page the same reward sits at (20, 2), and reward 2 still has no
		// unlock mark.
		Assert.Contains ("RewardValueImage1 (20, 2) image reward03", Screen);
		Assert.DoesNotContain ("UnlockMark2", Screen);
	}

	[Fact]
	public void OnlyRewardsNewToThisChainAreUnlockedInTheMenus ()
	{
		// Reward 0 is already saved as unlocked, so only rewards 1 and 2 are new. The index pair
		// (1, 3) covers those two and stops before reward 3.
		Start ("Game", SavedGame ("+", "2", "14", "14", "11", "13", "3").Append ("rewardUnlockState0=1").ToArray ());
		Run ("wait 0.5", "tap " + Gap (1, 6), "wait 1");
		GameController game = GameController.Instance;
		Assert.Equal ((1, 3), (game.unlockStartIndex, game.unlockEndIndex));
		Assert.Equal (new[] { 1, 1, 1, 0, 0, 0 }, MyClass.rewardUnlockState);
		Assert.Contains ("RewardValueImage0 (0, 2) image reward01", Screen);
		Assert.Contains ("RewardValueImage1 (-1.73, 1) image reward02", Screen);

		// A merge of the two 9s unlocks nothing, so no reward menu opens.
		Start ("Game", SavedGame ("+", "2", "9", "9", "11", "13", "3"));
		Run ("wait 0.5", "tap " + Gap (1, 6), "wait 1");
		Assert.Equal (new[] { 0, 0, 0, 0, 0, 0 }, MyClass.rewardUnlockState);
		Assert.DoesNotContain ("RewardMenu", Screen);
	}
}
