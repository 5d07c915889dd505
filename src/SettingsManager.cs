/*
 * Keeps the player's settings in one SettingsData object saved through DataRepository under
 * "SettingsData", writing it out after every change. Initialize either loads the saved object and
 * applies its quality level and resolution to Unity, or fills a new one from the inspector
 * defaults and the current screen and saves it; every getter and setter reads _data, so Initialize
 * must come first. Update watches the monitor resolution and saves a new one through SetResolution
 * when it changes.
 */
using UnityEngine;

public class SettingsData
{
	public float MouseSensitivity;
	public bool InvertMouse;
	public string QualityName;
	public int ScreenResolutionWidth;
	public int ScreenResolutionHeight;
	public float SoundVolume;
	public float MusicVolume;
	public bool ShowSubtitles;
	
	public bool HasSentFeedback;
	public bool HasSeenTutorialOverlay;
	public bool HasSeenTutorialOverlayBow;
}

public class SettingsManager : Singleton<SettingsManager>
{
	/// <summary>
	/// Only read by SettingsMenu to set the slider range; the setters here do not clamp.
	/// </summary>
	public float MinMouseSensitivity;
	public float MaxMouseSensitivity;
	public float DefaultMouseSensitivity;
	public bool DefaultInvertMouse;
	public bool DefaultSubtitles;
	public float DefaultSoundVolume;
	public float DefaultMusicVolume;
	
	private SettingsData _data;
	
	/// <summary>
	/// Last seen Screen.currentResolution, compared each frame in Update.
	/// </summary>
	private int _screenWidthLastFrame;
	private int _screenHeightLastFrame;
	
