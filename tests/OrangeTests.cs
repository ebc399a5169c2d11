/*
 * Plays the sums of the orange game through the shared DigitPlay helpers: a win over three
 * questions, where the hundreds slot of the third term is skipped exactly when the sum is below
 * 100, and a loss with wrong digits.
 */
using UnityEngine;
using Xunit;

public class OrangeTests
{
    static OrangeGameManager Game() => Object.FindObjectOfType<OrangeGameManager>();

    // Seed 1 asks 12 + 74 = 86 (its hundreds slot skipped), then 46 + 93 = 139 and 61 + 30 = 91.
    [Fact]
    public void RightDigitsOverToAskSumsWinPassingTheSlotsASumDoesNotUse()
    {
        Host host = new Host("orange", 1);
        DigitPlay.Win(host, Game(), 3, row => Assert.Equal(row.finalNumber < 100, row.termen3[2].skip));
    }

    [Fact]
    public void WrongDigitsLose()
    {
        Host host = new Host("orange", 2);
        DigitPlay.Lose(host, Game());
    }
}
