/*
 * Checks the bottle-volume matching game, where a bottle and a label pair up when both show the
 * same child index, in either click order. The tests read tempBottle and tempLabel, the manager's
 * pending picks, to see when a pick is held or cleared.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class BottleVolumeTests
{
    static BottleVolumeGameManager Game => Object.FindObjectOfType<BottleVolumeGameManager>();

    /// <summary>
    /// When right is false, this returns the first label whose index differs from the bottle's.
    /// </summary>
    static ObjectSequence Label(ObjectSequence bottle, bool right) => Game.labels.First(l => (l.CurrentChildIndex == bottle.CurrentChildIndex) == right);

    static int Lives() => Game.life.GetComponentsInChildren<SpriteRenderer>().Length;

    static float Alpha(ObjectSequence s) => s.GetComponent<SpriteRenderer>().color.a;

    [Fact]
    public void MatchingEveryBottleInEitherOrderWinsToAskRounds()
    {
        Host host = new Host("bottle-volume", 1);
        for (int round = 0; round < 2; round++)
        {
            Assert.Null(host.Result);
            for (int i = 0; i < Game.bottles.Length; i++)
            {
                string bottle = Game.bottles[i].name, label = Label(Game.bottles[i], true).name;
                // Even-numbered bottles are picked bottle first and odd-numbered ones label first,
                // so both orders are exercised.
                host.Click(i % 2 == 0 ? bottle : label);
                host.Click(i % 2 == 0 ? label : bottle);
                // Clicks wait while the label moves onto its bottle.
                host.Wait(1);
            }
            // Game.bottles is read again on each pass, so the round must have moved on by the end
            // of this wait.
            host.Wait(4);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongPairCostsALifeAndClearsThePicksAndTheLastLifeLoses()
    {
        Host host = new Host("bottle-volume", 2);
        ObjectSequence bottle = Game.bottles[0];
        host.Click(bottle.name);
        host.Click(Label(bottle, false).name);
        Assert.Equal(2, Lives());
        // A mismatched pair clears both pending picks, so the next pair starts fresh.
        Assert.Null(Game.tempBottle);
        Assert.Null(Game.tempLabel);
        // Picking the label first is charged the same way.
        host.Click(Label(bottle, false).name);
        host.Click(bottle.name);
        Assert.Equal(1, Lives());
        host.Click(Game.bottles[1].name);
        Assert.Null(host.Result);
        host.Click(Label(Game.bottles[1], false).name);
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void APickBlinksUntilPickedAgainAndAMatchedPairStaysLockedOnTheBottle()
    {
        Host host = new Host("bottle-volume", 3);
        ObjectSequence bottle = Game.bottles[1], label = Label(bottle, true);
        host.Click(bottle.name);
        host.Wait(0.5f);
        Assert.Equal(bottle, Game.tempBottle);
        // Half a second in, the held bottle has blinked below 0.6 alpha; picking it again releases
        // it and restores full alpha.
        Assert.True(Alpha(bottle) < 0.6f);
        host.Click(bottle.name);
        host.Wait(1);
        Assert.Null(Game.tempBottle);
        Assert.Equal(1, Alpha(bottle));
        host.Click(label.name);
        host.Click(bottle.name);
        host.Wait(1.2f);
        // The matched label sits on its bottle at the same x and 0.2 lower.
        Assert.Equal(bottle.transform.position.x, label.transform.position.x, 3);
        Assert.Equal(bottle.transform.position.y - 0.2f, label.transform.position.y, 3);
        // Clicking the locked pair again holds neither of them, costs no life and leaves the label
        // opaque.
        host.Click(label.name);
        host.Click(bottle.name);
        Assert.Null(Game.tempLabel);
        Assert.Null(Game.tempBottle);
        Assert.Equal(3, Lives());
        Assert.Equal(1, Alpha(label));
    }
}
