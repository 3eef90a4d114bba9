using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
	/// <summary>Runs the example host as a user does: commands on standard input, what it shows on standard output.</summary>
	static class Game
	{
		public static string TempDir() { return Path.Combine(Path.GetTempPath(), "striker-test-" + Guid.NewGuid().ToString("N")); }

		/// <summary>The example host in this process, against a server stand-in of the test's.</summary>
		public static Example.Host Host(Server.GameServer server, TextWriter output)
		{
			return new Example.Host(new Example.Settings { ServerUrl = server.Url, DataDir = TempDir() }, output);
		}

		public static void Play(this Example.Host host, string commands)
		{
			foreach (string command in commands.Split("; ")) { host.Run(command); }
		}

		public static string Run(string commands, params (string Name, string Value)[] env)
		{
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			start.Environment["GAME_DATA_DIR"] = TempDir();
			foreach (var (name, value) in env) { start.Environment[name] = value; }
			using (Process p = Process.Start(start))
			{
				var error = p.StandardError.ReadToEndAsync();
				p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit(120000);
				return output + error.Result;
			}
		}

		/// <summary>What each show printed, in order; a show ends with its "online" line.</summary>
		public static string[] Shows(string output)
		{
			var shows = new System.Collections.Generic.List<string>();
			string block = "";
			foreach (string line in output.Split('\n'))
			{
				block += line + "\n";
				if (line.StartsWith("online ")) { shows.Add(block); block = ""; }
			}
			return shows.ToArray();
		}
	}
}
