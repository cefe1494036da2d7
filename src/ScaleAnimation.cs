/*
 * Starts one linear iTween scale tween on this object at Start, scaling it uniformly by an
 * inspector multiplier.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour
{
    [SerializeField] float scaleMultiplier = 1.1f;
    [SerializeField] float duration = 1.5f;

    [SerializeField] float startingDelay = 0.0f;

    [SerializeField] iTween.LoopType loopType;

    void Start()
    {
        // With the defaults, the object grows to 1.1 times unit size over 1.5 seconds, and the
        // loop type decides whether it repeats.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * scaleMultiplier, "time", duration, "delay", startingDelay, "looptype", loopType, "easetype", iTween.EaseType.linear));
    }
}
