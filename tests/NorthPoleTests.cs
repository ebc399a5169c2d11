using UnityEngine;
using Xunit;

public class NorthPoleTests
{
    static NorthPoleGameManager Game() => Object.FindObjectOfType<NorthPoleGameManager>();

    // Seed 1 asks 3 x 1 = 3 (its tens slot skipped, a short ruler), then 5 x 7 = 35 and 6 x 4 = 24.
    [Fact]
    public void RightDigitsOverToAskProductsWinTheRulerLongOnlyWhenNoSlotIsSkipped()
    {
        Host host = new Host("north-pole", 1);
        NorthPoleGameManager game = Game();
        DigitPlay.Win(host, game, 3, row => Assert.Equal(row.finalNumber < 10 ? 1f : 1.35f, game.liniuta.localScale.x, 3));
    }

    [Fact]
    public void WrongDigitsLose()
    {
        Host host = new Host("north-pole", 2);
        DigitPlay.Lose(host, Game());
    }
}
