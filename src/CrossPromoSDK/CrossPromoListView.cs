/*
 * Builds a scrolling list of cross-promo entries from a list of models and relays each entry's
 * cached, shown and clicked events to its own listeners. InitAd must run first, since it creates
 * the entry list that ShowAd, the counters and the ID lookup all read. Each entry's cached and
 * shown reports are counted once, and list-level events fire when the counts reach the number of
 * entries. ShowAd is gated by the shared manager's enabled flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CrossPromoSDK
{
    public class CrossPromoListView : MonoBehaviour
    {
        public UnityAction OnCrossPromoListCached;
        public UnityAction OnCrossPromoListShown;
        public UnityAction<CrossPromoModel> OnCrossPromoListItemCached;
        public UnityAction<CrossPromoModel> OnCrossPromoListItemShown;
        public UnityAction<CrossPromoModel> OnCrossPromoListItemClicked;
        public UnityAction OnCrossPromoPlayGameClicked;

        [SerializeField]
        private Transform listContent;
        [SerializeField]
        private Image localGameBG;

        /// <summary>
        /// Filled by InitAd in model order, one view per model; GetViewByID searches it.
        /// </summary>
        private List<CrossPromoListItemView> listItemViews;

        /// <summary>
        /// Never reset, so they count reports since this component was created.
        /// </summary>
        private int cachedCount;
        private int shownCount;

        public void InitAd(List<CrossPromoModel> modelList)
        {
            listItemViews = new List<CrossPromoListItemView>();

            GameObject itemPrefab = Resources.Load("Prefabs/CrossPromoMoreGamesItem") as GameObject;

            for (int i = 0; i < modelList.Count; i++)
            {
                GameObject item = Utility.CreateChildUI(itemPrefab, listContent);

                CrossPromoListItemView listItemView = item.GetComponent<CrossPromoListItemView>();

                // Every entry gets a height of 350 units and a zero width delta.
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 350);

                listItemView.OnCrossPromoListItemCached += OnListItemCached;
                listItemView.OnCrossPromoListItemShown += OnListItemShown;
                listItemView.OnCrossPromoListItemClicked += OnListItemClicked;

                listItemViews.Add(listItemView);

                // Handlers are attached before the entry is initialised, so a report raised during
                // this call still reaches them.
                listItemView.InitAd(modelList[i]);
            }
        }

        /// <summary>
        /// Returns false without touching anything when cross-promo is disabled; otherwise true
        /// after showing the list.
        /// </summary>
        public bool ShowAd(Sprite moreGamesLocalImage = null)
        {
            if (!CrossPromoManager.SharedInstance.isCrossPromoEnabled)
            {
                return false;
            }

            // With no sprite passed, the background keeps whatever sprite it already had.
            if (moreGamesLocalImage != null)
            {
                localGameBG.sprite = moreGamesLocalImage;
            }

            // Activates only direct children and their children; deeper objects keep their current
            // active state.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
                foreach (Transform grandchild in child)
                {
                    grandchild.gameObject.SetActive(true);
                }
            }

            for (int i = 0; i < listItemViews.Count; i++)
            {
                listItemViews[i].ShowAd();
            }

            // This raises the list-shown event right away, apart from the count-based raise in
            // OnListItemShown.
            if (OnCrossPromoListShown != null)
            {
                OnCrossPromoListShown.Invoke();
            }

            return true;
        }

        public void OnPlayGameClicked()
        {
            if (OnCrossPromoPlayGameClicked != null)
            {
                OnCrossPromoPlayGameClicked.Invoke();
            }
        }

        private void OnListItemCached(CrossPromoModel model)
        {
            // Looks up the reporting entry by model ID so its handler can be detached after this
            // first report.
            CrossPromoListItemView view = GetViewByID(model.ID);

            view.OnCrossPromoListItemCached -= OnListItemCached;

            if (OnCrossPromoListItemCached != null)
            {
                OnCrossPromoListItemCached.Invoke(model);
            }

            cachedCount++;

            // The list counts as cached once every entry has reported; with no entry this event
            // never fires. Each entry unsubscribes after its first report, so a repeat report from
            // the same entry does not raise the count.
            if (cachedCount >= listItemViews.Count)
            {
                if (OnCrossPromoListCached != null)
                {
                    OnCrossPromoListCached.Invoke();
                }
            }
        }

        private void OnListItemShown(CrossPromoModel model)
        {
            CrossPromoListItemView view = GetViewByID(model.ID);

            view.OnCrossPromoListItemShown -= OnListItemShown;

            if (OnCrossPromoListItemShown != null)
            {
                OnCrossPromoListItemShown.Invoke(model);
            }

            shownCount++;

            // Same threshold as the cached count: the event fires once the number of first-time
            // shown reports reaches the entry count.
            if (shownCount >= listItemViews.Count)
            {
                if (OnCrossPromoListShown != null)
                {
                    OnCrossPromoListShown.Invoke();
                }
            }
        }

        private void OnListItemClicked(CrossPromoModel model)
        {
            if (OnCrossPromoListItemClicked != null)
            {
                OnCrossPromoListItemClicked.Invoke(model);
            }
        }

        /// <summary>
        /// Linear search that returns the first view whose model ID matches, or null when none
        /// does; with duplicate IDs the earlier entry always wins.
        /// </summary>
        CrossPromoListItemView GetViewByID(long id)
        {
            for (int i = 0; i < listItemViews.Count; i++)
            {
                CrossPromoListItemView view = listItemViews[i];

                if (view.Model.ID == id)
                {
                    return view;
                }
            }

            return null;
        }
    }
}
