/*
 * Tracks distance run toward a per-level goal and raises the player level when the goal is
 * reached. The level is saved in PlayerPrefs under "playerLevel". Each run start resets the
 * distance and goal. PushDistance feeds distance in and either updates the in-game bar or triggers
 * OnLevelUp.
 */
using UnityEngine;

public class LevelUpManager : MSingleton<LevelUpManager>
{
	public int playerLevel = 1;
	public int currentDistance;
	public int currentGoal;
	public UI_Panel_InGame uiGAmePanel;
	public FxController fxController;

	public override void Awake()
	{
		base.Awake();
		playerLevel = PlayerPrefs.GetInt("playerLevel", 1);
		GlobalMessenger.OnStartRun += OnStartRun;
	}

	private void OnStartRun()
	{
		currentDistance = 0;
		currentGoal = GetCurrentLevelGoal();
		uiGAmePanel.RefreshLevelUpPanel();
	}

	public void PushDistance(int distanceToAd)
	{
		currentDistance += distanceToAd;

		// Only distance strictly below the goal updates the bar; reaching the goal exactly levels
		// up. With a goal of 310 and 100 covered, the bar gets 0.32 and "210M".
		if (currentGoal > currentDistance)
		{
			var percentFill = (float)currentDistance / (float)currentGoal;
			var meter = currentGoal - currentDistance;
			uiGAmePanel.UpdateLevelUpBar(percentFill, meter + "M");
		}
		else
		{
			OnLevelUp();
		}
	}

	private void OnLevelUp()
	{
		fxController.PlayUiComfetti();
		PopupManager.Instance.CreateTooltip("LEVEL UP!");
		playerLevel++;
		PlayerPrefs.SetInt("playerLevel", playerLevel);
		// Overshoot is dropped: pushing 15 at 300 of 310 starts the next level at 0, not 5.
		currentDistance = 0;
		currentGoal = GetCurrentLevelGoal();
		uiGAmePanel.RefreshLevelUpPanel();
	}

	private int GetCurrentLevelGoal()
	{
		//m
		switch (playerLevel)
		{
			case 1:
				return 310;

			case 2:
				return 350;

			// The goal grows logarithmically: level 3 gives (int)(1.0986 * 420) = 461, and level 4
			// gives 582.
			default:
				return (int)(Mathf.Log(playerLevel) * 420);
		}
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnStartRun -= OnStartRun;
	}
}
