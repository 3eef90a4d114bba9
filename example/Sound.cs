// The sound objects of the menu scene: the SoundBank prefab in Resources with placeholder clips,
// the SoundManager with its sources, the music manager with its pool of sources, and the
// ambience player.
using UnityEngine;
using static Example.Build;

namespace Example
{
	static class Sound
	{
		public const int Click = 0, Ambience = 1, Unlock = 2;

		static readonly Sound_[] Bank =
		{
			new Sound_("ButtonClick", SoundFamily.OneShot, SoundCategory.GUI_Button),
			new Sound_("StadiumAmbience", SoundFamily.Loop, SoundCategory.GUI_Event),
			new Sound_("PlayerUnlocked", SoundFamily.OneShot, SoundCategory.GUI_Event),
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
				Add<SoundBank>(go, b => b.mSounds = System.Array.ConvertAll(Bank, s => new global::Sound
				{
					Name = s.Name, mFamily = s.Family, mCategory = s.Category, mVolume = 1f, mAudioClips = new[] { Audio(s.Name) }
				}));
				return go;
			}));
		}

		public static SoundEffect Effect(GameObject go, int index)
		{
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
			Add<AmbiencePlayer>(ambience, a => a.mSound = Effect(ambience, Ambience));
		}

		static AudioSource Source(string name, Transform parent) { return Add<AudioSource>(Go(name, parent), s => s.playOnAwake = false); }
	}
}
