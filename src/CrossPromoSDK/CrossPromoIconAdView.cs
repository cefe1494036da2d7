/*
 * Loads the promo's icon rather than its banner. It passes the model to OnCrossPromoIconShown as
 * soon as that image is in place, and to OnCrossPromoIconClicked after a click has opened the
 * promo's page.
 */
using UnityEngine.Events;

namespace CrossPromoSDK
{
    public class CrossPromoIconAdView : CrossPromoAdView
    {
        public UnityAction<CrossPromoModel> OnCrossPromoIconShown;
        public UnityAction<CrossPromoModel> OnCrossPromoIconClicked;

        protected override string GetImageURL(CrossPromoModel model)
        {
            return model.IconImage.ImageURL;
        }

        protected override void OnAdLoaded()
        {
            if (OnCrossPromoIconShown != null)
                OnCrossPromoIconShown.Invoke(Model);
        }

        protected override void OnClicked()
        {
            if (OnCrossPromoIconClicked != null)
                OnCrossPromoIconClicked.Invoke(Model);
        }
    }
}
