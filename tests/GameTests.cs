/*
 * Drives the whole game through text commands and checks the status line, saved preferences and
 * console output it yields, covering the menu, runs, pickups, cops, shop, ads and purchases. Each
 * test sets saved values with PlayerPrefs first, then calls Start, because the loaded scene reads
 * them. Commands like "wait" advance simulated time, so spawn and expiry times are checked by
 * bracketing: one wait just before the expected moment and a short one just after. Log captures
 * whatever the commands print, which is how ad, purchase and leaderboard calls are observed.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this clears all shared static state (host,
    /// saved prefs, ad failure, purchase outcome) before every test.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Ad.failMessage = null;
        UnityPurchasing.purchasesGoThrough = false;
    }

    /// <summary>
    /// Order matters: the scene is built before loading, and one frame runs so Start-time setup has
    /// happened before the first command.
    /// </summary>
    static void Start()
    {
        Scene.Build();
        Host.Load();
        Host.Frame();
    }

    static GameObject Car => GameObject.FindWithTag("Player");

    static float Speed => Car.GetComponent<CarPhysics>().speed;

    static float Heading => Car.GetComponent<Rigidbody2D>().rotation;

    static GameObject Cop(int index) => GameManager.instance.enemyList[index];

    /// <summary>
    /// Zeroes the speed on the enemy prefab, and the tests call it before "play", so cops keep the
    /// positions the tests place them at.
    /// </summary>
    static void HoldCops() => GameManager.instance.enemyPrefab.GetComponent<Enemy>().speed = 0;

    /// <summary>
    /// Moves one object onto the other, then waits 0.1 s so the contact gets processed; every Touch
    /// therefore also advances time by 0.1 s.
    /// </summary>
    static void Touch(GameObject thing, GameObject other)
    {
        thing.transform.position = other.transform.position;
        Scene.Command("wait 0.1");
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the commands run, restores the previous writer,
    /// and returns everything printed.
    /// </summary>
    static string Log(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands) Scene.Command(command);
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// One wait of 1.1 s after escape is enough for the menu to return, as
    /// EscapeEndsTheRunAndThenQuitsOnTheMenu checks.
    /// </summary>
    static string End() => Log("esc", "wait 1.1");

    static string Run() => Log("play") + End();

    [Fact]
    public void LaunchShowsTheSavedScoresAndBothButtons()
    {
        PlayerPrefs.SetInt("highScore", 30);
        PlayerPrefs.SetInt("coin", 7);
        Start();
        Assert.True(GameManager.instance != null && PurchaseManager.instance != null);
        Assert.Equal("menu: high score 30, score 0, coins 7, [free coin], [no ads]", Scene.Status());
    }

    [Fact]
    public void RunSpawnsTheSavedCarThenCopsOffScreenACoinAndAShield()
    {
        // Car 3 is expected to drive at 7.5, against 6 for car 0 and 6.5 for car 1 in the shop
        // test.
        PlayerPrefs.SetInt("activeCar", 3);
        Start();
        HoldCops();
        Scene.Command("play");
        Assert.StartsWith("game: score 0, coins 0, car at", Scene.Status());
        Assert.Equal(7.5f, Speed);
        // The first cop must appear between 0.9 s and 1.1 s, spawned beyond both screen bounds
        // checked below.
        Scene.Command("wait 0.9");
        Assert.Empty(GameManager.instance.enemyList);
        Scene.Command("wait 0.2");
        Vector3 cop = Cop(0).transform.position;
        Assert.True(Math.Abs(cop.x) > 5.6f && Math.Abs(cop.y) > 10);
        // At 2.9 s there is no coin and at 3.1 s there is, with one cop; by 4.1 s there are two
        // cops and a shield pickup.
        Scene.Command("wait 1.8");
        Assert.DoesNotContain("coin at", Scene.Status());
        Scene.Command("wait 0.2");
        Assert.Contains("cops 1, coin at", Scene.Status());
        Scene.Command("wait 1");
        Assert.Contains("cops 2", Scene.Status());
        Assert.Contains("shield pickup at", Scene.Status());
    }

    [Fact]
    public void CarDrivesForwardAndTheKeysOrElseTheWheelSteerIt()
    {
        Start();
        Scene.Command("play");
        float heading = Heading;
        Scene.Command("steer 1");
        Scene.Command("wait 0.5");
        // Rotation is in degrees, counterclockwise positive, so steer 1 and a wheel angle of 90
        // turn clockwise and lower it.
        Assert.True(Heading < heading);
        Scene.Command("steer 0");
        heading = Heading;
        Scene.Command("wheel 90");
        Assert.True(Heading < heading);
        heading = Heading;
        Scene.Command("steer -1");
        Assert.True(Heading > heading);
        // Forward speed along the car's up vector is checked to one decimal place against car 0's
        // speed of 6.
        Assert.Equal(6, Vector2.Dot(Car.GetComponent<Rigidbody2D>().velocity, Car.transform.up), 1);
    }

    [Fact]
    public void CopsHeadAtTheCarAndKeepTheirVelocityOnceTheRunEnds()
    {
        Start();
        Scene.Command("play");
        Scene.Command("wait 1.1");
        Rigidbody2D cop = Cop(0).GetComponent<Rigidbody2D>();
        Vector2 toCar = (Car.transform.position - cop.transform.position).normalized;
        Assert.True(Vector2.Dot(cop.velocity, toCar) > 5.4f);
        Assert.True(Vector2.Dot(cop.transform.up, toCar) > 0.99f);
        Scene.Command("esc");
        Scene.Command("wait 0.5");
        // Velocity along the old direction to the car is checked again after the run ends, so cops
        // keep moving.
        Assert.True(Vector2.Dot(cop.velocity, toCar) > 5.4f);
    }

    [Fact]
    public void CopsThatCrashBothExplodeAndRaiseTheSavedHighScore()
    {
        Start();
        HoldCops();
        Scene.Command("play");
        Scene.Command("wait 4.1");
        Touch(Cop(1), Cop(0));
        Assert.True(Cop(0) == null && Cop(1) == null);
        // Two destroyed cops give a score of 20, which is also saved as the high score.
        Assert.StartsWith("game: score 20, coins 0, +10", Scene.Status());
        Assert.Equal(20, PlayerPrefs.GetInt("highScore", 0));
    }

    [Fact]
    public void CoinAddsACoinAndTenPointsAndTheNextComesThreeSecondsLater()
    {
        Start();
        HoldCops();
        Scene.Command("play");
        // Coin taken at about 3.2 s after Touch; at 6.0 s none exists, at 6.2 s a new one does.
        Scene.Command("wait 3.1");
        Touch(GameObject.FindWithTag("Coin"), Car);
        Assert.StartsWith("game: score 10, coins 1, +10", Scene.Status());
        Assert.Equal(1, PlayerPrefs.GetInt("coin", 0));
        Scene.Command("wait 2.8");
        Assert.DoesNotContain("coin at", Scene.Status());
        Scene.Command("wait 0.2");
        Assert.Contains("coin at", Scene.Status());
    }

    [Fact]
    public void ShieldMakesTheCopExplodeInsteadOfTheCarForFiveSeconds()
    {
        Start();
        HoldCops();
        Scene.Command("play");
        // Shield taken at about 4.2 s; after the cop Touch and 4.7 s it is still on at 9.0 s, and
        // off with a new pickup at 9.2 s.
        Scene.Command("wait 4.1");
        Touch(GameObject.FindWithTag("Barrier"), Car);
        SpriteRenderer shield = Car.GetComponent<Player>().barrier.GetComponent<SpriteRenderer>();
        float alpha = shield.color.a;
        Assert.Contains("shield on", Scene.Status());
        Touch(Cop(0), Car);
        Assert.True(Cop(0) == null && Car != null);
        // The shield sprite's alpha is expected to change when it absorbs a hit.
        Assert.NotEqual(alpha, shield.color.a);
        Scene.Command("wait 4.7");
        Assert.DoesNotContain("shield pickup", Scene.Status());
        Scene.Command("wait 0.2");
        Assert.DoesNotContain("shield on", Scene.Status());
        Assert.Contains("shield pickup at", Scene.Status());
    }

    [Fact]
    public void CopThatHitsTheCarEndsTheRunAndTheMenuComesBack()
    {
        Start();
        Scene.Command("play");
        Scene.Command("wait 1");
        Touch(Cop(0), Car);
        Assert.True(Car == null && GameManager.instance.gameEnded);
        Scene.Command("wait 3");
        // After the crash the cop count stays at one and no further cop spawns while the menu
        // returns.
        Assert.Single(GameManager.instance.enemyList);
        Assert.StartsWith("menu: high score 0, score 0", Scene.Status());
    }

    [Fact]
    public void EscapeEndsTheRunAndThenQuitsOnTheMenu()
    {
        Start();
        Scene.Command("play");
        Scene.Command("esc");
        Assert.True(Car == null && GameManager.instance.gameEnded);
        Scene.Command("wait 1.1");
        Assert.StartsWith("menu:", Scene.Status());
        Scene.Command("esc");
        Assert.True(Host.quit);
    }

    [Fact]
    public void ShopOpensOnTheChosenCarBuysOneAndPlaysIt()
    {
        // With 60 coins, buying car 2 leaves 10, so car 2 costs 50; car 1 shows Buy 25 and car 3
        // is locked at 75.
        PlayerPrefs.SetInt("coin", 60);
        PlayerPrefs.SetString("cars", "0|1");
        PlayerPrefs.SetInt("activeCar", 1);
        Start();
        Scene.Command("shop");
        Assert.Equal("shop: car 1, Play, coins 60", Scene.Status());
        Scene.Command("go");
        Assert.Equal(6.5f, Speed);
        End();
        Scene.Command("page 2");
        Scene.Command("buy");
        Assert.Equal("shop: car 2, Play, coins 10", Scene.Status());
        Assert.Equal("0|1|2", PlayerPrefs.GetString("cars", ""));
        Assert.Equal(2, PlayerPrefs.GetInt("activeCar", 0));
        Scene.Command("page 0");
        Scene.Command("go");
        Assert.Equal(6f, Speed);
        End();
        Scene.Command("back");
        Assert.StartsWith("menu:", Scene.Status());
    }

    [Fact]
    public void ShopShowsPlayBuyOrLockedAndSavesAnOwnedCarOnce()
    {
        PlayerPrefs.SetInt("coin", 60);
        PlayerPrefs.SetString("cars", "0|2");
        Start();
        Scene.Command("shop");
        Scene.Command("page 1");
        Assert.Equal("shop: car 1, Buy 25, coins 60", Scene.Status());
        Scene.Command("page 3");
        Assert.Equal("shop: car 3, locked 75, coins 60", Scene.Status());
        Scene.Command("page 2");
        Assert.Equal("shop: car 2, Play, coins 60", Scene.Status());
        // Calling BuyCar on an owned car must not add it to the saved list again.
        Scene.shop.BuyCar();
        Assert.Equal("0|2", PlayerPrefs.GetString("cars", ""));
    }

    [Fact]
    public void FreeCoinPlaysTheRewardedAdAndAddsACoinWithoutScore()
    {
        Start();
        Assert.Contains("RewardedAd shown", Log("freecoin"));
        Assert.Equal("menu: high score 0, score 0, coins 1, [no ads]", Scene.Status());
    }

    [Fact]
    public void FreeCoinButtonComesBackOnlyAMinuteAfterTheAward()
    {
        Start();
        Scene.Command("freecoin");
        Run();
        Assert.DoesNotContain("[free coin]", Scene.Status());
        // Backdates the last award to 1.1 minutes ago in UtcNow's ToString format, so the
        // one-minute wait has passed.
        PlayerPrefs.SetString("lastAwardTime", DateTime.UtcNow.AddMinutes(-1.1).ToString());
        Run();
        Assert.Contains("[free coin]", Scene.Status());
    }

    [Fact]
    public void AdThatFailsToLoadIsLoggedWithItsMessage()
    {
        Ad.failMessage = "No fill";
        Start();
        // When loading fails, the message is logged and neither a coin nor the button state
        // changes.
        Assert.Contains("Ad failed to load: No fill", Log("freecoin"));
        Assert.Equal("menu: high score 0, score 0, coins 0, [free coin], [no ads]", Scene.Status());
    }

    [Fact]
    public void LeaderboardShowsTheBestScoreReported()
    {
        Start();
        HoldCops();
        Scene.Command("play");
        Scene.Command("wait 3.1");
        Touch(GameObject.FindWithTag("Coin"), Car);
        End();
        Assert.Contains("Leaderboard: YOUR_LEADERBOARD_ID best 10", Log("leaderboard"));
    }

    [Fact]
    public void BoughtNoAdsHidesTheButtonAndTheInterstitial()
    {
        UnityPurchasing.purchasesGoThrough = true;
        Start();
        Scene.Command("noads");
        Assert.DoesNotContain("[no ads]", Scene.Status());
        // With the purchase going through, four runs, which would otherwise include run 4's
        // interstitial, show none.
        Assert.DoesNotContain("InterstitialAd shown", Run() + Run() + Run() + Run());
    }

    [Fact]
    public void UnpaidNoAdsKeepsTheButtonAndTheInterstitialFollowsRunsFourAndEight()
    {
        Start();
        Assert.Contains("Purchase of no_ads failed", Log("noads"));
        Assert.Contains("[no ads]", Scene.Status());
        // Where is lazy, so Assert.Equal enumerates it and performs eight runs in order; only runs
        // 4 and 8 print an interstitial.
        Assert.Equal(new[] { 4, 8 }, Enumerable.Range(1, 8).Where(run => Run().Contains("InterstitialAd shown")));
    }
}
