/*
 * Raises OnCrossPromoListItemCached with the model once its banner image loads. ShowAd activates
 * it and raises OnCrossPromoListItemShown, and a click raises OnCrossPromoListItemClicked after
 * the page opens. ShowAd does not check isLoaded, so an item can be shown before its image
 * arrives.
 */
using UnityEngine.Events;

namespace CrossPromoSDK
{
    /// <summary>
    /// One entry of the more-games list; it starts hidden and ShowAd shows it.
    /// </summary>
    public class CrossPromoListItemView : CrossPromoAdView
    {
        public UnityAction<CrossPromoModel> OnCrossPromoListItemCached;
        public UnityAction<CrossPromoModel> OnCrossPromoListItemShown;
        public UnityAction<CrossPromoModel> OnCrossPromoListItemClicked;

        public void ShowAd()
        {
            gameObject.SetActive(true);

            if (OnCrossPromoListItemShown != null)
                OnCrossPromoListItemShown.Invoke(Model);
        }

        protected override void OnAdLoaded()
        {
            if (OnCrossPromoListItemCached != null)
                OnCrossPromoListItemCached.Invoke(Model);
        }

        protected override void OnClicked()
        {
            if (OnCrossPromoListItemClicked != null)
                OnCrossPromoListItemClicked.Invoke(Model);
        }
    }
}
