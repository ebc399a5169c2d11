/*
 * Drives the impartirii game, in which the player types a quotient's digits ones first and Check
 * marks the wrong ones. The manager holds levels, their questions and levelsGameObject, and
 * levelIndex picks the current level. correctAnswersIndex holds the expected digits and
 * playerInput the typed ones. The Calc helper fills a question's terms directly to test how the
 * quotient is laid out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ImpartiriiTests
{
    static ImpartiriiGameManager Game() => Object.FindObjectOfType<ImpartiriiGameManager>();
    static int Lives() => Game().life.GetComponentsInChildren<SpriteRenderer>().Length;

    static void Type(Host host, params int[] digits)
    {
        foreach (int d in digits) host.Click("Button" + d);
    }

    // Seed 8 asks 28 : 4 on level 1, 50 : 5 on level 0, then 62 : 2 on level 1 again.
    [Fact]
    public void RightQuotientsOnesFirstOverToAskQuestionsWin()
    {
        Host host = new Host("impartirii", 8);
        ImpartiriiGameManager game = Game();
        for (int question = 1; question <= 3; question++)
        {
            ImpartiriiQuestion q = game.levels[game.levelIndex].question;
            Assert.Equal(question, game.asked);
            // Only the current level's object is active.
            Assert.Equal(new[] { game.levelsGameObject[game.levelIndex] }, game.levelsGameObject.Where(l => l.activeSelf));
            // Every question divides exactly.
            Assert.Equal(0, q.number1 % q.number2);
            // The expected digits are the quotient reversed: 62 : 2 = 31 gives 1, 3.
            Assert.Equal(q.finalNumber.ToString().Reverse().Select(c => c - '0'), game.correctAnswersIndex);
            Type(host, game.correctAnswersIndex.ToArray());
            Assert.True(game.checkButton.activeSelf);
            host.Click("Check");
            host.Find("Stars(Clone)");
            host.Wait(4);
        }
        Assert.Equal(1, host.Result);
    }

    // Seed 2 asks 42 : 3 = 14, ones first: 4, 1.
    [Fact]
    public void ACheckMarksTheWrongDigitsAndCostsALifeButTheSameAnswerAgainCostsNone()
    {
        Host host = new Host("impartirii", 2);
        ImpartiriiGameManager game = Game();
        ImpartiriiLevels level = game.levels[game.levelIndex];
        Type(host, 0, 0);
        host.Click("Check");
        Assert.Equal(3, Lives());
        host.Click("Eraser");
        Assert.False(game.checkButton.activeSelf);
        // Eraser removes the last typed digit and hides Check again.
        Assert.Equal(new[] { 0 }, game.playerInput);
        host.Click("Eraser");
        Type(host, 4, 2);
        host.Click("Check");
        // Against 14, typing 4 then 2 matches the ones slot and misses the tens slot, so only the
        // second bad hover shows.
        Assert.Equal(new[] { false, true }, level.badHovers.Select(h => h.activeSelf));
        Assert.Equal(2, Lives());
        // Checking the same input again costs no life.
        host.Click("Check");
        Assert.Equal(2, Lives());
        host.Click("Eraser");
        // Erasing a digit clears its bad mark, and each new wrong digit costs another life.
        Assert.False(level.badHovers[1].activeSelf);
        Type(host, 3);
        host.Click("Check");
        Assert.Equal(1, Lives());
        host.Click("Eraser");
        Type(host, 5);
        host.Click("Check");
        Assert.Equal(0, host.Result);
    }

    /// <summary>
    /// Sets the dividend's tens and ones and the divisor, then resets every result slot so that
    /// Calc alone decides which to skip and hide.
    /// </summary>
    static void Calc(ImpartiriiQuestion q, int tens, int ones, int divisor)
    {
        q.termen1Intrebare[0].currentNumber = tens;
        q.termen1Intrebare[1].currentNumber = ones;
        q.termen2Intrebare[0].currentNumber = divisor;
        foreach (ImpartiriiNumber slot in q.termen3)
        {
            slot.skip = false;
            slot.gameObject.SetActive(true);
        }
        q.Calc();
    }

    [Fact]
    public void CalcGivesTheQuotientOnesFirstAndHidesAnUnusedTensSlotMovingItAndItsHoversRight()
    {
        new Host("impartirii", 1);
        foreach (ImpartiriiLevels level in Game().levels)
        {
            ImpartiriiQuestion q = level.question;
            // Rows with question1 are expected at y -0.106, and other rows keep their first result
            // slot's height.
            float y = q.question1 ? -0.106f : q.termen3[0].transform.position.y;
            // 84 : 4 = 21 fills both slots ones first, 1 and then 2. 18 : 9 = 2 leaves the tens
            // slot skipped and hidden, and moves it and its two hovers to x 1.2.
            Calc(q, 8, 4, 4);
            Assert.Equal(new uint[] { 1, 2 }, q.termen3.Select(s => s.number.CurrentChildIndex));
            Assert.All(q.termen3, s => Assert.True(s.gameObject.activeSelf && !s.skip));
            Assert.Equal(new Vector3(0.49f, y), q.termen3[1].transform.position);
            Calc(q, 1, 8, 9);
            Assert.Equal(2, q.termen3[0].currentNumber);
            Assert.True(q.termen3[1].skip);
            Assert.False(q.termen3[1].gameObject.activeSelf);
            Assert.All(new[] { q.termen3[1].gameObject, q.hovers[1], q.badHovers[1] }, o => Assert.Equal(new Vector3(1.2f, y), o.transform.position));
            Assert.All(q.hovers.Concat(q.badHovers), h => Assert.False(h.activeSelf));
        }
    }
}
