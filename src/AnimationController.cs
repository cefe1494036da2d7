/*
 * Static helpers that start linear iTween tweens on a given object (scale, rotate-by and move-to,
 * each with duration, delay and loop type) and a wrapper that runs a fade on a UIFader.
 */
using UnityEngine;

public class AnimationController
{
    //ScaleAnimation
    public static void ScaleAnim(GameObject gameObject, float scaleMultiplier, float duration, float delay, iTween.LoopType loopType)
    {
        // The target scale is uniform, so a multiplier of 1.1 tweens toward (1.1, 1.1, 1.1)
        // regardless of the object's current non-uniform scale.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * scaleMultiplier, "time", duration, "delay", delay, "looptype", loopType, "easetype", iTween.EaseType.linear));
    }

    public static void RotateAnim(GameObject gameObject, Vector3 angle, float duration, float delay, iTween.LoopType loopType)
        {
        // iTween's RotateBy amount is measured in full turns, so degrees are divided by 360; for
        // example, (0, 0, 90) becomes a quarter turn.
        iTween.RotateBy(gameObject, iTween.Hash("amount", angle / 360.0f, "time", duration, "delay", delay, "looptype", loopType, "easetype", iTween.EaseType.linear));
            }

    public static void Fade(UIFader fader, UIFader.FADE fadeDirection, float duration, float delay)
    {
        // The fader object is activated first because a MonoBehaviour on an inactive object cannot
        // start the coroutine that Fade relies on.
        fader.gameObject.SetActive(true);
        fader.Fade(fadeDirection, duration, delay);
    }

    //Move Animation
    public static void MoveTo(GameObject gameObject, Vector3 position, float duration, float delay, iTween.LoopType loopType)
        {
        iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", duration, "delay", delay, "looptype", loopType, "easetype", iTween.EaseType.linear));
        }
}
