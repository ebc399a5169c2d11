/*
 * Runs the candy game through DigitPlay. One test plays a five-round win that checks each round's
 * first term is new, shown as that many candies and in the number display, with a one-digit
 * product. The other plays a loss through wrong digits.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CandyTests
{
    static CandyGameManager Game() => Object.FindObjectOfType<CandyGameManager>();

    // Five rounds use up the first term's range (1-5): each round must draw a new one.
    [Fact]
    public void EachRoundsFirstTermIsNewAndShownAsCandiesTheProductStaysOneDigit()
    {
        Host host = new Host("candy", 1);
        // toAsk is raised to 5 so the rounds cover the whole range; Add returns false on any
        // repeated first term.
        host.Set("CandyGameManager", "CandyGameManager", "toAsk", "5");
        CandyGameManager game = Game();
        HashSet<int> firsts = new HashSet<int>();
        DigitPlay.Win(host, game, 5, row =>
        {
            Assert.True(firsts.Add(row.number1));
            Assert.Equal((uint)row.number1, game.candys.CurrentChildIndex);
            Assert.Equal((uint)row.number1, game.number.number.CurrentChildIndex);
            Assert.True(row.finalNumber < 10);
        });
    }

    [Fact]
    public void WrongDigitsLose()
    {
        Host host = new Host("candy", 2);
        DigitPlay.Lose(host, Game());
    }
}
