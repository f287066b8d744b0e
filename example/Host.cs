/*
 * Builds a fresh engine and scene, then turns each text command into simulated pointer input,
 * button messages, scrollbar drags or frame steps on Engine. Pointer commands end by stepping a
 * frame, so scripts read the press or release in Update before Input clears it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host's part: starts a scene and carries out the typed commands.
public static class Host
{
	public static void Start (string scene)
	{
		Engine.Reset ();
		Scenes.Register ();
		if (scene != "Load") {
			// Started past Load: the audio players it would have kept are laid out here.
			UnityEngine.Object.DontDestroyOnLoad (Scenes.AudioPlayers ());
		}
		// An unregistered scene name throws InvalidOperationException here.
		Engine.Load (scene);
	}

	/// <summary>Carries out one command; false when it quits.</summary>
	public static bool Execute (string line)
	{
		string[] words = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		switch (words [0]) {
		case "click":
			Click (words.Length > 1 ? words [1] : "");
			break;
		case "down":
			Input.Press (new Vector3 (Number (words, 1), Number (words, 2), 0));
			Engine.Frame ();
			break;
		case "up":
			Up ();
			break;
		case "tap":
			// Reissued as down with the same coordinates, so a tap is one pressed frame followed
			// by one released frame.
			Execute ("down " + string.Join (" ", words.Skip (1)));
			Up ();
			break;
		case "swipe":
			Swipe (Number (words, 1), Number (words, 2));
			break;
		case "wait":
			Engine.Wait (Number (words, 1));
			break;
		case "show":
			Engine.Log (Engine.Show ());
			break;
		case "quit":
			Engine.Quit ();
			return false;
		default:
			Engine.Log ("unknown command: " + line);
			break;
		}
		return true;
	}

	// A button's on-click calls its script's <Script>Click method.
	static void Click (string name)
	{
		// Scripts woken since the last frame get Start before the click reaches them.
		Engine.StartPending ();
		GameObject button = GameObject.Find (name);
		MonoBehaviour script = button?.GetComponent<MonoBehaviour> ();
		// Only the first MonoBehaviour is checked, and it needs a public method named after its
		// type plus Click, e.g. PlayButtonClick.
		if (script == null || script.GetType ().GetMethod (script.GetType ().Name + "Click") == null) {
			Engine.Log ("no active button " + name);
			return;
		}
		button.SendMessage (script.GetType ().Name + "Click");
	}

	static void Up ()
	{
		Input.Release ();
		Engine.StartPending ();
		if (Scenes.PanelTarget != null && GameObject.Find ("CirclePanel") != null) {
			Scenes.PanelTarget.SendMessage ("CirclePanelClickUp");
		}
		Engine.Frame ();
	}

	static void Swipe (float change, float seconds)
	{
		Scrollbar bar = GameObject.Find ("Scrollbar")?.GetComponent<Scrollbar> ();
		if (bar == null) {
			Engine.Log ("no scrollbar here");
			return;
		}
		Input.Press (Input.mousePosition);
		Engine.Frame ();
		// At 60 fps a 0.5 s swipe takes 30 frames, each adding change / 30; zero seconds still
		// runs one frame.
		int frames = Math.Max (1, (int)Math.Round (seconds / Time.deltaTime));
		for (int i = 0; i < frames; i++) {
			bar.value += change / frames;
			Engine.Frame ();
		}
		Up ();
	}

	static float Number (string[] words, int index)
	{
		// Missing or unparseable words give 0.
		return words.Length > index && float.TryParse (words [index], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
	}
}
