// The host's commands: tap, key, hold, release, wait, call, show, quit. Time runs in fixed frames
// of 1/30 s, only while a command asks for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Drives the game from text commands. The constructor sets up data paths, logging, sounds,
	/// store products, scenes and prefabs, then loads scene 0. Run advances time only in whole
	/// frames.
	/// </summary>
	public class Host
	{
		/// <summary>
		/// One frame is 1/30 s; for example, "wait 1" steps 30 frames.
		/// </summary>
		public const float Frame = 1f / 30f;
		readonly TextWriter mOut;

		public Host(Settings settings, TextWriter output)
		{
			mOut = output;
			// Reset comes first, so the scene and prefab registrations below start from a fresh
			// engine.
			Engine.Reset();
			Directory.CreateDirectory(settings.DataDir);
			Application.persistentDataPath = settings.DataDir;
			Application.dataPath = System.IO.Path.Combine(settings.DataDir, "Data");
			Directory.CreateDirectory(Application.dataPath);
			// Engine log lines go to standard error, so the output writer carries only command
			// results.
			Debug.Logged += (type, text) => Console.Error.WriteLine(type + ": " + text);
			// Each sound played prints a line with the clip name and its volume to at most two
			// decimals; for example, 0.8 prints as "volume 0.8".
			AudioSource.OnPlayed += (source, clip, volume) => mOut.WriteLine("sound  " + clip.name + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			Sound.RegisterBank();
			// The store's products, as the Play console would list them for the game.
			GoogleIAB.Products.Clear();
			foreach (var (id, title, price) in new[] { ("tokens_100", "100 tokens", "$0.99"), ("tokens_550", "550 tokens", "$4.99"), ("tokens_1200", "1200 tokens", "$9.99"), ("tokens_starter", "Starter pack", "$0.99"), ("tokens_50", "50 tokens", "$0.49") })
			{
				// The title gets " (Striker)" appended; the description keeps the bare title.
				GoogleIAB.Products.Add(new GoogleSkuInfo { productId = id, title = title + " (Striker)", price = price, description = title });
			}
			// Registration must come before LoadFirstScene. Scene 0 needs the settings and so uses
			// a lambda; scenes 1 and 2 pass their Create methods directly.
			Engine.RegisterScene(0, () => MenuScene.Create(settings));
			Engine.RegisterScene(1, MatchScene.Create);
			Engine.RegisterScene(2, ToolsScene.Create);
			MatchScene.RegisterPrefabs();
			ChallengeScreens.RegisterPrefabs();
			// The random seed is set only when the settings give one.
			if (settings.Seed.HasValue) { UnityEngine.Random.seed = settings.Seed.Value; }
			Engine.LoadFirstScene(0);
		}

		/// <summary>Runs one command line; false on quit.</summary>
		public bool Run(string line)
		{
			// Splits the line into at most two parts, the command word and the rest. For example,
			// "call A.B x y" gives "call" and "A.B x y".
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # do nothing and keep the host running.
			if (parts.Length == 0 || parts[0].StartsWith("#")) { return true; }
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
					case "quit": return false;
					case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "tap": Tap(arg); break;
					// A key press is followed by two frames; hold, release, call, type and press
					// each step one.
					case "key": Input.Press(Key(arg)); Step(2); break;
					case "hold": Input.Hold(Key(arg)); Step(1); break;
					case "release": Input.Release(Key(arg)); Step(1); break;
					case "call": Call(arg); Step(1); break;
					case "show": Show(); break;
					case "type": GUI.TypeText(arg); Step(1); break;
					case "press": GUI.Press(arg); Step(1); break;
					default: mOut.WriteLine("unknown command: " + parts[0]); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is MissingMethodException)
			{
				mOut.WriteLine("error: " + e.Message);
			}
			catch (TargetInvocationException e)
			{
				mOut.WriteLine("error: " + e.InnerException.GetType().Name + " in " + line);
				Debug.LogException(e.InnerException);
			}
			// Also returns false when the game requested quit during the command.
			return !Application.QuitRequested;
		}

		/// <summary>
		/// Parses the key name case-insensitively, so "space" gives KeyCode.Space.
		/// </summary>
		static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

		public void Step(int frames) { for (int i = 0; i < frames; i++) { Engine.Step(Frame); } }
		/// <summary>
		/// Rounds to the nearest frame, with a minimum of one. For example, 0.1 s gives 3 frames
		/// and 0.01 s gives 1 frame.
		/// </summary>
		public void Wait(float seconds) { Step(Mathf.Max(1, Mathf.RoundToInt(seconds / Frame))); }

		/// <summary>The object at a path as show prints it; "path#2" is the second object with that path.</summary>
		static GameObject Find(string path)
		{
			// The index defaults to 1. "A/B#2" gives the path "A/B" and skips one match. A # in
			// front, or one followed by a non-number, stays part of the path.
			int hash = path.LastIndexOf('#'), index = 1;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n)) { index = n; path = path.Substring(0, hash); }
			// Only active objects count, taken in the order SceneObjects yields them.
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && Path(g.transform) == path).Skip(index - 1).FirstOrDefault();
		}

		void Tap(string path)
		{
			GameObject go = Find(path);
			// Only objects that carry an AutoSpriteControlBase can be tapped.
			AutoSpriteControlBase control = go != null ? go.GetComponent<AutoSpriteControlBase>() : null;
			if (control == null) { mOut.WriteLine("no control at " + path); return; }
			// A refused tap is reported, but the frame still advances.
			if (!control.Tap()) { mOut.WriteLine("control takes no input: " + path); }
			Step(1);
		}

		/// <summary>Calls a public static method as the editor would: call Type.Method [args], arguments split on spaces.</summary>
		void Call(string text)
		{
			// Quoted words keep their spaces; for example, A.B "two words" 3 gives A.B, two words
			// and 3.
			string[] words = System.Text.RegularExpressions.Regex.Matches(text, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
			// Everything before the last dot names the type and the rest names the method. A first
			// word with no dot makes Substring throw an ArgumentOutOfRangeException, which Run
			// catches.
			int dot = words[0].LastIndexOf('.');
			// The type must be given by its full name and is looked up only in the assembly that
			// holds GameController.
			Type type = typeof(GameController).Assembly.GetType(words[0].Substring(0, dot)) ?? throw new ArgumentException("no type " + words[0].Substring(0, dot));
			string[] args = words.Skip(1).ToArray();
			// Takes the first public static method of that name whose parameters cover the
			// arguments and whose extra parameters are all optional. For example, M(int a, int b =
			// 2) matches one argument, and b gets its default.
			MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Where(m => m.Name == words[0].Substring(dot + 1))
				.FirstOrDefault(m => m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
				?? throw new MissingMethodException(words[0] + " with " + args.Length + " arguments");
			ParameterInfo[] ps = method.GetParameters();
			object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
			object result = method.Invoke(null, values);
			// Only non-void results are printed; a null result prints "= " with nothing after it.
			if (method.ReturnType != typeof(void)) { mOut.WriteLine("= " + result); }
		}

		static object Convert(string value, Type type)
		{
			// Enum names are case-insensitive. A List<string> comes from a comma list, so "a,,b"
			// gives a and b. Any other type goes through ChangeType with the invariant culture, so
			// "1.5" reads the same everywhere.
			if (type.IsEnum) { return Enum.Parse(type, value, true); }
			if (type == typeof(string)) { return value; }
			if (type == typeof(List<string>)) { return value.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList(); }
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The texts that show, the open popups, and the controls that take a tap, each with its path.</summary>
		public void Show()
		{
			// Counts each path as it is met, so the second and third objects with the same path
			// print as path#2 and path#3. Find accepts this suffix.
			var seen = new Dictionary<string, int>();
			foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			{
				foreach (Transform t in Descendants(root.transform).Where(t => t.gameObject.activeInHierarchy))
				{
					string path = Path(t);
					seen[path] = seen.TryGetValue(path, out int count) ? count + 1 : 1;
					if (seen[path] > 1) { path += "#" + seen[path]; }
					if (t.GetComponent<Popup>() != null) { mOut.WriteLine("popup  " + path); }
					// Takes the first text present: a Unity UI Text, then a SpriteText, then a
					// TextMesh. Newlines print as \n so each entry stays on one line.
					string text = t.GetComponent<UnityEngine.UI.Text>()?.text ?? t.GetComponent<SpriteText>()?.Text ?? t.GetComponent<TextMesh>()?.text;
					if (!string.IsNullOrEmpty(text)) { mOut.WriteLine("text   " + path + ": " + text.Replace("\n", "\\n")); }
					// Reports a texture only when the renderer is enabled and its material has a
					// main texture.
					Texture image = t.GetComponent<Renderer>() is Renderer r && r.enabled ? r.sharedMaterial?.mainTexture : null;
					if (image != null) { mOut.WriteLine("image  " + path + ": " + image.name); }
					float? bar = t.GetComponent<UIProgressBar>()?.Value ?? t.GetComponent<UISlider>()?.Value;
					if (bar.HasValue) { mOut.WriteLine("bar    " + path + ": " + bar.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)); }
					AutoSpriteControlBase control = t.GetComponent<AutoSpriteControlBase>();
					// Controls with controlIsEnabled false are not listed, so display-only sliders
					// and disabled buttons stay out of the list.
					if (control != null && control.controlIsEnabled) { mOut.WriteLine("button " + path); }
				}
			}
			BallMovement ball = UnityEngine.Object.FindObjectOfType<BallMovement>();
			if (ball != null)
			{
				// Takes the target with the smallest Z greater than the ball's z minus 3. A target
				// up to 3 units behind the ball still counts as next.
				StageTarget next = UnityEngine.Object.FindObjectsOfType<StageTarget>().Where(x => x.Z > ball.Position.z - 3f).OrderBy(x => x.Z).FirstOrDefault();
				mOut.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "ball   x {0:0.0} z {1:0.0} speed {2:0.00}{3}, supporters {4}, session score {5:0}",
					ball.Position.x, ball.Position.z, BallMovement.Velocity, next != null ? string.Format(System.Globalization.CultureInfo.InvariantCulture, ", next target x {0:0.0} z {1:0.0}", next.transform.position.x, next.Z) : "",
					SupporterTicker.Score, ScoreHandler.Score));
				// The three nearest defenders ahead of the ball, nearest first.
				foreach (StageObstacle defender in UnityEngine.Object.FindObjectsOfType<StageObstacle>().Where(x => x.transform.position.z > ball.Position.z).OrderBy(x => x.transform.position.z).Take(3))
				{
					mOut.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "defender x {0:0.0} z {1:0.0}", defender.transform.position.x, defender.transform.position.z));
				}
			}
			// Player details print only when someone is signed in and that player's assets are
			// found.
			ICPlayer player = AccountHandler.IsLoggedIn ? ICPlayerManager.GetCurrentUsedPlayer() : null;
			PlayerAssets assets = player != null ? AssetBundleManager.GetPlayerAsset(player.LogicalIndex) : null;
			if (assets != null) { mOut.WriteLine("player " + player.ShopItem.ItemName + ", skin " + assets.Skin + ", card " + assets.Tex_Card.name); }
			mOut.WriteLine("online " + WebServiceParameters.Online + ", signed in " + AccountHandler.IsLoggedIn + ", credits " + Wallet.Credits
				+ (AccountHandler.IsLoggedIn ? ", name " + AccountHandler.DisplayName + ", points " + Wallet.Points + ", title " + NeoLanguageManager.Get(SupporterTitleHandler.GetTitle()) : ""));
		}

		static IEnumerable<Transform> Descendants(Transform t)
		{
			yield return t;
			foreach (Transform c in t) { foreach (Transform d in Descendants(c)) { yield return d; } }
		}

		/// <summary>
		/// Joins the names from the root down with slashes, for example Menu/_10Retry/Cost.
		/// </summary>
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
	}
}
