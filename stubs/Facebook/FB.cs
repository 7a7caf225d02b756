// Stand-in for the Facebook SDK for Unity (Facebook.Unity); no Facebook service here.
// The social graph (the player's id and name, friends, invitable_friends, apprequests) is read from the
// JSON file that the setting FACEBOOK_GRAPH names, or that a test sets in FB.GraphFile; login succeeds
// when there is a graph. Graph answers are shaped as the Graph API's; changes (POST, DELETE) are written back
// to the file, as the service keeps them. The login is kept between launches in the player's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }

		public static Result Of(JObject json)
		{
			return new Result { ResultDictionary = (IDictionary<string, object>)Plain(json) };
		}

		// JSON as the SDK's MiniJSON gives it: dictionaries, lists, strings, longs, doubles, bools.
		static object Plain(JToken t)
		{
			if (t is JObject o) return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
			if (t is JArray a) return a.Select(Plain).ToList();
			return ((JValue)t).Value;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		static string graphFile = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH");
		static JObject graph;
		static int requestCount;

		// Setting the file starts afresh: not initialized, logged out, the graph read again at the next login.
		public static string GraphFile
		{
			get { return graphFile; }
			set { graphFile = value; graph = null; IsInitialized = false; LogOut(); }
		}

		// The kept login: the user id, in the player's data folder.
		static string LoginFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook_login"); } }

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			// The login kept from the last launch, while the graph is of that account.
			if (File.Exists(LoginFile) && ReadGraph() && (string)graph["id"] == File.ReadAllText(LoginFile)) {
				AccessToken.CurrentAccessToken = new AccessToken { UserId = (string)graph["id"] };
			}
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
		}

		static bool ReadGraph()
		{
			if (graph == null && !string.IsNullOrEmpty(graphFile) && File.Exists(graphFile)) {
				graph = JObject.Parse(File.ReadAllText(graphFile));
			}
			return graph != null;
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (!ReadGraph()) {
				callback?.Invoke(new Result { Error = "No Facebook account on this device" });
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken { UserId = (string)graph["id"] };
			File.WriteAllText(LoginFile, (string)graph["id"]);
			Result result = Result.Of(new JObject { ["user_id"] = (string)graph["id"] });
			result.AccessToken = AccessToken.CurrentAccessToken;
			callback?.Invoke(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(LoginFile);
		}

		// Queries: GET /me, GET /me/<edge>, POST /me/<edge> (stores the form), DELETE /<object id>.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string[] path = query.Split('?')[0].Trim('/').Split('/');
			Result result;
			if (!IsLoggedIn) {
				result = new Result { Error = "Not logged in" };
			} else if (method == HttpMethod.DELETE) {
				JToken node = graph.Descendants().OfType<JObject>().FirstOrDefault(o => (string)o["id"] == path[0] && o.Parent is JArray);
				node?.Remove();
				result = node == null ? new Result { Error = "Unknown object " + path[0] } : Result.Of(new JObject { ["success"] = true });
			} else if (path[0] != "me") {
				result = new Result { Error = "Unsupported query " + query };
			} else if (path.Length == 1) {
				result = Result.Of(new JObject { ["id"] = graph["id"], ["name"] = graph["name"] });
			} else if (method == HttpMethod.POST) {
				graph[path[1]] = JObject.FromObject(formData ?? new Dictionary<string, string>());
				result = Result.Of(new JObject { ["success"] = true });
			} else {
				JArray data = new JArray();
				foreach (JObject item in graph[path[1]] as JArray ?? new JArray()) {
					JObject answer = (JObject)item.DeepClone();
					if (answer["picture"] is JValue url) {
						answer["picture"] = new JObject { ["data"] = new JObject { ["url"] = url } };
					}
					if (answer["from"] is JValue from) {
						JToken friend = (graph["friends"] as JArray)?.FirstOrDefault(f => (string)f["id"] == (string)from);
						answer["from"] = new JObject { ["id"] = from, ["name"] = friend?["name"] };
					}
					data.Add(answer);
				}
				result = Result.Of(new JObject { ["data"] = data });
			}
			if (method != HttpMethod.GET && result.Error == null) File.WriteAllText(graphFile, graph.ToString());
			callback?.Invoke(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn) {
				callback?.Invoke(new Result { Error = "Not logged in" });
				return;
			}
			string id = (++requestCount).ToString();
			List<string> ids = to == null ? new List<string>() : to.ToList();
			UnityEngine.Debug.Log("Facebook request " + id + " \"" + message + "\" sent to " + string.Join(",", ids));
			callback?.Invoke(Result.Of(new JObject { ["request"] = id, ["to"] = string.Join(",", ids) }));
		}
	}
}
