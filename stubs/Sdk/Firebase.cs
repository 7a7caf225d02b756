// Stand-in for the Firebase SDK (FirebaseApp, Analytics, Remote Config; not available here).
// Remote Config fetches from the JSON object file that the setting FIREBASE_REMOTE_CONFIG names;
// with no setting, or a file that cannot be read, the fetch fails as it does offline. As the SDK
// does, the activated values are kept on the device and are active again at the next start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase {
	public enum DependencyStatus { Available, UnavailableOther }

	public class FirebaseApp {
		/// <summary>
		/// Always Available, with nothing checked; the SDK checks Google Play services on Android
		/// and may try to fix them.
		/// </summary>
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() {
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}

namespace Firebase.Analytics {
	public static class FirebaseAnalytics {
		public const string UserPropertySignUpMethod = "sign_up_method";

		/// <summary>
		/// Only logs, as SetUserProperty does; nothing is switched, stored or sent, unlike the SDK.
		/// </summary>
		public static void SetAnalyticsCollectionEnabled(bool enabled) {
			Debug.Log("FirebaseAnalytics collection enabled: " + enabled);
		}

		public static void SetUserProperty(string name, string property) {
			Debug.Log("FirebaseAnalytics user property " + name + " = " + property);
		}
	}
}

namespace Firebase.RemoteConfig {
	public enum LastFetchStatus { Success, Failure, Pending }
	public enum FetchFailureReason { Throttled, Error }

	public class ConfigInfo {
		public DateTime FetchTime { get; internal set; }
		public LastFetchStatus LastFetchStatus { get; internal set; }
		public FetchFailureReason LastFetchFailureReason { get; internal set; }
		public DateTime ThrottledEndTime { get; internal set; }
	}

	public struct ConfigValue {
		public string StringValue { get; internal set; }
		public long LongValue { get { double d; return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0; } }
	}

	public static class FirebaseRemoteConfig {
		static readonly object sync = new object();
		static Dictionary<string, string> defaults = new Dictionary<string, string>();
		static Dictionary<string, string> fetched;
		static Dictionary<string, string> active = new Dictionary<string, string>();
		static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

		public static ConfigInfo Info { get { lock (sync) return info; } }

		static string Text(object v) {
			if (v is bool) return (bool)v ? "true" : "false";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		static string ActivePath { get { return Path.Combine(Application.persistentDataPath, "FirebaseRemoteConfig.json"); } }

		public static void SetDefaults(IDictionary<string, object> values) {
			lock (sync) {
				defaults = new Dictionary<string, string>();
				foreach (KeyValuePair<string, object> kv in values) defaults[kv.Key] = Text(kv.Value);
				// The game's first call: the values kept on the device are active again.
				active = File.Exists(ActivePath) ? JObject.Parse(File.ReadAllText(ActivePath)).ToObject<Dictionary<string, string>>() : new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Ignores the cache expiration, reads the file on every call and returns an already
		/// finished task; the SDK skips fetching while its cache is younger than the expiration and
		/// may fail as Throttled, which is never set here.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration) {
			string path = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG");
			Dictionary<string, string> values = new Dictionary<string, string>();
			try {
				if (string.IsNullOrEmpty(path)) throw new IOException("no network: FIREBASE_REMOTE_CONFIG is not set");
				foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(path)))
					values[kv.Key] = kv.Value is JValue ? Text(((JValue)kv.Value).Value) : kv.Value.ToString(Newtonsoft.Json.Formatting.None);
			} catch (Exception e) {
				lock (sync) info = new ConfigInfo { FetchTime = info.FetchTime, LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error };
				Debug.Log("FirebaseRemoteConfig fetch failed: " + e.Message);
				return Task.FromException(e);
			}
			lock (sync) {
				fetched = values;
				info = new ConfigInfo { FetchTime = DateTime.Now, LastFetchStatus = LastFetchStatus.Success };
			}
			return Task.CompletedTask;
		}

		public static bool ActivateFetched() {
			lock (sync) {
				if (fetched == null) return false;
				active = fetched;
				fetched = null;
				File.WriteAllText(ActivePath, JObject.FromObject(active).ToString());
				return true;
			}
		}

		public static ConfigValue GetValue(string key) {
			lock (sync) {
				string s;
				if (!active.TryGetValue(key, out s) && !defaults.TryGetValue(key, out s)) s = "";
				return new ConfigValue { StringValue = s };
			}
		}
	}
}
