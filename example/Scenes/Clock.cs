/*
 * Builds the clock scene: an analog face whose clickable area carries the minute and hour hands,
 * and four digit displays for hours and minutes, each bound to the set of values it may show.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class ClockScene
{
    static readonly string[] Names = { "H1", "H2", "M1", "M2" };

    [Scene("clock")]
    static void Build()
    {
        MainCamera();
        ClockTimeGameManager game = Add<ClockTimeGameManager>("ClockTimeGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.checkButton = Clickable("Check", 5, -3, null, 2, 1);
        game.acMinutCollider = Clickable("Clock", 0, -0.5f, null, 5, 5);
        game.acMinut = Sprite("MinuteHand", 0, 0, game.acMinutCollider.transform).gameObject.AddComponent<ClockTimeWallClock>();
        game.acMinut.acOra = Sprite("HourHand", 0, 0, game.acMinutCollider.transform).transform;
        // Allowed digits per place: hour tens 0-2, hour ones 0-9, minute tens 0-5, minute ones
        // only 0 or 5.
        int[][] pools = { new[] { 0, 1, 2 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { 0, 1, 2, 3, 4, 5 }, new[] { 0, 5 } };
        game.digitalNumbers = new ClockTimeNumber[4];
        for (int i = 0; i < 4; i++)
        {
            // x = i - 1.5 + (i / 2) * 0.5 with integer division gives -1.5, -0.5, 1 and 2, so a
            // half-unit gap separates hours from minutes.
            ObjectSequence digit = Digits(Names[i], i - 1.5f + (i / 2) * 0.5f, 3.5f);
            game.digitalNumbers[i] = digit.gameObject.AddComponent<ClockTimeNumber>();
            game.digitalNumbers[i].numberSequence = digit;
            game.digitalNumbers[i].numbers = pools[i];
        }
        game.digitalNumbers[0].canBeSkip = true;
        game.digitalNumbers[1].numberWithRestriction = new[] { 0, 1, 2, 3 };
        game.toAsk = 3;
    }
}
