/*
 * Shows and hides an exit dialog by toggling a set of UI images and game objects. Its ad objects
 * are handed to CrossPromoManager when it starts and again every time it closes. Listeners can
 * react when it opens, and its buttons quit the app, close the dialog or open a more-games view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExitDialog : MonoBehaviour
{
    #region Fields
    [SerializeField] Image[] imagesRef;
    [SerializeField] GameObject[] gameObjectsRef;
    [SerializeField] System.Collections.Generic.List<GameObject> adsGameObjects;

    public System.Action OnExitDialogShown;
	#endregion

    void Start()
    {
        CrossPromoManager.SharedInstance.CacheExitCrossPromos(adsGameObjects);
    }

    #region Public Methods
    public void ToggleExitDialog()
    {
        // The first image's enabled flag acts as the dialog's visibility state, so imagesRef must
        // contain at least one element.
        if (imagesRef[0].enabled)
        {
            HideExitDialog();
        }
        else
        {
            ShowDialog();
        }
    }

    public void ShowDialog()
    {
        for (int i = 0; i < imagesRef.Length; i++)
        {
            imagesRef[i].enabled = true;
        }

        for (int i = 0; i < gameObjectsRef.Length; i++)
        {
            gameObjectsRef[i].SetActive(true);
        }


        // The event fires only after all parts are visible, and it is skipped when no listener is
        // attached.
        if (OnExitDialogShown != null)
        {
            OnExitDialogShown();
        }
    }

    void HideExitDialog()
    {
        for (int i = 0; i < imagesRef.Length; i++)
        {
            imagesRef[i].enabled = false;
        }

        for (int i = 0; i < gameObjectsRef.Length; i++)
        {
            gameObjectsRef[i].SetActive(false);
        }

        // The ad objects are cached again on every close, so the next showing has them prepared.
        CrossPromoManager.SharedInstance.CacheExitCrossPromos(adsGameObjects);
    }

    public void OnYesClicked()
    {
        Application.Quit();
    }

    public void OnNoClicked()
    {
        HideExitDialog();
    }

    public void OnMoreGamesClicked()
    {
        AdsManager.SharedInstance.ShowMoreGames();
    }

    #endregion
}