	// ------------------------------------------------------------------------------------------
	// public METHODS
	// ------------------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		_screenWidthLastFrame = Screen.currentResolution.width;
		_screenHeightLastFrame = Screen.currentResolution.height;
	}
	
	public void Initialize()
	{
		if (Singleton<DataRepository>.Instance.FileExists("SettingsData"))
		{
			_data = Singleton<DataRepository>.Instance.Load<SettingsData>("SettingsData");
			
			// update unity configs to match settings
			QualitySettings.SetQualityLevel(GetSavedQualityIndex());
			Screen.SetResolution(_data.ScreenResolutionWidth, _data.ScreenResolutionHeight, Screen.fullScreen);
		}
		else
		{
			_data = new SettingsData();
			_data.MouseSensitivity = DefaultMouseSensitivity;
			_data.InvertMouse = DefaultInvertMouse;
			// A fresh setup records the quality name currently active in Unity rather than an
			// inspector default.
			_data.QualityName = QualitySettings.names[QualitySettings.GetQualityLevel()];
			_data.ScreenResolutionWidth = Screen.width;
			_data.ScreenResolutionHeight = Screen.height;
			_data.ShowSubtitles = DefaultSubtitles;
			_data.SoundVolume = DefaultSoundVolume;
			_data.MusicVolume = DefaultMusicVolume;

			
			saveData();
		}
		
		// Taken again so Update compares against the state at the end of initialization.
		_screenWidthLastFrame = Screen.currentResolution.width;
		_screenHeightLastFrame = Screen.currentResolution.height;
	}
	
	public void ResetData()
	{
		// Only the tutorial flags are cleared; every other setting keeps its saved value.
		if (_data != null)
		{
			_data.HasSeenTutorialOverlay = false;
			_data.HasSeenTutorialOverlayBow = false;
		
			saveData();
		}
	}
	
	private void saveData()
	{
		Singleton<DataRepository>.Instance.Save(_data, "SettingsData");
	}
	
	public void SetMouseSensitivity(float value)
	{
		_data.MouseSensitivity = value;
		saveData();
	}
	
	public void SetInvertMouse(bool value)
	{
		_data.InvertMouse = value;
		saveData();
	}
	
	public float GetMouseSensitivity()
	{
		return _data.MouseSensitivity;
	}
	
	public bool GetInvertMouse()
	{
		return _data.InvertMouse;
	}

	public string[] GetScreenResolutionStrings()
	{
		string[] strings = new string[Screen.resolutions.Length];
		for (int i = 0; i < Screen.resolutions.Length; i++ )
		{
			Resolution resolution = Screen.resolutions[i];
			// Entries follow Screen.resolutions order, so a dropdown index maps back to the same
			// mode; a mode equal to the monitor's current resolution, say 1920 x 1080, reads "1920
			// x 1080 (native)".
			strings[i] = resolution.width + " x " + resolution.height;

			if (Screen.currentResolution.width == resolution.width && Screen.currentResolution.height == resolution.height)
			{
				strings[i] += " (native)";
			}
		}
		return strings;
	}
	
	public int GetCurrentScreenResolutionIndex()
	{
		for (int i = 0; i < Screen.resolutions.Length; i++)
		{
			Resolution resolution = Screen.resolutions[i];
			// Matches the window size, not the monitor resolution, and returns -1 when no listed
			// mode fits.
			if (Screen.width == resolution.width && Screen.height == resolution.height)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public void SetQuality(int qualityIndex)
	{
		string qualityName = QualitySettings.names[qualityIndex];
		
		_data.QualityName = qualityName;
		saveData();
		
		QualitySettings.SetQualityLevel(qualityIndex, true);
	}
	
	public int GetSavedQualityIndex()
	{
		for (int i = 0; i < QualitySettings.names.Length; i++ )
		{
			if (QualitySettings.names[i] == _data.QualityName)
			{
				return i;
			}
		}
		
		// An unknown stored name falls back to the last quality level, index 5 when six levels
		// exist.
		return QualitySettings.names.Length-1;
	}

	public void SetResolution(int width, int height)
	{
		_data.ScreenResolutionWidth = width;
		_data.ScreenResolutionHeight = height;
		saveData();
		
		Screen.SetResolution(width, height, Screen.fullScreen);
	}
	
	public bool ShouldShowSubtitles()
	{
		return _data.ShowSubtitles;
	}
	
	public void SetShouldShowSubtitles(bool value)
	{
		_data.ShowSubtitles = value;
		saveData();
	}
	
	public float GetSoundVolume()
	{
		return _data.SoundVolume;
	}
	
	public float GetMusicVolume()
	{
		return _data.MusicVolume;
	}
	
	public void SetSoundVolume(float value)
	{
		_data.SoundVolume = value;
		saveData();
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.SoundVolumeChanged);
	}
	
	public void SetMusicVolume(float value)
	{
		_data.MusicVolume = value;
		saveData();
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.MusicVolumeChanged);
	}
	
	public bool HasSentFeedback()
	{
		return _data.HasSentFeedback;
	}
	
	public void SetHasSentFeedback()
	{
		_data.HasSentFeedback = true;
		saveData();
	}
	
	public bool HasSeenTutorialOverlay()
	{
		return _data.HasSeenTutorialOverlay;
	}
	
	public void MarkTutorialOverlaySeen()
	{
		_data.HasSeenTutorialOverlay = true;
		saveData();
	}
	
	public bool HasSeenTutorialOverlayBow()
	{
		return _data.HasSeenTutorialOverlayBow;
	}
	
	public void MarkTutorialOverlayBowSeen()
	{
		_data.HasSeenTutorialOverlayBow = true;
		saveData();
	}

	private void Update()
	{
		if (Screen.currentResolution.width != _screenWidthLastFrame || Screen.currentResolution.height != _screenHeightLastFrame)
		{
			// A change such as 1920 x 1080 to 2560 x 1440 is saved and applied once, then becomes
			// the new baseline.
			SetResolution(Screen.currentResolution.width, Screen.currentResolution.height);
			_screenWidthLastFrame = Screen.currentResolution.width;
			_screenHeightLastFrame = Screen.currentResolution.height;
		}
	}
}
