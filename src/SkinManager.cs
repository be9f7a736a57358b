/*
 * Tracks which character skins the player owns, can buy or can earn, and spawns the chosen skin
 * prefab into each of two slots. Awake copies the configured skins, then InitializeSkinManager
 * adds owned legacy skins and rebuilds the owned and purchasable lists. From the purchasable list
 * it then collects the skins priced in an additional currency. Collected amounts of those
 * currencies are sent to the server; once a target is reached, a flag lets
 * TryToUnlockUniqueSkinDelayed request the unlock, after which the lists and slot prefabs are
 * rebuilt. Slot choices persist in PlayerPrefs under each container's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

public class SkinManager : MSingleton<SkinManager>
{
    public PlayerAnimationController animationController;

    public SkinDataScriptable skinRawData;
    public List<SkinData> implementedSkins = new List<SkinData>();

    public List<string> availableForPurchase = new List<string>();
    public List<string> ownedCharacters = new List<string>();
    public List<string> ownedLegacyCharacters = new List<string>();

    public List<string> availableUniqueSkins = new List<string>();

    public List<SkinContainer> skinContainers = new List<SkinContainer>();
    /// <summary>
    /// Unique skins still being collected for, each with its target and collected amount. An entry
    /// is removed once its target is reached, while availableUniqueSkins keeps the short codes.
    /// </summary>
    private readonly List<UniqueSkin> _availableUniqueItems = new List<UniqueSkin>();

    /// <summary>
    /// Set when a unique currency target is reached and cleared at the start of
    /// TryToUnlockUniqueSkinDelayed. Starting as true makes the first call scan for unlocks.
    /// </summary>
    private bool _performSkinUnlockCheck = true;

    public override void Awake()
    {
        // The configured skins are copied into this instance's own list, so legacy skins can be
        // appended to it.
        foreach (SkinData s in skinRawData.implementedSkins)
        {
            this.implementedSkins.Add(s);
        }

        this.InitializeSkinManager();

        base.Awake();
    }

    public void InitializeSkinManager()
    {
        // Order matters: RegenerateSkinData reads implementedSkins and ownedLegacyCharacters,
        // which the legacy checks fill, and the unique skin list is built from
        // availableForPurchase, which RegenerateSkinData fills. Clearing first keeps repeated
        // calls from listing legacy IDs twice.
        this.ownedLegacyCharacters.Clear();
        this.CheckLegacyInventory("_SKIN_GREEN");
        this.CheckLegacyInventory("_SKIN_YELLOW");
        this.CheckLegacyInventory("_SKIN_GRAY");

        this.RegenerateSkinData();

        this.GenerateListOfAvailableUniqueSkins();

        this.animationController.SetStartPositions();
    }

    private void GenerateListOfAvailableUniqueSkins()
    {
        this._availableUniqueItems.Clear();
        this.availableUniqueSkins.Clear();

        foreach (string s in this.availableForPurchase)
        {
            ShopInventoryItem item = GameData.Instance.shopInventoy.GetItemDetails(s);
            // Only skins with a positive extra price and a currency listed in
            // ConstData.ADDITIONAL_CURRENCIES count as unique. item is not null here, because
            // RegenerateSkinData only adds skins with shop details to availableForPurchase.
            if (item.extraCurrencyPrice > 0 && !string.IsNullOrEmpty(item.extraCurrencyShortCode))
            {
                if (ConstData.ADDITIONAL_CURRENCIES.Contains(item.extraCurrencyShortCode))
                {
                    UniqueSkin uniqueSkin = new UniqueSkin
                    {
                        itemShortCode = item.shortCode,
                        currencyShortcode = item.extraCurrencyShortCode,
                        amountToCollect = item.extraCurrencyPrice,
                        amountCollected = GameData.Instance.currencies.GetAdditionalCurrency(item.extraCurrencyShortCode)
                    };

                    this._availableUniqueItems.Add(uniqueSkin);
                    this.availableUniqueSkins.Add(item.shortCode);
                }
            }
        }
    }

    public bool IsAnyUniqueSkinAvailableToUnlock()
    {
        return this._availableUniqueItems.Count > 0;
    }

    /// <summary>
    /// you need to fetch a random available unique currency-
    /// </summary>
    /// <returns>currency_short_code or null</returns>
    public string GetRandomUniqueSkinCurrencyShortcode()
    {
        if (this._availableUniqueItems.Count == 0)
        {
            Debug.LogError("GetRandomUniqueSkinCurrency: no items");
            return null;
        }

        // Random.Range with integer bounds excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        return this._availableUniqueItems[Random.Range(0, this._availableUniqueItems.Count)].currencyShortcode;
    }

    public void OnUniqueSkinCurrencyCollected(string shortCode, int amount)
    {
        // Collections for a currency that no pending unique skin uses are ignored. SingleOrDefault
        // throws if two pending skins share one currency short code.
        UniqueSkin completedItem = this._availableUniqueItems.SingleOrDefault(o => o.currencyShortcode == shortCode);
        if (completedItem == null)
        {
            return;
        }

        GsController.AddAdditionalCurrency(shortCode, amount, this.OnUniqueCurrencyAdded);
    }

    private void OnUniqueCurrencyAdded(string uniqueItemID, int currentItemAmount)
    {
        UniqueSkin uniqueItem = this._availableUniqueItems.SingleOrDefault(o => o.currencyShortcode == uniqueItemID);
        if (uniqueItem != null)
        {
            // The server's running total replaces the local count, so 7 collected out of 10 shows
            // "7/10".
            uniqueItem.amountCollected = currentItemAmount;
            string amountString = string.Format("{0}/{1}", uniqueItem.amountCollected, uniqueItem.amountToCollect);
            //show on UI
            MSingleton<UI_CollectedItemVfx>.Instance.Show(GameData.Instance.GetIcon(uniqueItem.currencyShortcode), amountString);

            // At or above the target, for example 10 of 10, the item leaves the pending list so
            // its currency is no longer offered. The unlock check is also armed for the next
            // TryToUnlockUniqueSkinDelayed call.
            if (uniqueItem.amountCollected >= uniqueItem.amountToCollect)
            {
                //unlock skin
                this._performSkinUnlockCheck = true;

                //remove item from list, so next time it wont pop up for this skin
                this._availableUniqueItems.Remove(uniqueItem);

                MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__NEW_SKIN_D"));
            }
        }
    }

    /// <summary>
    /// Comming from the UI, this will check on popup close if the user collected all the items for a unique skin
    /// </summary>
    /// <returns>False.. nothing to unlock. True you need to unlock something and check the serv push, card.</returns>
    public bool TryToUnlockUniqueSkinDelayed()
    {
        if (!this._performSkinUnlockCheck)
        {
            return false;
        }

        GameData gameData = GameData.Instance;

        // The flag is cleared before scanning, so at most one skin is unlocked per armed call.
        // Another completed skin waits until the flag is set again.
        this._performSkinUnlockCheck = false;

        foreach (string s in this.availableUniqueSkins)
        {
            if (this.IsAvailableToUnlock(s))
            {
                ShopInventoryItem item = gameData.shopInventoy.GetItemDetails(s);
                if (item != null)
                {
                    //check that user actually owns enough items
                    if (gameData.currencies.GetAdditionalCurrency(item.extraCurrencyShortCode) >= item.extraCurrencyPrice)
                    {
                        //call gs
                        GsController.UnlockUniqueCharacter(item.shortCode, 1, item.extraCurrencyShortCode, this.OnUniqueSkinUnlocked);

                        //display popup
                        MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.NewSkin, new NewSkinPopupData(item.shortCode));

                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the owned and purchasable lists and respawns both slots, then resets the animation
    /// start positions for the new prefabs.
    /// </summary>
    private void OnUniqueSkinUnlocked()
    {
        this.RegenerateSkinData();
        this.animationController.SetStartPositions();
    }

    /// <summary>
    /// store item into owned characters, character SKUs ends with _G & _B respectivly for Wingman & Bodyguard
    /// </summary>
    private void CheckLegacyInventory(string legacySkinID)
    {
        // Owning a legacy item grants its _B and _G variants if the legacy skin data defines them.
        // The Contains checks keep implementedSkins free of duplicates across repeated
        // initializations.
        if (GameData.Instance.playerInventory.GetItemAmount(legacySkinID) > 0)
        {
            SkinData legacySkinData = this.skinRawData.legacySkins.SingleOrDefault(o => o.skinID == legacySkinID + "_B");
            if (legacySkinData != null)
            {
                this.ownedLegacyCharacters.Add(legacySkinID + "_B");

                if (!this.implementedSkins.Contains(legacySkinData))
                {
                    this.implementedSkins.Add(legacySkinData);
                }
            }

            legacySkinData = this.skinRawData.legacySkins.SingleOrDefault(o => o.skinID == legacySkinID + "_G");
            if (legacySkinData != null)
            {
                this.ownedLegacyCharacters.Add(legacySkinID + "_G");

                if (!this.implementedSkins.Contains(legacySkinData))
                {
                    this.implementedSkins.Add(legacySkinData);
                }
            }
        }
    }

    public void RegenerateSkinData()
    {
        this.availableForPurchase.Clear();
        this.ownedCharacters.Clear();

        // Each skin lands in at most one list, checked in this order: default skins and inventory
        // items are owned, shop items are purchasable, and skins that are neither go into no list.
        foreach (SkinData s in this.implementedSkins)
        {
            if (s.availableDefault)
            {
                this.ownedCharacters.Add(s.skinID);
            }
            else if (GameData.Instance.playerInventory.GetItemAmount(s.skinID) > 0)
            {
                this.ownedCharacters.Add(s.skinID);
            }
            else if (GameData.Instance.shopInventoy.GetItemDetails(s.skinID) != null)
            {
                this.availableForPurchase.Add(s.skinID);
            }
        }

        //Compose owned characters
        this.ownedCharacters.AddRange(this.ownedLegacyCharacters);

        MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_UnlockSkins, this.ownedCharacters.Count, true);

        //get current skins from pref
        this.skinContainers[0].skinID = PlayerPrefs.GetString(this.skinContainers[0].containerID, "_BUDDY_01");
        this.skinContainers[1].skinID = PlayerPrefs.GetString(this.skinContainers[1].containerID, "_BUDDY_02");

        this.GenerateSkinForSlot(0);
        this.GenerateSkinForSlot(1);
    }

    public void GenerateSkinForSlot(int slotID)
    {
        SkinContainer skinDetail = this.skinContainers[slotID];

        SkinData skinData = this.implementedSkins.SingleOrDefault(o => o.skinID == skinDetail.skinID);
        // A stored ID that is not owned or has no skin data is replaced by _BUDDY_01 and the
        // method runs again. This relies on _BUDDY_01 being owned and implemented, otherwise the
        // retry repeats.
        if (!this.ownedCharacters.Contains(skinDetail.skinID) || skinData == null)
        {
            Debug.LogError("You dont have this skin! or skin doesny exists");
            this.skinContainers[slotID].skinID = "_BUDDY_01";
            this.GenerateSkinForSlot(slotID);
            return;
        }

        // Writing the ID back here also persists a fallback, so the next start reads a valid ID.
        PlayerPrefs.SetString(skinDetail.containerID, skinDetail.skinID);

        //spawn skin
        if (skinDetail.skinInstance != null)
        {
            // The previous prefab is destroyed before spawning, so each slot holds one instance.
            Destroy(skinDetail.skinInstance);
        }

        skinDetail.skinInstance = Instantiate(skinData.prefab, skinDetail.skinStot);
        // The instance is placed under skinStot, told its slot index and moved to the slot's
        // origin.
        skinDetail.skinInstance.GetComponent<SkinReferenceHolder>().Init(slotID);
        skinDetail.skinInstance.transform.localPosition = Vector3.zero;
    }

    public string GetCurrentSkin(int slot)
    {
        return this.skinContainers[slot].skinID;
    }

    public SkinStatus GetSkinStatus(string skinID, int skinContainer)
    {
        // Selected is checked first, so the skin already in this slot reports Selected even though
        // it is also owned.
        if (this.skinContainers[skinContainer].skinID == skinID)
        {
            return SkinStatus.Selected;
        }

        if (this.ownedCharacters.Contains(skinID))
        {
            return SkinStatus.CanBeSelected;
        }

        if (this.availableForPurchase.Contains(skinID))
        {
            return SkinStatus.CanBePurchased;
        }

        return SkinStatus.NoActionAvailable;
    }

    public bool IsAvailableToUnlock(string skinID)
    {
        return this.availableForPurchase.Contains(skinID);
    }

    /// <summary>
    /// Select a character, that are in the ownedCharacters list
    /// </summary>
    /// <returns>true if character is unlocked and can be selected false otherwise</returns>
    public bool SelectSkin(string skinId, int skinContainer)
    {
        // Only owned skins that are not already in the slot are accepted, so re-selecting the
        // current skin returns false. The slot ID and the stored preference change, but no prefab
        // is spawned here; GenerateSkinForSlot does that.
        if (this.GetSkinStatus(skinId, skinContainer) == SkinStatus.CanBeSelected)
        {
            this.skinContainers[skinContainer].skinID = skinId;
            PlayerPrefs.SetString(this.skinContainers[skinContainer].containerID, skinId);
            return true;
        }

        return false;
    }

    public List<SkinAbility> GetCurrentAbilities()
    {
        List<SkinAbility> abilities = new List<SkinAbility>();
        foreach (SkinContainer container in this.skinContainers)
        {
            // A slot whose skin ID has no data adds nothing, so the list can be shorter than the
            // number of containers.
            SkinData skin = this.implementedSkins.SingleOrDefault(o => o.skinID == container.skinID);
            if (skin != null)
            {
                abilities.Add(skin.ability);
            }
        }

        return abilities;
    }

    public SkinData GetCurrentSkinData(int slot)
    {
        return this.implementedSkins.SingleOrDefault(o => o.skinID == this.skinContainers[slot].skinID);
    }
}

[Serializable]
public class SkinData
{
    public string skinID;
    public string nameID;
    public bool availableDefault;
    public GameObject prefab;

    public SkinAbility ability;
}

[Serializable]
public class SkinContainer
{
    /// <summary>
    /// Key under which this slot's selected skin ID is stored in PlayerPrefs.
    /// </summary>
    public string containerID;
    public string skinID;
    public GameObject skinInstance;
    public Transform skinStot;
}

[Serializable]
public class UniqueSkin
{
    public string itemShortCode;
    public string currencyShortcode;
    public int amountToCollect;
    public int amountCollected;
}
