using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Runs the example's scenes as a player would, with a save file and output of its own.
public abstract class Play : IDisposable
{
	protected readonly StringWriter output = new StringWriter ();
	protected readonly string prefs = Path.GetTempFileName ();

	protected Play ()
	{
		Environment.SetEnvironmentVariable ("PLAYERPREFS", prefs);
		Engine.Output = output;
		MyClass.currentTutorialStep = 0;
		MyClass.soundEnable = true;
	}

	protected void Start (string scene, params string[] saved)
	{
		File.WriteAllLines (prefs, saved);
		Host.Start (scene);
	}

	protected void Run (params string[] commands)
	{
		foreach (string command in commands) {
			Host.Execute (command);
		}
	}

	protected static string Screen => Engine.Show ();

	// Lets the game run until the screen shows the text, for at most ten seconds.
	protected static void WaitFor (string text)
	{
		for (int i = 0; i < 600 && !Screen.Contains (text); i++) {
			Engine.Frame ();
		}
		Assert.Contains (text, Screen);
	}

	protected string Saved (string key) => PlayerPrefs.GetInt (key, -1).ToString ();

	public void Dispose ()
	{
		Engine.Output = Console.Out;
		File.Delete (prefs);
	}
}
