/*
 * Tests GameData's daily bonus streak on a fresh engine: day 3 gives multiplier 3 and a bonus to
 * claim, and day 9 is capped at 6. The assembly attribute stops xUnit from running any tests in
 * parallel, since they all share the static Engine.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameDataTests
{
    [Fact]
    public void DailyBonusDaysMapToTheirMultiplierAndLongerStreaksToSix()
    {
        Engine.Reset();
        GameObject managers = new GameObject("GameData", typeof(DailyBonusCounter));
        GameData data = managers.AddComponent<GameData>();

        data.UpdateDailyBonusData(3, true, TimeSpan.FromHours(1));
        Assert.Equal(3, data.DailyBonusMultipler.Value);
        Assert.True(data.hasDailyBonusToClaim);

        data.UpdateDailyBonusData(9, false, TimeSpan.FromHours(1));
        Assert.Equal(6, data.DailyBonusMultipler.Value);
    }
}
