/*
 * Applies one of two quality profiles by setting the screen resolution and Unity quality level,
 * saves the choice in PlayerPrefs and announces it through GlobalMessenger. The saved profile is
 * applied 0.1 seconds of real time after Awake.
 */
using System.Collections;
using UnityEngine;

public class QualityManager : MSingleton<QualityManager>
{
	public QualityProfile curerentQualityProfile;
	public static bool IS_INITIALIZED = false;

	private static int _nativeScreenWidth;
	private static int _nativeScreenHeight;
	private const string QUALITY_PROFILE_PREFS_KEY = "QualityProfile";

	public override void Awake()
	{
		base.Awake();
		Application.targetFrameRate = ConstData.TARGET_FRAMERATE;

		// Native size is captured once per application run, so Low always scales from it rather
		// than from an already reduced resolution.
		if (!IS_INITIALIZED)
		{
			_nativeScreenWidth = Screen.width;
			_nativeScreenHeight = Screen.height;
			IS_INITIALIZED = true;
		}

		int profileId = 0;
		if (PlayerPrefs.HasKey(QUALITY_PROFILE_PREFS_KEY))
		{
			profileId = PlayerPrefs.GetInt(QUALITY_PROFILE_PREFS_KEY, (int)QualityProfile.High);
		}
		else
		{
			// On first launch High is saved, but profile id 0 is what gets applied.
			PlayerPrefs.SetInt(QUALITY_PROFILE_PREFS_KEY, (int)QualityProfile.High);
		}

		StartCoroutine("SetQualityDelayed", profileId);
	}

	private IEnumerator SetQualityDelayed(int qualityProfileId)
	{
		yield return new WaitForSecondsRealtime(0.1f);
		SetQuality((QualityProfile)qualityProfileId);
	}

	public void SetQuality(QualityProfile profile)
	{
		curerentQualityProfile = profile;

		switch (profile)
		{
			case QualityProfile.High:
				{
					Screen.SetResolution(_nativeScreenWidth, _nativeScreenHeight, true);
					PlayerPrefs.SetInt(QUALITY_PROFILE_PREFS_KEY, (int)QualityProfile.High);
					QualitySettings.SetQualityLevel(1);
					break;
				}

			case QualityProfile.Low:
				{
					// Low uses two-thirds of native: 1920x1080 becomes 1920-640 by 1080-360, that
					// is 1280x720.
					Screen.SetResolution(_nativeScreenWidth - (_nativeScreenWidth / 3), _nativeScreenHeight - (_nativeScreenHeight / 3), true);
					PlayerPrefs.SetInt(QUALITY_PROFILE_PREFS_KEY, (int)QualityProfile.Low);
					QualitySettings.SetQualityLevel(0);
					break;
				}
		}

		// Sent for any profile value, including values matching neither case, which change only
		// the field.
		GlobalMessenger.OnQualityProfileChanged();
	}
}
