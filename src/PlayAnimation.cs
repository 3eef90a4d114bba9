/*
 * Plays the assigned clip by name on the assigned Animation component when PlayAnimClip is
 * invoked.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{ 
	public AnimationClip mClip; 
	public Animation mAnim;
	
	void PlayAnimClip()
	{
		mAnim.Play(mClip.name);
	}
}
