/*
 * Loading the banner image only raises OnCrossPromoInterCached; ShowAd is what activates the
 * object and raises OnCrossPromoInterShown. A click on the ad, after the page opens, and the close
 * button both deactivate it and raise OnCrossPromoInterClosed. The flag is true only for the ad
 * click, and none of these events carries the model.
 */
using UnityEngine.Events;

namespace CrossPromoSDK
{
    /// <summary>
    /// A full-screen promo; its close button calls OnCloseClicked.
    /// </summary>
    public class CrossPromoInterstitialAdView : CrossPromoAdView
    {
        public UnityAction OnCrossPromoInterCached;
        public UnityAction OnCrossPromoInterShown;
        public UnityAction<bool> OnCrossPromoInterClosed;

        public void ShowAd()
        {
            gameObject.SetActive(true);

            if (OnCrossPromoInterShown != null)
                OnCrossPromoInterShown.Invoke();
        }

        public void OnCloseClicked()
        {
            Close(false);
        }

        protected override void OnAdLoaded()
        {
            if (OnCrossPromoInterCached != null)
                OnCrossPromoInterCached.Invoke();
        }

        protected override void OnClicked()
        {
            Close(true);
        }

        private void Close(bool isClickedOnAd)
        {
            gameObject.SetActive(false);

            if (OnCrossPromoInterClosed != null)
                OnCrossPromoInterClosed.Invoke(isClickedOnAd);
        }
    }
}
