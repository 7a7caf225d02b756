using System;

namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// The game server's address: the setting PELNORO_SERVER, or the local server.
	/// </summary>
	public static class NetworkConfig
	{
		public static string ServerURL
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("PELNORO_SERVER");
				if (string.IsNullOrEmpty(url)) {
					url = "http://127.0.0.1:8642/";
				}
				return url.TrimEnd('/') + "/";
			}
		}

		public static string GetVersionURL { get { return ServerURL + "version.txt"; } }
		public static string GetAdWeightURL { get { return ServerURL + "adweights.json"; } }
	}
}
