/*
 * Tests the apple game and defines DigitPlay, helpers that other digit games reuse. DigitPlay
 * reads a manager's public fields by name through reflection, so any manager with fields named
 * asnwers, currentAnswer, life, hovers, question1 and asked can be driven by the same Answer, Win
 * and Lose routines. The apple tests check a full win for each variant and the life lost per wrong
 * button and slot. They also check how Calc lays out result digits and the ranges each AppleOrdin
 * setup draws.
 */
using System;
using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Xunit;

/// <summary>What the digit games' tests share, read from any of their managers by field name.</summary>
static class DigitPlay
{
    /// <summary>
    /// GetField with a name alone finds only public fields; a missing name gives null, so GetValue
    /// throws, and a field of another type fails the cast to T.
    /// </summary>
    public static T Get<T>(object game, string field) => (T)game.GetType().GetField(field).GetValue(game);
    /// <summary>
    /// The asked digit is the child index that the current answer slot's number sequence shows.
    /// </summary>
    public static int Asked(object game) => (int)Get<AppleNumber[]>(game, "asnwers")[Get<int>(game, "currentAnswer")].number.CurrentChildIndex;
    /// <summary>
    /// Wrong button k is the k-th digit from 0 to 9 once the asked digit is removed: if 3 is asked,
    /// k = 2 gives Button2 and k = 3 gives Button4.
    /// </summary>
    public static string Wrong(object game, int k) => "Button" + Enumerable.Range(0, 10).Where(d => d != Asked(game)).ElementAt(k);
    public static int Lives(object game) => Get<LifeHUD>(game, "life").GetComponentsInChildren<SpriteRenderer>().Length;
    public static float Alpha(AppleNumber n) => n.number.CurrentChild.GetComponent<SpriteRenderer>().color.a;

    /// <summary>Taps the row's result digits, ones first, each the one the game asks for.</summary>
    public static void Answer(Host host, object game, AppleQuestion row)
    {
        // Reversing the decimal string taps ones first: a finalNumber of 28 taps 8, then 2. Each
        // tap is first checked against the digit the game is asking for.
        foreach (char c in row.finalNumber.ToString().Reverse())
        {
            Assert.Equal(c - '0', Asked(game));
            host.Click("Button" + c);
        }
    }

    /// <summary>Answers question1 round after round (a fade between them) until the game is won.</summary>
    public static void Win(Host host, object game, int rounds, Action<AppleQuestion> eachRound = null)
    {
        AppleQuestion row = Get<AppleQuestion>(game, "question1");
        for (int round = 1; round <= rounds; round++)
        {
            // The asked counter starts at 1 and must equal the loop's round before each answer.
            Assert.Equal(round, Get<int>(game, "asked"));
            eachRound?.Invoke(row);
            Answer(host, game, row);
            Assert.Null(host.Result);
            // The row is read once before the loop, so each new round's numbers must appear in
            // that same question1 object.
            host.Wait(4);
        }
        Assert.Equal(1, host.Result);
    }

    /// <summary>A wrong tap marks the slot's hover bad and costs a life once per button; three lose.</summary>
    public static void Lose(Host host, object game)
    {
        // The hover is fetched before any tap, so the check targets the slot that was asked at the
        // start.
        ObjectSequence hover = Get<ObjectSequence[]>(game, "hovers")[Get<int>(game, "currentAnswer")];
        host.Click(Wrong(game, 0));
        host.Click(Wrong(game, 0));
        // The repeated wrong tap marks the hover bad (index 1) and takes only one life.
        Assert.Equal(1u, hover.CurrentChildIndex);
        Assert.Equal(2, Lives(game));
        host.Click(Wrong(game, 1));
        Assert.Null(host.Result);
        host.Click(Wrong(game, 2));
        Assert.Equal(0, host.Result);
    }
}

public class AppleTests
{
    static AppleGameManager Game() => UnityEngine.Object.FindObjectOfType<AppleGameManager>();

