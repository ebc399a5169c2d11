/*
 * Builds the rocket Santa scene. Helpers make tagged trigger sprites and preset bars. Build puts
 * the HUD, shop and controls under the camera and fills a map prefab with Santa, coins, fuel cans
 * and gifts. The jetpack, shop, Santa and RocketSantaManin are cross-linked, and the coin display
 * is one object shared by the jetpack and the shop.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class RocketSantaScene
{
    /// <summary>A sprite with a trigger box of its own, tagged.</summary>
    static GameObject Trigger(string name, string tag, float x, float y, Transform parent, float w = 0.8f, float h = 0.8f)
    {
        GameObject go = Clickable(name, x, y, parent, w, h);
        // Turns the box collider that Clickable leaves on the object into a trigger.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.tag = tag;
        return go;
    }

    static ScalingBar Bar(string name, float x, float y, Transform parent, float percent)
    {
        ScalingBar bar = Sprite(name, x, y, parent).gameObject.AddComponent<ScalingBar>();
        bar.precentage = percent;
        return bar;
    }

    /// <summary>
    /// The camera carries the HUD (bars, coins, gifts, buttons, shop) and the trigger at its lower
    /// edge. The map is a prefab copied each flight: Santa in the cannon at the bottom, coins in a
    /// column with two fuel cans, and three gifts; the highest is out of reach before upgrades.
    /// </summary>
    [Scene("rocket-santa")]
    static void Build()
    {
        Camera camera = MainCamera();
        Transform cam = camera.transform;
        FollowerCam follower = camera.gameObject.AddComponent<FollowerCam>();
        // A 20-wide trigger just under the view, tagged MainCamera and parented to the camera, so
        // it moves with it.
        Trigger("LowerEdge", "MainCamera", 0, -5.5f, cam, 20, 1);

        JetpackBoost jetPack = Add<JetpackBoost>("JetPack", -7, 4.5f, cam);
        // Both jetpack bars start full at 100, while the shop's level bars start at 0.
        jetPack.jetPackBar = Bar("FuelBar", 0, 0, jetPack.transform, 100);
        jetPack.boostBar = Bar("BoostBar", 0, -0.5f, jetPack.transform, 100);
        jetPack.CoinNumber = Number("Coins", 4, 5.5f, 4.5f, cam);
        jetPack.jetPackBarDecreaseValue = 8;
        jetPack.jetPackBarIncreaseValue = 30;
        jetPack.boostBarDecreaseValue = 1;
        jetPack.boostBarIncreaseValue = 1;
        jetPack.maxCannonBoost = 50;
        jetPack.maxBoostBarDecayRate = 0.4f;
        jetPack.maxFuelBarDecayRate = 20;

        SantaShop shop = Add<SantaShop>("Shop", 0, 0, cam);
        // The shop starts inactive.
        shop.gameObject.SetActive(false);
        shop.Currency = jetPack.CoinNumber;
        // One price, 20, for all three upgrades.
        shop.boostPrice = shop.fuelPrice = shop.cannonPrice = 20;
        string[] items = { "Boost", "Fuel", "Cannon" };
        ScalingBar[] bars = new ScalingBar[3];
        ObjectSequenceNumberDisplay[] prices = new ObjectSequenceNumberDisplay[3];
        Transform[] buttons = new Transform[3];
        // Shop columns sit at x -4, 0 and 4: a button carrying its two-digit price, with the
        // item's level bar below it.
        for (int i = 0; i < 3; i++)
        {
            buttons[i] = Clickable(items[i] + "Btn", -4 + 4 * i, 1, shop.transform, 2, 1.5f).transform;
            prices[i] = Number("Price", 2, -0.25f, 1.3f, buttons[i]);
            bars[i] = Bar(items[i] + "Level", -4 + 4 * i, -0.5f, shop.transform, 0);
        }
        // The arrays were filled in items order, so index 0 is boost, 1 is fuel and 2 is cannon.
        shop.boostBtn = buttons[0]; shop.fuelBtn = buttons[1]; shop.cannonBtn = buttons[2];
        shop.BoostNumber = prices[0]; shop.FuelNumber = prices[1]; shop.CannonNumber = prices[2];
        shop.boostBar = bars[0]; shop.fuelBar = bars[1]; shop.cannonBar = bars[2];
        shop.CloseButton = Clickable("CloseButton", 0, -2, shop.transform, 2, 1).transform;
        jetPack.shop = shop;

        RocketSantaManin game = Add<RocketSantaManin>("RocketSantaManin");
        game.ToCollect = Number("ToCollect", 1, -1, 4.5f, cam);
        // The target count, 3, equals the number of gift triggers placed on the map.
        game.ToCollect.currentNumber = 3;
        game.Collected = Number("Collected", 1, 1, 4.5f, cam);
        game.cam = follower;
        game.Shop = shop;
        game.jetPack = jetPack;
        game.boostFX = Clip("boost", 1);
        game.GoodFX = Clip("good");
        game.BadFX = Clip("bad");
        game.launchFX = Clip("launch");
        game.clickFX = Clip("click", 0.1f);

        game.map = Prefab<Map>("Map");
        Transform map = game.map.transform;
        RocketSantaFlyController santa = Add<RocketSantaFlyController>("Santa", 0, -3.5f, map);
        santa.gameObject.AddComponent<ObjectSequence>();
        santa.gameObject.AddComponent<BoxCollider2D>();
        santa.SantaRb = santa.gameObject.AddComponent<Rigidbody2D>();
        santa.SantaRb.gravityScale = 0;
        // The smoke hangs under a Flying sprite, and the parachute, hidden at first, sits above a
        // Landing sprite; both are children of Santa.
        santa.RocketSmoke = Sprite("Smoke", 0, -0.7f, Sprite("Flying", 0, 0, santa.transform).transform).transform;
        santa.Parachute = Sprite("Parachute", 0, 1, Sprite("Landing", 0, 0, santa.transform).transform).transform;
        santa.Parachute.gameObject.SetActive(false);
        santa.cam = follower;
        santa.jetPack = jetPack;
        santa.Shoop = shop.transform;
        // The buttons and the Point marker are parented to the camera, not the map, so they move
        // with the view.
        santa.BoostButton = Clickable("BoostButton", 7, -3.5f, cam, 2, 1.5f).transform;
        santa.LeftArrow = Clickable("LeftArrow", -7.5f, -3.5f, cam, 1.5f, 1.5f).transform;
        santa.RightArrow = Clickable("RightArrow", -5.5f, -3.5f, cam, 1.5f, 1.5f).transform;
        santa.Point = Sprite("Point", 0, -4.5f, cam).transform;
        santa.originalBoost = 2;
        santa.riseBoostValue = 4;
        santa.smooth = 5;
        santa.moveSpeed = 0.05f;
        game.map.Santa = santa;

        // Eight coins in one column at x 0, rising from y 2 to 33. Each coin holds three
        // coin-tagged triggers named 1, 10 and 50 as its looks.
        float[] coinHeights = { 2, 5, 9, 14, 18, 24, 29, 33 };
        game.map.Coins = new ObjectSequence[coinHeights.Length];
        for (int i = 0; i < coinHeights.Length; i++)
        {
            ObjectSequence coin = game.map.Coins[i] = Obj("Coin" + i, 0, coinHeights[i], map).AddComponent<ObjectSequence>();
            foreach (string look in new[] { "1", "10", "50" }) Trigger(look, "coin", 0, 0, coin.transform);
        }
        game.map.currency_1 = 5;
        game.map.currency_10 = 2;
        game.map.currency_50 = 1;
        // Fuel cans sit at y 21 and 31, and gifts at 11, 27 and 55; the last gift lies 22 units
        // above the highest coin.
        Trigger("Fuel0", "fuel", 0, 21, map);
        Trigger("Fuel1", "fuel", 0, 31, map);
        Trigger("Gift0", "gift", -1.5f, 11, map);
        Trigger("Gift1", "gift", 1.5f, 27, map);
        Trigger("Gift2", "gift", 0, 55, map);
    }
}
