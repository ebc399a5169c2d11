/*
 * Drives the animal-weight scene through a Host and checks three rules: the label whose unit
 * matches the current animal wins each round, wrong labels cost lives and drop away, and a label's
 * layout follows its number's digit count. Labels splits Game.labels by comparing each label's
 * text child index with the animal's unit index, so no test hard-codes which label is right.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimalWeightTests
{
    static AnimaleWeightGameManager Game => Object.FindObjectOfType<AnimaleWeightGameManager>();

    static AnimalWeightLabel[] Labels(bool right)
    {
        AnimaleWeightAnimal a = Game.animal.GetCurrentSavedComponent<AnimaleWeightAnimal>();
        // The unit index comes from the animal's flags, with g checked before kg: g gives 0, kg
        // gives 1, and an animal with neither gives 2.
        int unit = a.g ? 0 : a.kg ? 1 : 2;
        return Game.labels.Where(l => (l.text.CurrentChildIndex == unit) == right).ToArray();
    }

    static int Lives() => Game.life.GetComponentsInChildren<SpriteRenderer>().Length;

    [Fact]
    public void TheLabelWithTheAnimalsUnitWinsEachOfToAskRounds()
    {
        Host host = new Host("animal-weight", 1);
        for (int round = 0; round < 3; round++)
        {
            host.Wait(5);
            Assert.Null(host.Result);
            // Single also asserts that exactly one label carries the animal's unit in each round.
            AnimalWeightLabel right = Labels(true).Single();
            Assert.True(right.good);
            host.Click(right.name);
        }
        host.Wait(3);
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongLabelCostsALifeOnceAndDropsAndTheLastLifeLoses()
    {
        Host host = new Host("animal-weight", 2);
        AnimalWeightLabel[] wrong = Labels(false);
        host.Click(wrong[0].name);
        // Three lives are still shown after a click made before the one-second wait; after the
        // wait, the two clicks on the same label take exactly one life.
        Assert.Equal(3, Lives());
        host.Wait(1);
        Vector3 start = wrong[0].transform.position;
        host.Click(wrong[0].name);
        host.Click(wrong[0].name);
        Assert.Equal(2, Lives());
        host.Wait(0.5f);
        // Half a second after its counted wrong click, the label has dropped to y -8, compared to
        // two decimal places.
        Assert.Equal(-8, wrong[0].transform.position.y, 2);
        host.Click(wrong[1].name);
        Assert.Equal(1, Lives());
        host.Click(Labels(true)[0].name);
        // The right pick dims the other wrong label; the five-second wait then puts the dropped
        // label back and restores every label to full alpha.
        Assert.True(wrong[1].GetComponentsInChildren<SpriteRenderer>().All(s => s.color.a < 1));
        host.Wait(5);
        Assert.Equal(start, wrong[0].transform.position);
        Assert.True(Game.labels.All(l => l.GetComponentsInChildren<SpriteRenderer>().All(s => s.color.a == 1)));
        Assert.Null(host.Result);
        // With one life left, any wrong label ends the game with result 0.
        host.Click(Labels(false)[0].name);
        Assert.Equal(0, host.Result);
    }

    [Theory]
    [InlineData(7, 0, 0.6f)]
    [InlineData(45, 1, 0.9f)]
    [InlineData(305, 2, 1.2f)]
    public void LabelLayoutFollowsTheWeightsDigitCount(int weight, int layout, float textX)
    {
        new Host("animal-weight");
        AnimalWeightLabel label = Game.labels[0];
        label.SetNumber(weight);
        Assert.Equal((uint)layout, label.number.CurrentChildIndex);
        // Layouts 0, 1 and 2 use oneDigit, twoDigits and treeDigits, and their child indices read
        // in order must spell the weight: 305 reads 3, 0, 5. The text then moves right from 0.6 to
        // 0.9 to 1.2 as the digit count grows.
        var digits = layout == 0 ? new[] { label.oneDigit } : layout == 1 ? label.twoDigits : label.treeDigits;
        Assert.Equal(weight.ToString(), string.Concat(digits.Select(d => d.CurrentChildIndex)));
        Assert.Equal(textX, label.text.transform.localPosition.x, 3);
    }
}
