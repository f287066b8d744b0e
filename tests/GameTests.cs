/*
 * These are the game scene's tests. GamePlay writes saves in the game's own format and reads the
 * ring back in the same format, so a test can name a ring as a list such as "1 2 7" and compare it
 * after play. Gap turns a ball index into the tap point between two balls. The tests cover
 * placing, merging, the minus, T and energy pieces, warnings, saving and resuming, restarting, the
 * random draws and the indicator arc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Saved games written by hand and reads of the ring, for the game scene's tests.
public abstract class GamePlay : Play
{
	// A saved game as AutoSave writes it: ring values ("+", "-", "T", "E" for pieces), then the centre.
	protected static string[] SavedGame (string centre, params string[] ring)
	{
		// The ball count comes first, followed by the type and then either the value or the piece
		// index for every slot.
		List<string> lines = new List<string> { "autoSaveEnable=1", "currentBallNumer=" + ring.Length };
		for (int i = 0; i < ring.Length; i++) {
			// Piece writes a number as type 0 plus its value. It writes a piece as type 1 plus its
			// index in "+-TE": + is 0, - is 1, T is 2 and E is 3.
			lines.AddRange (Piece (ring [i], "BallTypeState" + i, "FigureValue" + i, "PropertyIndex" + i));
		}
		lines.AddRange (Piece (centre, "CentralBallTypeState", "CentralBallFigureValue", "CentralBallPropertyIndex"));
		return lines.ToArray ();
	}

	static IEnumerable<string> Piece (string piece, string type, string value, string property)
	{
		// Values such as "12" or "120" do not occur inside "+-TE", so they give -1 and are saved
		// as numbers.
		int index = "+-TE".IndexOf (piece);
		return index < 0 ? new[] { type + "=0", value + "=" + piece } : new[] { type + "=1", property + "=" + index };
	}

	protected static string Ring ()
	{
		GameController game = GameController.Instance;
		// Each ball is read back with the same letter table that Piece uses. That lets a ring
		// string given to SavedGame be compared directly with this output.
		return string.Join (" ", Enumerable.Range (0, game.currentBallNumer).Select (i => game.ballArray [i])
			.Select (b => b.BallTypeState == 0 ? b.FigureValue.ToString () : "+-TE" [b.PropertyIndex].ToString ()));
	}

	/// <summary>
	/// A line matches only if it starts with the name, so "Ball(Clone)" does not count
	/// "SealBall(Clone)" lines.
	/// </summary>
	protected static int Count (string name) => Screen.Split ('\n').Count (line => line.StartsWith (name));

	// The point of the gap after ball i on a resumed ring of n balls.
	protected static string Gap (int i, int n)
	{
		// The helper takes ball i to sit at i·360/n degrees, on a circle of radius 2.9. For
		// example, Gap(1, 6) is 1.5·60 = 90 degrees, close to "0 2.9", and Gap(3, 4) is 315
		// degrees, between the last ball and the first.
		float angle = (i + 0.5f) * 2f * Mathf.PI / n;
		// Invariant formatting keeps a decimal point in the tap command, whatever the culture.
		return FormattableString.Invariant ($"{2.9f * Mathf.Cos (angle)} {2.9f * Mathf.Sin (angle)}");
	}

}

public class GameTests : GamePlay
{
	[Fact]
	public void NewGameFliesSixBallsOfOneToThreeAndExplodesTheThrees ()
	{
		Start ("Game");
		Run ("wait 0.5");
		string[] ring = Ring ().Split (' ');
		Assert.Equal (6, ring.Length);
		// Subset and Superset together mean the values are exactly 1, 2 and 3, each at least once.
		Assert.Subset (new HashSet<string> { "1", "2", "3" }, ring.ToHashSet ());
		Assert.Superset (new HashSet<string> { "1", "2", "3" }, ring.ToHashSet ());
		Assert.Equal (ring.Count (v => v == "3"), Count ("Explosion(Clone)"));
		// Six ring balls plus the centre ball make seven.
		Assert.Equal (7, Count ("Ball(Clone)"));
		Assert.Contains ("ScoreText (0, 5) text \"0\"", Screen);
		Assert.True (GameController.Instance.circleClickEnable);
	}

	[Fact]
	public void PlacingFillsTheNearestGapRespacesAndBringsANewCentre ()
	{
		Start ("Game", SavedGame ("7", "1", "2", "3", "4", "5", "6"));
		// A press inside the ring shows the pointer. Moving out to (6, 0) hides it, and releasing
		// there places nothing.
		Run ("wait 0.5", "down 0 2");
		Assert.Contains ("IndicatePointer (0, 0) rot 180", Screen);
		Run ("down 6 0");
		Assert.DoesNotContain ("IndicatePointer", Screen);
		Run ("up", "wait 0.5");
		Assert.Equal ("1 2 3 4 5 6", Ring ());
		Run ("tap " + Gap (1, 6), "wait 0.5");
		Assert.Equal ("1 2 7 3 4 5 6", Ring ());
		GameController game = GameController.Instance;
		for (int i = 0; i < 7; i++) {
			// The new 7 lands at index 2, at the tapped 90 degrees, and the ring is respaced in
			// steps of 360/7. For example, ball 0 is at (450 − 102.86) % 360 = 347.14 degrees.
			// Each angle may be off by up to 2 degrees.
			Assert.Equal ((450f + (i - 2) * 360f / 7f) % 360f, game.ballArray [i].BallAngleOffset, 2f);
		}
		Assert.Equal (new[] { 1, 1, 1 }, game.stepFromLastProperty.Skip (1));
		Assert.InRange (game.stepFromLastProperty [0], 0, 1);
		// The centre is a new ball, not the one that was just placed.
		Assert.NotSame (game.ballArray [2], game.latestBallComponent);
		Assert.Contains ("Ball(Clone) (0, 0)", Screen);
		Assert.True (game.circleClickEnable);
	}

	[Fact]
	public void PlusMergesLayerByLayerScoresAndShowsTheLongestRun ()
	{
		Start ("Game", SavedGame ("+", "1", "2", "3", "3", "2", "4"));
		Run ("wait 0.5");
		// Before the tap, the arc fills 0.5, which matches three of six gaps spanning the 2 3 3 2
		// run.
		Assert.Contains ("IndicateCircleImage (0, 0) rot 60 image - #FF3333FF fill 0.5", Screen);
		// Clearing the output here means only the merge's sounds are compared below.
		output.GetStringBuilder ().Clear ();
		Run ("tap " + Gap (2, 6), "wait 2");
		// The plus goes at 150 degrees, between the two 3s, which have 2s outside them. The ring
		// ends as 1 5 4.
		Assert.Equal ("1 5 4", Ring ());
		Assert.Contains ("ScoreText (0, 5) text \"45\"", Screen);
		Assert.Equal ("sound AudioPlayer2: sound01|sound AudioPlayer2: sound02|sound AudioPlayer1: sound13",
			string.Join ("|", output.ToString ().Split ('\n').Select (l => l.Trim ()).Where (l => l.StartsWith ("sound"))));
		Assert.Contains ("IndicateCircleImage (0, 0) image - ", Screen);
		Assert.Contains (" fill 0\n", Screen.Replace ("\r", "") + "\n");
	}

	[Fact]
	public void MinusTransformationAndEnergyActOnTheRing ()
	{
		Start ("Game", SavedGame ("-", "1", "2", "3", "4", "5", "6"));
		// A tap at (5, 5) is off the ring and changes nothing.
		Run ("wait 0.5", "tap 5 5", "wait 0.5");
		Assert.Equal ("1 2 3 4 5 6", Ring ());
		// The point (1.45, 2.51) is 2.9·(cos60, sin60), which is ball 1. The minus takes that 2
		// out and makes it the centre.
		Run ("tap 1.45 2.51", "wait 0.5");
		Assert.Equal ("1 3 4 5 6", Ring ());
		Assert.Equal (2, GameController.Instance.latestBallComponent.FigureValue);
		// A tap at 270 degrees places the taken 2 back into a ring of six.
		Run ("tap 0 -2.9", "wait 0.5");
		Assert.Equal (6, GameController.Instance.currentBallNumer);
		Assert.Contains ("2", Ring ().Split (' '));

		Start ("Game", SavedGame ("T", "1", "2", "3", "4", "5", "6"));
		// The point (-2.9, 0) is 180 degrees, which is ball 3. T copies its 4 into the centre and
		// leaves the ring as it was.
		Run ("wait 0.5", "tap -2.9 0", "wait 0.5");
		Assert.Equal (4, GameController.Instance.latestBallComponent.FigureValue);
		Assert.Equal ("1 2 3 4 5 6", Ring ());

		Start ("Game", SavedGame ("E", "1", "2", "3", "4", "5", "6", "1", "2", "3", "4", "5", "6"));
		// The energy piece goes after ball 0 of a twelve-ball ring. Two seconds later only 7 1 2
		// remain and the score reads 119.
		Run ("wait 0.5", "tap " + Gap (0, 12), "wait 2");
		Assert.Equal ("7 1 2", Ring ());
		Assert.Contains ("text \"119\"", Screen);
	}

	[Fact]
	public void HeartbeatPlaysFromFifteenToSeventeenBallsAndStepWarningAtSeventeen ()
	{
		string[] ring = Enumerable.Range (0, 15).Select (i => (i % 9 + 1).ToString ()).ToArray ();
		// The first value is dropped, so the game starts with fourteen balls and no heartbeat yet.
		Start ("Game", SavedGame ("11", ring.Skip (1).ToArray ()));
		Run ("wait 0.5");
		Assert.DoesNotContain ("WarningImage: sound11", output.ToString ());
		// The placement makes fifteen balls and starts the heartbeat. Two more placements make
		// seventeen, which brings the step warning.
		Run ("tap " + Gap (0, 14), "wait 0.5");
		Assert.Contains ("sound WarningImage: sound11 (playing)", output.ToString ());
		Assert.DoesNotContain ("StepWarningImage", Screen);
		Run ("tap " + Gap (0, 15), "wait 0.5", "tap " + Gap (0, 16), "wait 0.5");
		Assert.Contains ("StepWarningImage", Screen);
		Assert.DoesNotContain ("stopped", output.ToString ());

		Start ("Game", SavedGame ("-", ring));
		Run ("wait 0.5");
		Assert.Contains ("(playing)", output.ToString ());
		// With fifteen balls the minus takes ball 0 at 0 degrees. Fourteen balls are left and the
		// heartbeat stops.
		Run ("tap 2.9 0", "wait 0.5");
		Assert.Contains ("sound WarningImage: stopped", output.ToString ());
	}

	[Fact]
	public void SettledMovesAreSavedAndResumedAndANewDayResetsTheDailyCounters ()
	{
		// The last-play date is yesterday, so loading resets the daily counters before any move.
		DateTime yesterday = DateTime.Today.AddDays (-1);
		Start ("Game", SavedGame ("5", "1", "2", "3", "4").Concat (new[] { "score=30", "bestScore=70", "playedNumerToday=3", "popRateEnableToday=0",
			"lastPlayYear=" + yesterday.Year, "lastPlayMonth=" + yesterday.Month, "lastPlayDay=" + yesterday.Day }).ToArray ());
		Assert.Equal (0, MyClass.playedNumerToday);
		Assert.Equal (1, MyClass.popRateEnableToday);
		// Gap(3, 4) is between the last ball and the first, and the placed 5 is saved at index 0.
		Run ("wait 0.5", "tap " + Gap (3, 4), "wait 0.5");
		int centre = GameController.Instance.latestBallComponent.FigureValue;
		Assert.Equal ("5", Saved ("FigureValue0"));
		Assert.Equal (centre.ToString (), Saved ("CentralBallFigureValue"));
		// Ten seconds later the daily values are saved as well.
		Run ("wait 10");
		Assert.Equal ("0", Saved ("playedNumerToday"));
		Assert.Equal (DateTime.Today.Day.ToString (), Saved ("lastPlayDay"));

		// Host.Start is used without Start, so the save file is not rewritten and the game resumes
		// from what it stored itself.
		Host.Start ("Game");
		Run ("wait 0.5");
		Assert.Equal ("5 1 2 3 4", Ring ());
		Assert.Equal (centre, GameController.Instance.latestBallComponent.FigureValue);
		Assert.Contains ("text \"30\"", Screen);
		Assert.Equal (70, MyClass.bestScore);
	}

	[Fact]
	public void RestartAsksFirstYesStartsAFreshGameNoClosesAndMenuLeaves ()
	{
		Start ("Game", SavedGame ("5", "1", "2", "3", "4").Append ("score=30").ToArray ());
		Run ("wait 0.5", "click RestartButton");
		Assert.Contains ("ReconfirmInterface", Screen);
		Run ("click ReconfirmNoButton");
		Assert.DoesNotContain ("ReconfirmInterface", Screen);
		Run ("click RestartButton", "click ReconfirmYesButton", "wait 1");
		Assert.Equal (6, GameController.Instance.currentBallNumer);
		Assert.Contains ("text \"0\"", Screen);
		string ring = Ring ();
		// Leaving to the menu and pressing Play resumes the restarted ring unchanged.
		Run ("click MenuButton", "wait 0.6");
		Assert.Equal ("Menu", Engine.SceneName);
		Run ("click PlayButton", "wait 1");
		Assert.Equal (ring, Ring ());
	}

	/// <summary>
	/// Four hundred draws make it very likely that every reachable value appears in the set.
	/// </summary>
	static HashSet<int> Draws (Func<int> draw) => Enumerable.Range (0, 400).Select (_ => draw ()).ToHashSet ();

	[Fact]
	public void CentreValueOddsOpenUpWithTheRingMaximum ()
	{
		// The largest ring value sets the top centre draw. For example, a largest value of 9 lets
		// the centre be 1 to 5.
		foreach ((string max, int top) in new[] { ("3", 2), ("4", 3), ("5", 4), ("9", 5) }) {
			Start ("Game", SavedGame ("1", "1", max));
			Run ("wait 0.1");
			// The 0.1 s wait lets the scene start before GameController.Instance is used.
			Assert.Equal (Enumerable.Range (1, top).ToHashSet (), Draws (GameController.Instance.CalculateCentralBallValue));
		}
	}

	[Fact]
	public void PlusStepsAreDrawnFromOneToSixOrToFiveWithReward4 ()
	{
		Start ("Game");
		Run ("wait 0.1");
		// The argument changes the top step: 0 gives steps 1 to 6 and 1 gives steps 1 to 5.
		// Unlocking reward 4 lowers upperRandomStep[0] from 6 to 5.
		Assert.Equal (Enumerable.Range (1, 6).ToHashSet (), Draws (() => GameController.Instance.CalculateNextStepForPlus (0)));
		Assert.Equal (Enumerable.Range (1, 5).ToHashSet (), Draws (() => GameController.Instance.CalculateNextStepForPlus (1)));
		Assert.Equal (6, GameController.Instance.upperRandomStep [0]);
		Start ("Game", "rewardUnlockState4=1");
		Run ("wait 0.1");
		Assert.Equal (5, GameController.Instance.upperRandomStep [0]);
		Assert.InRange (GameController.Instance.stepToNextProperty [0], 1, 5);
	}

	[Fact]
	public void EnergyLayersFollowTheRingSizeAndItsBaseIsTheNearestNumber ()
	{
		// E is at index 2 with a + before it and a 2 after it, so the 2 is its nearest number. The
		// six-ball ring gives two layers.
		Start ("Game", SavedGame ("1", "5", "+", "E", "2", "7", "1"));
		Run ("wait 0.1");
		GameController game = GameController.Instance;
		game.CalculateTotalLayerByContinous ();
		Assert.Equal (2, game.totalCombineLayerByContinous);
		Assert.Equal (2, game.baseBallValueByContinous);
		Assert.Same (game.ballArray [2], game.latestContinousPropertyBallComponent);

		// With twelve balls the layer count rises to five. Here the base is 4.
		Start ("Game", SavedGame ("1", "4", "+", "E", "+", "3", "1", "6", "1", "1", "1", "1", "1"));
		Run ("wait 0.1");
		game = GameController.Instance;
		game.CalculateTotalLayerByContinous ();
		Assert.Equal (5, game.totalCombineLayerByContinous);
		Assert.Equal (4, game.baseBallValueByContinous);
	}

	[Fact]
	public void ArcCoversTheLongestSymmetricRun ()
	{
		Start ("Game", SavedGame ("1", "2", "2", "2", "2"));
		Run ("wait 0.5");
		// A ring of four equal balls fills the whole arc.
		Assert.Equal (1f, GameController.Instance.indicateCircleImage.fillAmount);
		Start ("Game", SavedGame ("1", "1", "2", "2", "1", "5"));
		Run ("wait 0.5");
		// In 1 2 2 1 5 the run 1 2 2 1 spans three of five gaps, which gives 0.6. The arc's turn
		// is checked near 359 degrees, with a wrap past 360 allowed.
		Assert.Equal (0.6f, GameController.Instance.indicateCircleImage.fillAmount, 4);
		Assert.InRange ((GameController.Instance.indicateCircleImage.transform.eulerAngles.z + 1f) % 360f, 0.99f, 1.01f);
		Start ("Game", SavedGame ("1", "3", "+", "3", "4"));
		Run ("wait 0.5");
		// The plus breaks the run of 3s, so the arc stays empty.
		Assert.Equal (0f, GameController.Instance.indicateCircleImage.fillAmount);
	}

	[Fact]
	public void UnlockedRewardsRaiseTheScoreRate ()
	{
		// This is the same ring and tap as the plus merge test, which scored 45. With rewards 1
		// and 5 unlocked the score doubles to 90.
		Start ("Game", SavedGame ("+", "1", "2", "3", "3", "2", "4").Concat (new[] { "rewardUnlockState1=1", "rewardUnlockState5=1" }).ToArray ());
		Run ("wait 0.5", "tap " + Gap (2, 6), "wait 2");
		Assert.Contains ("ScoreText (0, 5) text \"90\"", Screen);
	}
}
