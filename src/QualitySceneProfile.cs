/*
 * Turns a list of scene objects on for the High quality profile and off for any other, on Start
 * and after each profile change.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualitySceneProfile : MonoBehaviour
{
	public List<GameObject> objects = new List<GameObject>();

	private void Start()
	{
		// The profile is applied before subscribing so objects match at load;
		// QualityManager.Instance must exist by then.
		OnQualityProfileChanged();
		GlobalMessenger.OnQualityProfileChanged += OnQualityProfileChanged;
	}

	private void OnQualityProfileChanged()
	{
		if (QualityManager.Instance.curerentQualityProfile == QualityProfile.High)
		{
			foreach (var item in objects)
			{
				item.SetActive(true);
			}
		}
		else
		{
			foreach (var item in objects)
			{
				item.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnQualityProfileChanged -= OnQualityProfileChanged;
	}
}
