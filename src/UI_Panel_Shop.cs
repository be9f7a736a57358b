/*
 * Shop panel that keeps three sections current: one-time offers hidden once owned, a free-rewards
 * section with an availability badge, and a row of skip-mission items. Show subscribes to
 * inventory and mission-set events, Hide unsubscribes, and each show rebuilds all sections.
 * Rewarded-video and skip-mission actions open a waiting popup whose closer is stored in a field
 * and called by the matching callback. Free items are rebuilt one second after a video reward or
 * close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Shop : MUI.MView<UIGamePlayPanel>
{
	
	public GameObject starterPackItem;
	public GameObject doubelCoinsItem;
	public UI_GamePlayManager uiManager;
	public ViewSubCategoryController subController;
	
	[Header("Free items")] public Text itemCounterLabel;
	public GameObject itemCounterObject;
	public GameObject free_FacebookLogin, free_VdoDiamond, free_VdoMysteryBox, free_FbLikeUs, free_VdoUnityCoins;
	
	[Header("Skip Missions")] public List<UI_ShoopSkipMissionItem> skipMissionItems = new List<UI_ShoopSkipMissionItem>();
	
	/// <summary>
	/// Closers returned by CreateWaitingPopup, one for video rewards and one for mission skips.
	/// </summary>
	private System.Action _closeWaitingScreen, _skipMissionWaitingScreen;
	
	public override UIGamePlayPanel Type => UIGamePlayPanel.Shop;  
	
	private void Update()
	{
		if ( !isInTransition )
		{
			if ( Input.GetKeyDown(KeyCode.Escape) )
			{
				OnButtonBack();
			} 
		}
	}
	public void OnButtonBack()
	{
		uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}
	
	public override void Show()
	{
		MSingleton<UiTopBar>.Instance.SetUiBackground(true);
		// Subscriptions made here are removed in Hide, so events only rebuild the shop while it is
		// shown.
		GlobalMessenger.OnPlayerInventoryChanged += OnInventoryChanged; 
		MSingleton<MissionManager>.Instance.onMissionSetUpdated += RebuildSkipMissionItems;
		MSingleton<UiTopBar>.Instance.SetVisible(
			coin:true,token:true, shield:false, multiplier:false,doubleCoins:false);
		base.Show();
		RebuildFreeCategory();
		RebuildSkipMissionItems();
		OnInventoryChanged();
	}
	
	public override void OnShowed()
	{
		subController.Activate();
		base.OnShowed();
	}
	
	public override void Hide()
	{
		subController.HideAllSubcategories(); 
		GlobalMessenger.OnPlayerInventoryChanged -= OnInventoryChanged;
		MSingleton<MissionManager>.Instance.onMissionSetUpdated -= RebuildSkipMissionItems;
		base.Hide();
	}
	
	public override void HideImmediately()
	{
		subController.HideAllSubcategories();      
		base.HideImmediately();
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnPlayerInventoryChanged -= OnInventoryChanged;
	}
	
	public override void OnHided()
	{
		MSingleton<UiTopBar>.Instance.SetUiBackground(false);
		base.OnHided();
	}

	/// <summary>
	/// An offer shows only while the player owns zero of it. Any owned amount hides it.
	/// </summary>
	private void OnInventoryChanged()
	{
		starterPackItem.SetActive(MSingleton<GameData>.Instance.playerInventory.GetItemAmount("item_starter_pack") == 0);
		doubelCoinsItem.SetActive(MSingleton<GameData>.Instance.playerInventory.GetItemAmount("item_double_coins") == 0);
	}
	
	
	//FREE ITEMS
	private void RebuildFreeCategory()
	{
		// Each branch that shows a free item sets this flag, and the "!" badge appears if at least
		// one is available.
		bool itemsAvaliable = false;
		// Both video rewards need a ready rewarded video and their own cooldown to be off. The
		// first gem claim offers gems, and later ones offer the mystery box instead.
		if (MSingleton<PribeNex.AdMediation>.Instance.IsRewardedVideoReady() && !MSingleton<Cooldown>.Instance.getFreeGemsOrBoxCooldown)
		{
			itemsAvaliable = true;
			free_VdoDiamond.SetActive(!MSingleton<GameData>.Instance.hasClaimedVideoGemBonus);
			free_VdoMysteryBox.SetActive(MSingleton<GameData>.Instance.hasClaimedVideoGemBonus);
		}
		else
		{
			free_VdoDiamond.SetActive(false);
			free_VdoMysteryBox.SetActive(false);
		} 
		
		if (MSingleton<PribeNex.AdMediation>.Instance.IsRewardedVideoReady() && !MSingleton<Cooldown>.Instance.getFreeCoinsCooldown)
		{
			itemsAvaliable = true;
			free_VdoUnityCoins.SetActive(true);
		}
		else
		{
			free_VdoUnityCoins.SetActive(false);
		}

		
		//FACEBOOK
		if (MSingleton<GameData>.Instance.isSocial)
		{
			free_FacebookLogin.SetActive(false);
		}
		else
		{	
			itemsAvaliable = true;
			free_FacebookLogin.SetActive(true);
		}
		
		// The like reward stays offered until it has been claimed once.
		if (!MSingleton<GameData>.Instance.hasClaimedFbLikeBonus)
		{
			free_FbLikeUs.SetActive(true);
			itemsAvaliable = true;
		}
		else
		{
			free_FbLikeUs.SetActive(false);
		}

		if (!itemsAvaliable)
		{
			itemCounterObject.SetActive(false);
		}
		else
		{
			itemCounterLabel.text = "!";
			itemCounterObject.SetActive(true);
		}
	}	
	public void OnButton_LoginToFacebook()
	{
		MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.FacebookConnect, new FacebookConnectPopupData(OnConnectedToFacebookInGame));
	}

	/// <summary>
	/// On success the shop returns to the main menu and hides the login item. Failure leaves the
	/// shop as it is.
	/// </summary>
	void OnConnectedToFacebookInGame(bool success)
	{
		if(success)
		{
			uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
			free_FacebookLogin.SetActive(false);
		}
	}

	/// <summary>
	/// Marks the like bonus claimed locally and rebuilds, which can clear the badge if nothing else
	/// is free.
	/// </summary>
	public void OnButton_LikeUsOnFacebook()
	{
		Application.OpenURL("https://www.facebook.com/ExampleStudioGame/");
		GsController.ClaimBonus(BonusCode.FB_LIKE);
		MSingleton<GameData>.Instance.hasClaimedFbLikeBonus = true;
		free_FbLikeUs.SetActive(false);
		RebuildFreeCategory();
	}		
	

	/// <summary>
	/// Items and badge are hidden at once so the offer can't be started again while the video
	/// plays.
	/// </summary>
	public void OnButtonWatchAdGetGemsOrBox()
	{
		_closeWaitingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("");
		MSingleton<PribeNex.AdMediation>.Instance.ShowRewardBasedVideo(OnRewardedVideoClosed, OnGetFreeGemsOrBoxAdWatched);
		
		free_VdoDiamond.SetActive(false);
		free_VdoMysteryBox.SetActive(false);
		itemCounterObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts the cooldown, then grants gems on the first claim or opens a mystery box popup on
	/// later ones. The section is rebuilt one second later through Invoke by name.
	/// </summary>
	void OnGetFreeGemsOrBoxAdWatched()
	{
		MSingleton<Cooldown>.Instance.StartGetFreeGemsCooldown();
		
		if (!MSingleton<GameData>.Instance.hasClaimedVideoGemBonus)
		{
			MSingleton<GameData>.Instance.hasClaimedVideoGemBonus = true;
			GsController.ClaimBonus(BonusCode.VIDEO_GEM);
		}
		else
		{
			MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.MysteryBox, new MysteryBoxPopupPopupData(null));
		}
		Invoke(nameof(RebuildFreeCategory), 1f);
	}
	
	
	public void OnButtonWatchAdGetCoins()
	{
		_closeWaitingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("");
		free_VdoUnityCoins.SetActive(false);
		itemCounterObject.SetActive(false);
		MSingleton<PribeNex.AdMediation>.Instance.ShowRewardBasedVideo(OnRewardedVideoClosed, OnGetFreeCoinsAdWatched);
	}
	
	/// <summary>
	/// Starts the coins cooldown before claiming, so the delayed rebuild leaves the coins item
	/// hidden.
	/// </summary>
	void OnGetFreeCoinsAdWatched()
	{
		MSingleton<Cooldown>.Instance.StartGetFreeCoinsCooldown();
		GsController.ClaimBonus(BonusCode.VIDEO_UNITY_COINS);
		Invoke(nameof(RebuildFreeCategory), 1f);
	}

	void OnRewardedVideoClosed()
	{
		// The null-conditional call skips closing when no closer was stored.
		_closeWaitingScreen?.Invoke();
		Invoke(nameof(RebuildFreeCategory),1);
	}
	

	//SKIP MISSIONS
	void RebuildSkipMissionItems()
	{
		// Missions, status amounts and skipMissionItems are paired by index. A mission needing 10
		// with 10 already done counts as complete and its item hides. Items beyond the mission
		// count are left as they are.
		MissionSet missionSet = MSingleton<MissionManager>.Instance.GetCurrentMissionSet();
		MissionStatus missionStatus = MSingleton<MissionManager>.Instance.missionStatus;

		// Without a mission set or status, every skip item is hidden.
		if (missionSet == null || missionStatus == null)
		{
			skipMissionItems.ForEach(o => { o.gameObject.SetActive(false); });
			return;
		}
		

		for (int i = 0; i < missionSet.Missions.Length; i++)
		{
			Mission mission = missionSet.Missions[i];
			if (mission.amount <= missionStatus.amounts[i])
			{
				skipMissionItems[i].gameObject.SetActive(false);
				continue;
			}
			
			skipMissionItems[i].gameObject.SetActive(true);
			skipMissionItems[i].Init(mission, this, i);
		}
	}
	
	/// <summary>
	/// Coins are checked locally before the server call. The waiting popup stays until
	/// OnMissionSkipped.
	/// </summary>
	public void SkipMission(int missionID)
	{
		int skipPrice = MSingleton<MissionManager>.Instance.GetSkipMissionPrice();
		if (MSingleton<GameData>.Instance.currencies.Coins < skipPrice)
		{
			MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
			return;
		}

		_skipMissionWaitingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("");
		GsController.SkipMission(skipPrice, missionID, OnMissionSkipped);
	}

	/// <summary>
	/// The mission is skipped locally and the row rebuilt only on success. The popup closes either
	/// way, and its closer is cleared so it can't run twice.
	/// </summary>
	private void OnMissionSkipped(bool succes, int skippedMissionID)
	{
		if (succes)
		{
			MSingleton<MissionManager>.Instance.SkipMission(skippedMissionID);
			RebuildSkipMissionItems();
		}

		if (_skipMissionWaitingScreen != null)
		{
			_skipMissionWaitingScreen();
			_skipMissionWaitingScreen = null;
		}
	}
}
