/*
 * Keeps a single AdsManager: the first to wake stays across scene loads, and any later copy
 * destroys its own object at once. Its Start calls the cross-promotion manager's Init, so that
 * manager's SharedInstance has to exist by then. Its public methods store the personalized-ads
 * choice and ask for the more-games list.
 */
using UnityEngine;

public enum AccountTitle
{
    CaldaTro,
    RenroVel,
    DalvaRen
}

/// <summary>
/// One persistent manager; it starts the cross-promotion and calls no ad network.
/// </summary>
public class AdsManager : MonoBehaviour
{
    #region Fields

    [SerializeField] AccountTitle accountUsed;

    static AdsManager _instance;

    public static AdsManager SharedInstance
    {
        get
        {
            return _instance;
        }
    }

    public AccountTitle AccountUsed
    {
        get
        {
            return accountUsed;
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

    private void Start()
    {
        CrossPromoManager.SharedInstance.Init();
    }

    #region Public Methods

    /// <summary>
    /// Stored secure under "personalized_ads": 1 agreed, 2 declined, 0 (unset) undecided.
    /// </summary>
    public void SetPersonalizedAds(bool isPersonalized)
    {
        // The last argument, true, stores the value encrypted, so it can only be read back by
        // GetInt with isSecure true.
        Secure.SecurePlayerPrefs.SetInt("personalized_ads", isPersonalized ? 1 : 2, true);
    }

    public void ShowMoreGames()
    {
        CrossPromoManager.SharedInstance.ShowMoreGamesIfLoaded();
    }

    #endregion
}
