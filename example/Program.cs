using System;
using UnityEngine;

// Starts the game at Load, or at the scene named, and reads commands from standard input.
public static class Program
{
	public static int Main (string[] args)
	{
		try {
			Host.Start (args.Length > 0 ? args [0] : "Load");
			string line;
			while ((line = Console.ReadLine ()) != null) {
				if (!Host.Execute (line)) {
					return 0;
				}
			}
			Engine.Quit ();
			return 0;
		} catch (InvalidOperationException e) {
			Console.Error.WriteLine (e.Message);
			return 1;
		}
	}
}
