using UnityEngine;

namespace StarterPack
{
    /// <summary>
    /// The game's settings, set in the scene, read by the dialogs and the cross-promotion.
    /// </summary>
    public class Configuration : MonoBehaviour
    {
        #region Fields

        [SerializeField] bool isCrossPromoEnabled = true;
        [SerializeField] string[] gameGenres;
        [SerializeField] string[] fallbackGameGenres;

        // This game's own promo ID, never promoted to itself.
        [SerializeField] long crossPromoID;

        // The promo server's base URL; a genre's promos are at <URL><genre>.json.
        [SerializeField] string crossPromoServerURL;

        [SerializeField] Sprite moreGamesLocalImage;

        [SerializeField] bool isWelcomeRewardAvailable;
        [SerializeField] int welcomeReward;

        static Configuration _instance;

        public static Configuration SharedInstance
        {
            get
            {
                return _instance;
            }
        }

        #endregion

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        #region Properties

        public bool IsCrossPromoEnabled { get { return isCrossPromoEnabled; } }
        public string[] GameGenres { get { return gameGenres; } }
        public string[] FallbackGameGenres { get { return fallbackGameGenres; } }
        public long CrossPromoID { get { return crossPromoID; } }
        public string CrossPromoServerURL { get { return crossPromoServerURL; } }
        public Sprite MoreGamesLocalImage { get { return moreGamesLocalImage; } }
        public bool IsWelcomeRewardAvailable { get { return isWelcomeRewardAvailable; } }
        public int WelcomeReward { get { return welcomeReward; } }

        #endregion
    }
}
