/*
 * Drives the clock game by pointer input on the dial. Point turns an angle into a spot 1.5 units
 * from the minute hand's pivot. Turn grabs the hand there and sweeps it clockwise in 30-degree
 * steps of five minutes each. The tests check the asked time and its 12-hour form, the lives lost,
 * how a stopped hand snaps and reads, and how the hour hand follows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClockTests
{
    static ClockTimeGameManager Game() => Object.FindObjectOfType<ClockTimeGameManager>();

    static int Lives() => Game().life.GetComponentsInChildren<SpriteRenderer>().Length;

    /// <summary>Points at the dial's edge at the angle (90 = 12 o'clock).</summary>
    static void Point(Host host, float deg)
    {
        Vector3 c = Game().acMinut.transform.position;
        // The angle counts counterclockwise from +x, so 0 degrees lands 1.5 to the right of the
        // pivot, at 3 o'clock.
        host.Point(c.x + 1.5f * (float)System.Math.Cos(deg * Mathf.Deg2Rad), c.y + 1.5f * (float)System.Math.Sin(deg * Mathf.Deg2Rad));
    }

    /// <summary>Clicks the dial where the minute hand stands, turns it clockwise by 5-minute steps, clicks again.</summary>
    static void Turn(Host host, int steps)
    {
        float deg = Game().acMinut.transform.get2DRotation();
        Point(host, deg);
        host.Click();
        // Each step subtracts 30 degrees, which turns the hand clockwise; 12 steps make a full
        // turn, one hour.
        for (int i = 0; i < steps; i++) Point(host, deg -= 30);
        host.Click();
    }

    [Fact]
    public void SettingTheAskedTimeEachRoundWinsWithHoursUnder24AskedOnTheTwelveHourDial()
    {
        Host host = new Host("clock", 1);
        ClockTimeGameManager game = Game();
        for (int round = 0; round < 3; round++)
        {
            int[] d = game.digitalNumbers.Select(n => n.number).ToArray();
            // The hour comes from the first two digital digits and must lie in 0 to 23. The second
            // digit is restricted only when the first is 2, and ora is the hour mod 12, so 13
            // gives 1. A leading 0 hides the first digit.
            Assert.InRange(d[0] * 10 + d[1], 0, 23);
            Assert.Equal(d[0] == 2, game.digitalNumbers[1].haveRestriction);
            Assert.Equal((d[0] * 10 + d[1]) % 12, game.ora);
            Assert.Equal(d[2] * 10 + d[3], game.minute);
            Assert.Equal(d[0] != 0, game.digitalNumbers[0].numberSequence.gameObject.activeSelf);
            // Each round starts from the hand the last round left (seed 1: 25 past).
            Turn(host, game.ora * 12 + game.minute / 5);
            Assert.Null(host.Result);
            host.Click("Check");
            host.Wait(3);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void EachNewWrongTimeCostsALifeAndTheLastLifeLoses()
    {
        Host host = new Host("clock", 1); // asks 01:25
        Turn(host, 1);
        host.Click("Check");
        host.Click("Check");
        // Checking the same wrong time twice costs only one life; each newly set wrong time costs
        // another.
        Assert.Equal(2, Lives());
        Turn(host, 1);
        host.Click("Check");
        Assert.Equal(1, Lives());
        Turn(host, 1);
        host.Click("Check");
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void TheStoppedClockSnapsTheMinuteHandAndReadsBothHands()
    {
        Host host = new Host("clock", 1);
        ClockTimeWallClock clock = Game().acMinut;
        // minute hand, hour hand (degrees, 90 and 0 point at 12) -> hour, minute
        foreach ((float m, float h, int ora, int minute) in new[] { (90f, 0f, 0, 0), (0f, 352.5f, 0, 15), (74f, 357.5f, 0, 5), (270f, 345f, 0, 30), (90f, 330f, 1, 0), (120f, 302.5f, 1, 55), (90f, 30f, 11, 0) })
        {
            clock.transform.set2DRotation(m);
            clock.acOra.set2DRotation(h);
            // A zero wait runs one frame, so the released clock snaps and reads.
            host.Wait(0);
            Assert.Equal((ora, minute), (clock.ora, clock.minute));
            // The minute hand snaps to the nearest 30 degrees: 74 becomes 60, which is read as 5
            // minutes.
            Assert.Equal(30 * Mathf.Round(m / 30), clock.transform.get2DRotation());
        }
    }

    [Fact]
    public void TheMinuteHandFollowsThePointerAndTurnsTheHourHand()
    {
        Host host = new Host("clock", 1);
        ClockTimeWallClock clock = Game().acMinut;
        Point(host, 90);
        host.Click();
        Point(host, 36);
        // While held, the minute hand follows the pointer exactly, and the hour hand turns a
        // twelfth as far: 54 degrees of travel from 90 to 36 moves it 4.5 degrees, to 355.5.
        Assert.Equal(36, clock.transform.get2DRotation());
        Assert.Equal(355.5f, clock.acOra.get2DRotation());
        host.Click(); // stops and snaps to 10 past
        Assert.Equal((0, 10), (clock.ora, clock.minute));
        // From 12:10, ten steps add 50 minutes, reaching 1:00 with the hour hand at 330; four more
        // steps add 20 minutes and move it 10 degrees further, to 320.
        Turn(host, 10); // one turn from 12:10 in all, across 3 o'clock
        Assert.Equal((1, 0), (clock.ora, clock.minute));
        Assert.Equal(330, clock.acOra.get2DRotation());
        Turn(host, 4);
        Assert.Equal(320, clock.acOra.get2DRotation());
    }
}
