/*
 * Shows an ads-consent panel and hands the player's answer to AdsManager. The panel opens only
 * while the stored "personalized_ads" value is 0, or when forced. Every button hides the panel
 * again.
 */
using UnityEngine;

public class PrivacyPolicyDialog : MonoBehaviour
{
	public void ShowDialog(bool isForced =  false)
	{
		if (Secure.SecurePlayerPrefs.GetInt("personalized_ads", 0, true) == 0 || isForced)
			gameObject.SetActive(true);
	}

	public void OnYesAgreeClicked()
	{
		AdsManager.SharedInstance.SetPersonalizedAds(true);

		this.gameObject.SetActive(false);
	}

	public void OnNoDisagreeClicked()
	{
		AdsManager.SharedInstance.SetPersonalizedAds(false);

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the panel without passing any ads setting.
	/// </summary>
	public void OnProVersionClicked()
	{
		this.gameObject.SetActive(false);
	}

	public void OnPrivacyPolicyClicked()
	{
		string privacyPolicyUrl = string.Empty;

		// The policy page depends on which account AdsManager reports. An account not listed here
		// leaves the address empty.
		switch (AdsManager.SharedInstance.AccountUsed)
        {
			case AccountTitle.CaldaTro:
				privacyPolicyUrl = "https://privacy-one.example/policy";
				break;

			case AccountTitle.RenroVel:
				privacyPolicyUrl = "https://privacy-two.example/policy";
				break;

			case AccountTitle.DalvaRen:
				privacyPolicyUrl = "https://privacy-three.example/policy";
				break;
		}

		Application.OpenURL(privacyPolicyUrl);
	}
}
