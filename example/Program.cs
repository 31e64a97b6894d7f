// The host's console program (the example: builds the scenes in code on the engine stand-in):
// `example [designer|textures|svg|sandbox] [data folder]`, then one typed command a line on standard
// input (see Host.Exec) until the input ends or the player stops.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		try { Host.Boot(args.Length > 0 ? args[0] : "designer", args.Length > 1 ? args[1] : "."); }
		catch (ArgumentException e) { Console.WriteLine(e.Message); return 1; }
		string line;
		while (Engine.Running && (line = Console.ReadLine()) != null) {
			if (Console.IsInputRedirected && line.Trim() != "") Console.WriteLine("> " + line.Trim());
			try { Host.Exec(line); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
		}
		return 0;
	}
}
