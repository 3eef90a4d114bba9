// Stand-in for the game's server: a plain HTTP/JSON server on 127.0.0.1 that answers the
// endpoints WebServices calls under /api/ with the fields the client reads. Accounts live in
// memory; the rest comes from seed.json beside it. Result is "Success" or one of the error codes
// the client handles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		/// <summary>Told of each endpoint asked and its result.</summary>
		public event Action<string, string> Answered;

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
			mEndpoints["createuser"] = CreateUser;
			mEndpoints["login"] = Login;
			mEndpoints["changeaccountinfo"] = ChangeAccountInfo;
			mEndpoints["accountinfo"] = r => WithAccount(r, a => Answer(("Email", a.Email), ("DisplayName", a.DisplayName), ("FirstName", a.FirstName), ("LastName", a.LastName)));
			mEndpoints["getcredits"] = r => WithAccount(r, a => Credits(a, r["GetRecentTransactions"]?.GetValue<bool>() == true));
			mEndpoints["gettitlescore"] = r => WithAccount(r, a => Answer(("TitleScore", a.TitleScore)));
			mEndpoints["getprices"] = r => WithAccount(r, a => Prices());
			mEndpoints["getitems"] = r => WithAccount(r, a => Answer(("Items", Items())));
			mEndpoints["listmarketitems"] = r => Answer(("MarketItems", mSeed["MarketItems"].DeepClone()));
			mEndpoints["addcreditsandroid"] = r => WithAccount(r, a => AddCredits(a, r["Credits"].GetValue<int>()));
			foreach (JsonNode seeded in mSeed["Accounts"].AsArray()) { AddAccount(seeded.Deserialize<Account>()); }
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
				lock (mEndpoints)
				{
					answer = mEndpoints.TryGetValue(name, out var handler) ? handler(request) : Result("UnknownRequest");
				}
				Answered?.Invoke(name, answer["Result"]?.ToString());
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

		static JsonObject Answer(params (string Key, object Value)[] fields)
		{
			JsonObject answer = Result("Success");
			foreach (var (key, value) in fields) { answer[key] = value as JsonNode ?? JsonValue.Create(value); }
			return answer;
		}

		// ---- accounts ----------------------------------------------------------------------

		public class Account
		{
			public string Email { get; set; }
			public string Password { get; set; }
			public string FirstName { get; set; }
			public string LastName { get; set; }
			public string DisplayName { get; set; }
			public int Credits { get; set; }
			public int Points { get; set; }
			public double TitleScore { get; set; }
			public string Token;
			public readonly List<JsonObject> Transactions = new List<JsonObject>();
		}

		readonly Dictionary<string, Account> mAccounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Account> mTokens = new Dictionary<string, Account>();

		Account AddAccount(Account account)
		{
			account.DisplayName = account.DisplayName ?? account.FirstName + " " + account.LastName;
			mAccounts[account.Email] = account;
			return account;
		}

		string NewToken(Account account)
		{
			account.Token = Guid.NewGuid().ToString("N");
			mTokens[account.Token] = account;
			return account.Token;
		}

		/// <summary>The calls that need a signed-in player: an unknown token answers InvalidTokenId.</summary>
		JsonObject WithAccount(JsonObject request, Func<Account, JsonObject> handler)
		{
			string token = request["TokenId"]?.GetValue<string>();
			return token != null && mTokens.TryGetValue(token, out Account account) ? handler(account) : Result("InvalidTokenId");
		}

		void Transaction(Account account, string itemName, int credits)
		{
			account.Transactions.Insert(0, new JsonObject { ["Date"] = DateTime.UtcNow.ToString("s"), ["ItemName"] = itemName, ["Credits"] = credits });
		}

		JsonArray Transactions(Account account) { return new JsonArray(account.Transactions.Take(10).Select(t => (JsonNode)t.DeepClone()).ToArray()); }

		JsonObject SignedIn(Account account)
		{
			return Answer(("TokenId", NewToken(account)), ("DisplayName", account.DisplayName), ("Credits", account.Credits),
				("Points", account.Points), ("SupporterTitleScore", account.TitleScore));
		}

		JsonObject CreateUser(JsonObject request)
		{
			string email = request["Email"]?.GetValue<string>();
			if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(request["Password"]?.GetValue<string>())) { return Result("InvalidUserInfo"); }
			if (mAccounts.ContainsKey(email)) { return Result("EmailAddressInUse"); }
			Account account = AddAccount(new Account
			{
				Email = email, Password = request["Password"].GetValue<string>(),
				FirstName = request["FirstName"]?.GetValue<string>(), LastName = request["LastName"]?.GetValue<string>(),
				Credits = (int)mSeed["StartCredits"]
			});
			Transaction(account, "Welcome gift", account.Credits);
			return SignedIn(account);
		}

		JsonObject Login(JsonObject request)
		{
			if (!mAccounts.TryGetValue(request["Email"]?.GetValue<string>() ?? "", out Account account)) { return Result("IncorrectCredentials"); }
			if (account.Password != request["Password"]?.GetValue<string>()) { return Result("IncorrectPassword"); }
			return SignedIn(account);
		}

		JsonObject ChangeAccountInfo(Account account, JsonObject request)
		{
			if (account.Password != request["Password"]?.GetValue<string>()) { return Result("IncorrectPassword"); }
			string email = request["Email"]?.GetValue<string>();
			if (email != null && !email.Equals(account.Email, StringComparison.OrdinalIgnoreCase))
			{
				if (mAccounts.ContainsKey(email)) { return Result("EmailAddressInUse"); }
				mAccounts.Remove(account.Email);
				account.Email = email;
				mAccounts[email] = account;
			}
			account.DisplayName = request["DisplayName"]?.GetValue<string>() ?? account.DisplayName;
			account.Password = request["NewPassword"]?.GetValue<string>() ?? account.Password;
			return Answer(("DisplayName", account.DisplayName));
		}

		JsonObject ChangeAccountInfo(JsonObject request) { return WithAccount(request, a => ChangeAccountInfo(a, request)); }

		JsonObject Credits(Account account, bool transactions)
		{
			JsonObject answer = Answer(("Credits", account.Credits), ("Points", account.Points));
			if (transactions) { answer["RecentTransactions"] = Transactions(account); }
			return answer;
		}

		JsonObject AddCredits(Account account, int credits)
		{
			account.Credits += credits;
			Transaction(account, "Token purchase", credits);
			return Answer(("Credits", account.Credits), ("SupporterTitleScore", account.TitleScore), ("RecentTransactions", Transactions(account)));
		}

		// ---- shop --------------------------------------------------------------------------

		IEnumerable<JsonObject> SeedItems() { return mSeed["Items"].AsArray().Select(i => i.AsObject()); }

		JsonArray Items()
		{
			var items = new JsonArray();
			foreach (JsonObject item in SeedItems())
			{
				JsonObject copy = item.DeepClone().AsObject();
				if (copy["AssetBundleURL"] != null) { copy["AssetBundleURL"] = copy["AssetBundleURL"].GetValue<string>().Replace("{url}", Url); }
				items.Add(copy);
			}
			return items;
		}

		JsonObject Prices()
		{
			var prices = new JsonObject();
			var points = new JsonObject();
			foreach (JsonObject item in SeedItems())
			{
				prices[item["Id"].GetValue<string>()] = item["CurrentPrice"].DeepClone();
				points[item["Id"].GetValue<string>()] = item["PointsPrice"].DeepClone();
			}
			return Answer(("Prices", prices), ("PointsPrices", points));
		}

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
			if (parts.Length == 2 && parts[0] == "bundles" && mSeed["Bundles"][parts[1]] is JsonArray assets)
			{
				return Encoding.UTF8.GetBytes(string.Join("\n", assets.Select(a => a.GetValue<string>())));
			}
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
