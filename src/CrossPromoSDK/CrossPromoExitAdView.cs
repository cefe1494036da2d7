/*
 * Loads the promo's icon image. On arrival it raises Cached, and also Shown if the slot is then on
 * screen. After that, Shown is raised again on every OnEnable while the image is loaded, so it
 * fires each time the exit panel opens. A slot enabled before its image arrives raises nothing
 * until then.
 */
using UnityEngine.Events;

namespace CrossPromoSDK
{
    /// <summary>
    /// An exit dialog's slot: cached when its icon image has loaded, shown when it is on screen.
    /// </summary>
    public class CrossPromoExitAdView : CrossPromoAdView
    {
        public UnityAction<CrossPromoModel> OnCrossPromoExitAdCached;
        public UnityAction<CrossPromoModel> OnCrossPromoExitAdShown;
        public UnityAction<CrossPromoModel> OnCrossPromoExitAdClicked;

        private void OnEnable()
        {
            if (isLoaded)
            {
                RaiseShown();
            }
        }

        protected override string GetImageURL(CrossPromoModel model)
        {
            return model.IconImage.ImageURL;
        }

        protected override void OnAdLoaded()
        {
            if (OnCrossPromoExitAdCached != null)
                OnCrossPromoExitAdCached.Invoke(Model);

            if (gameObject.activeInHierarchy)
            {
                RaiseShown();
            }
        }

        protected override void OnClicked()
        {
            if (OnCrossPromoExitAdClicked != null)
                OnCrossPromoExitAdClicked.Invoke(Model);
        }

        private void RaiseShown()
        {
            if (OnCrossPromoExitAdShown != null)
                OnCrossPromoExitAdShown.Invoke(Model);
        }
    }
}
