using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CrossPromoSDK
{
    /// <summary>
    /// Loads a genre's promos; it makes its own persistent object, so its downloads always run.
    /// </summary>
    public class ServerData : MonoBehaviour
    {
        public UnityAction<List<CrossPromoModel>> OnDataLoadedSuccess;
        public UnityAction OnDataLoadedFailed;

        private static ServerData _instance;

        private List<CrossPromoModel> crossPromos = new List<CrossPromoModel>();

        public static ServerData SharedInstance
        {
            get
            {
                if (_instance == null)
                {
                    new GameObject("CrossPromoServerData").AddComponent<ServerData>();
                }

                return _instance;
            }
        }

        // The list handed out on success; the lazy loader adds to it.
        public List<CrossPromoModel> CrossPromos { get { return crossPromos; } }

        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Init(string genre)
        {
            StartCoroutine(LoadGenre(genre, OnGenreLoaded));
        }

        // Hands on the promos of <server URL><genre>.json, or null when they do not load.
        public IEnumerator LoadGenre(string genre, UnityAction<List<CrossPromoModel>> onLoaded)
        {
            WWW www = new WWW(StarterPack.Configuration.SharedInstance.CrossPromoServerURL + genre + ".json");
            yield return www;

            // A failed download has no text to read, and unreadable data throws too.
            List<CrossPromoModel> list = null;
            try
            {
                list = JsonUtility.FromJson<CrossPromoList>(www.text).promos;
            }
            catch (Exception e)
            {
                Utility.Log("ServerData", "LoadGenre", genre + ": " + (www.error ?? e.Message));
            }

            onLoaded(list);
        }

        private void OnGenreLoaded(List<CrossPromoModel> list)
        {
            if (list == null)
            {
                if (OnDataLoadedFailed != null)
                    OnDataLoadedFailed.Invoke();

                return;
            }

            crossPromos = list;

            if (OnDataLoadedSuccess != null)
                OnDataLoadedSuccess.Invoke(crossPromos);
        }
    }
}
