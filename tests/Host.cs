// Plays the engine host's part for the tests: a fresh engine and data folder for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	/// <summary>
	/// Destroys everything, points the persistent data path at a new empty folder and drops the
	/// settings read from the last one.
	/// </summary>
	public static void Fresh()
	{
		Engine.Reset();
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		Settings.instance.Reboot();
		// Books register in static state that only the game's reboot clears, and the letters
		// caught stay in StaticCollecter: a new engine starts with neither.
		BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(Book).GetField("_books", statics).SetValue(null, new Dictionary<string, Book>());
		typeof(Book).GetField("_isReady", statics).SetValue(null, false);
		typeof(Book).GetField("_openedBook", statics).SetValue(null, null);
		Book.BookLoaded = null;
		StaticCollecter.Clear();
		Engine.exceptions.Clear();
	}

	/// <summary>
	/// Fresh, then what the start program's boot scene holds.
	/// </summary>
	public static void Boot()
	{
		Fresh();
		Program.BootScene();
	}

	/// <summary>
	/// Loads the chapter through the game's own level loading and plays frames until its first
	/// level is the loaded one.
	/// </summary>
	public static void Play(string chapter)
	{
		LevelsManager.Instance.LoadChapter(chapter);
		string level = LevelsManager.Instance.CurrentChapter._levelsList[0]._name;
		for (int frame = 0; frame < 300 && Application.loadedLevelName != level; frame++)
		{
			Engine.Step();
		}
		Engine.Step();
	}

	/// <summary>
	/// A new object holding the component, built inactive so its values can be set before Awake
	/// when it is activated.
	/// </summary>
	public static T Make<T>(string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (active)
		{
			go.SetActive(true);
		}
		return component;
	}
}
