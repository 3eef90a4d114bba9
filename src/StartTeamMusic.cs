/*
 * Chooses a track for the current team, or DefaultMusicTrack, and fades it in while fading out
 * other music, once, 0.1 seconds after Awake.
 */
using UnityEngine;

public class StartTeamMusic : MonoBehaviour
{

	[System.Serializable]
	public class TeamMusic
	{
		public Team SelectedTeam;
		public string MusicTrack;
		public float Volume;
		public float FadeSpeed;
		public float FadeOutSpeed;
		public bool PlayOnAwake;
	}

	public TeamMusic DefaultMusicTrack;
	public TeamMusic[] TeamMusicTracks;
	
	private bool mStarted;
	private bool mPlayDefault;
	
	void Awake()
	{
		for(int i=0; i<TeamMusicTracks.Length; i++)
		{
			if(TeamMusicTracks[i].SelectedTeam == QuaroLiaControl.Team && TeamMusicTracks[i].PlayOnAwake)
			{
				Invoke("PlayMusic", 0.1f);
				mPlayDefault = false;
				return;
			}
		}
		// The default track plays whenever no entry for the current team has PlayOnAwake set, so
		// PlayMusic is always scheduled.
		mPlayDefault = true;
		Invoke("PlayMusic", 0.1f);
	}
	
	public void PlayMusic()
	{
		if(!mStarted)
		{
			if(mPlayDefault)
			{
				EliasMusicManager.FadeInMusicAndFadeOutOthersWithSpeed(DefaultMusicTrack.MusicTrack, DefaultMusicTrack.Volume, DefaultMusicTrack.FadeSpeed, DefaultMusicTrack.FadeOutSpeed);
				mStarted = true;
				return;
			}
			// Every entry for the current team is started, not only the first, and each start
			// fades out the tracks before it. With several matches, the last one keeps playing.
			for(int i=0; i<TeamMusicTracks.Length; i++)
			{
				if(TeamMusicTracks[i].SelectedTeam == QuaroLiaControl.Team)
				{
					EliasMusicManager.FadeInMusicAndFadeOutOthersWithSpeed(TeamMusicTracks[i].MusicTrack, TeamMusicTracks[i].Volume, TeamMusicTracks[i].FadeSpeed, TeamMusicTracks[i].FadeOutSpeed);
					mStarted = true;
				}
			}
		}
	}
}
