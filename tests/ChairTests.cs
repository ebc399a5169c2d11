/*
 * Exercises the chair game, where each round shows two active chairs and each must be paired, in
 * either order, with the button carrying its number. Chairs filters the manager's buttons to the
 * active chairs, and Button picks a button whose number child index does or does not match a
 * chair's. The last test calls each ChairQuestionType's Question directly and checks the terms,
 * signs and hidden chairs it lays out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChairTests
{
    static ChairCalculationGameManager Game => Object.FindObjectOfType<ChairCalculationGameManager>();

    static ChairButtonController[] Chairs() => Game.buttons.Where(b => b.chair && b.gameObject.activeInHierarchy).ToArray();

    static ChairButtonController Button(ChairButtonController chair, bool right) =>
        Game.buttons.First(b => b.button && (b.number.CurrentChildIndex == chair.number.CurrentChildIndex) == right);

    static int Lives() => Game.life.GetComponentsInChildren<SpriteRenderer>().Length;

    [Fact]
    public void TwoRightPairsEachOfToAskRoundsWin()
    {
        Host host = new Host("chair", 1);
        for (int round = 0; round < 3; round++)
        {
            Assert.Null(host.Result);
            ChairButtonController[] chairs = Chairs();
            Assert.Equal(2, chairs.Length);
            host.Click(chairs[0].name);
            // A right pair reveals the chair's number.
            host.Click(Button(chairs[0], true).name);
            Assert.True(chairs[0].number.gameObject.activeSelf);
            // The second chair is paired button first.
            host.Click(Button(chairs[1], true).name);
            host.Click(chairs[1].name);
            host.Wait(4);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongPairCostsALifeAndTheLastLifeLoses()
    {
        Host host = new Host("chair", 2);
        ChairButtonController chair = Chairs()[0];
        // The loop expects 2, 1 and then 0 lives after each wrong pair and result 0 at the end.
        // The same chair is reused, since a wrong pair leaves its number hidden.
        for (int lives = 2; lives >= 0; lives--)
        {
            Assert.Null(host.Result);
            host.Click(chair.name);
            host.Click(Button(chair, false).name);
            Assert.Equal(lives, Lives());
            Assert.False(chair.number.gameObject.activeSelf);
        }
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void APickGrowsUntilPickedAgainAndARightChairCannotBePickedAgain()
    {
        Host host = new Host("chair", 3);
        ChairButtonController chair = Chairs()[0];
        host.Click(chair.name);
        // A held chair grows to scale 1.5, and picking it again releases it back to 1.
        Assert.Equal(1.5f, chair.transform.localScale.x);
        host.Click(chair.name);
        Assert.Null(Game.tempChair);
        Assert.Equal(1, chair.transform.localScale.x);
        host.Click(chair.name);
        host.Click(Button(chair, true).name);
        Assert.Equal(1, chair.transform.localScale.x);
        // A chair already answered is not held again: its scale stays at 1 and tempChair stays
        // null.
        host.Click(chair.name);
        Assert.Null(Game.tempChair);
        Assert.Equal(1, chair.transform.localScale.x);
    }

    [Fact]
    public void EachLayoutHidesTwoTermsBehindChairsCarryingTheirNumbersAndNeverGoesNegative()
    {
        new Host("chair", 4);
        foreach (ChairQuestionType q in Game.questionType.GetComponentsInChildren<ChairQuestionType>(true))
            for (int n = 0; n < 40; n++)
            {
                // Each layout is drawn 40 times. The three numbers must be distinct digits from 1
                // to 9, and when the first sign shows index 0, a must not be below b.
                q.Question();
                int a = q.terms1[0].number, b = q.terms2[0].number, c = q.termsMultipli[0].number;
                Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
                Assert.All(new[] { a, b, c }, v => Assert.InRange(v, 1, 9));
                if (q.signs[0].number == 0) Assert.True(a >= b);
                // Every copy of a term shows that term's number as its sign child index.
                foreach (var (terms, v) in new[] { (q.terms1, a), (q.terms2, b), (q.termsMultipli, c) })
                    Assert.All(terms, t => Assert.Equal(v, (int)t.sign.CurrentChildIndex));
                // Exactly two term displays are hidden behind active chairs whose own sign is
                // still hidden, and only those two chairs are active.
                Assert.Equal(2, q.signWithChairs.Count(t => !t.gameObject.activeSelf && t.chair.gameObject.activeSelf && !t.chair.sign.gameObject.activeSelf));
                Assert.Equal(2, q.signWithChairs.Count(t => t.chair.gameObject.activeSelf));
            }
    }
}
