using System;
using UnityEngine;

/// <summary>
/// Plays the host's part: starts in the Logo scene, runs frames and reads commands from standard
/// input, one a line; at the end of input it unloads the scene.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register ();
		EngineHost.LoadScene ("Logo");
		string line;
		while ((line = Console.ReadLine ()) != null)
			Commands.Run (line);
		EngineHost.UnloadScene ();
	}
}
