namespace ElbeLor.Pelnoro.Conf
{
	public static class GeneralConfig
	{
		public const string PackageName = "com.elbelor.pelnoro";
		// Compared with the version number the game server announces.
		public const int Version = 1;
	}
}
