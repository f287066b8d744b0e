/*
 * These tests check both ring containers and the shuffle. Reads and writes wrap their index by the
 * ring's count, and negative indexes count back from the end. Insert puts the new ball before the
 * one at the wrapped index. Reading or writing an empty ring must throw rather than loop.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class RingTests
{
	[Fact]
	public void BallArrayWrapsReadsWritesAndInsertsAroundTheRing ()
	{
		Ball[] balls = Enumerable.Range (0, 7).Select (i => new Ball { FigureValue = i }).ToArray ();
		BallArray ring = new BallArray ();
		// Inserting at 0 into an empty ring gives [0]. The two Adds then give [0, 1, 2].
		ring.Insert (0, balls [0]);
		ring.Add (balls [1]);
		ring.Add (balls [2]);
		Assert.Same (balls [2], ring [-1]);
		Assert.Same (balls [0], ring [3]);
		// With three balls, -5 wraps to 1.
		Assert.Same (balls [1], ring [-5]);

		ring [-1] = balls [3];
		// Index 4 wraps to 1, which leaves [0, 4, 3].
		ring [4] = balls [4];
		Assert.Same (balls [3], ring [2]);
		Assert.Same (balls [4], ring [1]);

		// Index 3 wraps to 0, giving [5, 0, 4, 3]. Then -1 with four balls is 3, so b6 goes before
		// b3.
		ring.Insert (3, balls [5]);
		ring.Insert (-1, balls [6]);
		Assert.Equal (new[] { 5, 0, 4, 6, 3 }, Enumerable.Range (0, 5).Select (i => ring [i].FigureValue));

		ring.Remove (balls [5]);
		ring.Remove (balls [3]);
		Assert.Same (balls [0], ring [3]);
		Assert.Same (balls [6], ring [-1]);
	}

	[Fact]
	public void TutorialBallArrayWrapsReadsWritesAndInsertsAroundTheRing ()
	{
		TutorialBall[] balls = Enumerable.Range (0, 7).Select (i => new TutorialBall { FigureValue = i }).ToArray ();
		TutorialBallArray ring = new TutorialBallArray ();
		// Inserting at -2 into an empty ring still gives [0].
		ring.Insert (-2, balls [0]);
		ring.Add (balls [1]);
		ring.Add (balls [2]);
		Assert.Same (balls [2], ring [-1]);
		Assert.Same (balls [0], ring [6]);

		ring [-3] = balls [3];
		Assert.Same (balls [3], ring [0]);

		// This ring goes from [3, 1, 2] to [5, 3, 1, 2], then -1 puts b6 before the 2.
		ring.Insert (3, balls [5]);
		ring.Insert (-1, balls [6]);
		Assert.Equal (new[] { 5, 3, 1, 6, 2 }, Enumerable.Range (0, 5).Select (i => ring [i].FigureValue));

		ring.Remove (balls [2]);
		ring.Remove (balls [5]);
		Assert.Same (balls [6], ring [-1]);
		Assert.Same (balls [3], ring [-3]);
	}

	[Fact]
	public void EmptyRingsFailToReadOrWriteInsteadOfHanging ()
	{
		Action[] accesses = {
			() => _ = new BallArray () [-1],
			() => new BallArray () [1] = new Ball (),
			() => _ = new TutorialBallArray () [1],
			() => new TutorialBallArray () [-1] = new TutorialBall (),
		};
		foreach (Action access in accesses) {
			// Each access runs on a task with a five-second limit, so a wrap loop that never ends
			// fails the test instead of hanging it.
			Task failed = Task.Run (() => Assert.Throws<ArgumentOutOfRangeException> (access));
			Assert.True (failed.Wait (TimeSpan.FromSeconds (5)));
		}
	}

	[Fact]
	public void RandomArrayIsAPermutation ()
	{
		for (int seed = 0; seed < 20; seed++) {
			UnityEngine.Random.Source = new System.Random (seed);
			// Sorting the result must give 0 to 6 exactly once each, for twenty different seeds.
			Assert.Equal (Enumerable.Range (0, 7), MyClass.CreatRandomArray (7).OrderBy (v => v));
		}
		Assert.Empty (MyClass.CreatRandomArray (0));
	}
}
