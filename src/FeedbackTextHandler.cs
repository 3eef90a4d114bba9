/*
 * Activates the `FeedbackTextOld` entry at the given index, and logs an error and does nothing for
 * a negative, out-of-range or empty slot.
 */
using UnityEngine;

/** Handles the feedback text objects on the stage. */
public class FeedbackTextHandler : MonoBehaviour
{
    public FeedbackTextOld [] mTexts;
    
    public void GiveFeedback(int feedbackIndex)
    {
        if (feedbackIndex < 0 || feedbackIndex >= this.mTexts.Length || this.mTexts[feedbackIndex] == null)
        {
            Debug.LogError("FeedbackText index didn't really work out.");
            return;
        }

        this.mTexts[feedbackIndex].Activate();
    }
}
