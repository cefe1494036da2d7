/*
 * Shows a one-time welcome-reward panel, then calls onDialogClosedEvent when the player claims.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class WelcomeDialog : MonoBehaviour
{
	[SerializeField] Text welcomeText;

	public UnityAction onDialogClosedEvent = null;
	public bool ShowDialog()
	{
		// The stored "is_welcome" flag is set on the first showing, so later calls return false.
		if (StarterPack.Configuration.SharedInstance.IsWelcomeRewardAvailable && Secure.SecurePlayerPrefs.GetInt("is_welcome", 0, true) == 0)
		{
			// The text's own content is the format template, taking the product name and the
			// reward amount.
			welcomeText.text = string.Format(welcomeText.text, Application.productName, StarterPack.Configuration.SharedInstance.WelcomeReward);

			this.gameObject.SetActive(true);
			Secure.SecurePlayerPrefs.SetInt("is_welcome", 1, true);
			return true;
		}
		return false;
	}
	public void OnClaimClicked()
	{
		this.gameObject.SetActive(false);
		if (onDialogClosedEvent != null)
			onDialogClosedEvent();
	}
}
