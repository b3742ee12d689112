// The rules, branches and error paths that the jobs rest on.
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Every fact starts a fresh run, because the Play constructor restores the launch-time static
/// fields, gives PlayerPrefs a new temp file and calls Program.Start; that shared static state is
/// why test parallelization is off.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void ObstacleCostGrowsFromLevel2WithTheModifierAndShieldAndDeadPitsCostNothing()
    {
        Level1();
        // The charges below come to 70 in all, so 1000 coins keeps the balance from reaching zero.
        Live<LevelManager>().AddCoin(1000);
        // off the road while the road catches up with the car
        Car().position = new Vector3(10f, 0f, 310f);
        Do("click LevelManager.DoLevelUp", "run 1");
        // Back to x = 0 at the same z, so the car is in line with the obstacle that Ahead places.
        Car().position = new Vector3(0f, 0f, Car().position.z);
        int coins = Coins();
        // level 2: -10 - 10 = -20, times 1.05^3 x sqrt(1.5) = 1.4178
        Ahead(Obstacle(0));
        Do("run 0.3");
        // The -28.36 and -42.53 from the worked numbers land as 28 and 42, so the fractions are
        // dropped toward zero, giving the total of 70.
        Assert.Equal(coins - 28, Coins());
        // a pit: -15 - 15 = -30, times 1.4178; passing it again charges nothing
        Ahead(Obstacle(1));
        Do("run 0.3");
        Assert.Equal(coins - 70, Coins());
        // Backing up 4 units drives the car over the same pit a second time.
        Car().position = Car().position - new Vector3(0f, 0f, 4f);
        Do("run 0.5");
        Assert.Equal(coins - 70, Coins());

        // While the shield is on, the barrel hit below leaves the coins unchanged.
        Do("click LevelManager.SetShieldBoost 5");
        Ahead(Obstacle(0));
        Do("run 0.3");
        Assert.Equal(coins - 70, Coins());
    }

    [Fact]
    public void LevelUpSetsLevelObstacleCapAndSpeedUpTo50()
    {
        PlayerPrefsManager.SetDifficulty(2f);
        Level1();
        LevelManager level = Live<LevelManager>();
        level.AddCoin(10000);
        Do("run 15.2");
        // Two factors of 1.025 mean the speed has stepped up twice in 15.2 seconds, and the check
        // caps it at 50 and compares to three decimal places.
        float expected = 12f * Field<float>(level, "speedModifier") * Field<float>(level, "levelModifier") * 1.025f * 1.025f;
        Assert.Equal(System.Math.Min(50f, expected), GameManager.QueryMovementSpeed(), 3);

        Car().position = new Vector3(0f, 0f, 650f);
        Do("click LevelManager.DoLevelUp");
        Assert.Equal("3", Text("Level"));
        Assert.Equal(3, Field<int>(level, "numberObstacles"));

        PlayerPrefsManager.SetDifficulty(4f);
        // Far ahead at difficulty 4, the obstacle count tops out at 4 and the speed at 50.
        Car().position = new Vector3(0f, 0f, 30000f);
        Do("click LevelManager.DoLevelUp");
        Assert.Equal(4, Field<int>(level, "numberObstacles"));
        Assert.Equal(50f, GameManager.QueryMovementSpeed());
    }

    [Fact]
    public void PauseIsNotTakenByATapOnTheCarDuringAVideoOrAfterGameOver()
    {
        Level1();
        // A tap during play leaves time running, so it does not pause the game.
        Do("tap 540 900");
        Assert.Equal(1f, Time.timeScale);
        Do("click LevelManager.RewardButton", "click LevelManager.UnPauseGame");
        // While the reward video plays, unpausing does not bring time back; after the 3.2 seconds
        // run, it is back to 1.
        Assert.Equal(0f, Time.timeScale);
        Do("run 3.2");
        Assert.Equal(1f, Time.timeScale);
        // After game over, TogglePause leaves time stopped.
        Do("click LevelManager.SetGameOver", "click LevelManager.TogglePause");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RewardsAreConsumedWhenAddedAndDroppedOnReset()
    {
        Do("run 0.02");
        GameAds ads = Live<GameAds>();
        ads.DisplayRewardVideo();
        // The pending amount of 1 moves into the total, and the pending flag and amount are
        // cleared.
        ads.AddRewards(ads.QueryPendingRewardAmount());
        Assert.Equal(new object[] { 1f, false, 0f }, new object[] { ads.QueryTotalRewards(), ads.QueryPendingReward(), ads.QueryPendingRewardAmount() });
        ads.DisplayRewardVideo();
        ads.ResetRewards();
        Assert.Equal(new object[] { 0f, false, 0f }, new object[] { ads.QueryTotalRewards(), ads.QueryPendingReward(), ads.QueryPendingRewardAmount() });
    }

    [Fact]
    public void NoRewardedUnitMeansNoRewardVideo()
    {
        Live<GameAds>().SetSpaceBowl3D();
        Assert.False(Live<GameAds>().DisplayRewardVideo());
    }

    [Fact]
    public void WithoutAReviveWindowDeathEndsTheGameAtOnce()
    {
        Level1();
        Object.Destroy(Field<GameObject>(Live<LevelManager>(), "ReviveWindow"));
        // Destroy takes effect only at the end of the frame, so one frame runs before the revive
        // prompt.
        Do("run 0.02", "click LevelManager.PromptForRevive");
        Assert.True(GameManager.QueryGameOver());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ACrashAtNoCoinsUsesAStoredReward()
    {
        Level1();
        Live<GameAds>().AddRewards(1f);
        Ahead(Obstacle(0));
        Do("run 0.3");
        // 25 from the reward boost, and 1 from the coin that its coin wall puts where the barrel was
        Assert.Equal(26, Coins());
        // The stored reward is used up, and time keeps running.
        Assert.Equal(0f, Live<GameAds>().QueryTotalRewards());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapeBeforeTheInterstitialHasLoadedStillQuits()
    {
        Level1();
        Unload(Field<GoogleMobileAds.Api.InterstitialAd>(Live<GameAds>(), "interstitial"));
        Do("key Escape", "run 0.1");
        Assert.True(Application.hasQuit);
        Assert.DoesNotContain("[ad] interstitial", console.ToString());
    }

    [Fact]
    public void OutOfRangeOptionsSaveTheDefaultDifficultyAndNoVolume()
    {
        PlayerPrefsManager.SetDifficulty(3f);
        PlayerPrefsManager.SetMasterVolume(0.5f);
        Do("click StartMenu.LoadOptions", "run 0.02", "click StartMenu.SetDifficultyValue 7", "click StartMenu.SetVolumeValue 1.5", "click StartMenu.LoadStartMenu");
        // The out-of-range difficulty of 7 saves 1.5, while the volume of 1.5 is not saved and
        // leaves 0.5.
        Assert.Equal(1.5f, PlayerPrefsManager.GetDifficulty());
        Assert.Equal(0.5f, PlayerPrefsManager.GetMasterVolume());
    }
}
