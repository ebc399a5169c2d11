/*
 * Builds the division scene. Two hidden copies of a dividend-divisor-quotient layout, one on a
 * single line and one with the quotient below, share the digit buttons, eraser and check button of
 * one ImpartiriiGameManager.
 */
using UnityEngine;
using static Kit;

public static partial class DigitScenes
{
    /// <summary>
    /// Wraps Num, attaching the number's own ObjectSequence and its digit range, 0 to 9 unless
    /// given.
    /// </summary>
    static ImpartiriiNumber Div(string name, float x, float y, Transform parent, int min = 0, int max = 9)
    {
        ImpartiriiNumber n = Num<ImpartiriiNumber>(name, x, y, parent);
        n.number = n.GetComponent<EduUtils.Visual.ObjectSequence>();
        n.minNumber = min;
        n.maxNumber = max;
        return n;
    }

    /// <summary>A division layout "DD : V = QQ", the quotient's tens at x 0.49 and ones at 1.2; in
    /// the long one (question2) the quotient sits under the divisor.</summary>
    static ImpartiriiLevels Level(GameObject root, bool inLine)
    {
        Transform t = root.transform;
        ImpartiriiLevels level = new ImpartiriiLevels();
        // The dividend's tens digit has minimum 1 and the divisor minimum 2; the dividend's ones
        // keep the default 0..9.
        level.questionNumbersTerm1 = new[] { Div("D0", -3.2f, 0, t, 1, 9), Div("D1", -2.5f, 0, t) };
        level.questionNumbersTerm2 = Div("V", inLine ? -1.2f : 0.85f, 0, t, 2, 9);
        float y = inLine ? 0 : -1;
        level.asnwers = new[] { Div("Q0", 1.2f, y, t), Div("Q1", 0.49f, y, t) };
        level.hovers = new GameObject[2];
        level.badHovers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Each hover and bad hover takes the x of its answer digit, read after Div has placed
            // it, and the row's y.
            level.hovers[i] = Sprite("Hover" + i, level.asnwers[i].transform.localPosition.x, y, t).gameObject;
            level.badHovers[i] = Sprite("Bad" + i, level.asnwers[i].transform.localPosition.x, y, t).gameObject;
        }
        ImpartiriiQuestion q = level.question = root.AddComponent<ImpartiriiQuestion>();
        // Chained assignment: each answer field and its question field hold the same array object,
        // so a change through one shows in the other.
        q.termen1Raspuns = q.termen1Intrebare = level.questionNumbersTerm1;
        q.termen2Raspuns = q.termen2Intrebare = new[] { level.questionNumbersTerm2 };
        q.termen3 = level.asnwers;
        q.hovers = level.hovers;
        q.badHovers = level.badHovers;
        q.numberLenght = 2;
        q.question1 = inLine;
        q.question2 = !inLine;
        // Both layouts are built inactive.
        root.SetActive(false);
        return level;
    }

    /// <summary>Two-digit dividends, one-digit divisors, one of two layouts a question.</summary>
    [Scene("impartirii")]
    static void Impartirii()
    {
        MainCamera();
        ImpartiriiGameManager game = Add<ImpartiriiGameManager>("ImpartiriiGameManager");
        game.life = Lives(3, -7, 4);
        game.clickFX = Clip("click");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.levelsGameObject = new[] { Obj("Level0", 0, -0.106f), Obj("Level1", 0, 1.5f) };
        game.levels = new[] { Level(game.levelsGameObject[0], true), Level(game.levelsGameObject[1], false) };
        game.eraser = Clickable("Eraser", 4, 3);
        game.checkButton = Clickable("Check", 6, 3, null, 2, 2);
        game.checkButton.transform.localScale = Vector3.one * 0.6f;
        game.starSpawnPos = Obj("StarSpawn", 1, 2).transform;
        game.starFX = CleanedEffect("Stars").GetComponent<ParticleSystem>();
        game.buttons = Buttons(-3, true);
        game.toAsk = 3;
    }
}
