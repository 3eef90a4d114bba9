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
		readonly HashSet<string> mFailOnce = new HashSet<string>();
		/// <summary>The next call to the endpoint fails as a server error does.</summary>
		public void FailOnce(string endpoint) { lock (mEndpoints) { mFailOnce.Add(endpoint); } }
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
			mEndpoints["listchallengeids"] = r => Answer(("ChallengeIds", new JsonArray(Challenges().Where(c => (bool)c["Listed"]).Select(c => (JsonNode)c["ChallengeId"].GetValue<string>()).ToArray())));
			mEndpoints["getchallengedetails"] = r => Answer(("ChallengeDetails", new JsonArray(r["ChallengeIds"].AsArray().Select(id => Challenges().FirstOrDefault(c => c["ChallengeId"].GetValue<string>() == id.GetValue<string>()))
				.Where(c => c != null).Select(c => (JsonNode)Details(c, Caller(r))).ToArray())));
			mEndpoints["listchallenges"] = r => Answer(("Challenges", new JsonArray(Challenges().Where(c => (bool)c["Listed"]).Select(c => (JsonNode)Details(c, Caller(r))).ToArray())));
			mEndpoints["startgame"] = r => WithAccount(r, a => StartGame(a, r["ChallengeId"]?.GetValue<string>()));
			mEndpoints["buyitems"] = r => WithAccount(r, a => BuyItems(a, r));
			mEndpoints["submitscore"] = r => WithAccount(r, a => SubmitScore(a, r));
			mEndpoints["listwonchallenges"] = r => WithAccount(r, a => Answer(("WonChallenges", new JsonArray(Challenges().Where(c => c["Winners"]?[a.Email] != null)
				.Select(c => (JsonNode)new JsonObject { ["ChallengeId"] = c["ChallengeId"].GetValue<string>() }).ToArray())), ("WinnerId", "W-" + a.Email.GetHashCode().ToString("X8"))));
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
					answer = mFailOnce.Remove(name) ? Result("ServerError") : mEndpoints.TryGetValue(name, out var handler) ? handler(request) : Result("UnknownRequest");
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

		// ---- challenges ------------------------------------------------------------------

		class Session { public Account Account; public JsonObject Challenge; public int Round; }
		readonly Dictionary<string, Session> mSessions = new Dictionary<string, Session>();
		/// <summary>Scores submitted here, by challenge, round and e-mail.</summary>
		readonly Dictionary<(string, int, string), double> mScores = new Dictionary<(string, int, string), double>();

		IEnumerable<JsonObject> Challenges() { return mSeed["Challenges"].AsArray().Select(c => c.AsObject()); }

		Account Caller(JsonObject request)
		{
			string token = request["TokenId"]?.GetValue<string>();
			return token != null && mTokens.TryGetValue(token, out Account account) ? account : null;
		}

		static string Date(double days) { return DateTime.UtcNow.Date.AddDays(days).ToString("s"); }

		static int ActiveRound(JsonObject challenge)
		{
			JsonArray rounds = challenge["Rounds"].AsArray();
			for (int i = 0; i < rounds.Count; i++) { if ((double)rounds[i]["Start"] < 0 && (double)rounds[i]["End"] > 0) { return i; } }
			return -1;
		}

		/// <summary>
		/// A challenge as the client reads it, with dates around today and, for rounds that have
		/// started, the division: seeded and submitted scores, the lowest qualifying one and the caller's own.
		/// </summary>
		JsonObject Details(JsonObject challenge, Account caller)
		{
			string id = challenge["ChallengeId"].GetValue<string>();
			JsonArray seeded = challenge["Rounds"].AsArray();
			var rounds = new JsonArray();
			for (int i = 0; i < seeded.Count; i++)
			{
				JsonObject r = seeded[i].AsObject();
				var round = new JsonObject
				{
					["Name"] = r["Name"].DeepClone(), ["Type"] = r["Type"].DeepClone(), ["QualifyingPlayers"] = r["QualifyingPlayers"].DeepClone(),
					["StartDate"] = Date((double)r["Start"]), ["EndDate"] = Date((double)r["End"]),
				};
				if ((double)r["Start"] < 0) { round["Division"] = Division(id, i, r, caller); }
				rounds.Add(round);
			}
			var details = new JsonObject
			{
				["ChallengeId"] = id, ["Name"] = challenge["Name"].DeepClone(), ["Prizes"] = challenge["Prizes"].DeepClone(), ["Rules"] = challenge["Rules"].DeepClone(),
				["DetailedPrizes"] = JsonNode.Parse(challenge["DetailedPrizes"].ToJsonString().Replace("{url}", Url)),
				["StartDate"] = Date((double)seeded[0]["Start"]), ["EndDate"] = Date((double)seeded[seeded.Count - 1]["End"]),
				["Rounds"] = rounds, ["PrerequisitesMet"] = challenge["PrerequisitesMet"].DeepClone(),
				["WinnerScores"] = new JsonArray((challenge["Winners"]?.AsObject() ?? new JsonObject())
					.Select(w => (JsonNode)new JsonObject { ["DisplayName"] = mAccounts.TryGetValue(w.Key, out Account a) ? a.DisplayName : w.Key, ["Score"] = w.Value.DeepClone() }).ToArray()),
			};
			foreach (string key in new[] { "Prerequisites", "UnmetPrerequisites" }) { if (challenge[key] != null) { details[key] = challenge[key].DeepClone(); } }
			return details;
		}

		JsonObject Division(string id, int round, JsonObject seeded, Account caller)
		{
			var scores = seeded["Scores"].AsArray().Select(s => (Name: s["DisplayName"].GetValue<string>(), Score: (double)s["Score"])).ToList();
			foreach (var own in seeded["OwnScores"]?.AsObject() ?? new JsonObject())
			{
				if (mAccounts.TryGetValue(own.Key, out Account a) && !mScores.ContainsKey((id, round, a.Email))) { scores.Add((a.DisplayName, (double)own.Value)); }
			}
			foreach (var submitted in mScores.Where(s => s.Key.Item1 == id && s.Key.Item2 == round)) { scores.Add((mAccounts[submitted.Key.Item3].DisplayName, submitted.Value)); }
			scores = scores.OrderByDescending(s => s.Score).ToList();
			double ownScore = caller == null ? 0 : scores.Where(s => s.Name == caller.DisplayName).Select(s => s.Score).DefaultIfEmpty(0).Max();
			var division = new JsonObject { ["Status"] = (double)seeded["End"] < 0 ? "Closed" : "Open", ["DivisionNumber"] = 1, ["Score"] = ownScore };
			if (scores.Count > 0)
			{
				var lowest = scores[Math.Min(scores.Count, (int)seeded["QualifyingPlayers"]) - 1];
				division["HighestScore"] = scores[0].Score;
				division["HighestPlayerName"] = scores[0].Name;
				division["LowestQualifying"] = new JsonObject { ["DisplayName"] = lowest.Name, ["Score"] = lowest.Score };
			}
			return division;
		}

		JsonObject StartGame(Account account, string challengeId)
		{
			JsonObject challenge = Challenges().FirstOrDefault(c => c["ChallengeId"].GetValue<string>() == challengeId);
			if (challenge == null || ActiveRound(challenge) < 0) { return Result("ChallengeNotActive"); }
			if (!(bool)challenge["PrerequisitesMet"]) { return Result("PrerequisitesNotMet"); }
			string session = Guid.NewGuid().ToString("N");
			mSessions[session] = new Session { Account = account, Challenge = challenge, Round = ActiveRound(challenge) };
			return Answer(("SessionId", session), ("Form", mSeed["Form"].DeepClone()));
		}

		/// <summary>Boosts and retries bought for a session: the credits must cover the items' prices.</summary>
		JsonObject BuyItems(Account account, JsonObject request)
		{
			if (!mSessions.TryGetValue(request["GameSessionId"]?.GetValue<string>() ?? "", out Session session) || session.Account != account) { return Result("InvalidSessionId"); }
			int price = 0;
			foreach (JsonNode id in request["Items"].AsArray())
			{
				JsonObject item = SeedItems().FirstOrDefault(i => i["Id"].GetValue<string>() == id.GetValue<string>());
				if (item == null) { return Result("InvalidItemId"); }
				price += (int)item["CurrentPrice"];
			}
			if (price != (int)request["ExpectedPriceToPay"]) { return Result("PriceMismatch"); }
			if (account.Credits < price) { return Result("NotEnoughCredits"); }
			account.Credits -= price;
			Transaction(account, "Items for a game", -price);
			return Answer(("CreditsLeft", account.Credits), ("RecentTransactions", Transactions(account)));
		}

		JsonObject SubmitScore(Account account, JsonObject request)
		{
			if (!mSessions.TryGetValue(request["SessionId"]?.GetValue<string>() ?? "", out Session session) || session.Account != account) { return Result("InvalidSessionId"); }
			var key = (session.Challenge["ChallengeId"].GetValue<string>(), session.Round, account.Email);
			double score = (double)request["Score"];
			mScores[key] = mScores.TryGetValue(key, out double best) ? Math.Max(best, score) : score;
			mSessions.Remove(request["SessionId"].GetValue<string>());
			return Result("Success");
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
 			if (parts.Length == 2 && parts[0] == "prizes" && File.Exists(Path.Combine(AppContext.BaseDirectory, "prizes", parts[1])))
			{
				return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "prizes", parts[1]));
			}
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
