/*
 * Tracks the player's coins, tokens and extra named currencies. SetBaseCurrencies and
 * AddBaseCurrencies write both base amounts and then raise
 * GlobalMessenger.OnBaseCurrenciesUpdated. The named currencies live in a plain dictionary and
 * change without raising any event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurrencyManager {
    MInt _coins;
    MInt _tokens;

    public int Coins { get { return _coins.Value;  } }
    public int Tokens { get { return _tokens.Value; } }

    public Dictionary<string, int> additionalCurrencies = new Dictionary<string, int>();

    public CurrencyManager() {
        _coins = new MInt();
        _tokens = new MInt();

        // Both MInt holders are created first so that Reset can call into them.
        Reset();
    }

    public void Reset() {
        _coins.Reset(0);
        _tokens.Reset(0);
        // The dictionary is replaced rather than cleared, so a reference taken earlier keeps its
        // old entries.
        additionalCurrencies = new Dictionary<string, int>();
    }

    /// <summary>
    /// The arguments come in the order tokens, then coins.
    /// </summary>
    public void SetBaseCurrencies(int tokens, int coins) {
        this._tokens.Value = tokens;
        this._coins.Value = coins;

        GlobalMessenger.OnBaseCurrenciesUpdated();
    }

    public void AddBaseCurrencies(int tokens, int coins) {
        this._tokens.Value += tokens;
        this._coins.Value += coins;

        GlobalMessenger.OnBaseCurrenciesUpdated();
    }

    /// <summary>
    /// Inserts a new code or overwrites an existing one, and logs every call at error level.
    /// </summary>
    public void SetAdditionalCurrency(string shortCode, int amount) {

        Debug.LogError("CURRENCY: " + shortCode + " / " + amount);

        if (additionalCurrencies.ContainsKey(shortCode)){
            additionalCurrencies[shortCode] = amount;
        }
        else {
            additionalCurrencies.Add(shortCode, amount);
        }
    }

    /// <summary>
    /// An unknown code reads as 0, so a caller can't tell a missing currency from a zero balance.
    /// </summary>
    public int GetAdditionalCurrency(string shortCode) {
        if (!additionalCurrencies.ContainsKey(shortCode)) {
            return 0;
        }
        return additionalCurrencies[shortCode];
    }
}
