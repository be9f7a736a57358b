/*
 * Tracks progress on the current set of three missions, adding gameplay amounts to matching
 * mission types and clamping them at each target. Progress is saved through GsController as a
 * MissionStatus. When all three targets are met the set is reported done, and the current set and
 * status stay cleared until SetCurrentMissionStatus supplies a new status. On return to the main
 * screen, unfinished per-game progress is zeroed and the status is saved.
 */
using System;
using System.Linq;
using UnityEngine;

public class MissionManager : MSingleton<MissionManager>
{
	public MissionData missionData;
	public MissionStatus missionStatus;
	public MissionSet currentMissionSet;
	/// <summary>
	/// Invoked at the end of SetCurrentMissionStatus unless the loaded set turned out to be already
	/// complete.
	/// </summary>
	public Action onMissionSetUpdated;

	public override void Awake()
	{
		base.Awake();
		GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
	}

	public string GetMissionPostfix(bool isPerGame)
	{
		if (!isPerGame)
		{
			return string.Empty;
		}

		return " " + Language.Get("__IN_ONE_GAME");
	}

	public void SetCurrentMissionStatus(MissionStatus gsMissionStatus)
	{
		missionStatus = gsMissionStatus;
		currentMissionSet = GetMissionSet(missionStatus.missionID);

		if (currentMissionSet != null)
		{
			// Missions and amounts are indexed 0 to 2 in step, so each set needs at least three
			// missions.
			for (int i = 0; i < 3; i++)
			{
				if (missionStatus.amounts[i] >= currentMissionSet.Missions[i].amount)
				{
					// Returning here skips onMissionSetUpdated, since the set was just finished
					// and cleared.
					if (IsCurrentMissionSetDone())
					{
						return;
					}
					else
					{
						UpdateGsMissionStatus();
					}
				}
			}
		}

		if (onMissionSetUpdated != null)
		{
			onMissionSetUpdated();
		}
	}

	public MissionSet GetMissionSet(int missionID)
	{
		var set = missionData.availableMissions.SingleOrDefault(o => o.setID == missionID);

		if (set == null)
		{
			Debug.LogError("MissionSet " + missionID + " doesn't exist!");
		}

		return set;
	}

	public MissionSet GetCurrentMissionSet()
	{
		return currentMissionSet;
	}

	public int GetSkipMissionPrice()
	{
		var priceFactor = GameData.Instance.MissionMultiplayer.Value;
		return ConstData.MISSION_SKIP_BASE_COST + (priceFactor * ConstData.MISSION_SKIP_COST_PER_MISSION);
	}

	/// <summary>
	/// Here missionID is the mission's index within the current set, not a set ID.
	/// </summary>
	public void SkipMission(int missionID)
	{
		if (currentMissionSet == null || missionStatus == null)
		{
			return;
		}

		AnalyticsManager.Event_OnMissionSkipped(missionID, currentMissionSet.setID);
		// Adding the full target completes the mission, because UpdateMission clamps the sum to
		// the target.
		UpdateMission(currentMissionSet.Missions[missionID].type, currentMissionSet.Missions[missionID].amount);
	}

	public MissionStatus GetCurrentMissionStatus()
	{
		return missionStatus;
	}

	public void UpdateMission(MissionType type, int amount)
	{
		if (currentMissionSet == null)
		{
			return;
		}

		for (int i = 0; i < 3; i++)
		{
			if (currentMissionSet.Missions[i].type == type && missionStatus.amounts[i] < currentMissionSet.Missions[i].amount)
			{
				missionStatus.amounts[i] += amount;
				// Example: a target of 50 at 45 plus 10 gives 55, which is clamped to 50 and
				// counts as done; negative amounts stop at 0.
				missionStatus.amounts[i] = Mathf.Clamp(missionStatus.amounts[i], 0, currentMissionSet.Missions[i].amount);

				if (missionStatus.amounts[i] >= currentMissionSet.Missions[i].amount)
				{
					//mission done!
					if (IsCurrentMissionSetDone())
					{
						// The method must return here: a finished set leaves currentMissionSet
						// null, so continuing the loop would dereference it.
						return;
					}
					else
					{
						//show FX
						if (MSingleton<Fasade>.Instance && MSingleton<Fasade>.Instance.fxController)
						{
							MSingleton<Fasade>.Instance.fxController.PlayUiComfetti();
						}

						UpdateGsMissionStatus();
						var tooltipText = Language.Get("__" + currentMissionSet.Missions[i].type);
						PopupManager.Instance.CreateTooltip(tooltipText);
					}
				}
			}
		}
	}

