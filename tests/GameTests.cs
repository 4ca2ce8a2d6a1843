/*
 * xUnit tests that drive the game through Host.Do commands on a freshly built scene, then read the
 * results back through GameObject.Find and the components. The helpers wrap common runs of
 * commands: Play leaves character select, Sink lands one bullet clone on a boat again and again,
 * and Buy gives Boat1 gold and clicks a buy button with the upgrade panel open. Because the engine
 * keeps its state in statics, the tests run one at a time and each depends on Host.Build resetting
 * that state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays on a fresh scene built by the example host.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the scene is rebuilt before every test.
    /// </summary>
    public GameTests() => Host.Build();

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static Transform Boat(string name) => GameObject.Find(name).transform;
    static int Hull(string boatName) => System.Array.FindIndex(Get<BoatSelect>(boatName).boats, h => h.activeInHierarchy);
    static Bullet[] Bullets() => Scene.Objects.Select(o => o.GetComponent<Bullet>()).Where(b => b != null).ToArray();

    /// <summary>
    /// A wait of 0.1 s is five frames, enough for every Start to run; Confirm then ends character
    /// select.
    /// </summary>
    static void Play() => Run("wait 0.1", "click Confirm");

    /// <summary>
    /// Touches the first active Bullet(Clone), so the caller must fire a shot first or Find gives
    /// null and touch throws. The default of 10 hits matches 100 health at 10 damage a hit.
    /// </summary>
    static void Sink(string target, int hits = 10)
    {
        for (int i = 0; i < hits; i++) Run("touch Bullet(Clone) " + target);
    }

    /// <summary>
    /// Sets 20 gold on each call, opens the panel, lets a frame pass so the buy buttons can update,
    /// buys, and closes the panel again.
    /// </summary>
    static void Buy(string buyButton)
    {
        Get<BoatKillsandDeaths>("Boat1").golds = 20;
        Run("click UpgradeButton", "wait 0.1", "click " + buyButton, "click UpgradeButton", "wait 0.1");
    }

    /// <summary>
    /// One digit per buy button, 1 when clickable, in the order FireRate, MinSpeed, QuickShot,
    /// Flash; "0001" means only Flash can be bought.
    /// </summary>
    static string Clickable() => string.Concat(new[] { "FireRateButton", "MinSpeedButton", "BuyQuickShotButton", "BuyFlashButton" }
        .Select(name => Get<Button>(name).interactable ? 1 : 0));

    [Fact]
    public void Lobby_StartsTheMatchmakerOnceAndTakesTheRoomName()
    {
        Run("wait 0.1", "type RoomName North Sea");
        var matchMaker = NetworkManager.singleton.matchMaker;
        Assert.NotNull(matchMaker);
        Assert.Equal("North Sea", Get<CreatGame>("Lobby").roomName);
        // A second CreatGame starting on a later frame must leave the first match maker in place.
        new GameObject("Lobby2").AddComponent<CreatGame>();
        Run("wait 0.1");
        Assert.Same(matchMaker, NetworkManager.singleton.matchMaker);
    }

    [Fact]
    public void CharacterSelect_ShowsTheHullOnThisPlayersBoatOnlyWhileTimeStandsUntilConfirm()
    {
        Run("wait 0.1", "click Ship3");
        Assert.Equal(3, Hull("Boat1"));
        Assert.Equal(0, Hull("Boat2"));
        var select = Get<BoatSelect>("Boat1");
        // Hull indices 6 and -1 are out of range for the six hulls, by command or by RPC, and must
        // leave hull 3 as it is.
        select.Cmd_SetCharacter(6);
        select.Cmd_SetCharacter(-1);
        select.Rpc_SetCharacter(6);
        Assert.Equal(3, Hull("Boat1"));
        var time = Time.time;
        // Time stands still during character select: 550 frames pass at timeScale 0 and Time.time
        // does not move.
        Run("wait 11");
        Assert.Equal(time, Time.time);
        Run("click Confirm", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("CharacterSelectUI"));
    }

    [Fact]
    public void Join_ResendsTheStoredHullOnceAndClearsTheFlag()
    {
        Run("wait 0.1", "click Ship3");
        Get<BoatSelect>("Boat1").Cmd_SetCharacter(6);
        Get<BoatSelect>("Boat2").Cmd_SetCharacter(2);
        foreach (var name in new[] { "Boat1", "Boat2" }) Get<BoatSelect>(name).Rpc_SetCharacter(0);
        // The clone's boat.Start sets GM.addedNewPlayer; the stored hulls 3 and 2 must then be
        // sent again over the hulls the RPCs reset to 0, and Boat1's ignored 6 must not count.
        Object.Instantiate(GameObject.Find("Boat2"), Vector3.zero, Quaternion.identity);
        Run("wait 0.1");
        Assert.Equal((3, 2), (Hull("Boat1"), Hull("Boat2")));
        Assert.False(Get<GM>("GM").addedNewPlayer);
    }

    [Fact]
    public void Sailing_ThisPlayersBoatSailsFasterWithWAndTurnsWithD()
    {
        Play();
        Run("wait 1");
        // At the minimum speed of 1 unit a second, 50 frames give y ≈ 1; holding w at 3 units a
        // second for 1 s adds 3, giving 4.
        Assert.Equal(1f, Boat("Boat1").position.y, 1);
        Run("hold w", "wait 1", "release w");
        Assert.Equal(4f, Boat("Boat1").position.y, 1);
        Run("hold d", "wait 1");
        // d turns at -90 degrees a second, so after 1 s the rotation's z matches Euler(-90); Boat2
        // is not the local player and stays at y = 0.
        Assert.Equal(Quaternion.Euler(0, 0, -90).z, Boat("Boat1").rotation.z, 2);
        Assert.Equal(0f, Boat("Boat2").position.y);
    }

    [Fact]
    public void Wind_TakesANewWholeAngleEveryUpdateAndTheIndicatorTurnsToIt()
    {
        Play();
        var angles = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 3; i++)
        {
            Run("wait 2.1");
            angles.Add(Get<GM>("GM").windRot);
            Assert.Equal(Quaternion.Euler(0, 0, angles[i]).z, Boat("wind").rotation.z, 4);
        }
        // At least two of the three angles must differ, and each must be a whole number from 0 to
        // 359.
        Assert.True(angles.Distinct().Count() > 1 && angles.All(a => a == (int)a && a >= 0 && a < 360));
    }

    [Fact]
    public void Cannons_BFiresBothSidesAndAContactFiresOncePerFireRate()
    {
        Play();
        Run("press b");
        Assert.All(Bullets(), b => Assert.Equal(Get<boat>("Boat1").netId, b.playerID));
        // The two cannons turn their shots by 90 and -90 degrees, so rotation z is ±sin 45° ≈
        // ±0.71.
        Assert.Equal(new[] { 0.71, -0.71 }, Bullets().Select(b => System.Math.Round(b.transform.rotation.z, 2)));
        Run("wait 1.1", "touch Boat1/LeftCannon Boat2", "touch Boat1/LeftCannon Boat2");
        // Two contacts a frame apart add only one shot to the two from b; after one more second
        // the cannon fires again, giving 4.
        Assert.Equal(3, Bullets().Length);
        Assert.True(Get<AudioSource>("Boat1/LeftCannon").isPlaying);
        Run("wait 1", "touch Boat1/LeftCannon Boat2");
        Assert.Equal(4, Bullets().Length);
    }

    [Fact]
    public void Bullets_FlyDealTenDamageAndAreRemoved()
    {
        Play();
        Run("press b", "wait 1");
        var shot = Bullets()[0];
        // The left shot starts at Boat1's x = -3 and, turned 90 degrees, flies along -x; about 1
        // unit in 1 s gives -4.
        Assert.Equal(-4f, shot.transform.position.x, 1);
        Run("touch Bullet(Clone) Boat2");
        Assert.Equal(90, Get<BoatStats>("Boat2").GetCurrentHealth());
        Assert.True(shot.GetComponent<AudioSource>().isPlaying);
        Run("wait 3.8");
        // At 4.8 s after firing one of the two bullets remains, and by 5.1 s both are gone.
        Assert.Single(Bullets());
        Run("wait 0.3");
        Assert.Empty(Bullets());
    }

    [Fact]
    public void Sinking_TenHitsSinkTheBoatOnceAndItRespawnsThreeSecondsLater()
    {
        Play();
        Get<boat>("Boat2").Cmd_Shoot(90);
        // Eleven hits on 100 health sink Boat1 once: one death, 100 gold to the shooter Boat2, and
        // no hull active.
        Sink("Boat1", 11);
        Assert.Equal("1", Get<Text>("GUI/DeathNumber").text);
        Assert.Equal(100, Get<BoatKillsandDeaths>("Boat2").golds);
        Assert.Equal(-1, Hull("Boat1"));
        Assert.NotNull(GameObject.Find("AddCoinsEffect(Clone)"));
        Run("wait 3.1");
        Assert.Equal(100, Get<BoatStats>("Boat1").GetCurrentHealth());
        // x = -3 matches GetStartPosition's third call (index 2 % 2 = 0), after the boats took -3
        // and 3 in Build; the small y is the sailing done since respawn.
        Assert.Equal(-3f, Boat("Boat1").position.x);
        Assert.InRange(Boat("Boat1").position.y, 0, 0.5f);
        Assert.Equal(0, Hull("Boat1"));
        // With no start positions GetStartPosition returns null, and the respawn is then expected
        // at x = 0.
        NetworkManager.startPositions.Clear();
        Get<boat>("Boat2").Cmd_Shoot(90);
        Sink("Boat1");
        Run("wait 3.1");
        Assert.Equal(0f, Boat("Boat1").position.x);
    }

    [Fact]
    public void CoinEffect_RisesAndIsRemovedAfterASecond()
    {
        Play();
        var coin = Object.Instantiate(Get<BoatStats>("Boat1").addCoinEffect, new Vector3(1, 2, 0), Quaternion.identity);
        Run("wait 0.5");
        // The effect rises 1.5 units a second, from y = 2 to 2.75 in 0.5 s, and is gone within 1.1
        // s.
        Assert.Equal(2.75f, coin.transform.position.y, 2);
        Run("wait 0.6");
        Assert.Null(GameObject.Find("AddCoinsEffect(Clone)"));
    }

    [Fact]
    public void Score_ShowsThisPlayersKillsAndGoldAndEveryBoatEarnsTenGold()
    {
        Play();
        Get<boat>("Boat1").Cmd_Shoot(90);
        Sink("Boat2");
        Assert.Equal("1", Get<Text>("GUI/KillNumber").text);
        Run("wait 10.1");
        // Boat1 has 100 for the kill plus 10 from ten seconds of play; Boat2 earns only the 10.
        Assert.Equal("110", Get<Text>("GUI/GoldNumber").text);
        Assert.Equal(10, Get<BoatKillsandDeaths>("Boat2").golds);
    }

    [Fact]
    public void Upgrades_OneClickBuysOnceForThisPlayerAndShowsAStar()
    {
        Run("wait 0.1");
        var kd = Get<BoatKillsandDeaths>("Boat1");
        kd.golds = 200;
        Run("click UpgradeButton", "wait 0.1", "click FireRateButton", "click MinSpeedButton");
        // Two buys spend all 200 gold; the fire rate on both cannons becomes 0.9 and the minimum
        // speed goes from 1 to 1.2.
        Assert.Equal(0, kd.golds);
        Assert.Equal((0.9f, 0.9f), (kd.bsLeft.fireRate, kd.bsRight.fireRate));
        Assert.Equal(1.2f, Get<boat>("Boat1").yMinSpeed, 3);
        var gui = Get<GUI>("GUI");
        Assert.Equal((1, 1), (gui.swordStars.Count(s => s.activeSelf), gui.pinStars.Count(s => s.activeSelf)));
        Assert.Equal(0, Get<BoatKillsandDeaths>("Boat2").golds);
        Run("click UpgradeButton");
        Assert.Null(GameObject.Find("UpgradePanel"));
    }

    [Fact]
    public void Upgrades_ButtonsAreClickableByGoldCapAndWhatIsBought()
    {
        Run("wait 0.1", "click UpgradeButton");
        var kd = Get<BoatKillsandDeaths>("Boat1");
        var gui = Get<GUI>("GUI");
        kd.golds = 19;
        Run("wait 0.1");
        // 19 gold affords nothing and 100 affords every button; at 8 stars of each upgrade, with
        // quick shot bought, only Flash stays clickable.
        Assert.Equal("0000", Clickable());
        kd.golds = 100;
        Run("wait 0.1");
        Assert.Equal("1111", Clickable());
        gui.FireSwordsNum = 8;
        gui.MinPinsNum = 8;
        Run("click BuyQuickShotButton", "wait 0.1");
        Assert.Equal("0001", Clickable());
    }

    [Fact]
    public void QuickShot_FiresThreeVolleysThroughBothCannons()
    {
        Play();
        Buy("BuyQuickShotButton");
        Run("click ShotButton");
        // The first volley of two fires with the click; later volleys follow 0.2 s apart, giving 6
        // shots by 0.5 s.
        Assert.Equal(2, Bullets().Length);
        Run("wait 0.5");
        Assert.Equal(6, Bullets().Length);
    }

    [Fact]
    public void Flash_JumpsOneAndAHalfUnitsAhead()
    {
        Run("wait 0.1");
        Buy("BuyFlashButton");
        var y = Boat("Boat1").position.y;
        Run("click FlashButton");
        // 1.5 units is a Flash distance of 150 at 100 pixels a unit, along the boat's heading.
        Assert.Equal(y + 1.5f, Boat("Boat1").position.y, 3);
    }

    [Fact]
    public void ButtonCD_CountsDownAndMakesTheButtonClickableAgain()
    {
        Play();
        Buy("BuyFlashButton");
        Run("click FlashButton", "wait 2");
        Assert.False(Get<Button>("FlashButton").interactable);
        // After 2 s the fill is 0.6, as for a 5 s cooldown counting down from 1 (1 - 2/5); 5.1 s
        // after the click it is 0 and the button is clickable again.
        Assert.Equal(0.6f, Get<Image>("FlashButton/CD").fillAmount, 1);
        Run("wait 3.1");
        Assert.Equal(0f, Get<Image>("FlashButton/CD").fillAmount);
        Assert.True(Get<Button>("FlashButton").interactable);
    }

    [Fact]
    public void SelfDestory_RemovesTheObjectAfterItsTime()
    {
        Play();
        new GameObject("Smoke").AddComponent<SelfDestory>();
        // SelfDestory must remove its object between 1.9 and 2.1 s after it starts.
        Run("wait 1.9");
        Assert.NotNull(GameObject.Find("Smoke"));
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Smoke"));
    }
}
