/*
 * Builds the multiplication scene on a NorthPoleGameManager: one question row with its result
 * slots, a ruler sprite and the digit buttons.
 */
using System.Collections.Generic;
using EduUtils.Visual;
using static Kit;

public static partial class DigitScenes
{
    /// <summary>One-digit products: one or two result slots, the ruler under the row.</summary>
    [Scene("north-pole")]
    static void NorthPole()
    {
        MainCamera();
        NorthPoleGameManager game = Add<NorthPoleGameManager>("NorthPoleGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        List<ObjectSequence> hovers = new List<ObjectSequence>();
        AppleQuestion q = game.question1 = Row("Row1", 1, 1, 2, hovers);
        q.inmultire = true;
        game.liniuta = Sprite("Ruler", 2.2f, 0.4f).transform;
        // Takes the first display of each term's answer array as the question numbers.
        game.questionNumbers = new[] { q.termen1Raspuns[0], q.termen2Raspuns[0] };
        game.asnwers = q.termen3;
        game.hovers = hovers.ToArray();
        game.buttons = Buttons(-3);
        game.toAsk = 3;
    }
}
