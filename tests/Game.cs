using System;
using System.Collections;
using System.Collections.Generic;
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

	// The first values of the game's statics, read before any game code runs (reading runs the type initializers).
	static readonly List<(FieldInfo field, object value)> firstValues = new List<(FieldInfo, object)> ();

	static Game ()
	{
		foreach (Type type in typeof (InitGame).Assembly.GetTypes ()) {
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!field.IsLiteral && !field.IsInitOnly)
					firstValues.Add ((field, field.GetValue (null)));
			}
		}
	}

	/// Ends the engine's world and puts every static of the game back to a copy of its first value.
	public static void Reset (string dataFolder)
	{
		Player.Reset ();
		foreach ((FieldInfo field, object value) in firstValues)
			field.SetValue (null, Copy (value));
		Application.persistentDataPath = dataFolder;
	}

	static object Copy (object value)
	{
		if (value == null || value is string || value.GetType ().IsValueType)
			return value;
		if (value is Array array)
			return array.Clone ();
		if (value is IEnumerable) {
			foreach (ConstructorInfo constructor in value.GetType ().GetConstructors ()) {
				ParameterInfo[] parameters = constructor.GetParameters ();
				if (parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType (value))
					return constructor.Invoke (new[] { value });
			}
		}
		return typeof (object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (value, null);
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
