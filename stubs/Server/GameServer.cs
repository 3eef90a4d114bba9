// Stand-in for the game's server: a plain HTTP/JSON server on 127.0.0.1 that answers the
// endpoints WebServices calls under /api/ with the fields the client reads. Accounts live in
// memory; the rest comes from seed.json beside it. Result is "Success" or one of the error codes
// the client handles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
	public class GameServer : IDisposable
	{
		readonly HttpListener mListener = new HttpListener();
		readonly Dictionary<string, Func<JsonObject, JsonObject>> mEndpoints = new Dictionary<string, Func<JsonObject, JsonObject>>();
		readonly JsonObject mSeed;
		readonly Thread mThread;

		/// <summary>The version the server expects from initgame; another answers IncorrectVersionId.</summary>
		public long ExpectedVersion { get; set; }
		public string Url { get; private set; }
		/// <summary>The endpoints asked, in order.</summary>
		public readonly List<string> Requests = new List<string>();

		public GameServer(int port = 0, string seedPath = null)
		{
			mSeed = JsonNode.Parse(File.ReadAllText(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();
			ExpectedVersion = (long)mSeed["VersionId"];
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			mListener.Prefixes.Add(Url);
			mEndpoints["initgame"] = InitGame;
			mEndpoints["getlocalisationtexts"] = LocalisationTexts;
			mListener.Start();
			mThread = new Thread(Serve) { IsBackground = true };
			mThread.Start();
		}

		void Serve()
		{
			while (mListener.IsListening)
			{
				HttpListenerContext context;
				try { context = mListener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("server: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			byte[] body;
			if (path.StartsWith("api/"))
			{
				string name = path.Substring(4);
				string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonObject request = string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
				JsonObject answer;
				lock (Requests)
				{
					Requests.Add(name);
					answer = mEndpoints.TryGetValue(name, out var handler) ? handler(request) : Result("UnknownRequest");
				}
				body = Encoding.UTF8.GetBytes(answer.ToJsonString());
				context.Response.ContentType = "application/json";
			}
			else if ((body = Served(path)) == null)
			{
				context.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes("Not Found");
			}
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		static JsonObject Result(string result) { return new JsonObject { ["Result"] = result }; }

		JsonObject InitGame(JsonObject request)
		{
			if (request["VersionId"] == null || (long)request["VersionId"] != ExpectedVersion) { return Result("IncorrectVersionId"); }
			JsonObject answer = Result("Success");
			answer["BlockedModules"] = new JsonArray();
			return answer;
		}

		/// <summary>
		/// The game's texts by language code with the seed's changes on top, and their version.
		/// </summary>
		JsonObject LocalisationTexts(JsonObject request)
		{
			JsonObject seed = mSeed["LocalisationTexts"].AsObject();
			var texts = new JsonObject();
			foreach (var language in seed["Changes"].AsObject())
			{
				JsonObject table = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "texts", language.Key + ".txt"))).AsObject();
				foreach (var change in language.Value.AsObject()) { table[change.Key] = change.Value.DeepClone(); }
				texts[language.Key] = table;
			}
			JsonObject answer = Result("Success");
			answer["Texts"] = texts;
			answer["LanguageVersionId"] = seed["VersionId"].DeepClone();
			return answer;
		}

		/// <summary>
		/// Files served by GET: the translation host's version.txt and language.txt (key;value lines)
		/// of each language, under translations/_team/Language/.
		/// </summary>
		byte[] Served(string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length == 4 && parts[0] == "translations" && mSeed["Translations"][parts[2]] is JsonObject language)
			{
				if (parts[3] == "version.txt") { return Encoding.UTF8.GetBytes(language["Version"].ToString()); }
				if (parts[3] == "language.txt")
				{
					var lines = new StringBuilder();
					foreach (var line in language["Lines"].AsObject()) { lines.Append(line.Key).Append(';').Append(line.Value).Append('\n'); }
					return Encoding.UTF8.GetBytes(lines.ToString());
				}
			}
			return null;
		}

		public void Dispose()
		{
			mListener.Close();
		}
	}
}
