using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the game in-process as the player program does, on a fresh static world.
static class Game
{
	public static string NewDataFolder ()
	{
		string dir = Path.Combine (Path.GetTempPath (), "pelnoro-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		return dir;
	}

	/// Ends the engine's world and puts every static of the game back to its first value.
	public static void Reset (string dataFolder)
	{
		Player.Reset ();
		foreach (Type type in typeof (InitGame).Assembly.GetTypes ()) {
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
			}
			type.TypeInitializer?.Invoke (null, null);
		}
		Application.persistentDataPath = dataFolder;
	}

	/// Starts the game from LogoScene on that data folder and runs it for a few seconds.
	public static void Start (string dataFolder, float seconds = 3)
	{
		Reset (dataFolder);
		Program.RegisterScenes ();
		Player.Start (0);
		Player.Run (seconds);
	}
}
