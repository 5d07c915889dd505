/*
 * Each frame Update redraws the current player's energy, read through the CharacterTracker, and
 * hides the message once its display time has passed. A refused attempt, heard from Awake until
 * OnDestroy, sets the message and restarts that time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's energy, and for a moment a message such as a refused attempt for lack of it.
/// </summary>
public class EnergyUI : MonoBehaviour
{
	public Text EnergyLabel;
	public Text ErrorLabel;
	public float ErrorDisplayTime;

	private float _timeToHideError;

	private void Awake()
	{
		Singleton<GlobalEventManager>.Instance.AddEventListener<float>(GlobalEvents.InsufficientEnergyAttempt, onInsufficientEnergyAttempt);
	}

	private void OnDestroy()
	{
		Singleton<GlobalEventManager>.Instance.RemoveEventListener<float>(GlobalEvents.InsufficientEnergyAttempt, onInsufficientEnergyAttempt);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetErrorLabelVisible(string message)
	{
		ErrorLabel.text = message;
		ErrorLabel.gameObject.SetActive(true);
		// A new message replaces any shown one and restarts the full display time.
		_timeToHideError = Time.time + ErrorDisplayTime;
	}

	private void onInsufficientEnergyAttempt(float energyNeeded)
	{
		SetErrorLabelVisible("Not enough energy: " + energyNeeded + " needed");
	}

	private void Update()
	{
		FirstPersonMover player = Singleton<CharacterTracker>.Instance.GetPlayer();
		EnergySource energySource = player != null ? player.GetEnergySource() : null;
		// Blank when there is no player or it has no energy source; otherwise one decimal against
		// the whole maximum, as 2.5/5.
		EnergyLabel.text = energySource != null ? "Energy " + energySource.GetEnergy().ToString("0.0") + "/" + energySource.GetMaxEnergy() : "";
		if (Time.time > _timeToHideError)
		{
			ErrorLabel.gameObject.SetActive(false);
		}
	}
}
