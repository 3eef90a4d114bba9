/*
 * Checks the scoring rules on a practice match that MatchFixture builds once in this process and
 * shares with every test in the class. The test class constructor runs before each test: it starts
 * a fresh session and a shot with 0.5 aimed at the stage target, so each test reads its first shot
 * through Shot. EngineCollection puts all in-process engine tests into one xUnit collection so
 * they never run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Tests that run the engine in this process take turns: it is one player.</summary>
	[CollectionDefinition("Engine")]
	public class EngineCollection { }

	/// <summary>The practice match scene, built in this process by the example host, for the scoring rules.</summary>
	public class MatchFixture : IDisposable
	{
		readonly Server.GameServer mServer = new Server.GameServer();
		public readonly Example.Host Host;

		public MatchFixture()
		{
			(Host = Game.Host(mServer, TextWriter.Null)).Play("wait 2; tap Menu/_02MainMenu/PracticeButton; wait 1; tap HowToPlay/DoneButton; wait 0.5");
		}

		public void Dispose() { mServer.Dispose(); }
	}

	[Collection("Engine")]
	public class ScoringTests : IClassFixture<MatchFixture>
	{
		readonly MatchFixture mMatch;

		public ScoringTests(MatchFixture match)
		{
			mMatch = match;
			ScoreHandler.BeginSession();
			ScoreHandler.BeginShot(0.5f);
			ScoreHandler.RegisterCurrentTarget(UnityEngine.Object.FindObjectOfType<StageTarget>());
		}

		static ShotResult Shot { get { return ScoreHandler.SessionResult.mShots[0]; } }

		[Fact]
		public void SpinAndPrecisionScoreByDistanceAndMoveThePowerBar()
		{
			ScoreHandler.RegisterSpin(1.0, false);
			ScoreHandler.RegisterPrecision(0.25);
			Assert.Equal(15000, Shot.mSpinnScore, 3);
			Assert.Equal(10000, Shot.mPrecisionScore, 3);
			// (0.5 + 0.35 / 10 + 0.625 / 10) * (0.625 + 4) / 5
			Assert.Equal(0.5526875f, BallMovement.Velocity, 4);

			ScoreHandler.RegisterSpin(0.0625, true);
			ScoreHandler.RegisterPrecision(0.0);
			// A weaker spin and zero precision after the first values leave both scores unchanged,
			// so a shot is expected to keep its best values.
			Assert.Equal(15000, Shot.mSpinnScore, 3);
			Assert.Equal(10000, Shot.mPrecisionScore, 3);
		}

		[Fact]
		public void FeedbackIndexIsTheHighestLevelReached()
		{
			Assert.Equal(0, ScoreHandler.GetFeedbackIndex(0.39));
			// 0.39 and 0.41 bracket the first level, so the boundary is expected between them; 1.0
			// must reach the top level, 8.
			Assert.Equal(1, ScoreHandler.GetFeedbackIndex(0.41));
			Assert.Equal(5, ScoreHandler.GetFeedbackIndex(0.85));
			Assert.Equal(8, ScoreHandler.GetFeedbackIndex(1.0));
		}

		[Fact]
		public void InterceptsCostPowerDownToZero()
		{
			ScoreHandler.RegisterIntercept();
			Assert.Equal(0.1f, BallMovement.Velocity, 4);
			ScoreHandler.RegisterIntercept();
			// From the constructor's 0.5 shot, the first intercept leaves 0.1 on the bar, and the
			// second takes it to exactly 0 rather than below.
			Assert.Equal(0f, BallMovement.Velocity);
			Assert.True(Shot.mScoreResults[0].Intercept);
		}

		[Fact]
		public void AGoalScoresTheShotTimesThePowerBarAndAMissScoresNothing()
		{
			ScoreHandler.RegisterSpin(1.0, false);
			ScoreHandler.RegisterPrecision(1.0);
			double bar = BallMovement.Velocity;
			double goal = ScoreHandler.EndShot(true, 7);
			// Worked: a bar of 0.6 gives an expected goal score of 30000 × 1.6 = 48000. A
			// precision of 0 compares after rounding to whole numbers.
			Assert.Equal(30000 * (1 + bar), goal, 0);
			Assert.Equal(7, Shot.mPickupScore);
			Assert.Equal(goal, ScoreHandler.Score);

			ScoreHandler.BeginShot(0.5f);
			ScoreHandler.RegisterSpin(1.0, false);
			Assert.Equal(0, ScoreHandler.EndShot(false, 7));
			// A miss scores 0 and leaves the session score at the first goal's value.
			Assert.Equal(goal, ScoreHandler.Score);
			Assert.False(ScoreHandler.SessionResult.mShots[1].mGoal);
		}

		[Fact]
		public void AFadedCheerStopsItsLoopAndTheSmashedGoalieLeavesAHole()
		{
			CrowdCheer cheer = UnityEngine.Object.FindObjectOfType<CrowdCheer>();
			AudioSource Loop() { return UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name == "CrowdMid"); }
			cheer.SetCheerValue(0.6f);
			float volume = Loop().volume;
			cheer.FadeOutCheer();
			mMatch.Host.Run("wait 0.1");
			// After 0.1 s the loop may have dropped by at most 0.1, so the fade must be gradual;
			// after 4 more seconds the loop must have stopped.
			Assert.InRange(Loop().volume, volume - 0.1f, volume);
			mMatch.Host.Run("wait 4");
			Assert.Null(Loop());

			GoalHole hole = UnityEngine.Object.FindObjectOfType<GoalHole>();
			float z = hole.Z;
			hole.Place(new Vector3(2f, 1f, z + 3f));
			Assert.True(hole.renderer.enabled);
			// The hole is placed 3 further along z but must keep its own Z, so placing it takes
			// only x and y.
			Assert.True(hole.transform.position == new Vector3(2f, 1f, z));
		}
	}
}
