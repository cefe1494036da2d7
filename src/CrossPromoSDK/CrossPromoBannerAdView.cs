/*
 * Loads the promo's banner image, the base default. Once the image is in place it passes the model
 * to OnCrossPromoBannerShown, and after a click, to OnCrossPromoBannerClicked. An unset handler is
 * skipped.
 */
using UnityEngine.Events;

namespace CrossPromoSDK
{
    public class CrossPromoBannerAdView : CrossPromoAdView
    {
        public UnityAction<CrossPromoModel> OnCrossPromoBannerShown;
        public UnityAction<CrossPromoModel> OnCrossPromoBannerClicked;

        protected override void OnAdLoaded()
        {
            if (OnCrossPromoBannerShown != null)
                OnCrossPromoBannerShown.Invoke(Model);
        }

        protected override void OnClicked()
        {
            if (OnCrossPromoBannerClicked != null)
                OnCrossPromoBannerClicked.Invoke(Model);
        }
    }
}
