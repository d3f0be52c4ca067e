using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene named on the command line (menu by default) on the engine stand-in
/// and runs the given number of frames (600 by default) or until Application.Quit.
/// </summary>
public static class Program
{
	public static int Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : "menu";
		int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
		EngineLoop.SceneStarter = SceneStarters.Start;
		Application.LoadLevel(scene);
		EngineLoop.Run(frames);
		Console.WriteLine("Ran " + Time.frameCount + " frames of " + scene + ".");
		return 0;
	}
}
