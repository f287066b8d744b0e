/*
 * Drives the tutorial and menu scenes through scripted commands and checks the screen text, the
 * saved values and the ring read back from the tutorial controller.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
	static string Ring ()
	{
		TutorialController tutorial = TutorialController.Instance;
		// Lists the first currentBallNumer balls: a ball whose BallTypeState is 0 shows its
		// FigureValue, and any other ball shows the character of "+-TE" at its PropertyIndex.
		return string.Join (" ", Enumerable.Range (0, tutorial.currentBallNumer).Select (i => tutorial.tutorialBallArray [i])
			.Select (b => b.BallTypeState == 0 ? b.FigureValue.ToString () : "+-TE" [b.PropertyIndex].ToString ()));
	}

	[Fact]
	public void TutorialRunsThroughItsSixStepsIntoTheGame ()
	{
		Start ("Load");
		Run ("wait 0.1", "click PlayButton", "wait 1");
		// Ring expected after each of the six steps, in step order.
		string[] after = { "1 2 1 3 2 1", "3 5 2 1", "1 2 6", "1 2 8", "3 1 4 2 4", "3 1 1 5 7 1 5 2" };
		for (int step = 0; step < 6; step++) {
			Assert.Contains ("text \"TUTORIAL " + (step + 1) + "/6\"", Screen);
			Assert.Contains ("TutorialSprite(Clone)", Screen);
			Assert.DoesNotContain ("EnterButton", Screen);
			Run ("tap 0 0", "wait 3");
			// The fifth step needs a second tap before EnterButton appears.
			if (step == 4) {
				Assert.DoesNotContain ("EnterButton", Screen);
				Run ("tap 0 0", "wait 3");
			}
			Assert.Equal (after [step], Ring ());
			Assert.Contains ("EnterButton", Screen);
			Assert.DoesNotContain ("TutorialSprite(Clone)", Screen);
			// Clearing the output first lets StartsWith check only what the EnterButton click
			// produced.
			output.GetStringBuilder ().Clear ();
			Run ("click EnterButton", "wait 1");
			Assert.StartsWith ("sound AudioPlayer0: sound09", output.ToString ());
		}
		Assert.Equal ("Game", Engine.SceneName);
		Assert.Equal ("0", Saved ("firstPlay"));
	}

	[Fact]
	public void StepOpensWithItsRingLargestExplodingArcAndPointer ()
	{
		Start ("Tutorail");
		Run ("wait 0.5");
		Assert.Equal ("1 2 1 2 1", Ring ());
		Assert.Contains ("Explosion(Clone) (0.9, 2.76)", Screen);
		Assert.Contains ("Explosion(Clone) (-2.35, -1.7)", Screen);
		// Splitting on the name yields one more piece than there are matches, so this asserts
		// exactly two explosions.
		Assert.Equal (2, Screen.Split ("Explosion(Clone)").Length - 1);
		Assert.Contains ("IndicateCircleImage (0, 0) rot 216 image - #FF00DFFF fill 0.6", Screen);
		Assert.DoesNotContain ("TutorialIndicatePointer", Screen);
		Run ("down 1 1");
		Assert.Contains ("TutorialIndicatePointer (0, 0) rot 270", Screen);
		// Dragging to 6 0 hides the pointer, and releasing there leaves the ring as it was.
		Run ("down 6 0");
		Assert.DoesNotContain ("TutorialIndicatePointer", Screen);
		Run ("up", "wait 0.5");
		Assert.Equal ("1 2 1 2 1", Ring ());
	}

	[Fact]
	public void MenuButtonLeavesTheTutorialWhichStartsOverAndAPlacementEndsFirstPlay ()
	{
		// Even when the step is set to 2 first, reopening from the menu shows 1/6.
		MyClass.currentTutorialStep = 2;
		Start ("Tutorail");
		Run ("wait 0.5", "tap 0 0", "wait 2", "click MenuButton", "wait 0.6");
		Assert.Equal ("Menu", Engine.SceneName);
		Assert.Equal ("0", Saved ("firstPlay"));
		Run ("click TutorialButton", "wait 0.6");
		Assert.Contains ("text \"TUTORIAL 1/6\"", Screen);
		Run ("click MenuButton", "wait 0.6", "click PlayButton", "wait 0.6");
		Assert.Equal ("Game", Engine.SceneName);
	}
}
