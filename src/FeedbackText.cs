/*
 * Keeps a localized text object shown only while its `AnimatedObject` animation runs. It
 * subscribes to the animation's start and end events in `Awake`, starts hidden, and unsubscribes
 * in `OnDestroy`.
 */
using UnityEngine;

public class FeedbackText : LanguageObject
{
    private AnimatedObject mAnimObj;

    protected override void Awake()
    {
        base.Awake();
        this.mAnimObj = GetComponent<AnimatedObject>();
        this.mAnimObj.OnStartEvent += EnableObject;
        this.mAnimObj.OnEndEvent += DisableObject;
        this.SetObjectActive(false);
    }

    private void EnableObject()
    {
        this.SetObjectActive(true);
    }

    private void DisableObject()
    {
        this.SetObjectActive(false);
    }

    private void OnDestroy()
    {
        // Removes the handlers so the animation object holds no references to a destroyed
        // component.
        this.mAnimObj.OnStartEvent -= this.EnableObject;
        this.mAnimObj.OnEndEvent -= this.DisableObject;
    }
}
