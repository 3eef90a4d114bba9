// Scene 1, the match, as the scene file holds it: the game controller and all it references, the
// stage generator with its prefabs, feedback, camera, gauges, the tutorial and the match scene's
// own menu screens. Art is blank placeholders; clips carry the names and events the scripts use.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	/// <summary>
	/// Host registers Create as scene 1, and RegisterPrefabs runs in the host's constructor before
	/// any scene loads.
	/// </summary>
	static class MatchScene
	{
		/// <summary>
		/// The ball's starting height, -1.09.
		/// </summary>
		const float Ground = -1f - 0.09f;

		/// <summary>The defenders' bodies the obstacles load by name.</summary>
		public static void RegisterPrefabs()
		{
			for (int i = 0; i < 2; i++)
			{
				// Registers two bodies, Enemy0 and Enemy1, which matches the mAtlasCharacterCount
				// of 2 set on the defender prefab.
				Resources.Register("Enemy" + i, Engine.Prefab(() =>
				{
					GameObject enemy = Go("Enemy" + i);
					Atlas(enemy, false, "idle", "running", "flying");
					return enemy;
				}));
			}
		}

		public static void Create()
		{
			// The menu scene's choice popups, text scroll popups and spinner are built again here,
			// first of all.
			MenuScene.ChoicePopups(Go("ChoicePopups").transform);
			MenuScene.TextScrollPopups(Go("TextScrollPopups").transform);
			MenuScene.Spinner();

			GameObject ballObject = Go("Ball");
			// The Player tag is what the stadium lights' DynamicDirectionalLight reacts to.
			ballObject.tag = "Player";
			ballObject.transform.position = new Vector3(0f, Ground, 0f);
			Add<SphereCollider>(ballObject, c => c.radius = 0.5f);
			// A kinematic body is moved by script, not by physics.
			Add<Rigidbody>(ballObject, r => r.isKinematic = true);
			// A flat curve: the side velocity factor is 1 at every point.
			BallMovement ball = Add<BallMovement>(ballObject, b => b.mWeirdSideVelocity = AnimationCurve.Linear(0f, 1f, 1f, 1f));
			Add<BallTrailAura>(Go("TrailAura", ballObject.transform), a => a.mBall = ball);
			// The shadow follows the ball with its height locked.
			Add<HardFollow>(Go("BallShadow"), f => { f.mTarget = ballObject.transform; f.mYLocked = true; });
			// The pitch texture scrolls at 0.2 per second along V.
			Add<UVTextureScroll>(Quad("Pitch", null).gameObject, u => u.mVelocity = new Vector2(0f, 0.2f));
			Add<RandomUVTextureOffset>(Quad("Crowd", null).gameObject, u => u.mVelocity = 0.05f);
			GameObject aura = Go("Aura", ballObject.transform);
			Add<ParticleSystem>(aura);
			Add<BallAura>(aura, a => a.mLight = Add<Light>(Go("AuraLight", aura.transform)));

			// Controls update before the launcher, so the press that launches is not also a tap.
			BallControl control = Add<BallControl>(Go("BallControl"), c =>
			{
				c.mBall = ball;
				c.mControlScheme = ControlScheme.Keyboard;
				c.mSmoothLRCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			});
			global::Launcher launcher = LaunchMeter();

			GameObject stageObject = Go("Stage");
			Stage stage = Add<Stage>(stageObject);
			// Each prefab field gets the transform or component that Engine.Prefab returns for its
			// builder.
			StageGenerator generator = Add<StageGenerator>(stageObject, g =>
			{
				g.mTargetPrefab = TargetPrefab();
				g.mObstaclePrefab = ObstaclePrefab();
				g.mGoalPrefab = GoalPrefab();
				g.mPointPrefab = PickupPrefab();
				g.mCreateWindTrails = true;
				g.mWindPrefab = WindPrefab();
			});

			GameObject cam = Go("GameCamera");
			cam.tag = "MainCamera";
			Add<Camera>(cam, c => c.fieldOfView = 60f);
			// Linear curves appear throughout this scene wherever a script needs a curve.
			Add<CameraController>(cam, c => c.mStopMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f));
			Add<VelocityFoV>(cam);
			GameObject lights = Go("StadiumLights");
			// A trigger box centred 65 units ahead on z: 40 wide, 10 high and 20 deep, so it spans
			// z 55 to 75.
			Add<BoxCollider>(lights, c => { c.isTrigger = true; c.center = new Vector3(0f, 0f, 65f); c.size = new Vector3(40f, 10f, 20f); });
			Add<DynamicDirectionalLight>(lights, d => { d.mLights = new[] { Add<Light>(Go("Floodlight", lights.transform)) }; d.mInteractWithTags = new[] { "Player" }; });

			GameObject speedometer = Go("Speedometer");
			Add<Speedometer>(speedometer, s => s.mNeedle = Go("Needle", speedometer.transform).transform);
			Feedback();
			Ticker();

			GameObject characterObject = Go("PlayerCharacter");
			PlayerCharacter character = Add<PlayerCharacter>(characterObject, p =>
			{
				p.mBody = Quad("Body", characterObject.transform);
				p.mHead = Quad("Head", characterObject.transform);
				p.mName = Sprite("Name", characterObject.transform);
				// The name SpriteText gets a MeshRenderer of its own on the same object.
				Add<MeshRenderer>(p.mName.gameObject);
			});

			Add<GameController>(Go("GameController"), g =>
			{
				g.mBallControl = control;
				g.mLauncher = launcher;
				g.mStage = stage;
				g.mStageGenerator = generator;
				// League 1 gives target spreads of 1 to 2.5 and a goalie smash requirement of 0.5.
				g.mStageTemplate = Template(g.transform, "DefaultTemplate", 1);
				g.mGamePlayMusic = new GameplayMusic { ChargeMusic = "Music/ChargeTheme", FlyMusic = "Music/FlyTheme", MusicVolume = 0.8f, QuickFadeSpeed = 4f, SlowFadeSpeed = 1f };
				g.mGameCam = cam.GetComponent<Camera>();
				g.mGUIBackground = Go("GUIBackground", g.transform);
				g.mTutorial = Tutorial();
				g.mPlayerCharacter = character;
				g.mPlayerName = Sprite("PlayerName", g.transform);
				// A 2-second pan clip that does not play on its own.
				g.mPanCamera = Animated("PanCamera", g.transform, "anim_panCamera", 2f);
			});

			// The score screens are built last, under one Menu object.
			ScoreScreens(Go("Menu"));
		}

		/// <summary>A stage template a league: targets spread further and the goalie is harder to smash as the league rises.</summary>
		public static StageTemplate Template(Transform parent, string name, int league)
		{
			// For example, league 2 gives a minimum spread of 1.5, a maximum of 3.5 and a smash
			// requirement of 0.65. The streaks and obstacle spreads do not depend on the league.
			return Add<StageTemplate>(Go(name, parent), t =>
			{
				t.mStreaks = new[] { 2, 3, 2, 3 };
				t.mTargetMinSpread = 0.5f + 0.5f * league;
				t.mTargetMaxSpread = 1.5f + league;
				t.mObstacleMinSpread = 3f;
				t.mObstacleMaxSpread = 6f;
				t.mGoalieSmashRequirement = 0.35f + 0.15f * league;
			});
		}

		/// <summary>An object with an Animation and an AnimatedObject; the first clip is the default.</summary>
		static AnimatedObject Animated(string name, Transform parent, string clip, float length, params (string Name, float Length, WrapMode Mode)[] more)
		{
			GameObject go = Go(name, parent);
			// The first clip becomes the default and is stored under its own name.
			// playAutomatically is false, so nothing runs until a script asks.
			Animation anim = Add<Animation>(go, a => { a.playAutomatically = false; a.clip = Clip(clip, length); a.AddClip(a.clip, clip); });
			// Each extra clip keeps the wrap mode given with it.
			foreach (var m in more)
			{
				AnimationClip c = Clip(m.Name, m.Length);
				c.wrapMode = m.Mode;
				anim.AddClip(c, m.Name);
			}
			return Add<AnimatedObject>(go);
		}

		static global::Launcher LaunchMeter()
		{
			GameObject root = Go("Launcher");
			GameObject meter = Go("Meter", root.transform);
			return Add<global::Launcher>(root, l =>
			{
				l.mGFXObject = meter;
				l.mGFXEaseIn = AnimationCurve.Linear(0f, 0f, 1f, 1f);
				l.mCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
				l.mBar = Add<UIProgressBar>(Go("Bar", meter.transform), b => b.controlIsEnabled = false);
				// The enter clip, 0.5 s, is the default; the pulsate clip loops every second. Both
				// names come from the Launcher constants.
				l.mLaunchText = Animated("LaunchText", root.transform, global::Launcher.LAUNCHTEXT_ENTER, 0.5f, (global::Launcher.LAUNCHTEXT_PULSATE, 1f, WrapMode.Loop));
				Tag("Text", l.mLaunchText.transform, "LAUNCH_TEXT");
				// The launch text starts hidden.
				l.mLaunchText.gameObject.SetActive(false);
				l.mShakeRatio = 0.8f;
				l.mShakeForce = 0.5f;
				l.mShakeTime = 0.3f;
				l.mSFXHitNormal = Example.Sound.Effect(root, Example.Sound.KickNormal);
				l.mSFXHitStrong = Example.Sound.Effect(root, Example.Sound.KickStrong);
				l.mSFXCrowdCheer = Example.Sound.Effect(root, Example.Sound.CrowdCheer);
			});
		}

		static void Atlas(GameObject go, bool managed, params string[] ids)
		{
			Add<AtlasCharacter>(go, a =>
			{
				a.mIsManaged = managed;
				// Each ID gets one inactive child of the same name. The bodies keep the order of
				// the IDs given.
				a.mAtlasBodies = ids.Select(id => new AtlasBody { ID = id, mGameObjects = new[] { Go(id, go.transform, false) } }).ToArray();
			});
		}

		static Transform TargetPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject target = Go("Target");
				Add<StageTarget>(target, t =>
				{
					t.mRenderer = Quad("Ring", target.transform);
					t.mWeakHitParticles = Add<ParticleSystem>(Go("WeakHit", target.transform));
					t.mNormalHitParticles = Add<ParticleSystem>(Go("NormalHit", target.transform));
					t.mPerfectHitParticles = Add<ParticleSystem>(Go("PerfectHit", target.transform));
					// The weak, normal and perfect hits share one sound source.
					t.mSFXHitWeak = t.mSFXHitNormal = t.mSFXHitPerfect = Example.Sound.Effect(target, Example.Sound.TargetHit);
					t.mSFXCrowdCheer = Example.Sound.Effect(target, Example.Sound.CrowdCheer);
					t.mSpinnMarker = Quad("SpinMarker", target.transform).transform;
					t.mRotator = Add<Rotator>(Go("Rotator", target.transform));
					t.mGFXStartColor = Color.white;
					t.mGFXEndColor = Color.yellow;
				});
				return target;
			}).transform;
		}

		static Transform ObstaclePrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject obstacle = Go("Defender");
				// A 1.5 by 3.5 by 1 box, moved by script like the ball.
				Add<BoxCollider>(obstacle, c => c.size = new Vector3(1.5f, 3.5f, 1f));
				Add<Rigidbody>(obstacle, r => r.isKinematic = true);
				Add<StageObstacle>(obstacle, o =>
				{
					o.mMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
					o.mAtlasCharacterCount = 2;
					o.mHitParticles = Add<ParticleSystem>(Go("Hit", obstacle.transform));
					o.mHitSFX = Example.Sound.Effect(obstacle, Example.Sound.DefenderHit);
					o.mCrowdMissSFX = Example.Sound.Effect(obstacle, Example.Sound.CrowdMiss);
					o.mDropShadow = Go("DropShadow", obstacle.transform);
					o.mGrassR = Add<ParticleSystem>(Go("GrassR", obstacle.transform));
					o.mGrassL = Add<ParticleSystem>(Go("GrassL", obstacle.transform));
					o.mSmashedMaterial = new Material { name = "Smashed" };
				});
				return obstacle;
			}).transform;
		}

		static Transform PickupPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject pickup = Go("Supporter");
				Add<SphereCollider>(pickup, c => { c.radius = 0.5f; c.isTrigger = true; });
				Animation anim = Add<Animation>(pickup, a => a.playAutomatically = false);
				// The rotating clip loops and is the default; the pick-up clip lasts 0.5 s.
				AnimationClip rotating = Clip("anim_supporter_rotating", 1f), pickedUp = Clip("anim_supporter_pickedUp", 0.5f);
				rotating.wrapMode = WrapMode.Loop;
				anim.AddClip(rotating, rotating.name);
				anim.AddClip(pickedUp, pickedUp.name);
				anim.clip = rotating;
				Add<AnimatedObject>(pickup);
				Add<StagePointPickup>(pickup, p => { p.mAnimRotating = rotating; p.mAnimPickedUp = pickedUp; p.mHitSFX = Example.Sound.Effect(pickup, Example.Sound.Pickup); });
				return pickup;
			}).transform;
		}

		static TargetWindTrail WindPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject wind = Go("WindTrail");
				Add<BoxCollider>(wind, c => { c.isTrigger = true; c.size = new Vector3(2f, 4f, 1f); });
				GameObject line = Go("Line", wind.transform);
				Add<LineRenderer>(line);
				Add<TargetWindTrail>(wind, t =>
				{
					// Eight segments. The tip curve falls from 1 to 0 and the tail curve rises
					// from 0 to 1.
					t.mWindTrail = Add<WindTrail>(line, w => { w.mSegments = 8; w.mTip = AnimationCurve.Linear(0f, 1f, 1f, 0f); w.mTail = AnimationCurve.Linear(0f, 0f, 1f, 1f); });
					t.mSpeed = 20f;
					t.mSegmentLength = 1f;
					t.mWidth = 2f;
					t.mHeight = 2f;
					t.mConeMax = 0.2f;
					t.mGravity = 0.01f;
					t.mGravityCoeff = 0.9f;
				});
				return wind;
			}).GetComponent<TargetWindTrail>();
		}

		static Transform GoalPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject goal = Go("Goal");
				// A 24-unit-wide box lowered by one unit.
				Add<BoxCollider>(goal, c => { c.center = new Vector3(0f, -1f, 0f); c.size = new Vector3(24f, 4f, 1f); });
				Add<MeshRenderer>(goal, r => r.material = new Material { name = "GoalNet" });
				Add<GoalRenderHandling>(goal, g => g.mPostSmashMaterial = new Material { name = "GoalNetSmashed" });
				GoalHole hole = Add<GoalHole>(Go("Hole", goal.transform), h => h.mNetDebris = Add<ParticleSystem>(Go("NetDebris", h.transform)));
				Add<MeshRenderer>(hole.gameObject);
				Add<StageGoal>(goal, s =>
				{
					s.mHole = hole;
					s.mSFXGoal = Example.Sound.Effect(goal, Example.Sound.Goal);
					s.mSFXCrowdCheer = Example.Sound.Effect(goal, Example.Sound.CrowdCheer);
					s.mSFXCrowdMiss = Example.Sound.Effect(goal, Example.Sound.CrowdMiss);
					s.mShakeForce = 1f;
					s.mShakeTime = 0.5f;
				});
				// The goalie sits one unit before the goal line, two levels down, as Goalie.Start expects.
				GameObject keeper = Go("Goalie", Go("GoalieHolder", goal.transform).transform);
				// Set local to the holder, so it moves with the goal wherever the prefab is
				// placed.
				keeper.transform.localPosition = new Vector3(0f, 0f, -1f);
				Add<BoxCollider>(keeper, c => { c.center = new Vector3(0f, -1f, 0f); c.size = new Vector3(2f, 4f, 1f); });
				Add<Rigidbody>(keeper, r => r.isKinematic = true);
				// A managed atlas with five bodies, one per face.
				Atlas(keeper, true, "confident", "normal", "scared", "laughing", "flying");
				Add<Goalie>(keeper, k =>
				{
					k.mHole = hole;
					k.mSFXGoalieHit = Example.Sound.Effect(keeper, Example.Sound.GoalieHit);
					k.mSFXGoalieLaugh = Example.Sound.Effect(keeper, Example.Sound.GoalieLaugh);
					k.mDropShadow = Go("DropShadow", keeper.transform);
					// Only two expressions are given: confident for ball speeds 0 to 0.5, and
					// normal for 0.5 to 1.
					k.mExpressions = new[]
					{
						new GoalieExpression { mAtlasBodyID = "confident", mBallSpeedLow = 0f, mBallSpeedHigh = 0.5f },
						new GoalieExpression { mAtlasBodyID = "normal", mBallSpeedLow = 0.5f, mBallSpeedHigh = 1f },
					};
					k.mHands = new[] { Hand(keeper.transform, "LeftHand"), Hand(keeper.transform, "RightHand") };
				});
				return goal;
			}).transform;
		}

		static GoalieHand Hand(Transform parent, string name)
		{
			GameObject hand = Go(name, parent);
			Add<Rigidbody>(hand, r => r.isKinematic = true);
			return Add<GoalieHand>(hand, h =>
			{
				h.mGFX = Go("GFX", hand.transform).transform;
				// The hand's button only shows graphics; with its control disabled it takes no
				// taps.
				h.mUIButton = Add<UIButton>(h.mGFX.gameObject, b => b.controlIsEnabled = false);
			});
		}

		static void Feedback()
		{
			GameObject root = Go("Feedback");
			// Nine level tags, FEEDBACK_0 to FEEDBACK_8.
			string[] levels = Enumerable.Range(0, 9).Select(i => "FEEDBACK_" + i).ToArray();
			Add<FeedbackHandler>(root, f =>
			{
				// Each level also gets an object named with an _Old suffix that carries a
				// FeedbackTextOld.
				f.mTextFeedback = Add<FeedbackTextHandler>(root, h => h.mTexts = levels.Select(l => Add<FeedbackTextOld>(Go(l + "_Old", root.transform))).ToArray());
				// Three crowd bands by ball velocity: 0 to 0.4, 0.4 to 0.8 and 0.8 to 1.
				f.mCrowdCheerFeedback = Add<CrowdCheer>(root, c => c.mTravelling = new[]
				{
					Cheer(root, Example.Sound.CrowdLow, 0f, 0.4f), Cheer(root, Example.Sound.CrowdMid, 0.4f, 0.8f), Cheer(root, Example.Sound.CrowdHigh, 0.8f, 1f),
				});
				f.mAnimatedFeedback = levels.Select(l => new AnimatedFeedback { mName = l, mAnimatedObject = FeedbackText(root.transform, l) }).ToArray();
				f.mMissedTapFeedback = new AnimatedFeedback { mName = "MissedTap", mAnimatedObject = FeedbackText(root.transform, "FEEDBACK_MISSED_TAP") };
				// Nine colours from red to green in steps of 1/8; index 4 is the halfway mix.
				f.mFeedbackColors = Enumerable.Range(0, 9).Select(i => Color.Lerp(Color.red, Color.green, i / 8f)).ToArray();
				f.mPortraitAnchor = Go("PortraitAnchor", root.transform).transform;
				f.mPlayerPortrait = Portrait(f.mPortraitAnchor);
				f.mGoalText = Animated("GoalText", root.transform, "anim_goalText", 1.5f);
				Tag("Text", f.mGoalText.transform, "GOAL_TEXT");
				f.mCrowdPhotos = Add<ParticleSystem>(Go("CrowdPhotos", root.transform));
				f.mConfetti = Add<ParticleSystem>(Go("Confetti", root.transform));
			});
		}

		static CheerData Cheer(GameObject root, int sound, float min, float max)
		{
			// Each band's volume runs from 0.3 to 1.
			return new CheerData { mSFX = Example.Sound.Effect(root, sound), mMinVelocity = min, mMaxVelocity = max, mMinVolume = 0.3f, mMaxVolume = 1f };
		}

		/// <summary>A feedback text: shown while its clip plays, in the child of the used language.</summary>
		static AnimatedObject FeedbackText(Transform parent, string tag)
		{
			// The clip name is "anim_" plus the tag in lower case; for example, FEEDBACK_3 gives
			// anim_feedback_3.
			AnimatedObject text = Animated(tag, parent, "anim_" + tag.ToLowerInvariant(), 0.8f);
			// The en and fr children both carry the same language tag.
			Tag("en", text.transform, tag);
			Tag("fr", text.transform, tag);
			Add<FeedbackText>(text.gameObject);
			return text;
		}

		static PlayerPortrait Portrait(Transform parent)
		{
			GameObject portrait = Go("PlayerPortrait", parent);
			Animation anim = Add<Animation>(portrait, a => a.playAutomatically = false);
			foreach (string state in new[] { "normal", "happy", "sad", "happy_invert", "sad_invert" })
			{
				// The clip name is ANIM_PREFIX with "xx" replaced by the state. That same name is
				// the key the clip is stored under.
				anim.AddClip(Clip(PlayerPortrait.ANIM_PREFIX.Replace("xx", state), 0.5f), PlayerPortrait.ANIM_PREFIX.Replace("xx", state));
			}
			return Add<PlayerPortrait>(portrait, p =>
			{
				p.mMesh = Quad("Face", portrait.transform);
				p.mAnimation = anim;
				p.mPortraitFrame = Add<UIButton>(Go("Frame", portrait.transform), b => b.controlIsEnabled = false);
				p.mPortraitBackground = Add<UIButton>(Go("Background", portrait.transform), b => b.controlIsEnabled = false);
				p.mPortraitColorNormal = Color.white;
				p.mPortraitColorGood = Color.green;
				p.mPortraitColorBad = Color.red;
			});
		}

		static void Ticker()
		{
			// The idle clip lasts 1 s and is the default; the tick clip plays once in 0.3 s.
			AnimatedObject anim = Animated("SupporterTicker", null, "anim_supporterTicker_idle", 1f, ("anim_supporterTicker_tick", 0.3f, WrapMode.Once));
			anim.GetComponent<Animation>().GetClip("anim_supporterTicker_idle").wrapMode = WrapMode.Loop;
			anim.GetComponent<Animation>()["anim_supporterTicker_idle"].wrapMode = WrapMode.Loop;
			Add<SupporterTicker>(anim.gameObject, t => { t.mAnimObj = anim; t.mText = Sprite("Count", anim.transform); });
		}

		static HowToPlay Tutorial()
		{
			GameObject root = Go("HowToPlay");
			return Add<HowToPlay>(root, h =>
			{
				h.mCenter = Go("Center", root.transform).transform;
				h.mRight = Go("Right", root.transform).transform;
				h.mLeft = Go("Left", root.transform).transform;
				// Set in world space: the side anchors sit 10 units to either side of the origin.
				h.mRight.position = Vector3.right * 10f;
				h.mLeft.position = Vector3.left * 10f;
				h.mPic = Go("Pic", root.transform).transform;
				// Both movements reach 1 after half a second.
				h.mInMovement = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
				h.mOutMovement = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
				// Three step texts, TUTORIAL_STEP_0 to TUTORIAL_STEP_2.
				h.mPrefabs = Enumerable.Range(0, 3).Select(i => Tag("Step" + i, root.transform, "TUTORIAL_STEP_" + i).gameObject).ToArray();
				Tag("Title", root.transform, "TUTORIAL_TITLE");
				Invoker("DoneButton", root.transform, "BUTTON_DONE", h, "Done");
				Invoker("HideForeverButton", root.transform, "BUTTON_HIDE_FOREVER", h, "HideForever");
			});
		}

		static void ScoreScreens(GameObject menu)
		{
			GameplayHooks hooks = Add<GameplayHooks>(menu);
			// The screens wake with the scene; the menu manager hides them at its start.
			GameObject summary = Go("_09ScoreSummary", menu.transform);
			Transform t = summary.transform;
			Animation anim = Add<Animation>(summary, a => a.playAutomatically = false);
			foreach (string name in new[] { "ScoreAnim", "FailAnim" })
			{
				// The clip counts each line up from 0 to its score, one after another.
				AnimationClip clip = Clip(name, 2f, new AnimationEvent { time = 0f, functionName = "PlaySFX", intParameter = name == "ScoreAnim" ? 0 : 1 });
				string[] fields = { "powerScoreAnim", "precisionScoreAnim", "goalScoreAnim", "totalScoreAnim" };
				// Field i rises from 0 to 1 between 0.5·i and 0.5·i + 0.5 s. Power counts over 0
				// to 0.5 s, precision 0.5 to 1, goal 1 to 1.5 and total 1.5 to 2, filling the
				// 2-second clip.
				for (int i = 0; i < fields.Length; i++) { clip.SetCurve("", typeof(ScoreSummaryManager), fields[i], AnimationCurve.Linear(i * 0.5f, 0f, i * 0.5f + 0.5f, 1f)); }
				anim.AddClip(clip, name);
			}
			Add<SFXArray>(summary, a => a.mSFXs = new[] { Example.Sound.Effect(summary, Example.Sound.CrowdCheer), Example.Sound.Effect(summary, Example.Sound.CrowdMiss) });
			Add<ScoreSummaryManager>(summary, s =>
			{
				s.mScoreAnim = anim;
				s.GOOD_GAME = "SCORE_SUMMARY_GOOD_GAME";
				s.GOAL = "SCORE_SUMMARY_GOAL";
				s.NICE_TRY = "SCORE_SUMMARY_NICE_TRY";
				s.PRACTICE = "SCORE_SUMMARY_PRACTICE";
				s.mTitle = Text("Title", t);
				s.mSubTitle = Text("SubTitle", t);
				s.mSupportPointsGainedObject = Go("SupportersGained", t);
				Tag("Label", s.mSupportPointsGainedObject.transform, "SCORE_SUMMARY_SUPPORTERS");
				s.mSupportPointsText = Sprite("Count", s.mSupportPointsGainedObject.transform);
				s.mPlayChallengeObject = Go("PlayChallenge", t);
				s.mDoCombos = Tag("DoCombos", t, "SCORE_SUMMARY_COMBOS").gameObject;
				s.mLeagueIndicator = Add<IndicateIndex>(Go("League", t), l => l.mObjects = new[] { "Qualifying", "QuarterFinal", "SemiFinal", "Final" }.Select(n => Go(n, l.transform)).ToArray());
				s.mShotIndicators = ShotBalls(t);
				s.mPreviousShotsObject = Go("PreviousShots", t);
				s.mPreviousShotsScore = Line(s.mPreviousShotsObject.transform, "SCORE_SUMMARY_PREVIOUS");
				// The object names and label tags differ from the fields: mPowerScore sits under
				// Spin, and mGoalScore under Power.
				s.mPowerScore = Line(Go("Spin", t).transform, "SCORE_SUMMARY_SPIN");
				s.mPrecisionScore = Line(Go("Precision", t).transform, "SCORE_SUMMARY_PRECISION");
				s.mGoalScore = Line(Go("Power", t).transform, "SCORE_SUMMARY_GOAL_SCORE");
				s.mFormBonusObject = Go("FormBonus", t);
				s.mFormBonusScore = Line(s.mFormBonusObject.transform, "SCORE_SUMMARY_FORM");
				s.mTotalScore = Line(Go("Total", t).transform, "SCORE_SUMMARY_TOTAL");
				s.mFinishCountingButton = Invoker("FinishButton", t, "BUTTON_FINISH", s, "FinishCounting").gameObject;
				s.mScoreCount = Example.Sound.Effect(summary, Example.Sound.ScoreCount);
				s.mForwardToNextShot = Invoker("NextShotButton", t, "BUTTON_NEXT_SHOT", hooks, "NextShot").gameObject;
				// The next-shot button also carries a ButtonSwitchScreen with mShowNoMenu set.
				Add<ButtonSwitchScreen>(s.mForwardToNextShot, b => b.mShowNoMenu = true);
				s.mForwardToMainMenu = Invoker("MainMenuButton", t, "BUTTON_MAIN_MENU", hooks, "BackToMenu").gameObject;
				s.mCancelToMainMenu = Invoker("QuitButton", t, "BUTTON_MAIN_MENU", hooks, "QuitSession").gameObject;
				// These two buttons differ only in the hooks method they call, BackToMenu or
				// QuitSession.
				s.mForwardToSelectChallenge = ToChallenges("ChallengesButton", t, hooks, "BackToMenu");
				s.mCancelToSelectChallenge = ToChallenges("QuitToChallengesButton", t, hooks, "QuitSession");
			});
			GameObject retry = Go("_10Retry", menu.transform);
			RetryController retryController = Add<RetryController>(retry, r =>
			{
				r.mChallengeTitle = Text("Title", retry.transform);
				Tag("Question", retry.transform, "RETRY_QUESTION");
				r.mCost0 = Sprite("Cost", retry.transform);
				r.mShotIndicators = ShotBalls(retry.transform);
				r.mLeagueIndicator = Add<IndicateIndex>(Go("League", retry.transform), l => l.mObjects = new[] { "Qualifying", "QuarterFinal", "SemiFinal", "Final" }.Select(n => Go(n, l.transform)).ToArray());
			});
			// The retry button is built after the controller so it can target it; the second cost
			// text sits on the button.
			GameObject retryButton = Invoker("RetryButton", retry.transform, "BUTTON_RETRY", retryController, "Retry").gameObject;
			retryController.mCost1 = Sprite("Cost", retryButton.transform);
			Invoker("GiveUpButton", retry.transform, "BUTTON_GIVE_UP", retryController, "GiveUp");
			// The manager knows both screens by ID, and each ID matches its screen object's name.
			Add<MenuManager>(menu, m => m.mScreens = new[]
			{
				new MenuScreen { screenID = "_09ScoreSummary", screenObject = summary },
				new MenuScreen { screenID = "_10Retry", screenObject = retry },
			});
		}

		static SpriteText Line(Transform parent, string labelTag)
		{
			Tag("Label", parent, labelTag);
			return Sprite("Score", parent);
		}

		static ShotIndicatorBall[] ShotBalls(Transform parent)
		{
			GameObject balls = Go("Shots", parent);
			// Five balls, Shot0 to Shot4, each with four inactive state children: Goal, Fail,
			// Current and Remain.
			return Enumerable.Range(0, 5).Select(i => Add<ShotIndicatorBall>(Go("Shot" + i, balls.transform), b =>
				b.mStateObjects = new[] { "Goal", "Fail", "Current", "Remain" }.Select(n => Go(n, b.transform, false)).ToArray())).ToArray();
		}

		/// <summary>Back to the menu scene, where the select-challenge screen shows on load.</summary>
		static GameObject ToChallenges(string name, Transform parent, GameplayHooks hooks, string method)
		{
			GameObject go = Go(name, parent);
			Tag("Label", go.transform, "BUTTON_SELECT_CHALLENGE");
			Add<UIButton>(go, b => { b.scriptWithMethodToInvoke = hooks; b.methodToInvoke = method; });
			// mOnNextLoad is set with _05SelectChallenge as the screen to show.
			Add<ButtonSwitchScreen>(go, b => { b.mScreenID = "_05SelectChallenge"; b.mOnNextLoad = true; });
			return go;
		}
	}
}
