using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
    /// <summary>
    /// A view that shows one promo's image; its button calls OnAdClicked.
    /// </summary>
    public abstract class CrossPromoAdView : MonoBehaviour
    {
        [SerializeField]
        protected Image adImage;

        protected bool isLoaded;

        public CrossPromoModel Model { get; private set; }

        public void InitAd(CrossPromoModel model)
        {
            Model = model;
            isLoaded = false;

            Utility.LoadSprite(GetImageURL(model), delegate (Sprite sprite)
            {
                // An image that arrives after the view got another promo is dropped.
                if (Model == model)
                {
                    adImage.sprite = sprite;
                    adImage.enabled = true;
                    isLoaded = true;
                    OnAdLoaded();
                }
            });
        }

        public void OnAdClicked()
        {
            Application.OpenURL(Model.URL);
            OnClicked();
        }

        protected virtual string GetImageURL(CrossPromoModel model)
        {
            return model.BannerImage.ImageURL;
        }

        protected abstract void OnAdLoaded();

        protected abstract void OnClicked();
    }
}