	/// <summary>
	/// Saves a copy of progress in which unfinished per-game missions drop to 0, while the live
	/// status keeps its in-run counts. For example, a per-game 20 of 50 is saved as 0, but a
	/// non-per-game 20 stays 20.
	/// </summary>
	private void UpdateGsMissionStatus()
	{
		var newMissionStatus = new MissionStatus()
		{
			missionID = currentMissionSet.setID,
			amounts = new int[3]
		};

		//set new amount a little different
		//if value is too much - set max
		//if mission is per game - set 0
		for (int i = 0; i < 3; i++)
		{
			if (missionStatus.amounts[i] >= currentMissionSet.Missions[i].amount)
			{
				newMissionStatus.amounts[i] = currentMissionSet.Missions[i].amount;
			}
			else if (!currentMissionSet.Missions[i].perGame)
			{
				newMissionStatus.amounts[i] = missionStatus.amounts[i];
			}
			else
			{
				newMissionStatus.amounts[i] = 0;
			}
		}

		GsController.UpdateMission(newMissionStatus);
	}

	/// <summary>
	/// A true result has side effects beyond the check. It reports the set done, fires analytics if
	/// no set with the next setID exists, shows a tooltip, and clears the current set and status
	/// (missionID -1).
	/// </summary>
	private bool IsCurrentMissionSetDone()
	{
		//make sure every mission is completed
		for (int i = 0; i < 3; i++)
		{
			if (currentMissionSet.Missions[i].amount > missionStatus.amounts[i])
			{
				return false;
			}
		}

		if (missionData.availableMissions.SingleOrDefault(o => o.setID == (currentMissionSet.setID + 1)) == null)
		{
			AnalyticsManager.Event_OnAllMissionsFinished();
		}

		GsController.OnMissionDone(currentMissionSet.setID);
		PopupManager.Instance.CreateTooltip(Language.Get("__MISSION_DONE_TOOLTIP"));

		currentMissionSet = null;
		missionStatus = new MissionStatus() { missionID = -1, amounts = new int[3] };

		if (MSingleton<Fasade>.Instance && MSingleton<Fasade>.Instance.fxController)
		{
			MSingleton<Fasade>.Instance.fxController.PlayUiComfetti();
		}

		return true;
	}

	private void OnResetAndLoadMainScreen()
	{
		if (currentMissionSet == null)
		{
			return;
		}

		// Unlike UpdateGsMissionStatus, this edits the live status in place, so per-game progress
		// is cleared for the next run.
		for (int i = 0; i < 3; i++)
		{
			if (missionStatus.amounts[i] >= currentMissionSet.Missions[i].amount)
			{
				missionStatus.amounts[i] = currentMissionSet.Missions[i].amount;
			}
			else if (currentMissionSet.Missions[i].perGame)
			{
				missionStatus.amounts[i] = 0;
			}
		}

		GsController.UpdateMission(missionStatus);
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
	}
}

[Serializable]
public class MissionStatus
{
	public int missionID;
	/// <summary>
	/// Holds one progress count per mission index of the current set.
	/// </summary>
	public int[] amounts = new int[3];
}

[Serializable]
public class MissionSet
{
	public int setID;
	public Mission[] Missions;
}

[Serializable]
public class Mission
{
	public MissionType type;
	public int amount;
	/// <summary>
	/// Per-game missions lose unfinished progress between runs.
	/// </summary>
	public bool perGame = true;
}
