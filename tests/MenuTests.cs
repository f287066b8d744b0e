/*
 * These tests cover the menu. They start from the Load scene or the Menu scene, act as a player
 * would, and check the scene name, the saved values, the screen lines and the output. Load moves
 * on to Menu with the saves read and its music playing. Swipes snap a scrollbar between pages. The
 * sound slider's choice is saved when the game quits. The reward page, the link buttons, Play and
 * the tutorial button are each checked, along with the Test scene's moving object.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void StartWakesTheMenuWithTheSavesAndItsSound ()
	{
		// Load reads the saved first-play flag and the reward flags, then moves on to Menu.
		Start ("Load", "firstPlay=0", "rewardUnlockState2=1");
		Run ("wait 0.1");
		Assert.Equal ("Menu", Engine.SceneName);
		Assert.Equal (0, MyClass.firstPlay);
		Assert.Equal (new[] { 0, 0, 1, 0, 0, 0 }, MyClass.rewardUnlockState);
		Assert.Contains ("sound AudioPlayer0: sound14", output.ToString ());
	}

	[Fact]
	public void SwipesSnapToPagesAndBackFromTheEnds ()
	{
		Start ("Menu");
		Run ("swipe 0.3 0.5", "wait 1");
		// The scrollbar value is the page divided by four. So 0.75 goes with highlight 3, 0.5 with
		// highlight 2, and 0.25 with page 1.
		Assert.Contains ("Scrollbar (0, -5) value 0.75", Screen);
		Assert.Contains ("HighlightTagImage3", Screen);
		Assert.DoesNotContain ("HighlightTagImage1", Screen);
		// Swiping further past the last page snaps back to 0.75. The small backward swipe of -0.02
		// also leaves the page as it was.
		Run ("swipe 0.1 0.3", "wait 1");
		Assert.Contains ("value 0.75", Screen);
		Run ("swipe -0.02 0.5", "wait 1");
		Assert.Contains ("value 0.75", Screen);
		Run ("swipe -0.04 1", "wait 1");
		Assert.Contains ("value 0.5", Screen);
		Assert.Contains ("HighlightTagImage2", Screen);
		Run ("swipe -0.35 0.3", "wait 1");
		Assert.Contains ("value 0.25", Screen);
		Assert.Equal (1, UIController.Instance.currentMenuPage);
	}

	[Fact]
	public void SoundSliderTurnsSoundOffAndTheChoiceIsSavedAtClose ()
	{
		Start ("Load");
		Run ("wait 0.1", "click SoundSlierImage");
		Assert.Contains ("SoundEnable=False", Screen);
		// The choice is saved only when the game quits.
		Run ("quit");
		Assert.Equal ("0", Saved ("soundEnable"));
		output.GetStringBuilder ().Clear ();
		// The second start reads the saved choice, so the menu music does not play.
		Host.Start ("Load");
		Run ("wait 0.1");
		Assert.DoesNotContain ("sound14", output.ToString ());
		Run ("click SoundSlierImage");
		Assert.Contains ("SoundEnable=True", Screen);
	}

	[Fact]
	public void RewardsPageShowsLockedAndUnlockedRewards ()
	{
		Start ("Menu", "rewardUnlockState0=1", "rewardUnlockState4=1");
		Run ("wait 0.1");
		// Unlocked rewards show their unlock mark. Reward 1 is still locked, so it has none.
		Assert.Contains ("RewardValueImage0 (18, 2) image reward01", Screen);
		Assert.Contains ("UnlockMark0", Screen);
		Assert.Contains ("RewardValueImage1 (20, 2) image reward02", Screen);
		Assert.DoesNotContain ("UnlockMark1", Screen);
		Assert.Contains ("image reward09", Screen);
		Assert.Contains ("UnlockMark4", Screen);
	}

	[Fact]
	public void LinksReachTheAndroidBridgeAfterTheClickSound ()
	{
		Start ("Menu");
		Run ("wait 0.1");
		output.GetStringBuilder ().Clear ();
		// Each button plays the click sound first and then makes its bridge call.
		Run ("click RankButton", "click RateButton", "click ShareButton", "click MoreGameButton", "click ContactUsButton");
		string click = "sound AudioPlayer0: sound00\n";
		Assert.Equal (click + "AndroidSDK.openGameCenter()\n" + click + "AndroidSDK.openRateView()\n" + click + "AndroidSDK.airShare()\n"
			+ click + "AndroidSDK.moreGame()\n" + click + "AndroidSDK.SendEmail()\n", output.ToString ().Replace ("\r", ""));
	}

	[Fact]
	public void PlayOpensTheTutorialOnAFirstPlayElseTheGame ()
	{
		Start ("Load");
		// The scene is still Menu at 0.4 s and only switches to Tutorail by 0.6 s. With no
		// firstPlay saved, Play leads to the tutorial.
		Run ("wait 0.1", "click PlayButton", "wait 0.4");
		Assert.Equal ("Menu", Engine.SceneName);
		Run ("wait 0.2");
		Assert.Equal ("Tutorail", Engine.SceneName);

		Start ("Load", "firstPlay=0");
		Run ("wait 0.1", "click PlayButton", "wait 0.6");
		Assert.Equal ("Game", Engine.SceneName);

		// A step already set to 3 is ignored: the tutorial button opens step 1 of 6.
		MyClass.currentTutorialStep = 3;
		Start ("Load", "firstPlay=0");
		Run ("wait 0.1", "click TutorialButton", "wait 0.6");
		Assert.Contains ("text \"TUTORIAL 1/6\"", Screen);
	}

	[Fact]
	public void TestObjectMovesUpAndEndsAtEleven ()
	{
		Start ("Test");
		Run ("wait 0.1");
		float y = GameObject.Find ("TestGameObject").transform.position.y;
		// At 0.1 s the object is partway up. By 0.3 s it has stopped at y 11.
		Assert.InRange (y, 1f, 9.9f);
		Run ("wait 0.2");
		Assert.Contains ("TestGameObject (0, 11)", Screen);
	}
}
