/*
 * Writes tagged debug lines to Unity's log; tag GENERAL with text "x" gives "[GENERAL] x".
 */
namespace ElbeLor.GameEngine.Libs.Log
{
	public static class LogTags
	{
		public const string GENERAL = "GENERAL";
	}

	public static class LogManager
	{
		public static void Debug(string tag, string text)
		{
			UnityEngine.Debug.Log("[" + tag + "] " + text);
		}
	}
}
