/*
 * Helpers for the promo views: instantiating a prefab under a parent, logging as Class.Method:
 * message, and downloading an image as a sprite. The download coroutine runs on ServerData's
 * object. On success it calls onLoaded with a sprite covering the whole texture, pivoted at its
 * centre.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace CrossPromoSDK
{
    public static class Utility
    {
        // Instantiates the prefab under parent, keeping its local layout.
        public static GameObject CreateChildUI(GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent);
        }

        public static void Log(string className, string methodName, string message)
        {
            Debug.Log(className + "." + methodName + ": " + message);
        }

        // Downloads an image as a sprite, on ServerData's object, since the view may be inactive.
        public static void LoadSprite(string url, UnityAction<Sprite> onLoaded)
        {
            ServerData.SharedInstance.StartCoroutine(LoadSpriteCoroutine(url, onLoaded));
        }

        private static IEnumerator LoadSpriteCoroutine(string url, UnityAction<Sprite> onLoaded)
        {
            WWW www = new WWW(url);
            yield return www;

            // On an error only the log is written and onLoaded never runs, so the view keeps its
            // old sprite and isLoaded stays false.
            if (!string.IsNullOrEmpty(www.error))
            {
                Log("Utility", "LoadSprite", url + ": " + www.error);
                yield break;
            }

            Texture2D texture = www.texture;
            onLoaded(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }
}
