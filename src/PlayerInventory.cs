/*
 * Holds the player's owned items as pairs of short code and quantity. Each change that finds or
 * adds an item then raises GlobalMessenger.OnPlayerInventoryChanged. Reads return 0 for unknown
 * codes. GetUpgradeLevel joins the shop catalogue in GameData with the inventory held there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//client side information about player push up data
[System.Serializable]
public class PlayerInventory {
    public List<PlayerItem> items = new List<PlayerItem>();

    #region EXTERNAL METHODS
    public bool HasPermanentDoubleCoin() {
        return GetItemAmount(ConstData.IAP_BOOST_DOUBLE_COINS) > 0;
    }

    public int GetItemAmount(string itemID) {
        // SingleOrDefault throws if two items share a short code.
        var item = items.SingleOrDefault(o => o.shortCode == itemID);
        if (item == null) return 0;
        return item.quantity;
    }

    public void SetItem(string id, int amount) {
        var item = items.SingleOrDefault(o => o.shortCode == id);
        if (item != null) {
            item.quantity = amount;
        }
        else {
            items.Add(new PlayerItem(id, amount));
        }

        GlobalMessenger.OnPlayerInventoryChanged();
    }

    /// <summary>
    /// Returns the remaining quantity, so 3 minus 1 gives 2. A missing item is logged and returns
    /// 0, with no change and no event.
    /// </summary>
    public int ConsumeItemLocally(string id, int amount) {
        var item = items.SingleOrDefault(o => o.shortCode == id);
        if (item == null) {
            Debug.LogError("Cant find item to consume " + id);
            return 0;
        }
        else {
            item.quantity -= amount;
            GlobalMessenger.OnPlayerInventoryChanged();
            return item.quantity;
        }
    }

    public int GetUpgradeLevel(string itemID) {
        // Counts the shop items tagged itemID that the player holds in a non-zero quantity. Three
        // tiers tagged with a power-up id, two of them owned, give 2. The ordering doesn't affect
        // the count. Quantities are read from GameData's playerInventory, not from this object.
        return MSingleton<GameData>.Instance.shopInventoy.items.Where(o => o.tag == itemID).OrderBy(o => o.shortCode).ToList().Where(t => MSingleton<GameData>.Instance.playerInventory.GetItemAmount(t.shortCode) != 0).Count();
    }

    /// <summary>
    /// Merges by short code, adding the quantities. A new code is stored as the given object
    /// itself, so later edits to that object show up here. A repeated code within newItems is
    /// summed into the first one.
    /// </summary>
    public void AddPurchasedItems(List<PlayerItem> newItems) {
        foreach (var newItem in newItems) {
            var item = items.SingleOrDefault(o => o.shortCode == newItem.shortCode);
            if (item != null) {
                item.quantity += newItem.quantity;
            }
            else {
                items.Add(newItem);
            }
        }

        GlobalMessenger.OnPlayerInventoryChanged();
    }

    /// <summary>
    /// Single-item form of the same merge, raising one event.
    /// </summary>
    public void AddPurchasedItem(PlayerItem newItem) {
        var item = items.SingleOrDefault(o => o.shortCode == newItem.shortCode);
        if (item != null) {
            item.quantity += newItem.quantity;
        }
        else {
            items.Add(newItem);
        }

        GlobalMessenger.OnPlayerInventoryChanged();
    }
    #endregion
    
}
