using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// Boots the game through the example's host on a fresh save folder and keeps what it prints.
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "pets-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(log);
		Host.Boot(data);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(data, true);
	}

	protected static string Scene { get { return Application.loadedLevelName; } }

	protected static void Click(string name, int n = 1)
	{
		Assert.Equal("clicked " + name, Host.Click(name, n));
	}

	protected static bool HasButton(string name)
	{
		return GUI.drawn.Exists(r => r.kind == "Button" && r.texture == name);
	}

	protected static bool Shows(string text)
	{
		return GUI.drawn.Exists(r => r.text == text);
	}

	/// Steps counted by Counting.
	protected int steps;

	/// A coroutine of n steps, a frame apart, that counts each one it runs.
	protected IEnumerator Counting(int n)
	{
		for(int i = 0; i < n; i++)
		{
			steps++;
			yield return null;
		}
	}

	protected static int Coins { get { return GameData.getStatusValue("coins"); } }

	/// Accepts or declines the open dialog and lets it fade.
	protected static void Answer(bool accept)
	{
		Click(accept ? "acceptGuiStyle" : "declineGuiStyle");
		Host.Wait(0.5f);
	}

	/// Enters a level as the level menu's race button does, demo mode as given.
	protected static void Race(int level, bool demo = false)
	{
		Common.selectedLevel = level;
		LevelProperties.levelNo = level;
		LevelProperties.demoLevelState = demo;
		Host.Load("level_base");
	}
}