    // Variant 1 seed 1 gives a one-digit first result (12 - 11), variant 3 seed 4 two (90 - 85, 85 - 78).
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 1)]
    [InlineData(2, 1)]
    [InlineData(3, 4)]
    public void EachVariantIsWonByTappingBothResultsOnesFirstTheSecondRowFadingInAtHalf(int variant, int seed)
    {
        Host host = new Host("apple", seed, variant: variant);
        AppleGameManager game = Game();
        host.Wait(1);
        // The second row is fully transparent before the first row is answered, and opaque one
        // second after.
        Assert.Equal(0, DigitPlay.Alpha(game.question2.termen1Intrebare[0]));
        DigitPlay.Answer(host, game, game.question1);
        host.Wait(1);
        Assert.Equal(1, DigitPlay.Alpha(game.question2.termen1Intrebare[0]));
        // Once the first row is solved, each of its result slots is active exactly when it is not
        // marked skip.
        Assert.All(game.question1.termen3, slot => Assert.Equal(!slot.skip, slot.gameObject.activeSelf));
        DigitPlay.Answer(host, game, game.question2);
        host.Wait(1.1f);
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongButtonCostsALifeOncePerSlotAndTheLastLifeLoses()
    {
        Host host = new Host("apple", 2);
        AppleGameManager game = Game();
        // For a result of 47, ones is 7 and tens is 4; excluding both ensures that no wrong tap
        // can match either slot.
        int ones = game.question1.finalNumber % 10, tens = game.question1.finalNumber / 10 % 10;
        int[] wrong = Enumerable.Range(0, 10).Where(d => d != ones && d != tens).ToArray();
        host.Click("Button" + wrong[0]);
        host.Click("Button" + wrong[0]);
        Assert.Equal(1u, game.hovers[0].CurrentChildIndex);
        Assert.Equal(2, DigitPlay.Lives(game));
        // The right ones digit moves play to the tens slot, where the same wrong button takes a
        // new life, so the once-only rule holds per slot.
        host.Click("Button" + ones);
        host.Click("Button" + wrong[0]);
        Assert.Equal(1, DigitPlay.Lives(game));
        Assert.Null(host.Result);
        host.Click("Button" + wrong[1]);
        Assert.Equal(0, host.Result);
    }

    // Terms are stored ones digit first: 47 is {7, 4}; 3 in two digits is {3, 0}.
    [Theory]
    [InlineData("adunare", 47, 35, "28")]
    [InlineData("diferenta", 47, 35, "21")]
    [InlineData("inmultire", 12, 3, "63")]
    [InlineData("impartire", 84, 12, "7")]
    public void CalcLaysTheResultOnesFirstAndSkipsAndHidesTheUnusedSlots(string operation, int a, int b, string digits)
    {
        new Host("apple", 1);
        AppleQuestion row = Game().question1;
        // Reflection switches on exactly the one operation flag under test and clears the other
        // three.
        foreach (string op in new[] { "adunare", "diferenta", "inmultire", "impartire" })
            typeof(AppleQuestion).GetField(op).SetValue(row, op == operation);
        for (int i = 0; i < 2; i++)
        {
            // Both digit slots of each term are filled ones first (47 gives 7, then 4), and both
            // result slots are activated so that Calc alone decides which to hide.
            row.termen1Intrebare[i].currentNumber = i == 0 ? a % 10 : a / 10;
            row.termen2Intrebare[i].currentNumber = i == 0 ? b % 10 : b / 10;
            row.termen3[i].gameObject.SetActive(true);
        }
        row.Calc();
        // For example, 47 - 35 = 12 reads "21"; 84 / 12 = 7 fills only the first slot, so the tens
        // slot must be skipped and inactive.
        Assert.Equal(digits, string.Concat(row.termen3.Take(digits.Length).Select(s => s.number.CurrentChildIndex)));
        Assert.Equal(new[] { false, digits.Length == 1 }, row.termen3.Select(s => s.skip));
        Assert.Equal(new[] { true, digits.Length == 2 }, row.termen3.Select(s => s.gameObject.activeSelf));
    }

    /// <summary>Game1 and Game2 keep a + b (a - b) and a + that result free of carries and borrows,
    /// Game3 keeps each digit in its range, Game4 orders the tens: termen3 below termen1 below termen2.</summary>
    [Fact]
    public void EachOrdinSetupGivesTheDigitsItsRowsNeed()
    {
        // Seeds 0 to 3 double as the variant numbers, and each variant's setup is drawn 100 times
        // to sample its random ranges.
        for (int variant = 0; variant < 4; variant++)
        {
            new Host("apple", variant, variant: variant);
            AppleOrdin o = UnityEngine.Object.FindObjectOfType<AppleOrdin>();
            Action setup = new Action[] { o.PutQuestionCap2Game1, o.PutQuestionCap2Game2, o.PutQuestionCap2Game3, o.PutQuestionCap2Game4 }[variant];
            for (int draw = 0; draw < 100; draw++)
            {
                setup();
                for (int i = 0; i < 2; i++)
                {
                    // The null-conditional reads let a setup leave termen1 or termen2 unset; a
                    // missing term counts as 0.
                    int t1 = o.termen1?[i].currentNumber ?? 0, t2 = o.termen2?[i].currentNumber ?? 0;
                    // With t1 = 3 and t2 = 2, 3 + 2 = 5 and 2·3 + 2 = 8 are both single digits; t1
                    // = 4 would fail, since 2·4 + 2 = 10.
                    if (variant == 0) Assert.True(t1 + t2 <= 9 && 2 * t1 + t2 <= 9, t1 + " " + t2);
                    // The difference t1 - t2 stays non-negative and 2·t1 - t2 stays a digit: t1 =
                    // 5 and t2 = 1 gives 9.
                    if (variant == 1) Assert.True(t2 <= t1 && 2 * t1 - t2 <= 9, t1 + " " + t2);
                }
                if (variant == 2) Assert.All(o.questionNumbers, n => Assert.InRange(n.currentNumber, n.minNumber, n.maxNumber));
                if (variant == 3) Assert.True(o.termen3[1].currentNumber < o.termen1[1].currentNumber && o.termen1[1].currentNumber < o.termen2[1].currentNumber);
            }
        }
    }
}
