/*
 * Character-skin browser with two slots, each holding a skin ID and a live preview instance. Next
 * and Previous cycle the current slot through the implemented skin list, rebuilding its preview
 * and the buy, select and price widgets from the skin's status. Switching slots turns the preview
 * camera over 0.3 s and locks further switches until it arrives. Buying goes through the server
 * and then selects the skin. A successful select flags both slots for regeneration when the panel
 * hides, and hiding also destroys the previews.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Zombies : MUI.MView<UIGamePlayPanel>
{
    /// <summary>
    /// Set by a successful select. Hide then regenerates skins for both slots and clears it.
    /// </summary>
    public bool createNewSkins;
    
    [Header("Skins")] 
    public GameObject skinSelectionObject;
    /// <summary>
    /// Either 0 or 1. It indexes containers and slotLookEulers.
    /// </summary>
    public int currentSlot;
    /// <summary>
    /// Camera rotation for each slot. The preview camera turns to the entry of the current slot.
    /// </summary>
    public Vector3[] slotLookEulers;
    public Transform previewCamera;
	
    public SkinContainer[] containers;
    public UI_GamePlayManager uiManager;
    
    public Text skinNameLabel;
    public Text abilityLabel;

    public Text collectableStatsPrice;
    public Image collectableStatsCurrency;
    public GameObject collectableStats;
    
    public GameObject btnBuy;
    public Text btnBuyPrice;
    public Image btnBuyCurrency;
    
    public GameObject btnSelect;
    public GameObject btnSelected;

    /// <summary>
    /// True while the camera turns between slots. It blocks OnButtonSwitch until LerpCamera ends.
    /// </summary>
    private bool _lockKeys;
    private List<SkinData> _implementedSkins;
    /// <summary>
    /// Index in _implementedSkins of the skin shown in the current slot. It wraps at both ends.
    /// </summary>
    public int currentPreviewIndex;
    
    public override UIGamePlayPanel Type => UIGamePlayPanel.Zombies;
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
    public override void Show()
    {
        MSingleton<UiTopBar>.Instance.SetUiBackground(true);
        createNewSkins = false;
        skinSelectionObject.SetActive(true);
        MSingleton<UiTopBar>.Instance.SetVisible(
            coin:true,token:true, shield:false, multiplier:false,doubleCoins:false);
        base.Show();
        
        _implementedSkins = MSingleton<SkinManager>.Instance.implementedSkins;
        
        // Both slots start from the skins currently in use, and both previews are built.
        containers[0].skinID = MSingleton<SkinManager>.Instance.GetCurrentSkin(0); 
        containers[1].skinID = MSingleton<SkinManager>.Instance.GetCurrentSkin(1);
        CreateSkinPreview(0);
        CreateSkinPreview(1);
        // If the slot's skin is not in the implemented list, browsing starts at index 0.
        SkinData currentSkin = _implementedSkins.SingleOrDefault(o => o.skinID == containers[currentSlot].skinID);
        currentPreviewIndex = currentSkin != null ? _implementedSkins.IndexOf(currentSkin) : 0;
        // On show the camera snaps to the slot without the lerp.
        previewCamera.localEulerAngles = slotLookEulers[currentSlot];
        _lockKeys = false;
        UpdateButtons();
    }
    
    public override void Hide()
    {
        // Only a select made during this visit triggers regeneration of both slots.
        if ( createNewSkins )
        {
            MSingleton<SkinManager>.Instance.GenerateSkinForSlot(0);
            MSingleton<SkinManager>.Instance.GenerateSkinForSlot(1);
            createNewSkins = false;
        }
        
        MSingleton<SkinManager>.Instance.animationController.SetStartPositions();

        // Preview instances are owned by this panel and destroyed on every hide. Show builds them
        // again.
        foreach (var container in containers)
        {
            if ( container.skinInstance != null)
            {
                Destroy(container.skinInstance);
            }
        }

        skinSelectionObject.SetActive(false);
        GlobalMessenger.OnScoreMultiplayersChanged.Invoke();
        base.Hide();
    }

    public override void OnHided()
    {    
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        base.OnHided();
    }
	
    #region SKIN
    
    /// <summary>
    /// Turns the camera over 0.3 s with Vector3.Slerp on Euler angles, then sets the exact target
    /// and unlocks switching.
    /// </summary>
    IEnumerator LerpCamera()
    {
        Vector3 targetRot = slotLookEulers[currentSlot];
        float elapsedTime = 0;
        Vector3 startRot = previewCamera.localEulerAngles;
        
        while (elapsedTime < 0.3f)
        {
            previewCamera.localEulerAngles = Vector3.Slerp(startRot, targetRot, (elapsedTime / 0.3f));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
		
        previewCamera.localEulerAngles = targetRot;
        _lockKeys = false;
    }
	
    /// <summary>
    /// Replaces the slot's preview with a new instance of the skin prefab at the slot's origin. An
    /// ID not in the list leaves the old preview in place. The labels always describe the current
    /// slot, which may differ from this one.
    /// </summary>
    private void CreateSkinPreview(int slot)
    {
        SkinData currentSkin = _implementedSkins.SingleOrDefault(o => o.skinID == containers[slot].skinID);
        if(currentSkin != null)
        {
            if ( containers[slot].skinInstance != null)
            {
                Destroy(containers[slot].skinInstance);
            }

            containers[slot].skinInstance = Instantiate(currentSkin.prefab, containers[slot].skinStot);
            containers[slot].skinInstance.transform.localEulerAngles = Vector3.zero;
            containers[slot].skinInstance.transform.localPosition = Vector3.zero;
			
            UpdateLabels();
        }
    }
	
    private void UpdateLabels()
    { 
        SkinData currentSkin = _implementedSkins.SingleOrDefault(o => o.skinID == containers[currentSlot].skinID);
        skinNameLabel.text = Language.Get(currentSkin.nameID);
        abilityLabel.text = Language.Get(currentSkin.ability.ToString());
    }
	
    /// <summary>
    /// All four action widgets are hidden first, so each call shows only what the skin's status
    /// allows.
    /// </summary>
    private void UpdateButtons()
    {
        SkinStatus currentStatus = MSingleton<SkinManager>.Instance.GetSkinStatus(containers[currentSlot].skinID,
            currentSlot);
		
        collectableStats.SetActive(false);
        btnSelect.SetActive(false);
        btnBuy.SetActive(false);
        btnSelected.SetActive(false);

        switch (currentStatus)
        {
            case SkinStatus.CanBePurchased:
                ShopInventoryItem shopItem = MSingleton<GameData>.Instance.shopInventoy.GetItemDetails(containers[currentSlot].skinID);
                // Without shop details the tooltip shows and every action widget stays hidden.
                if (shopItem == null)
                {
                    MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR"));
                    return;
                }
				
                // A coin price wins over a token price when both are set.
                if (shopItem.coinsPrice > 0)
                {
                    btnBuyPrice.text = shopItem.coinsPrice.ToString();
                    btnBuyCurrency.sprite = MSingleton<GameData>.Instance.GetIcon("_COIN");
                    btnBuy.SetActive(true);
                }
                else if (shopItem.tokensPrice > 0)
                {
                    btnBuyPrice.text = shopItem.tokensPrice.ToString();
                    btnBuyCurrency.sprite = MSingleton<GameData>.Instance.GetIcon("_TOKEN");
                    btnBuy.SetActive(true);
                }
                else
                {
                    // Items priced in neither show progress as owned/required in the matching
                    // extra currency, so 3 owned of 10 shows 3/10.
                    foreach (string shortCode in ConstData.ADDITIONAL_CURRENCIES)
                    {
                        if (shopItem.extraCurrencyShortCode == shortCode)
                        {
                            collectableStatsPrice.text = MSingleton<GameData>.Instance.currencies.GetAdditionalCurrency(shortCode) + "/" +
                                                         shopItem.extraCurrencyPrice;
                            collectableStatsCurrency.sprite = MSingleton<GameData>.Instance.GetIcon(shortCode);
                            collectableStats.SetActive(true);
                        }
                    }
                }

                break;
            
            case SkinStatus.CanBeSelected:
                btnSelect.SetActive(true);
                break;
            
            case SkinStatus.Selected:
                btnSelected.SetActive(true);
                break;
            
            case SkinStatus.NoActionAvailable:
                break;
            
            // A status outside the four handled cases throws.
            default: throw new ArgumentOutOfRangeException();
        }
    }

    #endregion
    
    #region PANEL CALLBACKS
    
    public void OnButtonNext()
    {
        // Wraps forward: with 5 skins, index 4 becomes 5, which equals Count, so it resets to 0.
        currentPreviewIndex++;
        if (currentPreviewIndex == _implementedSkins.Count)
        {
            currentPreviewIndex = 0;
        }

        containers[currentSlot].skinID = _implementedSkins[currentPreviewIndex].skinID;
        CreateSkinPreview(currentSlot);
        UpdateButtons();
    }
    
    public void OnButtonPrevious()
    {
        // Wraps backward: index 0 becomes -1 and resets to Count - 1, so 4 with 5 skins.
        currentPreviewIndex--;
        if (currentPreviewIndex == -1)
        {
            currentPreviewIndex = _implementedSkins.Count - 1;
        }
        
        containers[currentSlot].skinID = _implementedSkins[currentPreviewIndex].skinID;
        CreateSkinPreview(currentSlot);
        UpdateButtons();
    }
    
    public void OnButtonSwitch()
    {
        // Ignored while the camera is still turning from the last switch.
        if (_lockKeys) return;
        currentSlot = currentSlot == 0 ? 1 : 0;
        // Labels and browsing index follow the new slot before the camera starts moving.
        UpdateLabels();
        
        SkinData currentSkin = _implementedSkins.SingleOrDefault(o => o.skinID == containers[currentSlot].skinID);
        currentPreviewIndex =  currentSkin != null ? _implementedSkins.IndexOf(currentSkin) : 0;
        _lockKeys = true;
        StartCoroutine(nameof(LerpCamera));
        UpdateButtons();
    }
        
    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }
	
    /// <summary>
    /// Success flags regeneration for Hide. Failure shows an error tooltip and leaves the panel.
    /// </summary>
    public void OnButtonSelect()
    {  
        if (MSingleton<SkinManager>.Instance.SelectSkin(containers[currentSlot].skinID, currentSlot))
        {
            UpdateButtons();
            createNewSkins = true;
        }
        else
        {
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR"));
            OnButtonBack();
        }
    }
    
    public void OnButtonBuy()
    {
        GameData gameData = MSingleton<GameData>.Instance;
        Fasade fasade = MSingleton<Fasade>.Instance;

        ShopInventoryItem shopItem = gameData.shopInventoy.GetItemDetails(containers[currentSlot].skinID);
        if (shopItem == null)
        {
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR"));
            return;
        }

        // Both the token and coin prices must be covered by the current balances before the server
        // purchase starts.
        if (shopItem.tokensPrice <= gameData.currencies.Tokens && shopItem.coinsPrice <= gameData.currencies.Coins)
        {
            Action destroyWairingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("");
            // The third argument is 2 when the item has a coin price, otherwise 1.
            GsController.PurchaseVirtualGoods(shopItem.shortCode, 1,shopItem.coinsPrice > 0 ? 2 : 1, () =>
            {
                // After the server confirms, skin data is rebuilt first so UpdateButtons and the
                // select that follows see the new ownership.
                MSingleton<SkinManager>.Instance.RegenerateSkinData();
                UpdateButtons();
                destroyWairingScreen();
                MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PurchaseComplete);
                OnButtonSelect();
                
                if (fasade && fasade.fxController)
                {
                    fasade.fxController.PlayUiComfetti();
                }
            });
        }
        else
        {
            // A token shortfall is reported ahead of a coin shortfall.
            if (shopItem.tokensPrice > gameData.currencies.Tokens)
            {
                MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__NO_MONEY_GEM"));
            }
            else if (shopItem.coinsPrice > gameData.currencies.Coins) 
            {
                MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
            }
        }
    }
	
    #endregion
   
}
