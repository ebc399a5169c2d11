/*
 * Tests the gift game: the gift whose number equals goodNumber wins each round, and wrong gifts
 * dim and cost lives. GiftQuestion and GiftAnswer build the product and two wrong totals. Gift
 * finds an answer by comparing it with goodNumber and returns its parent's name, which is what a
 * click targets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using Xunit;

public class GiftTests
{
    static GiftGameManager Game() => Object.FindObjectOfType<GiftGameManager>();

    static string Gift(bool right, int skip = 0) => Game().answersNumber.Where(a => (a.number == Game().goodNumber) == right).Skip(skip).First().transform.parent.name;

    static int Lives() => Game().life.GetComponentsInChildren<SpriteRenderer>().Length;

    [Fact]
    public void TheRightGiftOverToAskRoundsWins()
    {
        Host host = new Host("gift", 1);
        for (int round = 0; round < 3; round++)
        {
            Assert.Null(host.Result);
            host.Click(Gift(true));
            host.Wait(3);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongGiftDimsAndCostsALifeOnceTheRightShowsStarsAndTheLastLifeLoses()
    {
        Host host = new Host("gift", 2);
        string wrong = Gift(false);
        host.Click(wrong);
        host.Click(wrong);
        host.Wait(0.6f);
        Assert.Equal(2, Lives());
        // A wrong gift dims to alpha 0.6, and a second click on it takes no further life.
        Assert.All(host.Find(wrong).GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(0.6f, r.color.a, 3));
        host.Click(Gift(false, 1));
        Assert.Equal(1, Lives());
        string right = Gift(true);
        host.Click(right);
        // Stars spawn at the right gift's position, and after the round's wait the dimmed gift is
        // back at full alpha.
        Assert.Equal(host.Find(right).transform.position, host.Find("Stars(Clone)").transform.position);
        host.Wait(3);
        Assert.Equal(1f, host.Find(wrong).GetComponent<SpriteRenderer>().color.a);
        host.Click(Gift(false));
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void AnswersHoldTheProductAndWrongTotalsOfTheOtherTermsTimesTheBadPoolShuffled()
    {
        new Host("gift", 3);
        GiftQuestion question = Object.FindObjectOfType<GiftQuestion>();
        GiftAnswer answers = Object.FindObjectOfType<GiftAnswer>();
        HashSet<GiftTypeNumber> rightSlots = new HashSet<GiftTypeNumber>();
        for (int i = 0; i < 20; i++)
        {
            question.Question();
            answers.Answers(new Randomizer(0, 3));
            int[] terms = question.terms.Select(t => t.number).ToArray();
            // goodTotal is the product of all terms, the first term lies in 2 to 5, and usedNumber
            // holds only the second term.
            Assert.Equal(terms.Aggregate((a, b) => a * b), question.goodTotal);
            Assert.Contains(terms[0], new[] { 2, 3, 4, 5 });
            Assert.Equal(new[] { terms[1] }, question.usedNumber);
            int[] bad = question.badTotalList.ToArray();
            Assert.Equal(2, bad.Distinct().Count());
            // Each wrong total is the second term times a multiplier from 2 to 6 other than the
            // first term: terms 3 and 4 allow 8, 16, 20 and 24.
            Assert.All(bad, b => Assert.Contains(b, new[] { 2, 3, 4, 5, 6 }.Where(n => n != terms[0]).Select(n => n * terms[1])));
            Assert.Equal(bad.Append(question.goodTotal).OrderBy(n => n), answers.answers.Select(a => a.number).OrderBy(n => n));
            rightSlots.Add(answers.answers.First(a => a.number == question.goodTotal));
        }
        // Over twenty draws the right answer lands in each of the three slots, so its position
        // varies.
        Assert.Equal(3, rightSlots.Count);
    }
}
