/*
 * Is added to ServerData's object on first use and fetches genres one at a time. Each genre's
 * promos are folded into the list ServerData hands out, skipping IDs already there.
 * OnAllGenresLoadedEvent fires after the last genre, including when some failed to load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CrossPromoSDK
{
    /// <summary>
    /// Fetches more genres one after another and merges their promos into ServerData's list.
    /// </summary>
    public class LazyServerDataLoader : MonoBehaviour
    {
        public UnityAction OnAllGenresLoadedEvent;

        private static LazyServerDataLoader _instance;

        public static LazyServerDataLoader SharedInstance
        {
            get
            {
                if (_instance == null)
                {
                    // This relies on AddComponent running Awake at once on the active ServerData
                    // object, which sets _instance before it is returned.
                    ServerData.SharedInstance.gameObject.AddComponent<LazyServerDataLoader>();
                }

                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        // Fetches genres[from..to]; to = -1 means up to the last.
        public void FetchRemainingGenres(string[] genres, int from, int to)
        {
            // For example, with five genres, from 2 and to -1 fetch genres[2..4]. A from beyond to
            // fetches nothing but still raises the event.
            StartCoroutine(FetchGenres(genres, from, (to == -1) ? genres.Length - 1 : to));
        }

        public void FetchFallbackGenres(string[] genres, bool isTooFew)
        {
            if (isTooFew)
            {
                StartCoroutine(FetchGenres(genres, 0, genres.Length - 1));
            }
        }

        private IEnumerator FetchGenres(string[] genres, int from, int to)
        {
            for (int i = from; i <= to; i++)
            {
                IEnumerator load = ServerData.SharedInstance.LoadGenre(genres[i], AddPromos);
                // LoadGenre is stepped by hand and each of its yields passed on. The download is
                // therefore waited for, and AddPromos runs, before the next genre starts.
                while (load.MoveNext())
                {
                    yield return load.Current;
                }
            }

            if (OnAllGenresLoadedEvent != null)
                OnAllGenresLoadedEvent.Invoke();
        }

        private void AddPromos(List<CrossPromoModel> list)
        {
            // A genre that failed to load is skipped.
            if (list == null)
            {
                return;
            }

            List<CrossPromoModel> crossPromos = ServerData.SharedInstance.CrossPromos;
            for (int i = 0; i < list.Count; i++)
            {
                // Entries added earlier in this loop are already in crossPromos, so a repeated ID
                // within one genre is also added only once.
                if (!crossPromos.Exists(model => model.ID == list[i].ID))
                {
                    crossPromos.Add(list[i]);
                }
            }
        }
    }
}
