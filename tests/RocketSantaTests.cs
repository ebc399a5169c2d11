/*
 * Flies the rocket game with the pointer and press and release, and reads coins, bars and the shop
 * back from the scene. Launch steers one scripted flight through gifts and coins, Land spends the
 * boost and waits for the shop, and FlyAside makes a flight that touches nothing; after each,
 * tests buy upgrades with shop buttons and close the shop before the next launch. Coin balances
 * are written straight into the Coins display, so that purchases can be tested at exact amounts.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class RocketSantaTests
{
    static JetpackBoost Jet() => Object.FindObjectOfType<JetpackBoost>();
    static int Coins() => Jet().CoinNumber.currentNumber;
    /// <summary>
    /// Joins the child indices of the visible digits, for example "10" for ten coins, so the
    /// display can be compared with the count.
    /// </summary>
    static string Shown() => string.Concat(Jet().CoinNumber.numbers.Where(n => n.gameObject.activeSelf).Select(n => n.CurrentChildIndex));
    static float Bar(Host host, string name) => host.Find(name).GetComponent<ScalingBar>().precentage;

    /// <summary>Launches with the pointer on the gifts of the lower two heights, then keeps to the coin column.</summary>
    static void Launch(Host host)
    {
        host.Point(-1.5f, 0);
        host.Click();
        host.Wait(0.7f);
        host.Point(0, 0);
        host.Wait(5.5f);
        host.Point(1.5f, 0);
        host.Wait(2.5f);
        host.Point(0, 2);
    }

    /// <summary>Spends the boost, then waits for the fall, the parachute and the shop.</summary>
    static void Land(Host host)
    {
        host.Press();
        host.Wait(3);
        host.Release();
        GameObject shop = host.Find("Shop");
        // Polls every half second for up to 40 seconds.
        for (int i = 0; i < 80 && !shop.activeSelf; i++) host.Wait(0.5f);
        Assert.True(shop.activeSelf);
        // After each landing, the digits shown must match the coin count.
        Assert.Equal(Coins().ToString(), Shown());
    }

    /// <summary>A flight off to the side, away from coins, cans and gifts.</summary>
    static void FlyAside(Host host)
    {
        host.Point(4, 2);
        host.Click();
        host.Wait(1.5f);
        Land(host);
    }

    static void Buy(Host host, string button, int times)
    {
        for (int i = 0; i < times; i++) host.Click(button);
    }

    [Fact]
    public void TheTopGiftNeedsUpgradesAndAllGiftsOfOneFlightWin()
    {
        Host host = new Host("rocket-santa", 1);
        Launch(host);
        Land(host);
        Assert.Null(host.Result);
        // Two gifts from the lower heights; the top one is out of reach until the upgrades.
        Assert.Equal(2, host.Find("Collected").GetComponent<ObjectSequenceNumberDisplay>().currentNumber);
        Buy(host, "FuelBtn", 2);
        Buy(host, "BoostBtn", 1);
        host.Click("CloseButton");
        // Closing the shop resets the count of gifts collected per flight.
        Assert.Equal(0, host.Find("Collected").GetComponent<ObjectSequenceNumberDisplay>().currentNumber);
        Launch(host);
        // With the upgrades bought, one flight collects every gift, the top one included.
        host.Wait(20);
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void ShopBuysWhileCoinsLastAndTheBarIsNotFullAndCoinsAddToWhatIsLeft()
    {
        Host host = new Host("rocket-santa", 2);
        FlyAside(host);
        int bonus = Coins();
        // Even a flight that touches no coin pays some coins.
        Assert.True(bonus > 0);
        host.Set("Coins", "ObjectSequenceNumberDisplay", "currentNumber", "88");
        // The numbers imply 20 coins and 20 bar points per purchase: four buys take 88 to 8 and
        // the bar to 80, and the fifth click is refused.
        Buy(host, "CannonBtn", 5);
        Assert.Equal(80, Bar(host, "CannonLevel"));
        Assert.Equal(8, Coins());
        host.Set("Coins", "ObjectSequenceNumberDisplay", "currentNumber", "30");
        // From 30 coins, one buy fills the bar and leaves 10; the second click is refused because
        // the bar is full.
        Buy(host, "CannonBtn", 2);
        Assert.Equal(100, Bar(host, "CannonLevel"));
        Assert.Equal(10, Coins());
        Assert.Equal("10", Shown());
        host.Set("Coins", "ObjectSequenceNumberDisplay", "currentNumber", "50");
        // With the bar full, even 50 coins buy nothing.
        Buy(host, "CannonBtn", 1);
        Assert.Equal(100, Bar(host, "CannonLevel"));
        Assert.Equal(50, Coins());

        host.Click("CloseButton");
        host.Wait(0.1f);
        Map map = Object.FindObjectOfType<Map>();
        // Coin sprite index 0, 1 or 2 is worth 1, 10 or 50, read before the flight destroys any
        // coin.
        int[] values = map.Coins.Select(c => new[] { 1, 10, 50 }[c.CurrentChildIndex]).ToArray();
        host.Point(0, 0);
        host.Click();
        host.Wait(1.5f);
        // The coins destroyed during the flight are the ones taken, and their values are summed.
        int taken = Enumerable.Range(0, values.Length).Where(i => map.Coins[i] == null).Sum(i => values[i]);
        Assert.True(taken > 0);
        // Coins picked up add to the 50 left after shopping.
        Assert.Equal(50 + taken, Coins());
    }

    [Fact]
    public void UpgradeCapsTheStartBoostAndDrainTimeAndFloorsTheBoostDecay()
    {
        Host host = new Host("rocket-santa", 3);
        JetpackBoost jet = Jet();
        Assert.Equal(30, jet.cannonStartBoost);
        Assert.Equal(8, jet.jetPackBarDecreaseValue);
        Assert.Equal(1, jet.boostBarDecreaseValue);
        FlyAside(host);
        host.Set("Coins", "ObjectSequenceNumberDisplay", "currentNumber", "500");
        Buy(host, "CannonBtn", 3);
        Buy(host, "FuelBtn", 2);
        Buy(host, "BoostBtn", 1);
        host.Click("CloseButton");
        // Three cannon buys take the start boost from 30 to 50, two fuel buys take the drain time
        // from 8 to 18, and one boost buy takes the boost decay from 1 to 0.8.
        Assert.Equal(50, jet.cannonStartBoost);
        Assert.Equal(18, jet.jetPackBarDecreaseValue);
        Assert.Equal(0.8f, jet.boostBarDecreaseValue, 3);

        FlyAside(host);
        host.Click("CloseButton");
        Assert.Equal(18, jet.jetPackBarDecreaseValue);
        // After another flight and closing the shop without buying, the boost decay has dropped a
        // further step, to 0.6.
        Assert.Equal(0.6f, jet.boostBarDecreaseValue, 3);

        FlyAside(host);
        Buy(host, "FuelBtn", 1);
        Buy(host, "BoostBtn", 1);
        host.Click("CloseButton");
        // One more of each gives 20 and 0.4.
        Assert.Equal(20, jet.jetPackBarDecreaseValue);
        Assert.Equal(0.4f, jet.boostBarDecreaseValue, 3);
    }

    [Fact]
    public void EachCanRefillsTheFuelAndKeepsItsDrainRate()
    {
        Host host = new Host("rocket-santa", 4);
        host.Point(0, 0);
        host.Click();
        host.Wait(10.5f);
        // By 10.5 seconds the first can has been taken, so Find throws.
        Assert.Throws<HostException>(() => host.Find("Fuel1"));
        float before = Bar(host, "FuelBar");
        Assert.InRange(before, 28, 29.5f);
        host.Wait(1);
        // About 12.5 points of fuel drain in one second.
        Assert.InRange(before - Bar(host, "FuelBar"), 12.4f, 12.6f);
    }
}
