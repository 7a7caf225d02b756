using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using ElbeLor.GameEngine.Libs.DataStore;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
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

	/// Saves a returning player past the tutorials at that level in a new data folder, then changed by set.
	public static string SavePlayer (int level, Action<UserDataStruct> set = null)
	{
		string folder = NewDataFolder ();
		Reset (folder);
		Configs.Init ();
		UserData.Instance.Load ();
		UserDataStruct data = UserData.Instance.GetService ();
		data.Level = data.CurrentLevel = level;
		data.Chapter = data.CurrentChapter = LevelManager.Instance.GetChapter (level);
		data.TutorialProgress = 6;
		data.LoginCount = 2;	// no Facebook prompt at the next login
		data.SaleCDStartTimeStamp = DateTime.Now.Ticks;	// no super sale in the way
		set?.Invoke (data);
		// Written as UserData.Save writes it, keeping the LastQuitTime that set gives.
		MemoryStream stream = new MemoryStream ();
		new BinaryFormatter ().Serialize (stream, data);
		File.WriteAllBytes (Path.Combine (folder, "GameData.dat"), new DesEncryption ().Encrypt (stream.ToArray ()));
		return folder;
	}

	public const string Server = "http://127.0.0.1:8651/";

	/// Runs the action with PELNORO_SERVER on a game server that answers GET of the files' paths
	/// (404 when missing) and stores PUT bodies in them.
	public static void WithServer (Dictionary<string, string> files, Action action)
	{
		HttpListener server = new HttpListener ();
		server.Prefixes.Add (Server);
		server.Start ();
		new Thread (() => {
			try {
				while (true) {
					HttpListenerContext context = server.GetContext ();
					string path = context.Request.Url.AbsolutePath, body;
					lock (files) {
						if (context.Request.HttpMethod == "PUT")
							files[path] = new StreamReader (context.Request.InputStream).ReadToEnd ();
						else if (files.TryGetValue (path, out body))
							context.Response.OutputStream.Write (Encoding.UTF8.GetBytes (body));
						else
							context.Response.StatusCode = 404;
					}
					context.Response.Close ();
				}
			} catch (Exception) {
			}
		}) { IsBackground = true }.Start ();
		Environment.SetEnvironmentVariable ("PELNORO_SERVER", Server);
		try {
			action ();
		} finally {
			Environment.SetEnvironmentVariable ("PELNORO_SERVER", null);
			server.Stop ();
		}
	}
}
