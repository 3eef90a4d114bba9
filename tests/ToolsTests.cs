/*
 * Runs xUnit tests against the game's tools, scripting the engine through Game.Run and Game.Host
 * with waits, method calls, typing and button presses. It checks the encryption, kerning and
 * challenge-check tools, main-thread dispatch from ThreadHandler, AutoIncreasePool,
 * PlaneMeshCreator, CachedChallenge and ChallengeCache. The "Engine" collection keeps these tests
 * from running in parallel with each other. The Cached helper builds a two-round challenge whose
 * round boundary and last-update time are set relative to now.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class ToolsTests
	{
		[Fact]
		public void EncryptionAndKerningToolsWriteTheirFilesAndTheChallengeCheckLogs()
		{
			string data = Game.TempDir();
			string font = Path.Combine(data, "Data/_Master/_Font/_Shruti Bold/font_shruti_bold.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(font));
			File.WriteAllText(font, "info face=\"Shruti\"\nchar id=65 x=3 y=0\nchar id=237 x=10 y=0\nchar id=66 x=20 y=0\n");
			// Encrypt is pressed twice, and the assertion below expects the encrypted form
			// followed by the plain text in the file.
			string output = Game.Run("wait 2; call LoadingController.Load 2; wait 1; type Hello world; press Encrypt; press Encrypt; press GENERATE", ("GAME_DATA_DIR", data));
			Assert.Equal(StringEncryption.Encrypt("Hello world") + "\n" + "Hello world\n", File.ReadAllText(Path.Combine(data, "Data/Encryption.txt")));
			Assert.Contains("Log: Hello world", output);
			// The font file defines chars 65, 237 and 66, and the expected output pairs 237 with
			// each of the other two before a total line.
			Assert.Equal(new[] { "kerning first=237 second=65  amount=10", "kerning first=237 second=66  amount=10", "Total lines: 2" },
				File.ReadAllLines(Path.Combine(data, "Data/_Master/_Font/_Shruti Bold/font_shruti_boldGeneratedKerning.txt")));
			Assert.Contains("Log: Successful", output);
		}

		[Fact]
		public void ThreadWorkRunsOnTheMainThreadAndThePoolGrowsAndShrinks()
		{
			using (var server = new Server.GameServer())
			{
				var host = Game.Host(server, TextWriter.Null);
				host.Run("call LoadingController.Load 2");
				int main = Thread.CurrentThread.ManagedThreadId, ranOn = -1;
				var done = new ManualResetEventSlim();
				// The worker only queues work for the main thread, so after done is signalled
				// ranOn must still be -1.
				ThreadHandler.RunThread(() => { ThreadHandler.RunOnMain(() => ranOn = Thread.CurrentThread.ManagedThreadId); done.Set(); });
				done.Wait(5000);
				Assert.Equal(-1, ranOn);
				// Advancing the host lets the main thread run the queued action, which records the
				// main thread's id.
				host.Run("wait 0.1");
				Assert.Equal(main, ranOn);

				AutoIncreasePool pool = null;
				Engine.Build(() =>
				{
					pool = new GameObject("Pool").AddComponent<AutoIncreasePool>();
					pool.mDefaultAmount = 2;
					pool.mObjectTemplate = Engine.Prefab(() => new GameObject("Pooled"));
				});
				// With a default amount of 2, releasing one object and getting again must hand
				// back that same instance.
				GameObject first = pool.GetObj(), second = pool.GetObj();
				pool.ReleaseObj(first);
				Assert.Same(first, pool.GetObj());
				// A third concurrent get exceeds the default, so the pool grows to three clones.
				GameObject extra = pool.GetObj();
				Assert.Equal(3, pool.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Pooled(Clone)"));
				pool.ReleaseObj(extra);
				// After a wait the extra clone is destroyed (Unity's == null), while the two
				// default objects survive.
				host.Run("wait 0.1");
				Assert.True(extra == null);
				Assert.False(first == null || second == null);
			}
		}

		[Fact]
		public void PlaneMeshIsAGridOfUpFacingTriangles()
		{
			// With 3 vertices per side there are 9 vertices and 2x2 quads of two triangles each:
			// 4*2*3 = 24 indices.
			Mesh mesh = PlaneMeshCreator.Create(3);
			Assert.Equal(9, mesh.vertices.Length);
			Assert.Equal(24, mesh.triangles.Length);
			Assert.True(mesh.vertices[0] == new Vector3(-0.5f, 0f, -0.5f));
			Assert.True(mesh.vertices[8] == new Vector3(0.5f, 0f, 0.5f));
			Assert.True(mesh.uv[8] == new Vector2(1f, 1f));
			Assert.All(mesh.normals, n => Assert.True(n == Vector3.up));
			// The first quad joins rows of three: vertices 0,3,4 and 0,4,1.
			Assert.Equal(new[] { 0, 3, 4, 0, 4, 1 }, mesh.triangles.Take(6));
		}

		/// <summary>
		/// The "s" format gives a sortable ISO-8601 time with no zone.
		/// </summary>
		static string Date(TimeSpan fromNow) { return DateTime.UtcNow.Add(fromNow).ToString("s"); }

		/// <summary>
		/// The challenge runs from 2 days ago to 7 days ahead; round One ends and round Two starts
		/// at roundChange.
		/// </summary>
		static CachedChallenge Cached(TimeSpan roundChange, TimeSpan lastUpdate)
		{
			string round(string name, TimeSpan start, TimeSpan end) =>
				"{\"Name\":\"" + name + "\",\"StartDate\":\"" + Date(start) + "\",\"EndDate\":\"" + Date(end) + "\",\"QualifyingPlayers\":10,\"Type\":\"Final\"}";
			string json = "{\"ChallengeId\":\"c1\",\"Name\":\"Cup\",\"Prizes\":[],\"DetailedPrizes\":[],\"Rules\":\"\",\"PrerequisitesMet\":true,"
				+ "\"StartDate\":\"" + Date(TimeSpan.FromDays(-2)) + "\",\"EndDate\":\"" + Date(TimeSpan.FromDays(7)) + "\",\"Rounds\":["
				+ round("One", TimeSpan.FromDays(-2), roundChange) + "," + round("Two", roundChange, TimeSpan.FromDays(7)) + "]}";
			return new CachedChallenge { mChallenge = "c1", mData = Json.Deserialize(json), mLastUpdated = DateTime.UtcNow.Add(lastUpdate) };
		}

		[Fact]
		public void ACachedChallengeUpdatesWhenItsRoundChangesOrItIsOld()
		{
			// Future boundary and 7 minutes old needs no update; a boundary crossed 5 minutes ago,
			// an age of 11 minutes, or an empty entry do.
			Assert.False(Cached(TimeSpan.FromDays(3), TimeSpan.FromMinutes(-7)).ShouldUpdate());
			Assert.True(Cached(TimeSpan.FromMinutes(-5), TimeSpan.FromMinutes(-7)).ShouldUpdate());
			Assert.True(Cached(TimeSpan.FromDays(3), TimeSpan.FromMinutes(-11)).ShouldUpdate());
			Assert.True(new CachedChallenge().ShouldUpdate());

			CachedChallenge played = Cached(TimeSpan.FromDays(3), TimeSpan.FromMinutes(-1));
			// A matching recently played id forces one update, and the second call returns false.
			CachedChallenge.recentlyPlayedChallenge = "c1";
			Assert.True(played.ShouldUpdate());
			Assert.False(played.ShouldUpdate());

			var culture = System.Globalization.CultureInfo.CurrentCulture;
			// Printing under de-DE and parsing under en-US checks the round trip does not depend
			// on culture.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			string printed = played.ToString();
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			CachedChallenge copy = CachedChallenge.Parse(printed);
			System.Globalization.CultureInfo.CurrentCulture = culture;
			Assert.Equal("c1", copy.mChallenge);
			Assert.Equal(Json.Serialize(played.mData), Json.Serialize(copy.mData));
			Assert.True(Math.Abs((copy.mLastUpdated - played.mLastUpdated).TotalSeconds) < 1);
		}

		[Fact]
		public void TheChallengeCacheMatchesChallengesById()
		{
			ChallengeData[] Fetched() { return new[] { new ChallengeData(Cached(TimeSpan.FromDays(3), TimeSpan.Zero).mData) }; }
			ChallengeCache.FillCache(Fetched());
			Assert.True(ChallengeCache.CacheIsIntact(Fetched()));
			ChallengeCache.UpdateCache(Fetched());
			Assert.Equal(1, ChallengeCache.CacheCount);
			// The cache is static, so it is cleared to leave no state for other tests.
			ChallengeCache.ClearCache();
		}
	}
}
