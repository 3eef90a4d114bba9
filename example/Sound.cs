// The sound objects of the menu scene: the SoundBank prefab in Resources with placeholder clips,
// the SoundManager with its sources, the music manager with its pool of sources, and the
// ambience player.
using UnityEngine;
using static Example.Build;

namespace Example
{
	/// <summary>
	/// Declares the menu scene's sound objects. The constants below index Bank, and both
	/// RegisterBank and Effect read Bank by those indices.
	/// </summary>
	static class Sound
	{
		/// <summary>
		/// Each constant is the position of its entry in Bank, so a new sound needs its constant
		/// and its Bank entry added at the same place. For example, Ambience is 1, the second
		/// entry, StadiumAmbience.
		/// </summary>
		public const int Click = 0, Ambience = 1, Unlock = 2, CrowdLow = 3, CrowdMid = 4, CrowdHigh = 5, KickNormal = 6, KickStrong = 7,
			CrowdCheer = 8, TargetHit = 9, Goal = 10, CrowdMiss = 11, DefenderHit = 12, GoalieLaugh = 13, GoalieHit = 14, Pickup = 15, ScoreCount = 16;

		/// <summary>
		/// Each entry's name is also passed to Audio for that sound's one clip.
		/// </summary>
		static readonly Sound_[] Bank =
		{
			new Sound_("ButtonClick", SoundFamily.OneShot, SoundCategory.GUI_Button),
			new Sound_("StadiumAmbience", SoundFamily.Loop, SoundCategory.GUI_Event),
			new Sound_("PlayerUnlocked", SoundFamily.OneShot, SoundCategory.GUI_Event),
			new Sound_("CrowdLow", SoundFamily.Loop, SoundCategory.Feedback),
			new Sound_("CrowdMid", SoundFamily.Loop, SoundCategory.Feedback),
			new Sound_("CrowdHigh", SoundFamily.Loop, SoundCategory.Feedback),
			new Sound_("KickNormal", SoundFamily.OneShot, SoundCategory.Player),
			new Sound_("KickStrong", SoundFamily.OneShot, SoundCategory.Player),
			new Sound_("CrowdCheer", SoundFamily.OneShot, SoundCategory.Feedback),
			new Sound_("TargetHit", SoundFamily.OneShot, SoundCategory.Feedback),
			new Sound_("Goal", SoundFamily.OneShot, SoundCategory.Feedback),
			new Sound_("CrowdMiss", SoundFamily.OneShot, SoundCategory.Feedback),
			new Sound_("DefenderHit", SoundFamily.OneShot, SoundCategory.Cartoon),
			new Sound_("GoalieLaugh", SoundFamily.OneShot, SoundCategory.Cartoon),
			new Sound_("GoalieHit", SoundFamily.OneShot, SoundCategory.Cartoon),
			new Sound_("SupporterPickup", SoundFamily.OneShot, SoundCategory.Feedback),
			new Sound_("ScoreCount", SoundFamily.OneShot, SoundCategory.GUI_Event),
		};

		struct Sound_
		{
			public string Name; public SoundFamily Family; public SoundCategory Category;
			public Sound_(string name, SoundFamily family, SoundCategory category) { Name = name; Family = family; Category = category; }
		}

		/// <summary>The bank lives in a Resources folder, where SoundBank.LoadBank finds it in every scene.</summary>
		public static void RegisterBank()
		{
			Resources.Register("SoundBank", Engine.Prefab(() =>
			{
				GameObject go = Go("SoundBank");
				// ConvertAll keeps Bank's order, so index i in mSounds holds the same sound as
				// constant i. The global:: prefix is needed because Sound inside this namespace
				// means this class.
				Add<SoundBank>(go, b => b.mSounds = System.Array.ConvertAll(Bank, s => new global::Sound
				{
					// Every sound gets full volume and exactly one clip.
					Name = s.Name, mFamily = s.Family, mCategory = s.Category, mVolume = 1f, mAudioClips = new[] { Audio(s.Name) }
				}));
				return go;
			}));
		}

		public static SoundEffect Effect(GameObject go, int index)
		{
			// Family and category are copied from Bank so the effect agrees with the bank entry at
			// that index. Bank has 17 entries, so an index outside 0 to 16 throws.
			return Add<SoundEffect>(go, e => e.mSound = new SoundPosition { mSoundIndex = index, mFamily = Bank[index].Family, mCategory = Bank[index].Category });
		}

		public static void Create()
		{
			GameObject manager = Go("SoundManager");
			Add<SoundManager>(manager, m =>
			{
				m.mOneShotSource = Source("OneShot", manager.transform);
				m.mLoopSource1 = Source("Loop1", manager.transform);
				m.mLoopSource2 = Source("Loop2", manager.transform);
				m.mRepeatPitchSources = new[] { Source("Repeat1", manager.transform), Source("Repeat2", manager.transform) };
			});

			GameObject music = Go("EliasMusicManager");
			Add<EliasMusicManager>(music, m => m.mAudioSourcePool = Add<AutoIncreasePool>(Go("MusicSources", music.transform), p =>
			{
				p.mDefaultAmount = 2;
				p.mObjectTemplate = Engine.Prefab(() => Source("MusicSource", null).gameObject);
			}));

			GameObject ambience = Go("AmbiencePlayer");
			// The ambience effect sits on the player's own object and uses the Ambience entry,
			// which is a loop.
			Add<AmbiencePlayer>(ambience, a => a.mSound = Effect(ambience, Ambience));
		}

		/// <summary>
		/// playOnAwake is turned off so that no source plays by itself when the scene starts.
		/// </summary>
		static AudioSource Source(string name, Transform parent) { return Add<AudioSource>(Go(name, parent), s => s.playOnAwake = false); }
	}
}
