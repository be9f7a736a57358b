/*
 * A catalogue of shop items keyed by short code. AddItemToInventory ignores a code that is already
 * present, so the first definition wins. Lookups return null or false for unknown codes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//client side data model that push up LOCAL gs data
[System.Serializable]
public class ShopInventory {
    public List<ShopInventoryItem> items = new List<ShopInventoryItem>();

    #region EXTERNAL METHODS
    public void AddItemToInventory(ShopInventoryItem newItem) {
        var find = items.SingleOrDefault(o => o.shortCode == newItem.shortCode);
        if(find == null) {
            items.Add(newItem);
        }
    }

    public ShopInventoryItem GetItemDetails(string shotrCode) {
        return items.SingleOrDefault(o => o.shortCode == shotrCode);
    }

    public bool IsInShopInventory(string shortCode) {
        return items.SingleOrDefault(o=> o.shortCode == shortCode) != null;
    }
    #endregion
}
