using System;
using System.IO;
using UnityEngine;

// Each test boots a program of the example in a fresh folder and plays it with typed lines, as a user does;
// what the scripts print (Debug.Log, ExternalCall) is kept in Log.
public abstract class Play : IDisposable
{
	protected readonly string Dir = Path.Combine(Path.GetTempPath(), "stand-tests", Guid.NewGuid().ToString("N"));
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter log = new StringWriter();

	protected string Log => log.ToString();

	// A fresh program run also starts the engine and the scripts' static state anew, on a player of that language.
	protected void Boot(string program, SystemLanguage language = SystemLanguage.English)
	{
		Engine.Reset();
		Application.systemLanguage = language;
		ImageFileFinder.isWindowOpened = false;
		manipulate.selectionList.Clear();
		Cameraorbit.mouseWheel = true;
		Console.SetOut(log);
		Host.Boot(program, Dir);
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
			Host.Exec(line);
	}

	protected static GameObject Find(string name) => GameObject.Find(name);

	public void Dispose()
	{
		Console.SetOut(stdout);
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
