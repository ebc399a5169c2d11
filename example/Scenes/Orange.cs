/*
 * Builds the addition scene on an OrangeGameManager: one question row with two-digit terms and
 * three result slots, plus the digit buttons.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Visual;
using static Kit;

public static partial class DigitScenes
{
    /// <summary>Two-digit sums, up to 198: three result slots.</summary>
    [Scene("orange")]
    static void Orange()
    {
        MainCamera();
        OrangeGameManager game = Add<OrangeGameManager>("OrangeGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        List<ObjectSequence> hovers = new List<ObjectSequence>();
        AppleQuestion q = game.question1 = Row("Row1", 1, 2, 3, hovers);
        q.adunare = true;
        // The first term's digits come first in questionNumbers, then the second term's.
        game.questionNumbers = q.termen1Raspuns.Concat(q.termen2Raspuns).ToArray();
        game.asnwers = q.termen3;
        game.hovers = hovers.ToArray();
        game.buttons = Buttons(-3);
        game.toAsk = 3;
    }
}
