using System.Collections.Generic;
using EduUtils.Visual;
using static Kit;

public static partial class DigitScenes
{
    /// <summary>Candies a bag times bags: the first term (1-5) is the picture, the product one digit.</summary>
    [Scene("candy")]
    static void Candy()
    {
        MainCamera();
        CandyGameManager game = Add<CandyGameManager>("CandyGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        List<ObjectSequence> hovers = new List<ObjectSequence>();
        AppleQuestion q = game.question1 = Row("Row1", 0.5f, 1, 1, hovers);
        q.inmultire = true;
        q.termen1Raspuns[0].maxNumber = 5;
        game.questionNumbers = new[] { q.termen1Raspuns[0], q.termen2Raspuns[0] };
        game.number = Digit("Count", -5, 2.5f, null, 0, 9);
        game.candys = Seq("Candies", 6, -3, 2.5f);
        game.asnwers = q.termen3;
        game.hovers = hovers.ToArray();
        game.buttons = Buttons(-3);
        game.toAsk = 3;
    }
}
