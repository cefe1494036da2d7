/*
 * Fades the alpha of one UI Image in or out through a coroutine, after an optional delay. The
 * image is enabled while fading and disabled at the end of a fade-out only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFader : MonoBehaviour
{

    public enum FADE
    {
        FadeIn,
        FadeOut
    };

    [SerializeField] private Image img;

    public void Fade(FADE fadeDir, float fadeDuration, float StartDelay)
    {
        if (img != null)
        {
            if (fadeDir == FADE.FadeOut)
            {
                // Nothing happens when no image is assigned, so a missing reference fails silently
                // instead of throwing.
                StartCoroutine(FadeCoroutine(1.0f, 0.0f, fadeDuration, StartDelay, true));
            }

            if (fadeDir == FADE.FadeIn)
            {
                StartCoroutine(FadeCoroutine(0.0f, 1.0f, fadeDuration, StartDelay, false));
            }
        }
    }

    IEnumerator FadeCoroutine(float From, float To, float Duration, float StartDelay, bool DisableOnFinish)
    {
        // The image keeps its current color and enabled state until the delay passes.
        yield return new WaitForSeconds(StartDelay);
        float t = 0.0f;

        Color col = img.color;
        img.enabled = true;
        img.color = new Color(col.r, col.g, col.b, From);

        while (t < 1.0f)
        {
            float alpha = Mathf.Lerp(From, To, t);
            img.color = new Color(col.r, col.g, col.b, alpha);
            // Progress is time-scaled, so a 2-second fade running at 0.5-second frames reaches t =
            // 1 after four frames; a zero duration makes t infinite and ends the loop after one
            // frame.
            t += Time.deltaTime / Duration;
            yield return 0;
        }
        // The final alpha is set explicitly because the last lerp step stops short of the target
        // value.
        img.color = new Color(col.r, col.g, col.b, To);
        img.enabled = !(DisableOnFinish); 
    }
}
