/*
 * Keeps one persistent manager that loads cross-promotion models from the server data service and
 * hands them to interstitial, banner, icon, exit and "more games" list views. Init hooks the
 * success and failure events and then starts the load. On success the models are stored, the list
 * and interstitial views are built from prefabs under this object, and the remaining genres are
 * fetched in the background. Banner, icon and exit views are tracked in dictionaries keyed by
 * model ID, and each view reports back through events to handlers that mostly unhook themselves
 * after one call. Cached and displayed flags set by those handlers decide whether the interstitial
 * and list can be shown.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;
using CrossPromoSDK;



public class CrossPromoManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
	/// </summary>
	private static CrossPromoManager _instance = null;

    //Callbacks
    public UnityAction OnCrossPromosReceived;
    /// <summary>
    /// Raised from OnPlayGameClicked after the list has been hidden.
    /// </summary>
    public UnityAction OnMoreGamesPlayGameClicked;
    /// <summary>
    /// Raised once per display of the list, guarded by isCrossPromoListDisplayed.
    /// </summary>
    public UnityAction OnMoreGamesDisplayed;

	/// <summary>
	/// Null until the server load reports; an empty list after a failure. Every picker returns null
	/// while this is null or empty.
	/// </summary>
	private List<CrossPromoModel>						crossPromoAds;

	private CrossPromoInterstitialAdView				crossPromoInter;
	/// <summary>
	/// True only between the interstitial view's cached event and its shown event.
	/// </summary>
	private bool										isCrossPromoInterCached;
	/// <summary>
	/// Keyed by the model a view shows, not by the view, so finding a view's entry goes through its
	/// Model.ID.
	/// </summary>
	private Dictionary<long, CrossPromoBannerAdView>	crossPromoBanners;
	private Dictionary<long, CrossPromoIconAdView>		crossPromoIcons;

	private Dictionary<long, CrossPromoExitAdView>		crossPromoExitAds;

	private CrossPromoListView							crossPromoListView;
	/// <summary>
	/// Set by the list view's cached event; ShowMoreGamesIfLoaded does nothing until then.
	/// </summary>
	private bool										isCrossPromoListCached;
	/// <summary>
	/// Cleared only when the player presses play in the list, which also hides it.
	/// </summary>
	private bool										isCrossPromoListDisplayed;
	
	public static CrossPromoManager SharedInstance { get { return _instance; } }

	//
	//	PUBLIC PROPERTIES
	//
	public bool isCrossPromoEnabled { get { return StarterPack.Configuration.SharedInstance.IsCrossPromoEnabled; } }


	//	LIFE CYCLE EVENTS

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			// The list and interstitial views are created as children of this object, so they
			// persist across scene loads with it.
			DontDestroyOnLoad (this.gameObject);

			crossPromoBanners = new Dictionary<long, CrossPromoBannerAdView>();
			crossPromoIcons = new Dictionary<long, CrossPromoIconAdView>();
			// Only the surviving instance creates the dictionaries that the banner, icon and exit
			// methods rely on.
			crossPromoExitAds = new Dictionary<long, CrossPromoExitAdView>();
		}
		else
			DestroyImmediate (this.gameObject);
	}


	//
	//	PUBLIC METHODS
	//
    //	ORIENTATION
	public bool IsDeviceOrientationLandscape(){ return true; }

    //  CONNECT TO SERVER

    public void Init()
    {
        // Hooking the events before Init means a result reported during Init still reaches the
        // handlers.
        CrossPromoSDK.ServerData.SharedInstance.OnDataLoadedSuccess += OnDataLoadedSuccessEventHandler;
        CrossPromoSDK.ServerData.SharedInstance.OnDataLoadedFailed += OnDataLoadedFailedEventHandler;

		// Only the first configured genre is loaded here; the others are fetched after a
		// successful load.
		CrossPromoSDK.ServerData.SharedInstance.Init(StarterPack.Configuration.SharedInstance.GameGenres[0]);
    }

    //  INTERSTITIAL
    public bool ShowInterstitial()
	{
		// The "noads" preference set to 1 blocks the interstitial even when one is cached.
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true) == 1)
			return false;

		// The shown handler clears the flag and the cached handler has already unhooked itself, so
		// once the interstitial has been shown this returns false.
		if (isCrossPromoInterCached && (crossPromoInter != null))
		{
			crossPromoInter.ShowAd();
		
			return true;
		}

		return false;
	}

	//	BANNER
	public bool LoadBannerAd(GameObject viewGO)
	{
		CrossPromoBannerAdView bannerAdView = null;
		if (viewGO != null)
			bannerAdView = viewGO.GetComponent<CrossPromoBannerAdView>();
		
		// A view that already holds a promo is unhooked and dropped first, so the picker below can
		// give it a promo again.
		if ((bannerAdView != null) && crossPromoBanners.ContainsValue(bannerAdView))
		{
			crossPromoBanners[bannerAdView.Model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;
			crossPromoBanners[bannerAdView.Model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;

			crossPromoBanners.Remove (bannerAdView.Model.ID);
		}


		// Chosen after the removal, so the promo the view just held may be picked again.
		CrossPromoModel model = GetBannerCrossPromo();
		if ((bannerAdView != null) && (model != null))
		{
			// The entry is stored under the new model's ID before InitAd runs.
			crossPromoBanners.Add(model.ID, bannerAdView);
			
			bannerAdView.OnCrossPromoBannerClicked += OnCrossPromoBannerClickedEvent;
			bannerAdView.OnCrossPromoBannerShown += OnCrossPromoBannerShownEvent;


			bannerAdView.InitAd(model);

			return true;
		}

		// False when the object has no banner view or no promo is eligible; in the second case any
		// earlier entry for the view is already gone.
		return false;		
    }
	
    public bool UnloadBannerAd(GameObject viewGO)
	{
		CrossPromoBannerAdView bannerAdView = null;
		if (viewGO != null)
			bannerAdView = viewGO.GetComponent<CrossPromoBannerAdView>();

		// Only stops tracking the view and its events; the view is neither hidden nor cleared
		// here.
		if ((bannerAdView != null) && crossPromoBanners.ContainsValue(bannerAdView))
		{
			crossPromoBanners[bannerAdView.Model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;
			crossPromoBanners[bannerAdView.Model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;
			
			crossPromoBanners.Remove (bannerAdView.Model.ID);

			return true;
		}
	
		return false;
    }

	//   ICON
	public bool LoadIconAd(GameObject viewGO)
	{
		CrossPromoIconAdView iconAdView = null;
		if (viewGO != null)
			iconAdView = viewGO.GetComponent<CrossPromoIconAdView>();
		
		// Same replace-then-pick steps as LoadBannerAd, using the icon dictionary and icon picker.
		if ((iconAdView != null) && crossPromoIcons.ContainsValue(iconAdView))
		{
			crossPromoIcons[iconAdView.Model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;
			crossPromoIcons[iconAdView.Model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;
			
			crossPromoIcons.Remove (iconAdView.Model.ID);
		}
		
		CrossPromoModel model = GetIconCrossPromo();
		if ((iconAdView != null) && (model != null))
		{
			crossPromoIcons.Add(model.ID, iconAdView);
			
			iconAdView.OnCrossPromoIconClicked += OnCrossPromoIconClickedEvent;
			iconAdView.OnCrossPromoIconShown += OnCrossPromoIconShownEvent;

            iconAdView.InitAd(model);

			return true;
		}
		
		return false;		
	}
	
	public bool UnloadIconAd(GameObject viewGO)
	{
		CrossPromoIconAdView iconAdView = null;
		if (viewGO != null)
			iconAdView = viewGO.GetComponent<CrossPromoIconAdView>();
		
		// Like UnloadBannerAd: returns true only if the view was tracked.
		if ((iconAdView != null) && crossPromoIcons.ContainsValue(iconAdView))
		{
			crossPromoIcons[iconAdView.Model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;
			crossPromoIcons[iconAdView.Model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;
			
			crossPromoIcons.Remove (iconAdView.Model.ID);

			return true;
		}
		
		return false;
	}

	//  LIST (MORE GAMES)
	public bool ShowMoreGamesIfLoaded()
	{
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true) == 1)
			return false;

		// The object is activated before ShowAd, and the result of ShowAd is returned.
		if (isCrossPromoListCached && (crossPromoListView != null))
		{
			crossPromoListView.gameObject.SetActive (true);
			
			return crossPromoListView.ShowAd (StarterPack.Configuration.SharedInstance.MoreGamesLocalImage);
		}
		
		return false;
	}

	public bool IsMoreGamesDisplayed()
	{
		return isCrossPromoListDisplayed;
	}


	//	EXIT
	public void CacheExitCrossPromos (List<GameObject> adViewObjects)
	{		
		// A null list leaves earlier exit views tracked; otherwise they are forgotten and all
		// views are filled again.
		if (adViewObjects != null)
		{
			crossPromoExitAds.Clear();

			// Asks for one promo per view and may get fewer; for example 4 views and 2 eligible
			// promos fill views 0 and 1 and hide views 2 and 3.
			List<CrossPromoModel> list = GetExitCrossPromos(adViewObjects.Count);
			for (int i = 0; i < adViewObjects.Count; ++i)
			{
				// Views beyond the number of picked promos are hidden, so no slot is left empty
				// but visible; a view that gets a promo is shown again.
				if ((list != null) && (i < list.Count))
				{
					adViewObjects[i].SetActive (true);
					CrossPromoExitAdView view = adViewObjects[i].GetComponent<CrossPromoExitAdView>();
					crossPromoExitAds.Add(list[i].ID, view);

					view.OnCrossPromoExitAdShown += OnCrossPromoExitAdShownEvent;
					view.OnCrossPromoExitAdClicked += OnCrossPromoExitAdClickedEvent;
					view.OnCrossPromoExitAdCached += OnCrossPromoExitAdCachedEvent;

					view.InitAd (list[i]);
				}
				else
					adViewObjects[i].SetActive (false);
			}
		}
	}


	//
	//	PRIVATE METHODS
	//
	private void CacheListView()
	{
		// Called only from the success handler; once the view has reported cached, it is not built
		// again.
		if (!isCrossPromoListCached)
		{
			List<CrossPromoModel> list = GetListCrossPromos();
			if (list != null)
			{		
				crossPromoListView = null;
				
				// Loaded from Resources and created as a child of this object, which keeps it
				// alive across scenes.
				GameObject prefab = Resources.Load("Prefabs/CrossPromoMoreGames") as GameObject;
				GameObject child = CrossPromoSDK.Utility.CreateChildUI(prefab, transform);
				
				crossPromoListView = child.GetComponent<CrossPromoListView>();
				
				crossPromoListView.OnCrossPromoListCached += OnCrossPromoListCachedHandler;
				crossPromoListView.OnCrossPromoListShown += OnCrossPromoListShownHandler;
				crossPromoListView.OnCrossPromoListItemShown += OnCrossPromoListItemShownHandler;
				crossPromoListView.OnCrossPromoListItemClicked += OnCrossPromoListItemClickedHandler;
                crossPromoListView.OnCrossPromoPlayGameClicked += OnPlayGameClicked;
				
				// The view reports cached later through OnCrossPromoListCached, which sets
				// isCrossPromoListCached.
				crossPromoListView.InitAd (list);
			}
		}
	}

	private void CacheInterstitial()
	{
		// Built the same way as the list, from its own prefab; it reports cached once its image loads.
		if (!isCrossPromoInterCached)
		{
			// Unlike the banner and icon pickers, this one does not skip this game's own
			// CrossPromoID or check an image URL.
			CrossPromoModel model = GetInterstitialCrossPromo();
			if (model != null)
			{
				GameObject prefab = Resources.Load("Prefabs/CrossPromoInterstitial") as GameObject;
				GameObject child = CrossPromoSDK.Utility.CreateChildUI(prefab, transform);

				crossPromoInter = child.GetComponent<CrossPromoInterstitialAdView>();

				crossPromoInter.OnCrossPromoInterCached += OnCrossPromoInterCachedEvent;
				crossPromoInter.OnCrossPromoInterShown += OnCrossPromoInterShownEvent;
				crossPromoInter.OnCrossPromoInterClosed += OnCrossPromoInterClosedEvent;

				crossPromoInter.InitAd (model);
			}
		}
	}

	private CrossPromoModel GetInterstitialCrossPromo()
	{
		if ((crossPromoAds == null) || (crossPromoAds.Count <= 0))
			return null;
		
		// Random.Range with ints excludes the upper bound, so the index falls in 0 to Count-1.
		return crossPromoAds[Random.Range(0, crossPromoAds.Count)];
	}

	/// <summary>
	/// Walks the models in a circle from a random start and returns the first one that is not
	/// already on a banner, is not this game's own ID and has a banner image URL. With 5 models and
	/// start 3, it checks 3, 4, 0, 1, 2. Returns null if none qualifies.
	/// </summary>
	private CrossPromoModel GetBannerCrossPromo()
	{
		if ((crossPromoAds == null) || (crossPromoAds.Count <= 0))
			return null;
		
		// When every model is already on a banner, no model can qualify, so the scan is skipped.
		if (crossPromoBanners.Count >= crossPromoAds.Count)
			return null;
		
		CrossPromoModel model = null;
		int attempts = 0;
		
		int index = Random.Range(0, crossPromoAds.Count);
		
		// The post-increment lets the body run at most Count times, one full pass.
		while ((model == null) && (attempts++ < crossPromoAds.Count))
		{
			if (!crossPromoBanners.ContainsKey(crossPromoAds[index].ID) &&
			    (crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID) &&
			    !string.IsNullOrEmpty(crossPromoAds[index].BannerImage.ImageURL))
				
				model = crossPromoAds[index];

			index = (index+1) % crossPromoAds.Count;
		}
		
		return model;
	}

	/// <summary>
	/// Same circular scan as GetBannerCrossPromo, but it checks the icon dictionary and the icon
	/// image URL.
	/// </summary>
	private CrossPromoModel GetIconCrossPromo()
	{
		if ((crossPromoAds == null) || (crossPromoAds.Count <= 0))
			return null;
		
		if (crossPromoIcons.Count >= crossPromoAds.Count)
			return null;
		
		CrossPromoModel model = null;
		int attempts = 0;
		
		int index = Random.Range(0, crossPromoAds.Count);
		
		while ((model == null) && (attempts++ < crossPromoAds.Count))
		{
			if (!crossPromoIcons.ContainsKey(crossPromoAds[index].ID) &&
			    (crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID) &&
                !string.IsNullOrEmpty(crossPromoAds[index].IconImage.ImageURL))


				model = crossPromoAds[index];

			index = (index+1) % crossPromoAds.Count;
		}
        
        return model;
	}

	/// <summary>
	/// Collects up to 5 models in one circular pass from a random start, skipping only this game's
	/// own ID. With 8 models and start 6 it takes 6, 7, 0, 1, 2 if none is skipped. Returns an
	/// empty, non-null list when only this game's own model is present.
	/// </summary>
	private List<CrossPromoModel> GetListCrossPromos()
	{
        if ((crossPromoAds == null) || (crossPromoAds.Count <= 0))
            return null;

        List<CrossPromoModel> result = new List<CrossPromoModel>();

        int index = Random.Range(0, crossPromoAds.Count);
        CrossPromoModel model = null;

        // The loop stops when the index wraps back to where it began.
        int terminator = index;

        // The do-while still examines the start model when there is only one model, because the
        // index returns to the terminator after the first step.
        do
        {
            model = crossPromoAds[index];
            index = (index + 1) % crossPromoAds.Count;

            if (model.ID != StarterPack.Configuration.SharedInstance.CrossPromoID)
                result.Add(model);
        } while ((index != terminator) && (result.Count < 5));

		return result;
	}

	/// <summary>
	/// Picks up to count models with an icon image URL in one circular pass from a random start,
	/// skipping this game's own ID; with count 3 and 10 models it stops after the third match.
	/// </summary>
	private List<CrossPromoModel> GetExitCrossPromos(int count)
	{
		if ((crossPromoAds == null) || (crossPromoAds.Count <= 0))
			return null;
		
		List<CrossPromoModel> result = new List<CrossPromoModel>();
		int attempts = 0;
	
		int index = Random.Range(0, crossPromoAds.Count);

		while ((result.Count < count) && (result.Count < crossPromoAds.Count) && (attempts++ < crossPromoAds.Count))
		{
            if ((crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID) &&
                !string.IsNullOrEmpty(crossPromoAds[index].IconImage.ImageURL))

			result.Add(crossPromoAds[index]);
			
			index = (index+1) % crossPromoAds.Count;
		}
		
		return result;
	}

	
	//
	//	EVENTS - CROSSPROMO SERVER DATA
	//
	private void OnDataLoadedSuccessEventHandler(List<CrossPromoModel> list)
	{
        // Unhooks itself so this handler runs once per subscription made in Init.
        CrossPromoSDK.ServerData.SharedInstance.OnDataLoadedSuccess -= OnDataLoadedSuccessEventHandler;

        crossPromoAds = list;


        // Both cache steps read crossPromoAds, so the list has to be stored first.
        CacheListView();
        CacheInterstitial();

        CrossPromoSDK.LazyServerDataLoader.SharedInstance.OnAllGenresLoadedEvent += OnAllGenresLoadedHandler;
        // When all genres have loaded, OnAllGenresLoadedHandler asks for the fallback genres.
        CrossPromoSDK.LazyServerDataLoader.SharedInstance.FetchRemainingGenres(StarterPack.Configuration.SharedInstance.GameGenres, 1, -1);

        // Listeners are told on success and on failure alike, so they cannot tell from this
        // callback which one happened.
        if (OnCrossPromosReceived != null)
            OnCrossPromosReceived();
    }

    private void OnDataLoadedFailedEventHandler()
    {
        CrossPromoSDK.ServerData.SharedInstance.OnDataLoadedFailed -= OnDataLoadedFailedEventHandler;

		// An empty list, not null, so later Count checks work and every picker returns null.
		crossPromoAds = new List<CrossPromoModel> ();

        if (OnCrossPromosReceived != null)
            OnCrossPromosReceived();
    }


    //
    //	EVENTS - LAZY SERVER DATA, UPDATE IN BACKGROUND
    //
    void OnAllGenresLoadedHandler()
    {
        CrossPromoSDK.LazyServerDataLoader.SharedInstance.OnAllGenresLoadedEvent -= OnAllGenresLoadedHandler;

        // The flag passed is true when fewer than three models are held.
        CrossPromoSDK.LazyServerDataLoader.SharedInstance.FetchFallbackGenres(StarterPack.Configuration.SharedInstance.FallbackGameGenres, (crossPromoAds.Count < 3));
    }

	//
	//	EVENTS - INTERSTITIAL
	//
	private void OnCrossPromoInterCachedEvent()
	{
		// Unhooked after the first report; only this sets the flag that ShowInterstitial checks.
		crossPromoInter.OnCrossPromoInterCached -= OnCrossPromoInterCachedEvent;
		
		isCrossPromoInterCached = true;
	}

	private void OnCrossPromoInterShownEvent()
	{
		crossPromoInter.OnCrossPromoInterShown -= OnCrossPromoInterShownEvent;

		// After it has been shown, the interstitial no longer counts as ready.
		isCrossPromoInterCached = false;
	}

	private void OnCrossPromoInterClosedEvent(bool isClickedOnAd)
	{
		// Only unhooks; the click flag is not read.
		crossPromoInter.OnCrossPromoInterClosed -= OnCrossPromoInterClosedEvent;		
	}


	//
	//	EVENTS - BANNER
	//
	private void OnCrossPromoBannerShownEvent(CrossPromoModel model)
	{
		// The view is found through the model it reports, so it must still be stored under that
		// ID.
		crossPromoBanners[model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;

		CrossPromoSDK.Utility.Log ("CrossPromoManager", "OnCrossPromoBannerShownEvent",  "Banner Displayed");
	}

	private void OnCrossPromoBannerClickedEvent(CrossPromoModel model)
	{
		// The entry is removed before reloading so that LoadBannerAd treats the view as untracked
		// and hooks both events again for the new promo.
		crossPromoBanners[model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;

		CrossPromoBannerAdView view = crossPromoBanners[model.ID];
		crossPromoBanners.Remove (model.ID);
		
		LoadBannerAd(view.gameObject);
	}


    //
    //	EVENTS - ICON
    //
    private void OnCrossPromoIconShownEvent(CrossPromoModel model)
	{
		crossPromoIcons[model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;
		
		CrossPromoSDK.Utility.Log ("CrossPromoManager", "OnCrossPromoIconShownEvent",  "Icon Displayed");
	}


    private void OnCrossPromoIconClickedEvent(CrossPromoModel model)
    {
        // Same reload-on-click steps as the banner handler, for icons.
        crossPromoIcons[model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;

        CrossPromoIconAdView view = crossPromoIcons[model.ID];
        crossPromoIcons.Remove(model.ID);

        LoadIconAd(view.gameObject);	
    }

    //
    //	EVENTS - EXIT
    //
    private void OnCrossPromoExitAdCachedEvent(CrossPromoModel model)
    {
		// Unhooks after the first cached report; the entry is found through the model the view
		// reports.
		crossPromoExitAds[model.ID].OnCrossPromoExitAdCached -= OnCrossPromoExitAdCachedEvent;

        CrossPromoSDK.Utility.Log("CrossPromoManager", "OnCrossPromoExitAdShownEvent", "Exit Ad Displayed");
    }


    private void OnCrossPromoExitAdShownEvent(CrossPromoModel model)
    {
		crossPromoExitAds[model.ID].OnCrossPromoExitAdShown -= OnCrossPromoExitAdShownEvent;
		
		CrossPromoSDK.Utility.Log ("CrossPromoManager", "OnCrossPromoExitAdShownEvent",  "Icon Displayed");
	}


    private void OnCrossPromoExitAdClickedEvent(CrossPromoModel model)
    {
		// Only unhooks; nothing else happens on a click.
		crossPromoExitAds[model.ID].OnCrossPromoExitAdClicked -= OnCrossPromoExitAdClickedEvent;
    }


	//
	//	EVENTS - LIST
	//
	private void OnCrossPromoListCachedHandler()
	{
		// Only this sets isCrossPromoListCached, which ShowMoreGamesIfLoaded requires.
		crossPromoListView.OnCrossPromoListCached -= OnCrossPromoListCachedHandler;
		
		isCrossPromoListCached = true;
	}
	
	private void OnCrossPromoListShownHandler()
	{
		// The view can report one show twice.
		if (isCrossPromoListDisplayed)
			return;

		// Stays set until OnPlayGameClicked, so later show reports raise OnMoreGamesDisplayed no
		// more than once per display.
		isCrossPromoListDisplayed = true;

        if (OnMoreGamesDisplayed != null)
            OnMoreGamesDisplayed();
    }
	
	private void OnCrossPromoListItemShownHandler(CrossPromoModel model)
	{
		// Unhooked after the first item is shown; later items are not handled here.
		crossPromoListView.OnCrossPromoListItemShown -= OnCrossPromoListItemShownHandler;		
	}
	
	private void OnCrossPromoListItemClickedHandler(CrossPromoModel model)
	{
		// Unhooked after the first click.
		crossPromoListView.OnCrossPromoListItemClicked -= OnCrossPromoListItemClickedHandler;
    }
	
    private void OnPlayGameClicked()
    {
        // Hides the list and clears the flag, so the next ShowMoreGamesIfLoaded can show it again
        // and raise OnMoreGamesDisplayed again.
        crossPromoListView.gameObject.SetActive(false);

		isCrossPromoListDisplayed = false;

        if (OnMoreGamesPlayGameClicked != null)
            OnMoreGamesPlayGameClicked();
    }
}
