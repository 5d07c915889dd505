/*
 * Settings screen that copies values from SettingsManager into its controls each time Show runs,
 * and writes user changes back through one handler per control. Hide deactivates the screen and
 * has GameUIRoot refresh the cursor state, and the reset button resets progress through
 * GameFlowManager before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
	public Toggle InvertMouseToggle;
	public Slider MouseSensitivitySlider;

	public Dropdown ScreenResolutionDropDown;
	public Dropdown QualityDropDown;
	public Slider SoundVolume;
	public Slider MusicVolume;
	public Toggle SubtitlesToggle;
	
	/// <summary>
	/// Setting control values raises their change callbacks. The first three handlers check this flag
	/// so that populating the menu does not write settings back.
	/// </summary>
	private bool _hasPopulatedSettings;

	public void Show()
	{
		gameObject.SetActive(true);
		
		populateSettings();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		Singleton<GameUIRoot>.Instance.RefreshCursorEnabled();
	}

	private void populateSettings()
	{
		// Stays false until every control below has been assigned.
		_hasPopulatedSettings = false;

		InvertMouseToggle.isOn = Singleton<SettingsManager>.Instance.GetInvertMouse();
		
		// Range is set before the value, since a Slider clamps its value to the current limits.
		MouseSensitivitySlider.minValue = Singleton<SettingsManager>.Instance.MinMouseSensitivity;
		MouseSensitivitySlider.maxValue = Singleton<SettingsManager>.Instance.MaxMouseSensitivity;
		MouseSensitivitySlider.value = Singleton<SettingsManager>.Instance.GetMouseSensitivity();

		string[] resolutionStrings = Singleton<SettingsManager>.Instance.GetScreenResolutionStrings();
		
		// Options are rebuilt on every Show, so option i always matches Screen.resolutions[i],
		// which OnScreenResolutionChanged depends on.
		System.Collections.Generic.List<Dropdown.OptionData> resolutionOptions = new System.Collections.Generic.List<Dropdown.OptionData>();
		
		for (int i = 0; i < resolutionStrings.Length; i++)
		{
			resolutionOptions.Add(new Dropdown.OptionData(resolutionStrings[i]));
		}
		ScreenResolutionDropDown.options = resolutionOptions;

		// This index is -1 when the window size matches no listed mode.
		ScreenResolutionDropDown.value = Singleton<SettingsManager>.Instance.GetCurrentScreenResolutionIndex();
		
		string[] qualityNames = QualitySettings.names;
		
		System.Collections.Generic.List<Dropdown.OptionData> qualityOptions = new System.Collections.Generic.List<Dropdown.OptionData>();
		
		for (int i = 0; i < qualityNames.Length; i++)
		{
			qualityOptions.Add(new Dropdown.OptionData(qualityNames[i]));
		}
		QualityDropDown.options = qualityOptions;
		
		
		// Shows Unity's active quality level, not the name stored in the settings.
		QualityDropDown.value = QualitySettings.GetQualityLevel();
		
		SoundVolume.value = Singleton<SettingsManager>.Instance.GetSoundVolume();
		MusicVolume.value = Singleton<SettingsManager>.Instance.GetMusicVolume();
		SubtitlesToggle.isOn = Singleton<SettingsManager>.Instance.ShouldShowSubtitles();

		_hasPopulatedSettings = true;
	}


	public void OnReturnToGameClicked()
	{
		Hide();
	}

	public void OnResetGameDataClicked()
	{
		Singleton<GameFlowManager>.Instance.ResetMetagameProgress();
		Hide();
	}

	public void OnInvertMouseValueChanged()
	{
		if (_hasPopulatedSettings)
		{
			Singleton<SettingsManager>.Instance.SetInvertMouse(InvertMouseToggle.isOn);
		}
	}
	
	public void OnMouseSensitivityValueChanged()
	{
		if (_hasPopulatedSettings)
		{
			Singleton<SettingsManager>.Instance.SetMouseSensitivity(MouseSensitivitySlider.value);
		}
	}

	public void OnScreenResolutionChanged()
	{
		// The bounds check stops an index from reading past the current Screen.resolutions list.
		if (!_hasPopulatedSettings || ScreenResolutionDropDown.value >= Screen.resolutions.Length)
		{
			return;
		}
		
		Resolution resolution = Screen.resolutions[ScreenResolutionDropDown.value];
		Singleton<SettingsManager>.Instance.SetResolution(resolution.width, resolution.height);
	}
	
	public void OnQualityValueChanged()
	{
		// SetQuality saves the chosen name and applies the level to Unity at once.
		Singleton<SettingsManager>.Instance.SetQuality(QualityDropDown.value);
	}
	
	public void OnSoundVolumeChanged()
	{
		// SetSoundVolume also raises SoundVolumeChanged after saving, and SetMusicVolume does the
		// same for music.
		Singleton<SettingsManager>.Instance.SetSoundVolume(SoundVolume.value);
	}
	
	public void OnMusicVolumeChanged()
	{
		Singleton<SettingsManager>.Instance.SetMusicVolume(MusicVolume.value);
	}
	
	public void OnSubtitleValueChanged()
	{
		Singleton<SettingsManager>.Instance.SetShouldShowSubtitles(SubtitlesToggle.isOn);
	}
}
