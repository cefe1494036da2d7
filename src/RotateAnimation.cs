/*
 * Starts one linear iTween rotate-by on this object at Start, using the inspector angle, duration,
 * delay and loop type.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{
    [SerializeField] private Vector3 angle;

    [SerializeField] private float duration;

    [SerializeField] private float startingDelay = 0.0f;

    [SerializeField] private iTween.LoopType loopType;

    void Start()
    {
        // The angle in degrees is converted to iTween turns; 360 on one axis gives exactly one
        // revolution.
        iTween.RotateBy(gameObject, iTween.Hash("amount", angle / 360.0f, "time", duration, "delay", startingDelay, "looptype",
            loopType, "easetype", iTween.EaseType.linear));
    }
}
