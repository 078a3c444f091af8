// The start: loads scene Loader, or the scene named, then reads commands, one a line, from standard
// input until its end, "quit", or the application quits. PlayerPrefs live in example.prefs.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.UseFile("example.prefs");
		Host.Launch(args.Length > 0 ? args[0] : "Loader", true);
		Host.Wait(0.05f);
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				string said = Host.Command(line);
				if (said != null) Console.WriteLine(said);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("can't do \"" + line.Trim() + "\": " + (e is IndexOutOfRangeException ? "too few values" : e.Message));
			}
		}
		if (Application.hasQuit) Console.WriteLine("the application quit");
	}
}
