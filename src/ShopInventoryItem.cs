/*
 * Serializable shop entry: the tag groups upgrade tiers for GetUpgradeLevel, alongside its coin,
 * token and extra-currency prices.
 */
using UnityEngine;

[System.Serializable]
public class ShopInventoryItem {
    public string name;
    public string shortCode;
    public string tag;

    //prices
    public int coinsPrice;
    public int tokensPrice;

    //extra currency prices
    public string extraCurrencyShortCode;
    public int extraCurrencyPrice;
}
