using UnityEngine;

/// <summary>
/// Asks for feedback on the title screen once the first level has been beaten, until it is sent.
/// </summary>
public class FeedbackOverlay : MonoBehaviour
{
	public void ShowIfFirstLevelbeaten()
	{
		gameObject.SetActive(Singleton<MetagameProgressManager>.Instance.HasBeatenFirstLevelOnce() && !Singleton<SettingsManager>.Instance.HasSentFeedback());
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnSendFeedbackClicked()
	{
		Singleton<SettingsManager>.Instance.SetHasSentFeedback();
		Hide();
	}
}
